/*
 * Shows a commander attack notice. The element id picks the icon and, through the element's attack
 * type, a physical or magic effect caption, which is formatted with a value chosen by the attack
 * level. The popup closes itself through OnFinishedTween.
 */
using System;
using UnityEngine;

public class CutinCommanderAtkPopup : Popup {
  public UILabel _contentLb;
  public UISprite _elementSp;

  // 팝업 데이터
  CutinCommanderAtkPopupData _popupData;

  void Awake() {
  }

  #region popup override
  public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb) {
    _popupData = popupData as CutinCommanderAtkPopupData;

    base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
  }

  protected override void SetupDialog() {
    base.SetupDialog();

    Res.Element elementInfo = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(_popupData._elementId);
    _elementSp.spriteName = elementInfo._elementSpName;

    string formatMsg;
    // 공격 타입이 물리면
    if(elementInfo._attackType == AttackType.Atk) {
      formatMsg = ResourceMgr.GetCapt("commander_atk_effect");
    } else {
      formatMsg = ResourceMgr.GetCapt("commander_matk_effect");
    }

    string content = string.Empty;

    // Level 1 formats the caption with 1, and levels 2 and 3 use kCommanderAtkLv2 and
    // kCommanderAtkLv3. Any other level leaves content empty, so the label is blank.
    switch(_popupData._atkLevel) {
      case 1:
        content = string.Format(formatMsg, 1);
        break;
      case 2:
        content = string.Format(formatMsg, ConstHelper.kCommanderAtkLv2);
        break;
      case 3:
        content = string.Format(formatMsg, ConstHelper.kCommanderAtkLv3);
        break;
    }
    
    _contentLb.text = content;
  }
  #endregion

  public void OnFinishedTween() {
    ProcHide(BtResultType.kOk);
  }

  /// <summary>
  /// Back does not call ProcHide here, so closing is left to OnFinishedTween.
  /// </summary>
  protected override void OnClickBackBt() {
    base.OnClickBackBt();
  }
}
