/*
 * General message dialog whose buttons follow the PopupBtType passed to Show: none, a single OK,
 * or OK and Cancel. SetupDialog writes the text and hides the button groups that are not used.
 * ChangeMsg can replace the text while the dialog is open.
 */
using System;
using UnityEngine;

public class MsgPopup : Popup
{
    public UILabel _contentLb;
    public UILabel _okLb;
    public UILabel[] _okCancelLb;
    public GameObject _okUi;
    public GameObject _okCancelUi;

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

        // Each case hides the group it does not use and labels only the one it keeps. With kNoBtn
        // both groups are hidden, so an allowed back press is the only way to close.
        switch (_dialogType)
        {
            case PopupBtType.kNoBtn:
                NGUITools.SetActiveSelf(_okCancelUi, false);
                NGUITools.SetActiveSelf(_okUi, false);
                break;
            case PopupBtType.kOk:
                NGUITools.SetActiveSelf(_okCancelUi, false);
                _okLb.text = DontDestroySingleton<ResourceMgr>.Instance.captLoader.GetCaption("ok");
                break;
            case PopupBtType.kOkCancel:
                NGUITools.SetActiveSelf(_okUi, false);
                // Index 0 holds the OK label and index 1 the Cancel label, so the array needs at
                // least two entries.
                _okCancelLb[0].text = DontDestroySingleton<ResourceMgr>.Instance.captLoader.GetCaption("ok");
                _okCancelLb[1].text = DontDestroySingleton<ResourceMgr>.Instance.captLoader.GetCaption("cancel");
                break;
        }
    }

    /// <summary>
    /// Changes only the visible label. The stored data keeps its original content.
    /// </summary>
    public void ChangeMsg(string msg)
    {
        _contentLb.text = msg;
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

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        if(!_msgPopupData._disableBackBt)
        {
            // OK closes with kOk. Cancel and an allowed back press both close with kCancel.
            ProcHide(BtResultType.kCancel, null);
        }
    }
}
