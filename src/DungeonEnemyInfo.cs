/*
 * Drives enemy teams for a chained dungeon run. CreateEnemyData regenerates the saved line-ups for
 * teams up to _makeStep and records the player's highest character level, grade and ability level
 * as reference values. EnterDungeon, WinBattle and LoseBattle then move _currStep through the
 * teams, and the enemies property exposes the current team's placement. LoseBattle writes back
 * which teams to regenerate on the next creation; _currStep itself is never persisted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DungeonEnemyInfo
{
    DungeonEnemyData _data;
    GameInfo _owner;

    int _highCharLv;
    int _highAbilityLv;
    int _highGrade;
    int _currStep;

    #region Property
    /// <summary>
    /// The reported level grows by 50 per step: a top character level of 30 gives 30, 80 and 130
    /// for steps 0, 1 and 2.
    /// </summary>
    public int highCharLv { get { return _highCharLv + _currStep * 50; } }
    public int highAbilityLv { get { return _highAbilityLv; } }
    public int highGrade { get { return _highGrade; } }
    public int currStep { get { return _currStep; } }
    /// <summary>
    /// Indexes the saved teams by the current step, so the list must already hold a team for that
    /// step.
    /// </summary>
    public List<int> enemies { get { return dungeonEnemyData._enemies[_currStep]._placementCharacterList; } }
    #endregion

    #region FirstSetting
    public DungeonEnemyInfo()
    {
    }

    public void FirstSetting(GameInfo owner)
    {
        _owner = owner;

        LoadDataFromLocal();
    }
    #endregion

    #region Manage
    public void SaveDataToLocal()
    {
        SaveMgr.SaveClassData("dungeonEnemy", _data);
    }

    public void LoadDataFromLocal()
    {
        _data = SaveMgr.LoadClassData<DungeonEnemyData>("dungeonEnemy");
        if (_data == null)
        {
            _data = new DungeonEnemyData();
        }
    }

    public string TranslateSaveData()
    {
        return PlayerPrefsSerializer.Encode(_data);
    }

    public void SyncClouadData(string cloudData)
    {
        _data = PlayerPrefsSerializer.Decode<DungeonEnemyData>(cloudData);
    }
    #endregion

    #region DungeonEnemyData
    public DungeonEnemyData dungeonEnemyData { get { return _data; } }
    #endregion

    #region Battle
    public void EnterDungeon() { _currStep = 0; }
    public void WinBattle() { ++_currStep; }
    public void LoseBattle()
    {
        // A loss at step 2 sets _makeStep to 1, so the next creation regenerates teams 0 and 1 and
        // keeps team 2; a loss at step 0 gives -1, which regenerates none.
        _data._makeStep = _currStep - 1;
        _currStep = 0;
    }

    public bool IsApplyRelic()
    {
        // Relics apply only in the three-battle dungeon mode, and only after the first battle has
        // been won.
        if (_owner.battleType == BattleType.Dungeon3Battle && _currStep > 0)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Make Enemy
    public void CreateEnemyData(int dgContinueId)
    {
        Res.DungeonContinue resData = DontDestroySingleton<ResourceMgr>.Instance.dungeonContinueLoader.GetData(dgContinueId);
        // Reset fills in the team list on first use; existing teams are regenerated only up to
        // _makeStep.
        _data.Reset();

        int maxTeamCount = ConstHelper.kThreeBattleMaxTeamCount;

        for (int teamIdx = 0; teamIdx < maxTeamCount; ++teamIdx)
        {
            if (_data._makeStep < teamIdx)
            {
                break;
            }
            _data._enemies[teamIdx].Reset();
            MakeEnemies(teamIdx, resData);
        }
        // Marks the generation as consumed until LoseBattle or a fresh list sets a new step.
        _data._makeStep = ConstHelper.kInvalidValue;

        // The highs start at 1 and take the maximum over every team character and each of its
        // abilities.
        _highCharLv = _highAbilityLv = _highGrade = 1;
        List<CharacterData> charDataList = _owner.teamInfo.teamData._characterList;
        int charDataCount = charDataList.Count;
        for (int i = 0; i < charDataCount; ++i)
        {
            CharacterData charData = charDataList[i];
            if (_highCharLv < charData._level)
            {
                _highCharLv = charData._level;
            }
            if (_highGrade < charData._grade)
            {
                _highGrade = charData._grade;
            }
            for (int j = 0; j < charData._abilitys.Count; j++)
            {
                AbilityData abiData = charData._abilitys[j];
                if (_highAbilityLv < abiData._level)
                {
                    _highAbilityLv = abiData._level;
                }
            }
        }
    }

    /// <summary>
    /// Each team gets two front-line and two back-line enemies, drawn without replacement from
    /// their resource pools, so each pool needs at least two entries. Draws within one line are
    /// distinct, but the same id can appear in both lines.
    /// </summary>
    void MakeEnemies(int teamIdx, Res.DungeonContinue resData)
    {
        List<int> chars = new List<int>();
        chars.AddRange(resData._frontLineEnemies);
        int frontLineCount = 2;
        for (int i = 0; i < frontLineCount; ++i)
        {
            int firstIdx = Random.Range(0, chars.Count);
            int charId = chars[firstIdx];
            // Front-line slots run from 0 to kFrontLineCount, and back-line slots from
            // kFrontLineCount to kTeamSlotCount; the integer Random.Range excludes its upper
            // bound.
            FindEmptySlot(teamIdx, 0, ConstHelper.kFrontLineCount, charId);
            chars.RemoveAt(firstIdx);
        }

        chars.Clear();
        chars.AddRange(resData._backLineEnemies);
        int backLineCount = 2;
        for (int i = 0; i < backLineCount; ++i)
        {
            int firstIdx = Random.Range(0, chars.Count);
            int charId = chars[firstIdx];
            FindEmptySlot(teamIdx, ConstHelper.kFrontLineCount, ConstHelper.kTeamSlotCount, charId);
            chars.RemoveAt(firstIdx);
        }
    }

    /// <summary>
    /// Picks random indices in [min, max) and recurses on each miss until it finds a slot holding
    /// kInvalidValue, so the range must contain a free slot.
    /// </summary>
    void FindEmptySlot(int teamIdx, int min, int max, int charId)
    {
        int idx = Random.Range(min, max);
        if (_data._enemies[teamIdx]._placementCharacterList[idx] == ConstHelper.kInvalidValue)
        {
            _data._enemies[teamIdx]._placementCharacterList[idx] = charId;
        }
        else
        {
            FindEmptySlot(teamIdx, min, max, charId);
        }
    }
    #endregion
}
