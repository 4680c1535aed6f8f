/*
 * Shows one ability row in the character info popup's skill tab and lets the player buy, grade up
 * or level up that ability. SetInfo stores the owning popup, the grade tree id and the character
 * id, then Refresh combines the grade tree table with the character's owned ability data to show
 * one of three things: the buy/grade-up button, the level-up button, or an exception label.
 * Refresh also caches _nextAbilityId, _buyPrice and _levelPrice, and the click handlers act on
 * those cached values, so they follow whatever the last Refresh computed. UpdateSkillDescUi and
 * UpdateStatUi then fill the description and stat labels according to the ability's loader type.
 * The click handlers spend items, change team info and ask the owning popup to refresh.
 */
using UnityEngine;

/// <summary>
/// 캐릭터 정보 팝업 스킬 탭 리스트 UI
/// </summary>
public class CharacterInfoAbilityListUi : MonoBehaviour
{
    public UILabel _nameLb;
    public UILabel _lvLb;
    public UILabel _statTitleLb;
    public UILabel _statLb;
    public UILabel _upgradeStatTitleLb;
    public UILabel _upgradeStatLb;
    public UILabel _upgradePlusStatLb;
    public UILabel _descLb;
    public UILabel _levelUpPriceLb;
    public UILabel _buyPriceLb;
    public UILabel _buyBtLb;
    public UILabel _btExceptionLb;
    public UILabel _equippedLb;
    public UILabel _lvUpBtLb;
    public UISprite _iconSp;
    public GameObject _levelUpBt;
    public UIButton _buyBt;
    public Transform _formationBuffUiTf;

    /// <summary>
    /// Created by UpdateStatUi the first time a support skill is shown, kept afterwards, and
    /// cleared with UpdateUi(null) when a weapon or turn skill is shown.
    /// </summary>
    FormationBuffUi _formationBuffUi;
    /// <summary>
    /// Id of a grade tree row, not of a concrete ability; the ability shown is the tree entry at
    /// the character's current tree index, or entry 0 when the ability is not owned.
    /// </summary>
    int _abilityId;
    int _charId;
    /// <summary>
    /// Holds the following tree entry only when Refresh reaches the grade-cap branch; otherwise it
    /// is kInvalidValue. OnClickEquipBt uses it to choose between AddAbility and UpgradeAbility.
    /// </summary>
    int _nextAbilityId;
    /// <summary>
    /// Gem price cached by UpdateBuyBtUi and spent by OnClickEquipBt.
    /// </summary>
    long _buyPrice;
    /// <summary>
    /// AbilityUp item price cached only on the plain level-up branch and spent by OnClickUpgradeBt.
    /// </summary>
    long _levelPrice;
    CharacterInfoPopup _owner;

    void Start()
    {
        // Refresh reads the ids stored by SetInfo, so the row is drawn again when Unity calls
        // Start.
        Refresh();
    }

    /// <summary>
    /// 정보 셋
    /// </summary>
    public void SetInfo(CharacterInfoPopup owner, int abilityId, int charId)
    {
        _owner = owner;
        _abilityId = abilityId;
        _charId = charId;

        Refresh();
    }

