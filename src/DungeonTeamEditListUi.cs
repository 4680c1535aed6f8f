/*
 * A character row for team editing. It draws the character's icon, element, grade frame, stars,
 * name and level. If an equipped ability is of support type, it also shows a formation buff widget
 * for that support skill. A click passes the character id to the owning popup's OnSelectItem.
 */
using UnityEngine;

public class DungeonTeamEditListUi : MonoBehaviour {
  public UILabel _nameLb;
  public UILabel _lvLb;
  public UISprite _iconSp;
  public UISprite _frameSp;
  public UISprite _elementSp;
  public UISprite _starSp;
  public Transform _formationBuffUiTf;

  FormationBuffUi _formationBuffUi;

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

    var findAbilityDatas = charData.GetEquipAbilitys();
    int idx = findAbilityDatas.FindIndex(data => 
        CommonUtil.GetAbilityType(data._abilityId) == AbilityType.Support);

    Res.SupportSkill supportSkillInfo = null;
    // The buff widget is instantiated once under _formationBuffUiTf and reused on later refreshes;
    // its scale is reset to one after parenting.
    if(idx >= 0) {
      if(_formationBuffUi == null) {
        GameObject formationBuffUiGo = ResourceMgr.InstantiateGameObj(ConstHelper.kFormationBuffUiPfPath, Vector3.zero, Quaternion.identity, _formationBuffUiTf);
        formationBuffUiGo.transform.localScale = Vector3.one;
        _formationBuffUi = formationBuffUiGo.GetComponent<FormationBuffUi>();
      }
      supportSkillInfo = DontDestroySingleton<ResourceMgr>.Instance.supportSkillLoader.GetData(
          findAbilityDatas[idx].GetRealAbilityId());
    } 

    // When no support ability is found, an existing widget receives a null skill, so a reused row
    // does not keep the previous character's buff.
    if(_formationBuffUi != null) {
      _formationBuffUi.UpdateUi(supportSkillInfo);
    }
  }

  public void OnClick() {
    SoundMgr.PlayClickSound();

    _owner.OnSelectItem(_charId);
  }
}
