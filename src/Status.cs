/*
 * Computes a character's final stat values from its resource row and the live game state. Init
 * must run first to set the owner, the ids and the row loaded for charId. GetStatusValue builds a
 * percent bonus and hands it to CommonUtil.GetStatusValue with grade, level, abilities and mask.
 * For allies, and for enemies where the dungeon applies relics, the bonus includes relic,
 * commander and emblem values. Those same characters later get a second percent from relic options
 * and costume level.
 */
using System.Collections.Generic;
using UnityEngine;


public class Status
{
    private int _charId;
    private int _costumeId;
    private int _emblemId;
    private Character _owner;
    private Res.Character _resData;

    public Status()
    {

    }

    public void Init(int charId, Character owner, int costumeId, int emblemId)
    {
        _costumeId = costumeId;
        _emblemId = emblemId;
        _charId = charId;
        _owner = owner;
        _resData = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId);
    }

    public float GetStatusValue(StatusIndex index, ElementType elementType, int grade, int lv, SkillApplyPoint mask)
    {
        float value = 0;
        List<AbilityData> curAbilitys = _owner.abilitys;
        
        // 능력치
        float applyPerValue = _owner.abilityMgr.GetStatusValue(index);
        // Allies always take this branch; enemies take it only when the dungeon enemy info says
        // relics apply.
        if (_owner.isEnemy == false || (_owner.isEnemy == true && DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.IsApplyRelic()))
        {
            // 유물 효과
            applyPerValue += DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(RelicType.AllStat);

            // 군단장 스텟 효과
            applyPerValue += DontDestroySingleton<GameMgr>.Instance.gameInfo.commanderInfo.GetStatusValue(index, elementType);

            // 직각 스탯 효과
            if (_emblemId != ConstHelper.kInvalidValue)
            {
                Res.Emblem emblemData = DontDestroySingleton<ResourceMgr>.Instance.emblemLoader.GetData(_emblemId);
                applyPerValue += emblemData.GetStatus(index);
            }
        }
        else if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleType == BattleType.Stage)
        {
            // 해당 공격력 % 만큼 추가된 스탯 추가
            if (index == StatusIndex.Attack && lv >= ConstHelper.kAtkMutipleStage)
            {
                // Stage enemies gain extra attack percent every kAtkMutipleStage levels. For
                // example, if the multiple were 10 and lv is 25 with a ratio of 2.0: atkMultiple is 2, and
                // RoundToInt(24 * 2.0) * 2 adds 96.
                int atkMultiple = lv / ConstHelper.kAtkMutipleStage;
                applyPerValue += Mathf.RoundToInt((lv - 1) * _resData._attackRatio) * atkMultiple;
            }
        }
        
        value = CommonUtil.GetStatusValue(index, grade, lv, curAbilitys, applyPerValue, _resData, mask);

        // 코스츔
        if (_owner.isEnemy == false || (_owner.isEnemy == true && DontDestroySingleton<GameMgr>.Instance.gameInfo.dungeonEnemyInfo.IsApplyRelic()))
        {
            // 유물 옵션 퍼센트 값
            int applyWeaponEftPer = DontDestroySingleton<GameMgr>.Instance.gameInfo.relicInfo.GetAccumValue(index);

            // A costume adds to this second percent only when its stat index matches the stat
            // requested.
            if (_costumeId != ConstHelper.kInvalidValue)
            {
                Res.Costume resCostumeData = DontDestroySingleton<ResourceMgr>.Instance.costumeLoader.GetData(_costumeId);
                if (resCostumeData._statIndex == index)
                {
                    CostumeData costumeData = DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.GetCharacterData(resCostumeData._charId).GetCostume(_costumeId);
                    // The percent is the costume's base plus its per-level gain times the owned
                    // costume's level: base 10, gain 2 at level 3 gives 16.
                    applyWeaponEftPer += resCostumeData._statPercentValue + (resCostumeData._addLvUpValue * costumeData._lv);
                }
            }

            // The percent is applied to the value truncated to int, and the result is added back
            // onto the unrounded float.
            int resultValue = MathFunc.GetValuePercent((int)value, applyWeaponEftPer);
            value += resultValue;
        }

        return value;
    }

    public void Reset()
    {

    }

    public void LevelUp()
    {
        // Levels the character up in team info by id; the cached resource row here is not changed.
        DontDestroySingleton<GameMgr>.Instance.gameInfo.teamInfo.LevelUp(_charId);
    }
}
