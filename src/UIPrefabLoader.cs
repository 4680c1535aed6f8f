/*
 * Instantiates _count copies of a prefab as NGUI children once, shifting each copy by a growing
 * multiple of _padding along x or y.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPrefabLoader : MonoBehaviour
{
    public GameObject _createPrefab;
    public UIGrid.Arrangement _arragement;
    public int _count;
    public int _padding;

    [NonSerialized]
    public List<GameObject> _itemList = new List<GameObject>();

    public void CreateItem ()
    {
        // A non-empty list means the items already exist, so repeated calls do nothing.
        // NonSerialized keeps the list from being saved with the component.
        if (_itemList.Count > 0)
        {
            return;
        }

        int padData = 0;
        for (int i = 0; i < _count; i++)
        {           
            GameObject slotObj = NGUITools.AddChild(gameObject, _createPrefab);

            // Any arrangement other than Horizontal offsets along y.
            if (_arragement == UIGrid.Arrangement.Horizontal)
            {
                slotObj.transform.localPosition = new Vector3(slotObj.transform.localPosition.x + padData, slotObj.transform.localPosition.y, slotObj.transform.localPosition.z);
            }
            else
            {
                slotObj.transform.localPosition = new Vector3(slotObj.transform.localPosition.x, slotObj.transform.localPosition.y + padData, slotObj.transform.localPosition.z);
            }
            // With _padding 100 and _count 3, offsets of 0, 100 and 200 are added to each copy's
            // local position.
            padData += _padding;
            _itemList.Add(slotObj);
        }
    }
}
