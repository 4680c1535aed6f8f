/*
 * Pools gold coins. DropGold takes the first free DropItem, or instantiates the coin prefab when
 * the list is empty, and starts it at the character's position. Each coin adds itself back through
 * ReleaseDropItem on arrival.
 */
using System.Collections.Generic;
using UnityEngine;


public class DropItemMgr
{
    private List<DropItem> _freeDropItems = new List<DropItem>();

    public DropItemMgr()
    {

    }

    public void Init(IUiCtrl uiCtrl)
    {
        // The uiCtrl argument is not used; Init only empties the pool.
        _freeDropItems.Clear(); 
    }

    public void DropGold(Character deadEnemy, DropItemType type)
    {
        DropItem dropItem = null;

        if(_freeDropItems.Count > 0)
        {
            dropItem = _freeDropItems[0];
            _freeDropItems.RemoveAt(0); 
        }
        else
        {
            GameObject dropItemGo = ResourceMgr.InstantiateGameObj(ConstHelper.kCoinPfPath, Vector3.zero, Quaternion.identity, null);
            dropItem = dropItemGo.GetComponent<DropItem>();
        }
        dropItem.Init(this, deadEnemy.myTransform.position, type);
    }

    public void ReleaseDropItem(DropItem dropItem)
    {
        _freeDropItems.Add(dropItem);
    }
}
