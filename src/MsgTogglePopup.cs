/*
 * Message dialog with a confirmation toggle whose caption key is iap_warning_toggle. The toggle
 * gates the OK button through OnChangeToggle. SetupDialog fills the text and chooses the button
 * group from the button type, using the same layout rule as MsgPopup. OK closes with kOk, and
 * Cancel or an allowed back press closes with kCancel.
 */
using System;
using UnityEngine;

public class MsgTogglePopup : Popup
{
    public UILabel _contentLb;
    public UILabel _confirmDescLb;
    public UILabel _okLb;
    public UIToggle _confirmToggle;
    public UILabel[] _okCancelLb;
    public GameObject _okUi;
    public GameObject _okCancelUi;
    public UIButton _okBt;

    /// <summary>
    /// Uses the same MsgPopupData type as the plain message popup, so the same content and
    /// back-button flag apply here.
    /// </summary>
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
        _confirmDescLb.text = ResourceMgr.GetCapt("iap_warning_toggle");

        switch (_dialogType)
        {
            case PopupBtType.kNoBtn:
                NGUITools.SetActiveSelf(_okCancelUi, false);
                NGUITools.SetActiveSelf(_okUi, false);
                break;
            case PopupBtType.kOk:
                NGUITools.SetActiveSelf(_okCancelUi, false);
                // Captions here are read through ResourceMgr.GetCapt, not through the caption
                // loader directly.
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

    /// <summary>
    /// Makes the OK button follow the toggle: checked enables it and unchecked disables it.
    /// SetupDialog does not set the button, so before the first toggle change it keeps whatever
    /// state the scene gives it.
    /// </summary>
    public void OnChangeToggle()
    {
        bool value = true;
        _okBt.isEnabled = (_confirmToggle.value == value);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        if (!_msgPopupData._disableBackBt)
        {
            ProcHide(BtResultType.kCancel, null);
        }
    }
}