    /// <summary>
    /// UI 갱신
    /// </summary>
    public void Refresh()
    {
        _lvUpBtLb.text = ResourceMgr.GetCapt("lv_up");
        // The grade tree row's _tree list holds ability ids in upgrade order, and the character's
        // _treeIdx points into it.
        Res.GradeTreeAbility data = DontDestroySingleton<ResourceMgr>.Instance.gradeTreeAbilityLoader.GetData(_abilityId);
        Res.Ability resAbility = null;

        CharacterData charData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(_charId);
        AbilityData abilityData = charData.GetAbilityData(_abilityId);
        // Reset on every refresh so a next id left over from an earlier state cannot send the
        // equip button to UpgradeAbility.
        _nextAbilityId = ConstHelper.kInvalidValue;

        // Stays 0 for an unowned ability, which hides the level label and makes the accumulated
        // stat read +0.0%.
        int currLv = 0;
        bool equipped = charData._equipAbilitys.Contains(_abilityId);

        // Button state is reset before branching, and each branch below then decides which buttons
        // and labels are visible.
        _buyBt.isEnabled = true;
        NGUITools.SetActiveSelf(_btExceptionLb.gameObject, false);

        // 스킬을 가지고 있는 경우
        if (abilityData != null)
        {
            // The owned stage is the tree entry at the stored index, so the stats shown are those
            // of the current stage, not of the first one.
            int currAbilityId = data._tree[abilityData._treeIdx];
            resAbility = ResourceMgr.GetAbility(currAbilityId);
            currLv = abilityData._level;

            // 최고레벨
            if (currLv == 50)
            {
                // Level 50 is checked before the grade cap, so at 50 both buttons are hidden and
                // only the max-level caption shows.
                SetActiveBts(false, false);
                NGUITools.SetActiveSelf(_btExceptionLb.gameObject, true);
                NGUITools.SetActiveSelf(_upgradePlusStatLb.gameObject, false);
                _btExceptionLb.text = ResourceMgr.GetCapt("max_lv");
            }
            // 다음 스킬로 넘어갈수있는지
            else if (currLv >= (resAbility._grade * 10))
            {
                // An ability stops levelling at grade × 10 (for example, grade 2 stops at level
                // 20) and can only move on to the next tree entry.
                FindNextAbilityId(data, abilityData._treeIdx);
                Res.Ability nextData = ResourceMgr.GetAbility(_nextAbilityId);
                NGUITools.SetActiveSelf(_upgradePlusStatLb.gameObject, false);

                // 조건 만족
                if (resAbility._grade < charData._grade && nextData._grade <= charData._grade)
                {
                    // Grade-up needs the current grade below the character's grade and the next
                    // grade no higher than it. With character grade 3, current grade 2 and next
                    // grade 3, both tests pass; with character grade 2, the first test fails.
                    UpdateBuyBtUi(nextData, ResourceMgr.GetCapt("ability_grade_up"));
                }
                // 등급부족
                else
                {
                    SetActiveBts(false, false);
                    NGUITools.SetActiveSelf(_btExceptionLb.gameObject, true);
                    // The caption gets the next stage's grade, which is the grade the character
                    // must reach.
                    _btExceptionLb.text = string.Format(ResourceMgr.GetCapt("ability_condition"), nextData._grade);
                }
            }
            else
            {
                // Price of the level that would be reached; at level 4 this is the cost for level
                // 5.
                _levelPrice = MathFunc.CalcAbilityLvUp(currLv + 1);
                _levelUpPriceLb.text = MathFunc.CalcNumber(_levelPrice);
                SetActiveBts(false, true);
                NGUITools.SetActiveSelf(_upgradePlusStatLb.gameObject, true);

                // Shows the gain of one more level next to the accumulated total written further
                // down.
                _upgradePlusStatLb.text = string.Format("+{0}%", resAbility._lvUpStatRatio);
            }
        }
        // 스킬이 없는경우
        else
        {
            // An unowned ability is always offered at its first stage, and only when the
            // character's grade is at least that stage's grade.
            int firstId = data._tree[0];
            resAbility = ResourceMgr.GetAbility(firstId);

            if (resAbility._grade > charData._grade)
            {
                SetActiveBts(false, false);
                NGUITools.SetActiveSelf(_btExceptionLb.gameObject, true);
                _btExceptionLb.text = string.Format(ResourceMgr.GetCapt("ability_condition"), resAbility._grade);
            }
            else
            {
                UpdateBuyBtUi(resAbility, ResourceMgr.GetCapt("buy"));
            }
            
            SetActiveEquippedLb(false);
            NGUITools.SetActiveSelf(_upgradePlusStatLb.gameObject, false);
        }

        // Runs after both branches, so the equipped label finally reflects whether the character's
        // equip list contains this ability.
        SetActiveEquippedLb(equipped);
            
        if (currLv > 0)
        {
            NGUITools.SetActiveSelf(_lvLb.gameObject, true);
            // The level label is shown only for owned abilities with a level above zero.
            _lvLb.text = string.Format(ConstHelper.kPlusValue, currLv);
        }
        else
        {
            NGUITools.SetActiveSelf(_lvLb.gameObject, false);
        }

        _iconSp.spriteName = resAbility._iconSpName;
        _iconSp.gradientTop = resAbility._iconSpColor;
        _nameLb.text = ResourceMgr.GetCapt(resAbility._nameCaptId);
        _upgradeStatTitleLb.text = CommonUtil.GetStatusAbbreviation(resAbility._lvUpStatType);
        // The accumulated stat is the ratio times the level; a ratio of 1.5 at level 4 shows
        // +6.0%.
        _upgradeStatLb.text = string.Format("+{0:0.0}%", resAbility._lvUpStatRatio * currLv);

        // Order matters here. UpdateSkillDescUi overwrites both upgrade stat labels for turn
        // skills, and UpdateStatUi runs last so that, for weapons, it can replace the description
        // with the weapon's skill text or hide it.
        UpdateSkillDescUi(resAbility, currLv);
        UpdateStatUi(resAbility);
    }

