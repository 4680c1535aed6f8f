/*
 * Saved team state: owned characters, stage placements selected by _currPlacementIdx, one dungeon
 * placement list and three-team placements. Characters are found by _charId, and ability changes
 * are forwarded to the matching CharacterData. SwitchTeamPlacement swaps two slots in the
 * placement list chosen by battle type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class TeamData
{
    /// <summary>
    /// Index into _placementList that AddCharacter writes to; it must be a valid index.
    /// </summary>
    public int _currPlacementIdx;
    public List<CharacterData> _characterList = new List<CharacterData>();
    public List<PlacementData> _placementList = new List<PlacementData>();
    public List<int> _dungeonPlacements = new List<int>();
    /// <summary>
    /// Unlike the other lists, it has no initializer here, so Dungeon3Battle swaps need it assigned
    /// first.
    /// </summary>
    public List<PlacementData> _threeTeamPlacements;

    public TeamData() { }

    /// <summary>
    /// An unowned character reports level 1.
    /// </summary>
    public int GetCharacterLv(int charId)
    {
        CharacterData data = GetCharacterData(charId);
        if (data == null)
            return 1;

        return data._level;
    }

    public CharacterData GetCharacterData(int charId)
    {
        CharacterData ret = _characterList.Find((CharacterData inCharData) => 
            { return inCharData._charId == charId; });

        return ret;
    }

    /// <summary>
    /// Upserts by _charId and also passes the character to the current placement.
    /// </summary>
    public void AddCharacter(CharacterData charData)
    {
        int idx = _characterList.FindIndex((CharacterData inCharData) => 
            { return inCharData._charId == charData._charId; });

        if (idx < 0)
            _characterList.Add(charData);
        else
            _characterList[idx] = charData;

        _placementList[_currPlacementIdx].AddCharacter(charData);
    }

    /// <summary>
    /// This and the next three methods require the character to be owned. A null lookup is
    /// dereferenced directly.
    /// </summary>
    public void AddAbility(int charId, int abilityId)
    {
        CharacterData charData = GetCharacterData(charId);
        charData.AddAbility(abilityId);
    }

    public void UpgradeAbility(int charId, int abilityId)
    {
        CharacterData charData = GetCharacterData(charId);
        charData.UpgradeAbility(abilityId);
    }

    public void AbilityLevelUp(int charId, int abilityId)
    {
        CharacterData charData = GetCharacterData(charId);
        charData.AbilityLevelUp(abilityId);
    }
        
    public void ChangeAbility(int charId, List<int> equipAbilitys)
    {
        CharacterData charData = GetCharacterData(charId);
        charData.ChangeAbility(equipAbilitys);
    }

    public List<int> GetPlacementCharacterList(int placementIdx)
    {
        return _placementList[placementIdx]._placementCharacterList;
    }

    public void ResetLv()
    {
        for (int i = 0; i < _characterList.Count; i++)
        {
            _characterList[i].ResetLv();
        }
    }

    /// <summary>
    /// Swaps two slots in place. Example: slots 0 and 2 of [5, 7, 9] give [9, 7, 5]. Any other
    /// battle type leaves currPlacement null.
    /// </summary>
    public void SwitchTeamPlacement(BattleType battleType, int teamIdx, int placementSlotIdx1, int placementSlotIdx2)
    {
        List<int> currPlacement = null;
        switch (battleType)
        {
            case BattleType.Stage:
                currPlacement = _placementList[teamIdx]._placementCharacterList;
                break;

            case BattleType.Dungeon:
                currPlacement = _dungeonPlacements;
                break;

            case BattleType.Dungeon3Battle:
                currPlacement = _threeTeamPlacements[teamIdx]._placementCharacterList;
                break;
        }

        int charId1 = currPlacement[placementSlotIdx1];
        int charId2 = currPlacement[placementSlotIdx2];
        currPlacement[placementSlotIdx2] = charId1;
        currPlacement[placementSlotIdx1] = charId2;
    }
}
