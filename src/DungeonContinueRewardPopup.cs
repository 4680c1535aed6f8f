/*
 * Shows the rewards earned in a continued dungeon. There is one reward row per cleared win step,
 * showing each emblem's icon and that step's count, plus a title caption picked by the win step.
 * When a costume id is given, it also shows the costume piece and the current piece count. All
 * data comes from the popup data and the dungeon-continue, emblem, costume and character tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DungeonContinueRewardPopup : Popup {
  public UILabel _nameLb;
  public UILabel _descLb;
  public UILabel _okLb;

  public UILabel _costumePieceNameLb;
  public UILabel _costumePeiceRewardLb;
  public UISprite _costumePieceSp;

  public GameObject _costumePieceUi;
  public GameObject[] _winStepRewardUi;

  /// <summary>
  /// The wrapper classes give each win step its own label or sprite array, since Unity does not
  /// serialize nested arrays directly. The outer index is the win step and the inner index is the
  /// emblem.
  /// </summary>
  [Serializable]
  public class UILabels {
    public UILabel[] _labels;
  }
  [Serializable]
  public class UISprites {
    public UISprite[] _sprites;
  }

  public UILabels[] _emblemCountLbs;
  public UISprites[] _emblemSps;

  #region member vars
  DungeonContinueRewardPopupData _popupData;
  #endregion

  void Awake() {
  }

  #region popup override
  public override void Show(PopupBtType dialogType, int baseDepth, int popupIdx, int myPopupCnt, PopupData popupData, Action<int, BtResultType, object> finishCb, Action<BtResultType, object> closeFinishCb) {
    _popupData = popupData as DungeonContinueRewardPopupData;

    base.Show(dialogType, baseDepth, popupIdx, myPopupCnt, popupData, finishCb, closeFinishCb);
  }

  protected override void SetupDialog() {
    base.SetupDialog();

    _nameLb.text = ResourceMgr.GetCapt("earned_reward");

    Res.DungeonContinue dungeonContinueInfo = DontDestroySingleton<ResourceMgr>.Instance.dungeonContinueLoader.GetData(_popupData._dungeonContinueId);

    for(int i = 0; i < _winStepRewardUi.Length; i++) {
      // 이김 스텝을 보고 단계별 갯수만큼 보상을 준다.
      if(_popupData._winStep > i) {
        NGUITools.SetActiveSelf(_winStepRewardUi[i].gameObject, true);

        // x step이 보상해주는 문구
        List<int> rewardList = dungeonContinueInfo._winRewardEmblems[i];
        for(int j = 0; j < rewardList.Count; j++) {
          Res.Emblem emblemInfo = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(rewardList[j]);
          _emblemSps[i]._sprites[j].spriteName = emblemInfo._iconSpName;

          // Every emblem in a step shows the same count, the step's entry in _rewardEmblemCounts.
          // The inner arrays need at least as many slots as the step's emblem list.
          _emblemCountLbs[i]._labels[j].text = string.Format(ConstHelper.kPlusValue, dungeonContinueInfo._rewardEmblemCounts[i]);
        }
      } else {
        NGUITools.SetActiveSelf(_winStepRewardUi[i].gameObject, false);
      }
    }

    // This replaces the earlier title: _winStep 2 selects the caption key win_reward_1.
    _nameLb.text = ResourceMgr.GetCapt(string.Format("win_reward_{0}", _popupData._winStep - 1));
    _okLb.text = ResourceMgr.GetCapt("ok");

    bool activeCostumeUi = (_popupData._costumeId != ConstHelper.kInvalidValue);
    NGUITools.SetActiveSelf(_costumePieceUi, activeCostumeUi);
    if(activeCostumeUi == true) {
      Res.Costume costumeInfo = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(_popupData._costumeId);
      Res.Character charInfo = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(costumeInfo._charId);

      _costumePieceSp.spriteName = costumeInfo._pieceSpName;
      _costumePieceNameLb.text = string.Format("{0} {1}({2})", ResourceMgr.GetCapt(costumeInfo._nameCaptId), ResourceMgr.GetCapt("costume_piece"), ResourceMgr.GetCapt(charInfo._nameCaptId));
      _costumePeiceRewardLb.text = string.Format(ConstHelper.kPlusValue, _popupData._costumePieceCount);

      CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(costumeInfo._charId);
      // The description label is turned on and filled only when teamInfo has data for the
      // costume's character; otherwise it is left unchanged.
      if(charData != null) {
        NGUITools.SetActiveSelf(_descLb.gameObject, true);
        _descLb.text = string.Format("{0} : {1}", ResourceMgr.GetCapt("costume_piece_count"), charData.GetCostumePieceCount(_popupData._costumeId));
      }
    }
  }
  #endregion

  #region button call back
  public void OnClickOk() {
    SoundMgr.PlayClickSound();
    ProcHide(BtResultType.kOk);
  }
  #endregion

  protected override void OnClickBackBt() {
    base.OnClickBackBt();

    ProcHide(BtResultType.kOk);
  }
}
