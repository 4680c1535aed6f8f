/*
 * Shows a help dialog whose message comes from a help record looked up by the id in the popup
 * data. Show stores the data before calling the base Show, and SetupDialog reads the stored help
 * id. Both ways out end in ProcHide, with kOk or kCancel.
 */
using System;
using UnityEngine;

public class HelpPopup : Popup
{
    public UILabel _nameLb;
    public UILabel _msgLb;

    private HelpPopupData _popupData;

    void Awake()
    {
    }

    public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb)
    {
        _popupData = popupData as HelpPopupData;
        base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
    }

    protected override void SetupDialog()
    {
        base.SetupDialog();

        // The help id only selects the record. The message label is filled from that record's
        // caption id.
        Res.Help helpData = DontDestroySingleton<ResourceMgr>.Instance.helpLoader.GetData(_popupData._helpId);

        _nameLb.text = ResourceMgr.GetCapt("help");
        _msgLb.text = ResourceMgr.GetCapt(helpData._captId);
    }

    public void OnClickBackArrowBt()
    {
        SoundMgr.PlayClickSound();

        // The back arrow closes with kOk, while the back button closes with kCancel, so the finish
        // callbacks can tell them apart.
        ProcHide(BtResultType.kOk, null);
    }

    protected override void OnClickBackBt()
    {
        base.OnClickBackBt();
        ProcHide(BtResultType.kCancel, null);
    }

    public override void Hide()
    {
        base.Hide();
    }
}
