/*
 * Lets the player spend critical points from the inventory to raise one character's
 * critical-damage or critical-hit level. SetupDialog and each successful purchase call RefreshUi,
 * which rereads the inventory and the character's levels and redraws every label. Both purchase
 * handlers check the point balance and the max level before changing anything. They then level up
 * through teamInfo and deduct points through invenInfo, so the state lives in GameMgr and the
 * popup only mirrors it.
 */
using System;
using UnityEngine;

public class CriticalEnhancePopup : Popup {
  // 액션 버튼
  public GameObject[] _useBts;
  // 요구 아이템 갯수 라벨
  public UILabel[] _reqPointLbs;
  // 캐릭터 이름 라벨
  public UILabel _nameLb;
  // 현재 크리티컬 포인트 라벨
  public UILabel _currCriPointLb;

  // 현재 크리티컬 데미지 라벨
  public UILabel _currCriDmgLb;
  // + 크리티컬 데미지 라벨
  public UILabel _plusCriDmgLb;

  // 현재 크리티컬 히트 라벨
  public UILabel _currCriHtiLb;
  // + 크리티컬 히트 라벨
  public UILabel _plusCriHitLb;

  public UILabel _useCriDmgBtLb;
  public UILabel _useCriHitBtLb;

  // 팝업 데이터
  CharacterInfoPopupData _popupData;

  void Awake() {
  }

  #region popup override
  public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb) {
    // Every later method reads _popupData._charId. The as-cast gives null if a different PopupData
    // type is passed, and RefreshUi would then fail on its first line.
    _popupData = popupData as CharacterInfoPopupData;

    base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
  }

  protected override void SetupDialog() {
    base.SetupDialog();
    RefreshUi();
  }
  #endregion

  // 갱신
  public void RefreshUi() {
    Res.Character charInfo = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_popupData._charId);
    _nameLb.text = ResourceMgr.GetCapt(charInfo._nameCaptId);

    string useCapt = ResourceMgr.GetCapt("use");
    _useCriHitBtLb.text = _useCriDmgBtLb.text = useCapt;

    long criPoint = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.CriticalPoint);
    _currCriPointLb.text = MathFunc.CalcNumber(criPoint);

    CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);
    // Index 0 of _reqPointLbs and _useBts belongs to critical damage and index 1 to critical hit;
    // the two click handlers follow the same pairing.
    _reqPointLbs[0].text = ConstHelper.kCriticalDmgUsingPoint.ToString();
    _reqPointLbs[1].text = ConstHelper.kCriticalHitUsingPoint.ToString();

    // 현재 크리티컬_피해_증가 레벨에 대한 수치를 보여준다. (%로 보여줌)
    _currCriDmgLb.text = string.Format(ConstHelper.kPercent, charData._criticalDmg * ConstHelper.kCriticalDmgPercent);
    // The current value is the level times the per-level step, and the plus label shows one step.
    // At level 3 the current label shows three times kCriticalDmgPercent and the plus label one
    // kCriticalDmgPercent.
    _plusCriDmgLb.text = string.Format(ConstHelper.kPlusPercent, ConstHelper.kCriticalDmgPercent);

    // 현재 크리티컬_적용_확률 레벨에 대한 수치를 보여준다. (%로 보여줌)
    _currCriHtiLb.text = string.Format(ConstHelper.kPercent, charData._criticalHit * ConstHelper.kCriticalHitPercent);
    _plusCriHitLb.text = string.Format(ConstHelper.kPlusPercent, ConstHelper.kCriticalHitPercent);

    // 크리티컬_피해_증가 MAX 레벨이면 버튼 사라짐
    if(charData._criticalDmg >= ConstHelper.kCriticalDmgMaxLv) {
      NGUITools.SetActiveSelf(_useBts[0], false);
    }

    // 크리티컬_적용_확률 MAX 레벨이면 버튼 사라짐
    if(charData._criticalHit >= ConstHelper.kCriticalHitMaxLv) {
      NGUITools.SetActiveSelf(_useBts[1], false);
    }
  }

  // 필요한 수치가 현재 수치보다 높을 시에 빨간색 보여줌
  void UpdateColorLabelByReqCount(int currCount, int reqCount, UILabel label) {
    // Red when the owned count is below the requirement, yellow otherwise, so an exactly met
    // requirement (10 of 10) shows yellow.
    if(currCount < reqCount) {
      label.color = Color.red;
    } else {
      label.color = Color.yellow;
    }
  }

  #region callback func
  public void OnInitializeItem(GameObject go, int wrapIndex, int realIndex) {
  }
  #endregion

  #region button callback
  public void OnClickHelpBt() {
    SoundMgr.PlayClickSound();

    // Opens the help popup keyed by "critical_info" with only an OK button; no result callback is
    // passed.
    DontDestroySingleton<PopupManager>.Instance.ShowPopup(PopupType.HelpPopup, PopupBtType.kOk, new HelpPopupData("critical_info"), null);
  }

  public void OnClickCriDmgBt() {
    SoundMgr.PlayClickSound();

    // The balance is reread from the inventory at click time rather than taken from the label, so
    // a visible button does not guarantee a purchase.
    long criPoint = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.CriticalPoint);
    // 포인트가 부족하면 리턴.
    if(criPoint < ConstHelper.kCriticalDmgUsingPoint) {
      return;
    }

    // Both guards run before any state change, so a click that fails either one leaves both level
    // and points untouched.
    CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);
    // 레벨이 최대이면 못함
    if(charData._criticalDmg >= ConstHelper.kCriticalDmgMaxLv) {
      return;
    }

    // 크리티컬 레벨업
    DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.LvUpCriticalDmg(charData._charId);
    // 크리티컬 포인트 소모.
    DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(ItemIndex.CriticalPoint, ConstHelper.kCriticalDmgUsingPoint);

    // 갱신.
    RefreshUi();
  }

  public void OnClickCriHitBt() {
    SoundMgr.PlayClickSound();

    // Same flow as OnClickCriDmgBt, using the critical-hit cost, max level and level-up call.
    long criPoint = DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.GetItemNum(ItemIndex.CriticalPoint);
    // 포인트가 부족하면 리턴.
    if(criPoint < ConstHelper.kCriticalHitUsingPoint) {
      return;
    }

    CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_popupData._charId);
    // 레벨이 최대이면 못함
    if(charData._criticalHit >= ConstHelper.kCriticalHitMaxLv) {
      return;
    }

    // 크리티컬 레벨업
    DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.LvUpCriticalHit(charData._charId);
    // 크리티컬 포인트 소모.
    DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(ItemIndex.CriticalPoint, ConstHelper.kCriticalHitUsingPoint);

    // 갱신.
    RefreshUi();
  }

  public void OnClickBackArrowBt() {
    SoundMgr.PlayClickSound();

    // The back arrow and the back key both close with kOk; the popup reports no other result.
    ProcHide(BtResultType.kOk);
  }
  #endregion

  protected override void OnClickBackBt() {
    base.OnClickBackBt();

    ProcHide(BtResultType.kOk);
  }

  public override void Hide() {
    base.Hide();
  }
}
