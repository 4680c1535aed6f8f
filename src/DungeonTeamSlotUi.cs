/*
 * Draws one team slot and its selection highlight. Init must run before any click, since clicks
 * report _idx to the owning DungeonThreeTeamEditPopup through UpdateClickSlot.
 */
using UnityEngine;

/// <summary>
/// One team slot in the three-team dungeon editor, identified by its index across all three teams.
/// </summary>
public class DungeonTeamSlotUi : MonoBehaviour {
  public UILabel _charNameLb;
  public UILabel _charLvLb;
  public UISprite _charSp;
  public UISprite _frameSp;
  public UISprite _elementSp;
  public UISprite _starSp;
  public GameObject _highlightGo;

  #region member vars
  // 0, 1, 2
  int _idx;
  // 캐릭 아이디
  int _charId;
  // 주인장.
  DungeonThreeTeamEditPopup _owner;
  #endregion

  public void Init(DungeonThreeTeamEditPopup owner, int idx) {
    _owner = owner;
    _idx = idx;
  }

  /// <summary>
  /// The highlight is on only when selectedSlotIdx equals this slot's index. An invalid charId
  /// blanks the icon, element and star sprites and both labels, while a valid one loads them from
  /// the character, element and grade data.
  /// </summary>
  public void UpdateUi(int selectedSlotIdx, int charId) {
    _charId = charId;

    NGUITools.SetActiveSelf(_highlightGo, selectedSlotIdx == _idx);

    if(charId == ConstHelper.kInvalidValue) {
      _charSp.spriteName = string.Empty;
      _elementSp.spriteName = string.Empty;
      _starSp.spriteName = string.Empty;

      _charNameLb.text = string.Empty;
      _charLvLb.text = string.Empty;
    } else {
      Res.Character charInfo = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
      Res.Element elementInfo = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(charInfo._elementId);

      _charSp.spriteName = charInfo._iconSpName;
      _elementSp.spriteName = elementInfo._elementSpName;
      _charNameLb.text = ResourceMgr.GetCapt(charInfo._nameCaptId);
      CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(charId);
      Res.Grade gradeInfo = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(charData._grade);
      _charLvLb.text = string.Format(ConstHelper.kLevelFormat, charData._level);

      _frameSp.spriteName = gradeInfo._frameSpName;
      _starSp.spriteName = gradeInfo._starSpName;
    }
  }

  /// <summary>
  /// Toggles only the highlight, for selection changes that do not change which character sits in
  /// the slot.
  /// </summary>
  public void ResetHighlight(int selectedSlotIdx) {
    NGUITools.SetActiveSelf(_highlightGo, selectedSlotIdx == _idx);
  }

  void OnClick() {
    _owner.UpdateClickSlot(_idx);
  }
}
