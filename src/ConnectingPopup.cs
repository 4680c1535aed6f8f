/*
 * Extends the message popup with a sub-message label that SetupDialog fills with the
 * delayed-server caption. Callers show or hide that label through SetActiveSubMsg without touching
 * the main message.
 */
using System;
using UnityEngine;

public class ConnectingPopup : MsgPopup {
  public UILabel  _subMsgLb;

  void Awake() {
  }

  #region popup override
  public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb) {
    base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
  }

  protected override void SetupDialog() {
    base.SetupDialog();
    _subMsgLb.text = ResourceMgr.GetCapt("connecting_by_delay_server");
  }
  #endregion

  public void SetActiveSubMsg(bool active) {
    NGUITools.SetActiveSelf(_subMsgLb.gameObject, active);
  }
}
