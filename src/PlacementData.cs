/*
 * One team's slot layout as character ids, with kInvalidValue marking an empty slot; Reset must
 * run before use so the list holds kTeamSlotCount entries.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlacementData {
    public List<int> _placementCharacterList = new List<int>();

    public PlacementData() {
    }

    // 배치 정보를 빈 슬롯으로 만든다.
    public void Reset() {
        _placementCharacterList.Clear();
        for ( int i = 0; i < ConstHelper.kTeamSlotCount; ++i ) {
            _placementCharacterList.Add( ConstHelper.kInvalidValue );
        }
    }

    public void AddCharacter( CharacterData charData ) {
        int empty = FindEmptyPlacement();
        if ( empty >= 0 ) {
            _placementCharacterList[empty] = charData._charId;
        }
    }

    /// <summary>
    /// Returns kInvalidValue once kMaxAllyTeamSlotCount slots are filled, even if empty slots
    /// remain; otherwise it returns the first empty index. AddCharacter does nothing in the full
    /// case.
    /// </summary>
    public int FindEmptyPlacement() {
        int entryCount = 0;

        for ( int i = 0; i < ConstHelper.kTeamSlotCount; ++i ) {
            if ( _placementCharacterList[i] != ConstHelper.kInvalidValue ) {
                ++entryCount;
            }
        }

        if ( entryCount >= ConstHelper.kMaxAllyTeamSlotCount ) {
            return ConstHelper.kInvalidValue;
        }

        int findIdx = _placementCharacterList.FindIndex( ( temp ) => {
            return temp == ConstHelper.kInvalidValue;
        } );

        return findIdx;
    }
}
