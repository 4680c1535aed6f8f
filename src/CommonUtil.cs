/*
 * Static helpers shared across the game: parsing table strings into colors, lists and enums,
 * mapping languages to codes, building character stats and combat damage, and small NGUI layout
 * chores. Stats are built in layers. GetStatusValue(index, lv, resData) gives the level-scaled
 * base, and the overloads add flat bonuses. GetAbilityValue then folds in weapons, self-targeted
 * support skills and an ability level-up multiplier, and the UI variant finally applies one
 * percentage from relics and a costume. Most stat and damage methods read data through the
 * ResourceMgr and GameMgr singletons, so that data must be loaded before they run.
 */
using JsonFx.Json;
using Res;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class CommonUtil
{
    public static void Exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Creates className through its default constructor, looking only in the assembly that
    /// declares T, so the name must be the full namespace-qualified name of a type there. When
    /// nothing matches, instance is still overwritten with null and the miss is only logged.
    /// </summary>
    public static void CreateInstanceToString<T>(ref T instance, string className)
    {
        Type type = typeof(T);
        Assembly ass = type.Assembly;
        instance = (T)ass.CreateInstance(className);

        if (instance == null)
        {
            Debug.Log(string.Format("{0} Class not Found!", className));
        }
    }

    /// <summary>
    /// Skips the load only when the widget's object name equals path, and this method never sets
    /// that name itself. A missing asset, or one that is not a Texture2D, leaves mainTexture null.
    /// </summary>
    public static void LoadImg(UITexture target, string path)
    {
        if (target.name != path)
        {
            target.mainTexture = Resources.Load(path) as Texture2D;
        }
    }

    /// <summary>
    /// Reads the first six characters as RRGGBB hex pairs scaled to 0–1, so "FF8000" gives r 1, g
    /// 128/255 ≈ 0.50 and b 0. Alpha is always 1 and any characters past the sixth are ignored.
    /// Null or empty input gives white. A leading '#', non-hex digits or fewer than six characters
    /// make Parse or Substring throw.
    /// </summary>
    public static Color ConvertHexToColor(string hexStr)
    {
        Color color = Color.white;
        if (string.IsNullOrEmpty(hexStr) == false)
        {
            color.r = (float)Int32.Parse(hexStr.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / (float)byte.MaxValue;
            color.g = (float)Int32.Parse(hexStr.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / (float)byte.MaxValue;
            color.b = (float)Int32.Parse(hexStr.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / (float)byte.MaxValue;
            color.a = 1f;

            return color;
        }

        return color;
    }

    /// <summary>
    /// Splits on commas and converts each piece with Convert.ChangeType, so "3,5,8" as int gives
    /// [3, 5, 8]. Null or empty input yields an empty list. Only spaces around the whole string are
    /// trimmed. An empty piece, as in "1,,2", throws for numeric T.
    /// </summary>
    public static List<T> ConvertStrToList<T>(string arrStr)
        where T : IConvertible
    {
        List<T> list = new List<T>();
        if (string.IsNullOrEmpty(arrStr) == true)
        {
            return list;
        }        

        string newArrStr = arrStr;
        newArrStr = newArrStr.Trim(' ');
        string[] valueArr = newArrStr.Split(',');

        for (int i = 0; i < valueArr.Length; ++i)
        {
            T value = (T)Convert.ChangeType(valueArr[i], typeof(T));
            list.Add(value);
        }

        return list;
    }

    /// <summary>
    /// The '/' and ':' in the pattern are replaced by the current culture's separators; the clock
    /// is 24-hour and the trailing Z is literal.
    /// </summary>
    public static string GetUtcNow()
    {
        DateTime time = DateTime.UtcNow;
        return time.ToString("yyyy/MM/dd HH:mm:ssZ");
    }

    /// <summary>
    /// ChineseSimplified and Chinese both become Cn, and ChineseTraditional becomes Tw. Every
    /// language without a case falls back to En.
    /// </summary>
    public static LangType GetLangType(SystemLanguage systemlanguage)
    {
        LangType langType = LangType.En;

        switch (systemlanguage)
        {
            case SystemLanguage.Korean:
                {
                    langType = LangType.Kr;
                }
                break;
            case SystemLanguage.Japanese:
                {
                    langType = LangType.Jp;
                }
                break;
            case SystemLanguage.ChineseSimplified:
                {
                    langType = LangType.Cn;
                }
                break;
            case SystemLanguage.Chinese:
                {
                    langType = LangType.Cn;
                }
                break;
            case SystemLanguage.ChineseTraditional:
                {
                    langType = LangType.Tw;
                }
                break;
        }

        return langType;
    }

    public static string GetLangString(LangType langType)
    {
        string langString = "en";

        switch (langType)
        {
            case LangType.Kr:
                {
                    langString = "kr";
                }
                break;
            case LangType.Jp:
                {
                    langString = "jp";
                }
                break;
            case LangType.Cn:
                {
                    langString = "cn";
                }
                break;
            case LangType.Tw:
                {
                    langString = "tw";
                }
                break;
        }

        return langString;
    }

    /// <summary>
    /// Matching is case-sensitive, so "KR", null or any unknown code gives En. The five codes
    /// round-trip with GetLangString.
    /// </summary>
    public static LangType GetLangType(string langStr)
    {
        LangType langType = LangType.En;

        switch (langStr)
        {
            case "kr":
                {
                    langType = LangType.Kr;
                }
                break;
            case "jp":
                {
                    langType = LangType.Jp;
                }
                break;
            case "cn":
                {
                    langType = LangType.Cn;
                }
                break;
            case "tw":
                {
                    langType = LangType.Tw;
                }
                break;
        }

        return langType;
    }

    public static void AddDamageLabelEffect(string prefabName, string value, Transform ownerTf = null)
    {
        DontDestroySingleton<GameMgr>.Instance.labelEffectMgr.ShowLabelEffect(prefabName, value, ownerTf);
    }

    /// <summary>
    /// Unknown codes give None. The labels from GetStatusAbbreviation differ in case, "Atk" against
    /// "atk", so they do not parse back here.
    /// </summary>
    public static StatusIndex ConvertStatType(string typeStr)
    {
        StatusIndex statIndex = StatusIndex.None;

        switch (typeStr)
        {
            case "atk":
                {
                    statIndex = StatusIndex.Attack;
                }
                break;
            case "spd":
                {
                    statIndex = StatusIndex.Speed;
                }
                break;
            case "hp":
                {
                    statIndex = StatusIndex.Hp;
                }
                break;
            case "def":
                {
                    statIndex = StatusIndex.Defense;
                }
                break;
            case "mdef":
                {
                    statIndex = StatusIndex.MagicDefense;
                }
                break;
        }

        return statIndex;
    }

    public static ElementType ConvertElementType(string elementTypeStr)
    {
        ElementType elementType = ElementType.None;

        switch (elementTypeStr)
        {
            case "fire":
                {
                    elementType = ElementType.Fire;
                }
                break;
            case "water":
                {
                    elementType = ElementType.Water;
                }
                break;
            case "wind":
                {
                    elementType = ElementType.Wind;
                }
                break;
        }

        return elementType;
    }

    public static ArmyType ConvertArmyType(string typeStr)
    {
        ArmyType armyType = ArmyType.None;

        switch (typeStr)
        {
            case "infantry":
                {
                    armyType = ArmyType.Infantry;
                }
                break;
            case "armor":
                {
                    armyType = ArmyType.Armor;
                }
                break;
            case "magician":
                {
                    armyType = ArmyType.Magician;
                }
                break;
        }

        return armyType;
    }

    /// <summary>
    /// Integer division by kAbilityTypeDelimiter (10000) drops the lower digits, so 20305 gives 2,
    /// which is cast straight to AbilityType.
    /// </summary>
    public static AbilityType GetAbilityType(int abilityId)
    {
        AbilityType abilityType = (AbilityType)(abilityId / ConstHelper.kAbilityTypeDelimiter);

        return abilityType;
    }

    /// <summary>
    /// Dividing by 100 gives 20305 → 203, so the category still carries the type digits.
    /// </summary>
    public static int GetAbilityCategory(int abilityId)
    {
        int abilityCategory = abilityId / ConstHelper.kAbilityCategoryDelimiter;

        return abilityCategory;
    }

    /// <summary>
    /// Fire beats Wind, Water beats Fire and Wind beats Water for +0.2, and the reverse pairs give
    /// -0.2. Any other pair, such as equal elements or None, gives 0. An element weapon doubles the
    /// result, so Water on Fire becomes +0.4.
    /// </summary>
    public static float GetElementRatio(ElementType attacker, ElementType victim, bool isElementWeapon)
    {
        float ratio = 0f;
        if ((attacker == ElementType.Fire && victim == ElementType.Wind) ||
            (attacker == ElementType.Water && victim == ElementType.Fire) ||
            (attacker == ElementType.Wind && victim == ElementType.Water))
        {
            ratio = 0.2f;
        }
        else if ((attacker == ElementType.Wind && victim == ElementType.Fire) ||
            (attacker == ElementType.Fire && victim == ElementType.Water) ||
            (attacker == ElementType.Water && victim == ElementType.Wind))
        {
            ratio = -0.2f;
        }

        if (isElementWeapon == true)
        {
            ratio *= 2f;
        }

        return ratio;
    }

    public static float GetArmyTypeRatio(Character attacker, ArmyType victim)
    {
        float ratio = 0f;
        if (attacker.ExistActionSkill(victim) == true)
        {
            ratio = 0.2f;
        }

        return ratio;
    }

    public static string GetStatusAbbreviation(StatusIndex index)
    {
        string value = string.Empty;
        switch (index)
        {
            case StatusIndex.Hp:
                {
                    value = "Hp";
                }
                break;
            case StatusIndex.Attack:
                {
                    value = "Atk";
                }
                break;
            case StatusIndex.Speed:
                {
                    value = "Spd";
                }
                break;
            case StatusIndex.Defense:
                {
                    value = "Def";
                }
                break;
            case StatusIndex.MagicDefense:
                {
                    value = "Mdef";
                }
                break;
        }

        return value;
    }

    /// <summary>
    /// Table base plus (lv - 1) times the per-level ratio, rounded to the nearest integer, so level
    /// 1 is the bare base. Example: _hp 100, _hpRatio 1.3 and lv 4 give 100 + RoundToInt(3.9) =
    /// 104. An index outside the five stats returns 0.
    /// </summary>
    public static float GetStatusValue(StatusIndex index, int lv, Res.Character resData)
    {
        float StatValue = 0f;
        int addLv = lv - 1;

        switch (index)
        {
            case StatusIndex.Hp:
                {
                    StatValue = resData._hp + Mathf.RoundToInt(addLv * resData._hpRatio);
                }
                break;

            case StatusIndex.Attack:
                {
                    StatValue = resData._attack + Mathf.RoundToInt(addLv * resData._attackRatio);
                }
                break;

            case StatusIndex.Speed:
                {
                    StatValue = resData._speed + Mathf.RoundToInt(addLv * resData._speedRatio);
                }
                break;

            case StatusIndex.Defense:
                {
                    StatValue = resData._defense + Mathf.RoundToInt(addLv * resData._defenseRatio);
                }
                break;

            case StatusIndex.MagicDefense:
                {
                    StatValue = resData._magicDefense + Mathf.RoundToInt(addLv * resData._magicDefenseRatio);
                }
                break;
        }

        return StatValue;
    }

    /// <summary>
    /// Flat bonuses come first: the level base, then outsideValue, then the grade's _stat. A null
    /// ability list returns there. Otherwise GetAbilityValue runs last, so its level-up multiplier
    /// also scales these flat bonuses.
    /// </summary>
    public static float GetStatusValue(StatusIndex index, int grade, int lv, List<AbilityData> abilitys, float outsideValue, Res.Character resData, SkillApplyPoint pointMask)
    {
        float StatValue = GetStatusValue(index, lv, resData);

        StatValue += outsideValue;

        Grade resGrade = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(grade);
        StatValue += resGrade._stat;

        if (abilitys == null)
        {
            return StatValue;
        }

        StatValue = GetAbilityValue(index, StatValue, abilitys, pointMask);

        return StatValue;
    }

    /// <summary>
    /// The flat part adds, in order, the level base, relic AllStat, the commander bonus for this
    /// stat and element, the emblem when its id is not kInvalidValue, and the grade stat. Abilities
    /// come next, then one percentage. A null ability list returns after the flat part, skipping
    /// both abilities and the percentage.
    /// </summary>
    public static float GetStatusValueForUi(StatusIndex index, ElementType elementType, int grade, int lv, int costumeId, int emblemId, List<AbilityData> abilitys, Res.Character resData, SkillApplyPoint pointMask)
    {
        float StatValue = GetStatusValue(index, lv, resData);
        
        StatValue += DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AllStat);

        StatValue += DontDestroySingleton<GameMgr>.Instance.gameInfo.commanderInfo.GetStatusValue(index, elementType);

        if (emblemId != ConstHelper.kInvalidValue)
        {
            Res.Emblem resEmblem = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(emblemId);
            StatValue += resEmblem.GetStatus(index);
        }

        Grade resGrade = DontDestroySingleton<ResourceMgr>.Instance.gradeLoader.GetData(grade);
        StatValue += resGrade._stat;

        if (abilitys == null)
        {
            return StatValue;
        }

        StatValue = GetAbilityValue(index, StatValue, abilitys, pointMask);

        // The percentage sums the relic bonus for this stat with the costume's percent and
        // per-level increase, applied only when the costume boosts this same stat. Relic 10 plus
        // costume 5 on a stat of 200 adds 30, for 230.
        int relicValue = DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(index);
        
        if (costumeId != ConstHelper.kInvalidValue)
        {
            Res.Costume resCostume = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(costumeId);
            if (resCostume._statIndex == index)
            {
                CostumeData costumeData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(resData._resIdx).GetCostume(costumeId);
                relicValue += (resCostume._statPercentValue + (resCostume._addLvUpValue * costumeData._lv));
            }
        }
        
        // StatValue is cast to int before the percentage, so its fraction is dropped, and the
        // bonus itself is truncated as well.
        int addValue = MathFunc.GetValuePercent((int)StatValue, relicValue);
        StatValue += addValue;

        return StatValue;
    }

    /// <summary>
    /// Weapons add _statValue when their stat type matches. A support skill adds its matching
    /// values only when its apply point is exactly kAlways, pointMask holds those bits, and it
    /// targets the character itself. Separately, every ability whose _lvUpStatType matches adds
    /// _lvUpStatRatio times its level to a multiplier. That multiplier is applied last, at 10% per
    /// unit, to the whole total. Example: total 200 and ratio 0.5 at level 4 give 200 * 2.0 * 0.1 =
    /// 40, so 240.
    /// </summary>
    private static float GetAbilityValue(StatusIndex index, float inValue, List<AbilityData> abilitys, SkillApplyPoint pointMask)
    {
        float StatValue = inValue;

        float weaponLvUpAmount = 0f;

        for (int j = 0; j < abilitys.Count; ++j)
        {
            AbilityData ability = abilitys[j];

            Res.Ability resAbility = ResourceMgr.GetAbility(ability.GetRealAbilityId());

            if (resAbility.loaderType == Res.LoaderType.kWeaponLoader)
            {
                Res.Weapon resWeapon = resAbility as Res.Weapon;
                if (resWeapon._statType == index)
                {
                    StatValue += resWeapon._statValue;
                }
            }
            else if (resAbility.loaderType == Res.LoaderType.kSupportSkillLoader)
            {
                Res.SupportSkill resSupportSkill = resAbility as Res.SupportSkill;
                if (resSupportSkill._applyPoint == SkillApplyPoint.kAlways && (resSupportSkill._applyPoint & pointMask) == resSupportSkill._applyPoint
                    && resSupportSkill._target == SkillTarget.MySelf)
                {
                    StatValue += GetSkillValue(index, resSupportSkill);
                }
            }

            if (resAbility._lvUpStatType == index)
            {
                weaponLvUpAmount += resAbility._lvUpStatRatio * ability._level;
            }
        }

        float weaponLvUpValue = StatValue * weaponLvUpAmount * 0.1f;
        StatValue += weaponLvUpValue;

        return StatValue;
    }

    /// <summary>
    /// _statTypes and _statValues are parallel lists read by the same index, so _statValues needs
    /// an entry for every position of _statTypes. Repeated stat types all add up.
    /// </summary>
    private static float GetSkillValue(StatusIndex index, Res.SupportSkill resSKill)
    {
        float value = 0f;
        for (int i = 0; i < resSKill._statTypes.Count; ++i)
        {
            if (resSKill._statTypes[i] == index)
            {
                value += resSKill._statValues[i];
            }
        }

        return value;
    }

    /// <summary>
    /// Order of steps: the attack stat, plus attack times the summed element and army-type ratios
    /// (truncated), plus any attacker turn skill. Then defense or magic defense is subtracted,
    /// chosen by the attacker element's attack type, then any target turn skill, with a floor of 1.
    /// With onlyDisp true no turn skill is activated. Example: attack 100 with Fire on Wind, an
    /// element weapon and an army match (0.4 + 0.2) gives 160, and defense 40 leaves 120.
    /// </summary>
    public static int CalcDamage(Character attacker, Character targetChar, SkillApplyPoint attackerMask, SkillApplyPoint victimMask, bool onlyDisp, bool mainDmg = true)
    {
        Res.Character atkResChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(attacker.charId);
        Res.Element atkResElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(atkResChar._elementId);

        Res.Character defResChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(targetChar.charId);
        Res.Element defResElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(defResChar._elementId);

        int attack = attacker.GetStatusValue(StatusIndex.Attack, attackerMask);

        // Owning the elementAtk action skill doubles the element ratio only, not the army-type
        // ratio added after it.
        bool isElementWeapon = attacker.ExistActionSkill(ConstHelper.kSkillActionElementAtk);
        float elementRatio = GetElementRatio(atkResElement._elementType, defResElement._elementType, isElementWeapon);
        elementRatio += GetArmyTypeRatio(attacker, defResChar._armyType);
        int elementDamage = (int)((attack * elementRatio));

        attack += elementDamage;

        // Turn skills act only when one is set and currTurn is 0. The attacker's skill receives
        // the attack already boosted by both ratios, while the target's skill receives it after
        // defense has been subtracted.
        if (onlyDisp == false && string.IsNullOrEmpty(attacker.turnSkillId) == false && attacker.currTurn == 0)
        {
            attack += attacker.ActivateTurnSkill(SkillApplyPoint.kAttack, attack, atkResElement._attackType, targetChar, mainDmg);
        }

        if (atkResElement._attackType == AttackType.Atk)
        {
            int defense = targetChar.GetStatusValue(StatusIndex.Defense, victimMask);
            attack -= defense;

            if (onlyDisp == false && string.IsNullOrEmpty(targetChar.turnSkillId) == false && targetChar.currTurn == 0)
            {
                attack -= targetChar.ActivateTurnSkill(SkillApplyPoint.kAttacked, attack, atkResElement._attackType, targetChar, mainDmg);
            }
        }
        else
        {
            int mDefense = targetChar.GetStatusValue(StatusIndex.MagicDefense, victimMask);
            attack -= mDefense;

            if (onlyDisp == false && string.IsNullOrEmpty(targetChar.turnSkillId) == false && targetChar.currTurn == 0)
            {
                attack -= targetChar.ActivateTurnSkill(SkillApplyPoint.kAttacked, attack, atkResElement._attackType, targetChar, mainDmg);
            }
        }

        if (attack <= 0)
        {
            attack = 1;
        }

        return attack;
    }

    /// <summary>
    /// Follows CalcDamage for a raw attack from an element id, but with no weapon doubling, no
    /// army-type ratio and no turn skills.
    /// </summary>
    public static int CalcCommanderDamage(int attack, string attackerElementId, Character targetChar, SkillApplyPoint victimMask)
    {
        Res.Element atkResElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(attackerElementId);

        Res.Character defResChar = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(targetChar.charId);
        Res.Element defResElement = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(defResChar._elementId);

        float elementRatio = GetElementRatio(atkResElement._elementType, defResElement._elementType, false);
        int elementDamage = (int)((attack * elementRatio));

        attack += elementDamage;

        if (atkResElement._attackType == AttackType.Atk)
        {
            int defense = targetChar.GetStatusValue(StatusIndex.Defense, victimMask);
            attack -= defense;
        }
        else
        {
            int mDefense = targetChar.GetStatusValue(StatusIndex.MagicDefense, victimMask);
            attack -= mDefense;
        }

        if (attack <= 0)
        {
            attack = 1;
        }

        return attack;
    }

    /// <summary>
    /// Grade items and AbilityUp get their relic's accumulated value as a flat addition. Every
    /// other item returns origItemCount unchanged.
    /// </summary>
    public static int GetItemCountWithRelic(ItemIndex itemIndex, int origItemCount)
    {
        int itemCount = origItemCount;

        if (itemIndex == ItemIndex.RedGrade || itemIndex == ItemIndex.BlueGrade || itemIndex == ItemIndex.GreenGrade)
        {
            itemCount += DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.GradeUpItem);
        }
        else if (itemIndex == ItemIndex.AbilityUp)
        {
            itemCount += DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AbilityUpItem);
        }

        return itemCount;
    }

    /// <summary>
    /// Counts stages in blocks of kElementChangeStage (25) that include their closing multiple,
    /// cycling through kMaxElementTypeCount (3) indices. Stages 1–25 give 0, 26–50 give 1, 51–75
    /// give 2, and 76 starts again at 0. Exact multiples are pulled back a block, so stage 75 gives
    /// 3 % 3 = 0, which wraps to 2. Stage 0 gives 2.
    /// </summary>
    public static int CalcElementIdxByStage(int stage)
    {
        int idx = (stage / ConstHelper.kElementChangeStage) % ConstHelper.kMaxElementTypeCount;
        if (stage % ConstHelper.kElementChangeStage == 0)
        {
            if (idx == 0)
            {
                idx = ConstHelper.kMaxElementTypeCount - 1;
            }
            else
            {
                --idx;
            }
        }

        return idx;
    }

    public static UIRoot GetUiRoot()
    {
        UIRoot uiRoot = null;

        for (int i = 0; i < UIRoot.list.Count; ++i)
        {
            if (UIRoot.list[i].name == "UI Root")
            {
                uiRoot = UIRoot.list[i];
                break;
            }
        }

        return uiRoot;
    }

    /// <summary>
    /// Setting transform.parent keeps the world position, so local position and scale are reset to
    /// put the child at the grid origin at unit scale.
    /// </summary>
    public static void AddGridChild(GameObject child, UIGrid parent)
    {
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Detaching only after the loop keeps child indices stable while iterating. It also leaves the
    /// grid reporting no children at once, even if destruction happens later.
    /// </summary>
    public static void RemoveGridChild(UIGrid parent)
    {
        for(int i = 0; i < parent.transform.childCount; ++i)
        {
            ResourceMgr.DestroyGameObj(parent.transform.GetChild(i).gameObject, 0f);
        }

        parent.transform.DetachChildren();
    }

    public static void ResetDragPanelPosition(UIPanel dragPanel)
    {
        dragPanel.transform.localPosition = Vector3.zero;
        dragPanel.clipOffset = Vector2.zero;
    }
}