    /// <summary>
    /// Stat UI 갱신
    /// </summary>
    void UpdateStatUi(Res.Ability resAbility)
    {
        // 무기일경우
        if (resAbility.loaderType == Res.LoaderType.kWeaponLoader)
        {
            NGUITools.SetActiveSelf(_statTitleLb.gameObject, true);
            NGUITools.SetActiveSelf(_statLb.gameObject, true);
            // Weapon rows show the weapon's own stat, and the buff UI is cleared further down.
            Res.Weapon weaponInfo = resAbility as Res.Weapon;

            // Only an attack stat is printed; any other stat type leaves both labels blank.
            if (weaponInfo._statType == StatusIndex.Attack)
            {
                _statTitleLb.text = CommonUtil.GetStatusAbbreviation(weaponInfo._statType);
                _statLb.text = weaponInfo._statValue.ToString();
            }
            else
            {
                _statTitleLb.text = string.Empty;
                _statLb.text = string.Empty;
            }

            // 무기스킬
            if (weaponInfo._skill != ConstHelper.kInvalidValue)
            {
                Res.Ability skill = ResourceMgr.GetAbility(weaponInfo._skill);
                // The weapon's attached skill is described with kInvalidValue as its level instead
                // of the row's current level.
                UpdateSkillDescUi(skill, ConstHelper.kInvalidValue);
            }
            else
            {
                NGUITools.SetActiveSelf(_descLb.gameObject, false);
            }

            // 지원스킬 UI 제거
            if (_formationBuffUi != null)
            {
                _formationBuffUi.UpdateUi(null);
            }
        }
        // 필살기일경우
        else if (resAbility.loaderType == Res.LoaderType.kTurnSkillLoader)
        {
            // A reused row may have hidden these for a support skill.
            NGUITools.SetActiveSelf(_statTitleLb.gameObject, true);
            NGUITools.SetActiveSelf(_statLb.gameObject, true);
            Res.TurnSkill turnSkill = resAbility as Res.TurnSkill;
            // The title is a fixed literal, not a caption lookup, and the value is the skill's
            // turn count.
            _statTitleLb.text = "Turn";
            _statLb.text = turnSkill._turn.ToString();

            // 지원스킬 UI 제거
            if (_formationBuffUi != null)
            {
                _formationBuffUi.UpdateUi(null);
            }
        }
        // 지원스킬일경우
        else
        {
            NGUITools.SetActiveSelf(_statTitleLb.gameObject, false);
            NGUITools.SetActiveSelf(_statLb.gameObject, false);
            Res.SupportSkill supportSkill = resAbility as Res.SupportSkill;

            if (_formationBuffUi == null)
            {
                // The buff UI prefab is instantiated once under _formationBuffUiTf; its local
                // scale is then set to one so the parent's scale does not change its size.
                GameObject buffUiObj = ResourceMgr.InstantiateGameObj(ConstHelper.kFormationBuffUiPfPath, Vector3.zero, Quaternion.identity, _formationBuffUiTf);
                buffUiObj.transform.localScale = Vector3.one;
                _formationBuffUi = buffUiObj.GetComponent<FormationBuffUi>();
            }

            _formationBuffUi.UpdateUi(supportSkill);
        }
    }

