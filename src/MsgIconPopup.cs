/*
 * Shows a title, an icon sprite and an item name taken from the popup data, with a single OK
 * button. Show stores the data before the base Show, and SetupDialog copies its fields into the
 * sprite and labels. OK and the back button both close with kOk, so callers get the same result
 * either way.
 */
using System;
using UnityEngine;

public class MsgIconPopup : Popup
{
    public UILabel _nameLb;
    public UILabel _okLb;
    public UILabel _itemNameLb;
    public UISprite _iconSp;

    MsgIconPopupData _popupData;

    void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb)
    {
        _popupData = popupData as MsgIconPopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);

    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        _iconSp.spriteName = _popupData._spName;

        _nameLb.text = _popupData._title;
        _itemNameLb.text = _popupData._content;
        _okLb.text = DontDestroySingleton<ResourceMgr>.Instance.captLoader.GetCaption("ok");
    }

    public void OnClickOk()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kOk, null);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        ProcHide(BtResultType.kOk, null);
    }
}
