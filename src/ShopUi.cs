using System;
using UnityEngine;

/// <summary>
/// The shop panel (MainMenuType.Shop): one row per active shop offer. Its rows call Refresh on it.
/// </summary>
public class ShopUi : MainPanelUi
{
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;

    private int _listCount;

    public override void Refresh()
    {
        _listCount = DontDestroySingleton<ResourceMgr>.Instance.shopLoader._ids.Count;

        _uiWarp.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitializeItem);
        // Rows run from realIndex 0 down to -(count-1).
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

        int itemIdx = Math.Abs(realIndex);
        if (itemIdx < _listCount)
        {
            itemUi.gameObject.SetActive(true);

            var resData = DontDestroySingleton<ResourceMgr>.Instance.shopLoader.GetData(DontDestroySingleton<ResourceMgr>.Instance.shopLoader._ids[itemIdx]);
            itemUi.SetInfo(this, resData);
        }
        else
        {
            itemUi.gameObject.SetActive(false);
        }
    }
}