    /// <summary>
    /// 스킬 정보 갱신
    /// </summary>
    void UpdateSkillDescUi(Res.Ability resAbility, int level)
    {
        if (resAbility.loaderType == Res.LoaderType.kSupportSkillLoader)
        {
            // The support description is built from the optional caption followed by a
            // comma-separated stat list.
            string desc = string.Empty;
            Res.SupportSkill supportSkill = resAbility as Res.SupportSkill;

            if (!string.IsNullOrEmpty(resAbility._descCaptId))
            {
                desc = ResourceMgr.GetCapt(resAbility._descCaptId);
            }

            // Each stat adds its abbreviation and signed value. Values 10 and -5 give "<abbr>+10,
            // <abbr>-5", because a negative number already carries its own minus sign.
            for (int i = 0; i < supportSkill._statTypes.Count; ++i)
            {
                if (i != 0)
                {
                    desc += ", ";
                }

                int statValue = supportSkill._statValues[i];

                if (statValue >= 0)
                {
                    desc += string.Format("{0}+{1}", CommonUtil.GetStatusAbbreviation(supportSkill._statTypes[i]), statValue);
                }
                else
                {
                    desc += string.Format("{0}{1}", CommonUtil.GetStatusAbbreviation(supportSkill._statTypes[i]), statValue);
                }
            }

            if (!string.IsNullOrEmpty(supportSkill._action) && supportSkill._actionValue != 0)
            {
                // The assembled text is used as a format string, so the action value fills its {0}
                // placeholder when an action with a nonzero value exists.
                desc = string.Format(desc, supportSkill._actionValue);
            }

            if (supportSkill._hpCondition != ConstHelper.kInvalidValue)
            {
                // The HP condition is substituted the same way, after the action value.
                desc = string.Format(desc, supportSkill._hpCondition);
            }

            // 턴
            if (supportSkill._turn > 0)
            {
                // A positive turn count adds a "(N<turn caption>)" suffix.
                desc += string.Format("({0}{1})", supportSkill._turn, ResourceMgr.GetCapt("turn"));
            }

            NGUITools.SetActiveSelf(_descLb.gameObject, true);
            _descLb.text = desc;
        }
        else if (resAbility.loaderType == Res.LoaderType.kTurnSkillLoader)
        {
            NGUITools.SetActiveSelf(_descLb.gameObject, true);
            Res.TurnSkill turnSkill = resAbility as Res.TurnSkill;
            // The value is the base stat plus the truncated ratio × level; base 100, ratio 5 and
            // level 3 give 115.
            int value = turnSkill._statValue + (int)(resAbility._lvUpStatRatio * level);
            _upgradeStatLb.text = string.Format("+{0}%", value);
            // The per-level gain is shown truncated to a whole percent.
            _upgradePlusStatLb.text = string.Format("+{0}%", (int)resAbility._lvUpStatRatio);

            _descLb.text = string.Format(ResourceMgr.GetCapt(resAbility._descCaptId), value);

            // Area damage takes precedence, so a skill with both flags only gets the damage
            // suffix.
            if (turnSkill._areaDmg)
            {
                _descLb.text += ResourceMgr.GetCapt("skill_area_dmg");
            }
            else if (turnSkill._areaHeal)
            {
                _descLb.text += ResourceMgr.GetCapt("skill_area_heal");
            }
        }
        else
        {
            // Weapons and any other loader type show no description here.
            NGUITools.SetActiveSelf(_descLb.gameObject, false);
        }
    }

    /// <summary>
    /// 버튼 Active 변경
    /// </summary>
    void SetActiveBts(bool activeBuyBt, bool activeLvUpBt)
    {
        NGUITools.SetActiveSelf(_buyBt.gameObject, activeBuyBt);
        NGUITools.SetActiveSelf(_levelUpBt, activeLvUpBt);
    }

