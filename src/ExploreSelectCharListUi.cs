/*
 * A character row for exploration selection that keeps the CharacterData it was given. It draws
 * the character's icon, element, grade frame, stars, name and level, and on click passes the
 * character id to the owner's OnSelect.
 */
using UnityEngine;

public class ExploreSelectCharListUi : MonoBehaviour {
  public UILabel _nameLb;
  public UILabel _lvLb;
  public UISprite _iconSp;
  public UISprite _frameSp;
  public UISprite _elementSp;
  public UISprite _starSp;

  #region member vars
  // 캐릭터 데이터
  CharacterData _charData;
  // 소유자
  ExploreSelectCharacterPopup _owner;
  #endregion

  void Start() {
  }

  public void SetInfo(ExploreSelectCharacterPopup owner, CharacterData charData) {
    _owner = owner;
    _charData = charData;

    Refresh();
  }

  public void Refresh() {
    // Level and grade are read from the stored CharacterData object, while icon, element and name
    // come from the character and element tables looked up by its id.
    Res.Character charInfo = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_charData._charId);
    Res.Element elementInfo = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charInfo._elementId);
    Res.Grade gradeInfo = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(_charData._grade);
    
    _iconSp.spriteName = charInfo._iconSpName;
    _elementSp.spriteName = elementInfo._elementSpName;
    _frameSp.spriteName = gradeInfo._frameSpName;
    _starSp.spriteName = gradeInfo._starSpName;

    _nameLb.text = ResourceMgr.GetCapt(charInfo._nameCaptId);
    _lvLb.text = string.Format(ConstHelper.kLevelFormat, _charData._level);
  }

  public void OnClick() {
    SoundMgr.PlayClickSound();

    _owner.OnSelect(_charData._charId);
  }
}
