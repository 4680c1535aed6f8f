/*
 * A character row for the three-team dungeon editor. It draws the icon, element, grade frame,
 * stars, name and level, and forwards clicks to the owner's OnSelectItem with the character id.
 */
using UnityEngine;

public class DungeonThreeTeamEditListUi : MonoBehaviour {
  public UILabel _nameLb;
  public UILabel _lvLb;
  public UILabel _joinLb;
  public UISprite _iconSp;
  public UISprite _frameSp;
  public UISprite _elementSp;
  public UISprite _starSp;

  public GameObject _joinUi;

  #region member vars
  // 캐릭터 아이디
  int _charId;
  // 소유자
  Popup _owner;
  #endregion

  void Start() {
  }

  public void SetInfo(Popup owner, int charId) {
    _owner = owner;
    _charId = charId;

    Refresh();
  }

  public void Refresh() {
    CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_charId);
    Res.Character charInfo = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charId);
    Res.Element elementInfo = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charInfo._elementId);
    Res.Grade gradeInfo = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(charData._grade);

    _iconSp.spriteName = charInfo._iconSpName;
    _elementSp.spriteName = elementInfo._elementSpName;
    _frameSp.spriteName = gradeInfo._frameSpName;
    _starSp.spriteName = gradeInfo._starSpName;

    _nameLb.text = ResourceMgr.GetCapt(charInfo._nameCaptId);
    _lvLb.text = string.Format(ConstHelper.kLevelFormat, charData._level);

    // The join marker appears when teamInfo reports the character as constrained for
    // Dungeon3Battle. Refresh recomputes it on each call, so calling Refresh after a team change
    // updates the marker.
    bool constrainCharacter = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.ConstrainsCharactersByBattleType(BattleType.Dungeon3Battle, _charId);
    NGUITools.SetActiveSelf(_joinUi, constrainCharacter);

    // The join caption is set on every refresh, whether or not the marker is visible.
    _joinLb.text = ResourceMgr.GetCapt("join");
  }

  public void OnClick() {
    SoundMgr.PlayClickSound();

    _owner.OnSelectItem(_charId);
  }
}
