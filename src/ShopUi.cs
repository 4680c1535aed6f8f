/*
 * Refresh filters the shop table's ids into _shopIds, then hands the wrap content OnInitializeItem
 * and resets the scroll; OnInitializeItem turns each cell's real index into a position in _shopIds
 * and fills or hides that cell's row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop panel (MainMenuType.Shop): one row per active shop offer; an outfit pack only once its
/// hero is recruited, since its pieces go to that hero. Its rows call Refresh on it.
/// </summary>
public class ShopUi : MainPanelUi
{
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;

    private int _listCount;
    private List<string> _shopIds = new List<string>();

    public override void Refresh()
    {
        _shopIds.Clear();
        foreach (string id in DontDestroySingleton<ResourceMgr>.Instance.shopLoader._ids)
        {
            int costumeId = DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(id)._costumeId;
            // A _costumeId of kInvalidValue means no outfit and always passes; otherwise the
            // costume's _charId must be a teammate.
            if (costumeId == ConstHelper.kInvalidValue || DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.IsTeammate(DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(costumeId)._charId))
            {
                _shopIds.Add(id);
            }
        }
        _listCount = _shopIds.Count;

        _uiWarp.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitializeItem);
        // Real indices run from 0 down to minIndex, so 4 offers give minIndex -3.
        _uiWarp.minIndex = -(_listCount - 1);
        _uiWarp.SortBasedOnScrollMovement();
        _scrollView.ResetPosition();
    }

    public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        UIPrefabLoader ui = go.GetComponent<UIPrefabLoader>();
        if (ui._itemList.Count == 0)
        {
            ui.CreateItem();
        }

        var itemUi = ui._itemList[0].GetComponent<ShopListUi>();

        // Negative real indices become list positions; for example -2 shows the third offer, and
        // positions past the list hide the row.
        int itemIdx = Math.Abs(realIndex);
        if (itemIdx < _listCount)
        {
            itemUi.gameObject.SetActive(true);

            var resData = DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(_shopIds[itemIdx]);
            itemUi.SetInfo(this, resData);
        }
        else
        {
            itemUi.gameObject.SetActive(false);
        }
    }
}
