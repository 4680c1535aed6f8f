/*
 * Message dialog that asks the player to agree to terms of service before OK can be pressed. A
 * toggle decides whether OK is enabled, and a separate button opens the terms page through
 * Application.OpenURL. SetupDialog fills the message, the agreement caption and the terms button
 * label, then shows the OK or OK/Cancel group for the button type. OK closes with kOk, and Cancel
 * or an allowed back press closes with kCancel.
 */
using System;
using UnityEngine;

public class MsgTosPopup : Popup
{
    public UILabel _contentLb;
    public UILabel _confirmDescLb;
    public UILabel _tosBtLb;
    public UILabel _okLb;
    public UIToggle _confirmToggle;
    public UILabel[] _okCancelLb;
    public GameObject _okUi;
    public GameObject _okCancelUi;
    public UIButton _okBt;

    MsgPopupData _msgPopupData;

    void Awake()
    {
    }

    
    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb)
    {
        _msgPopupData = popupData as MsgPopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        _contentLb.text = _msgPopupData._content;
        _confirmDescLb.text = ResourceMgr.GetCapt("tos_agreement");
        // The terms button label is localized, but the address it opens is fixed in OnClickTosBt.
        _tosBtLb.text = ResourceMgr.GetCapt("tos");

        switch (_dialogType)
        {
            case PopupBtType.kNoBtn:
                NGUITools.SetActiveSelf(_okCancelUi, false);
                NGUITools.SetActiveSelf(_okUi, false);
                break;
            case PopupBtType.kOk:
                NGUITools.SetActiveSelf(_okCancelUi, false);
                _okLb.text = ResourceMgr.GetCapt("ok");
                break;
            case PopupBtType.kOkCancel:
                NGUITools.SetActiveSelf(_okUi, false);
                _okCancelLb[0].text = ResourceMgr.GetCapt("ok");
                _okCancelLb[1].text = ResourceMgr.GetCapt("cancel");
                break;
        }
    }

    public void OnClickOk()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kOk, null);
    }

    public void OnClickCancel()
    {
        SoundMgr.PlayClickSound();
        ProcHide(BtResultType.kCancel, null);
    }

    public void OnChangeToggle()
    {
        bool value = true;
        // Only OK is gated by the agreement toggle. Cancel and the back button stay usable whether
        // or not it is checked.
        _okBt.isEnabled = (_confirmToggle.value == value);
    }

    public void OnClickTosBt()
    {
        // Opens the terms page while this popup stays open. Nothing is recorded about the visit,
        // and agreeing still depends on the toggle.
        Application.OpenURL("https://terms.example/tos");
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        // The base handler runs first, and the popup closes only when the data does not disable
        // the back button.
        if (!_msgPopupData._disableBackBt)
        {
            ProcHide(BtResultType.kCancel, null);
        }
    }
}