    /// <summary>
    /// Buy버튼 UI 갱신
    /// </summary>
    void UpdateBuyBtUi(Res.Ability resAbility, string title)
    {
        SetActiveBts(true, false);
        NGUITools.SetActiveSelf(_upgradePlusStatLb.gameObject, false);

        // This price is what OnClickEquipBt checks against and deducts in gems.
        _buyPrice = resAbility._buyPrice;
        _buyPriceLb.text = _buyPrice.ToString();
        _buyBtLb.text = title;
    }

    /// <summary>
    /// 장착중 레이블 활성화
    /// </summary>
    void SetActiveEquippedLb(bool active)
    {
        NGUITools.SetActiveSelf(_equippedLb.gameObject, active);
        // The caption is reassigned on every call, whether or not the label is visible.
        _equippedLb.text = ResourceMgr.GetCapt("equipped");
    }

    /// <summary>
    /// 다음 스킬 ID 검색
    /// </summary>
    void FindNextAbilityId(Res.GradeTreeAbility resGradeTree, int currTreeIdx)
    {
        // Refresh calls this only on the grade-cap branch, and it takes the entry right after the
        // current stage.
        _nextAbilityId = resGradeTree._tree[currTreeIdx + 1];
    }

    /// <summary>
    /// 장착 버튼 클릭
    /// </summary>
    public void OnClickEquipBt()
    {
        SoundMgr.PlayClickSound();

        // Affordability is checked first. On a shortfall the price turns red, and Invoke restores
        // it by method name after 0.5 s, so renaming ResetOrigColorJoinPriceLabel would break that
        // reset.
        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(ItemIndex.Gem, _buyPrice))
        {
            _buyPriceLb.color = Color.red;
            Invoke("ResetOrigColorJoinPriceLabel", 0.5f);
            return;
        }

        // A zero price skips the deduction.
        if (_buyPrice > 0)
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(ItemIndex.Gem, _buyPrice);
        }

        // 스킬 추가
        if (_nextAbilityId == ConstHelper.kInvalidValue)
        {
            // With no next id the ability is bought at its first stage; otherwise the character
            // moves up to the next tree entry.
            DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.AddAbility(_charId, _abilityId);
        }
        // 다음 스킬
        else
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.UpgradeAbility(_charId, _abilityId);
        }

        // This row is not refreshed directly here; the owning popup's refresh is relied on
        // instead.
        _owner.RefreshUi(true, true);
    }

    /// <summary>
    /// 레벨업 버튼 클릭
    /// </summary>
    public void OnClickUpgradeBt()
    {
        SoundMgr.PlayClickSound();

        // Levelling is paid with AbilityUp items, using the same red-then-yellow price warning as
        // buying.
        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.IsHaveItem(ItemIndex.AbilityUp, _levelPrice))
        {
            _levelUpPriceLb.color = Color.red;
            Invoke("ResetOrigColorLevelUpPriceLabel", 0.5f);
            return;
        }

        if (_levelPrice > 0)
        {
            DontDestroySingleton<GameMgr>.Instance.gameInfo.invenInfo.UseItem(ItemIndex.AbilityUp, _levelPrice);
        }

        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.AbilityLevelUp(_charId, _abilityId);
        // The row refreshes first so its level and next price update, and then the popup refreshes
        // with its second flag false.
        Refresh();
        _owner.RefreshUi(true, false);
    }

    /// <summary>
    /// 레벨업 Price Color 원래대로
    /// </summary>
    void ResetOrigColorLevelUpPriceLabel()
    {
        // Yellow is taken as the label's normal colour.
        _levelUpPriceLb.color = Color.yellow;
    }

    /// <summary>
    /// Price Color 원래대로 
    /// </summary>
    void ResetOrigColorJoinPriceLabel()
    {
        _buyPriceLb.color = Color.yellow;
    }

    /// <summary>
    /// 클릭
    /// </summary>
    void OnClick()
    {
        SoundMgr.PlayClickSound();
        // Row clicks select this ability in the owning popup.
        _owner.OnSelectListItemUi(_abilityId);
    }
}
