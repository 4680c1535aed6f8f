/*
 * A character row for emblem selection that keeps the CharacterData it was given and redraws from
 * it. It shows the icon, grade frame, stars, name, the equipped emblem with its level, and a join
 * marker. Clicks pass the character id to the owner's OnSelect.
 */
using System;
using UnityEngine;

public class EmblemSelectCharListUi : MonoBehaviour {
  public UILabel _nameLb;
  public UILabel _emblemLvLb;
  public UILabel _joinLb;
  public UISprite _iconSp;
  public UISprite _frameSp;
  public UISprite _emblemSp;
  public UISprite _starSp;

  public GameObject _joinUi;

  #region member vars
  // 캐릭터 데이터
  CharacterData _charData;
  // 소유자
  EmblemSelectCharacterPopup _owner;
  #endregion

  void Start() {
  }

  public void SetInfo(EmblemSelectCharacterPopup owner, CharacterData charData) {
    _owner = owner;
    _charData = charData;

    Refresh();
  }

  public void Refresh() {
    Res.Character charInfo = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charData._charId);
    Res.Grade gradeInfo = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(_charData._grade);

    _iconSp.spriteName = charInfo._iconSpName;
    _frameSp.spriteName = gradeInfo._frameSpName;
    _starSp.spriteName = gradeInfo._starSpName;

    _nameLb.text = ResourceMgr.GetCapt(charInfo._nameCaptId);

    // With no equipped emblem, the emblem sprite is hidden and the level label is not updated.
    bool activeEmblemUi = (_charData._equipEmblemId != ConstHelper.kInvalidValue);
    NGUITools.SetActiveSelf(_emblemSp.gameObject, activeEmblemUi);
    if(activeEmblemUi == true) {
      Res.Emblem emblemInfo = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_charData._equipEmblemId);

      _emblemSp.spriteName = emblemInfo._iconSpName;
      _emblemLvLb.text = string.Format(ConstHelper.kLevelFormat, emblemInfo._lv);
    }

    // The marker shows when the placement list for the current battle type contains this
    // character's id.
    bool joinUi = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetPlacementCharactersByBattleType().Contains(_charData._charId);
    NGUITools.SetActiveSelf(_joinUi, joinUi);

    _joinLb.text = ResourceMgr.GetCapt("join");
  }

  public void OnClick() {
    SoundMgr.PlayClickSound();

    _owner.OnSelect(_charData._charId);
  }
}
