/*
 * Relic panel that lists relics from the player's relic info in a wrapped scroll view and draws
 * random relics for gems. While open it hides the owner's wait-mode UI and restores it on close. A
 * draw checks the gem balance, picks a relic, shows it in a popup and refreshes the price and
 * list.
 */
using System;
using UnityEngine;

public class RelicUi : MainPanelUi
{
    public UILabel _gachaBtLb;
    public UILabel _gachaDescLb;
    public UILabel _priceLb;
    public UIScrollView _scrollView;
    public UIWrapContent _uiWarp;

    private int _listCount;

    public override void OpenUi()
    {
        // Toggled only on the closed-to-open change, so repeated opens don't re-hide it. CloseUi
        // mirrors this.
        if (!_opened)
            NGUITools.SetActiveSelf(_owner._waitModeUi, false);

        base.OpenUi();
    }

    public override void CloseUi(MainMenuType activeMenu)
    {
        if (_opened)
            NGUITools.SetActiveSelf(_owner._waitModeUi, true);

        base.CloseUi(activeMenu);
    }

    public override void Refresh()
    {
        base.Refresh();

        _gachaBtLb.text = ResourceMgr.GetCapt("relic_gacha");
        _gachaDescLb.text = ResourceMgr.GetCapt("relic_desc");
        _priceLb.text = DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetRelicPrice().ToString();
        
        _listCount = DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.Count();

        _uiWarp.onInitializeItem = new UIWrapContent.OnInitializeItem(OnInitializeItem);
        // Same mapping as the quest list: rows run from 0 to -(count-1), and Math.Abs gives the
        // relic position.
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

        var itemUi = ui._itemList[0].GetComponent<RelicListUi>();

        int itemIdx = Math.Abs(realIndex);
        if (itemIdx < _listCount)
        {
            itemUi.gameObject.SetActive(true);

            var relicId = DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetRelicId(itemIdx);
            var resRelic = DontDestroySingleton<ResourceMgr>.Instance.relicLoader.GetData(relicId);

            itemUi.SetInfo(this, resRelic);
        }
        else
        {
            itemUi.gameObject.SetActive(false);
        }
    }

    public void OnClickGachaBt()
    {
        SoundMgr.PlayClickSound();

        // With too few gems the price flashes red, and the Invoke below restores it after half a
        // second.
        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(ItemIndex.Gem, DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetRelicPrice()))
        {
            _priceLb.color = Color.red;
            // The method is called by name, so renaming ResetOrigColorPriceUpPriceLabel silently
            // stops the reset.
            Invoke("ResetOrigColorPriceUpPriceLabel", 0.5f);
            return;
        }

        int relicId = DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GachaRelic();
        // kInvalidValue means no relic could be drawn, which is reported as all relics possessed.
        if (relicId == ConstHelper.kInvalidValue)
        {
            DontDestroySingleton<PopupManager>.Instance.ShowMsgPopup(PopupBtType.kOk, "all_relic_possession");
            return;
        }

        var resData = DontDestroySingleton<ResourceMgr>.Instance.relicLoader.GetData(relicId);
        var popupData = new MsgIconPopupData(resData._iconSpName, ResourceMgr.GetCapt(resData._nameCaptId));
        
        DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.MsgIconPopup, PopupBtType.kOk, popupData);

        // Refresh picks up the new price and count after the draw.
        Refresh();
    }

    private void ResetOrigColorPriceUpPriceLabel()
    {
        // Yellow is treated as the label's normal color.
        _priceLb.color = Color.yellow;
    }
}
