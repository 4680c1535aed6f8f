/*
 * Holds one hero's saved progress and the operations that change it: learned abilities with one
 * equip slot per ability type, and costumes tracked by held pieces, consumed pieces, ownership and
 * level. kInvalidValue marks an empty equip slot and no equipped costume. Costume pieces come in
 * through AddCostumePiece, capped at the pieces the costume still needs, and go out through
 * BuyCostume, which first grants ownership and later raises the level. The methods assume
 * _abilitys, _equipAbilitys and _costumes already exist; TeamInfo creates them.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterData {
    public int _charId;
    public int _level;
    public int _grade;       // 영웅의 진화 단계
    public int _criticalHit;
    public int _criticalDmg;
    public List<AbilityData> _abilitys;
    public List<int> _equipAbilitys;   // 장착 특성
    public int _equipCostumeId;
    public List<CostumeData> _costumes;
    public int _equipEmblemId;

    public CharacterData() {
    }

    /// <summary>
    /// Empty slots are skipped; an equipped id missing from _abilitys adds a null entry, since
    /// GetAbilityData returns null for it.
    /// </summary>
    public List<AbilityData> GetEquipAbilitys() {
        List<AbilityData> abilitys = new List<AbilityData>();

        for ( int i = 0; i < _equipAbilitys.Count; ++i ) {
            if ( _equipAbilitys[i] == ConstHelper.kInvalidValue ) {
                continue;
            }

            AbilityData data = GetAbilityData( _equipAbilitys[i] );
            abilitys.Add( data );
        }

        return abilitys;
    }

    public bool IsLearn( int abilityId ) {
        int findIdx = _abilitys.FindIndex( ( temp ) => {
            return abilityId == temp._abilityId;
        } );

        return findIdx >= 0;
    }

    public AbilityData GetAbilityData( int abilityId ) {
        int findIdx = _abilitys.FindIndex( ( temp ) => {
            return abilityId == temp._abilityId;
        } );

        if ( findIdx >= 0 ) {
            return _abilitys[findIdx];
        }

        return null;
    }

    /// <summary>
    /// A new ability starts at level 0 and tree index 0. It is equipped automatically only when no
    /// slot already holds an ability of the same type. The slot index is the type value minus one,
    /// so type 1 uses slot 0, and _equipAbilitys needs as many slots as the largest type value.
    /// </summary>
    public void AddAbility( int abilityId ) {
        AbilityData data = new AbilityData();
        data._abilityId = abilityId;
        data._level = 0;

        _abilitys.Add( data );

        AbilityType type = CommonUtil.GetAbilityType( abilityId );

        int findIdx = _equipAbilitys.FindIndex( ( inId ) => {
            if ( inId == ConstHelper.kInvalidValue ) {
                return false;
            }

            AbilityType inIdType = CommonUtil.GetAbilityType( inId );
            return type == inIdType;
        } );

        if ( findIdx < 0 ) {
            _equipAbilitys[(int)type - 1] = abilityId;
        }
    }

    /// <summary>
    /// Moves the ability one step along its grade tree, which changes what GetRealAbilityId
    /// returns; the ability must already be learned.
    /// </summary>
    public void UpgradeAbility( int abilityId ) {
        int idx = _abilitys.FindIndex( ( inData ) => {
            return abilityId == inData._abilityId;
        } );

        AbilityData data = _abilitys[idx];
        ++data._treeIdx;
    }

    public void AbilityLevelUp( int abilityId ) {
        AbilityData data = GetAbilityData( abilityId );
        ++data._level;
    }

    /// <summary>
    /// Replaces every slot with the given list's entries.
    /// </summary>
    public void ChangeAbility( List<int> equipAbilitys ) {
        _equipAbilitys.Clear();
        _equipAbilitys.AddRange( equipAbilitys );
    }

    public void GradeUp() {
        ++this._grade;
    }

    public void ResetLv() {
        this._level = 1;
    }

    public bool EmptyEquipAbility() {
        for ( int i = 0; i < _equipAbilitys.Count; ++i ) {
            if ( _equipAbilitys[i] != ConstHelper.kInvalidValue ) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Matches entries whether owned or not, so it also returns entries that only hold pieces.
    /// </summary>
    public CostumeData GetCostume( int costumeId ) {
        int idx = _costumes.FindIndex( ( temp ) => {
            return ( temp._costumeId == costumeId );
        } );

        if ( idx >= 0 ) {
            return _costumes[idx];
        }

        return null;
    }

    public int GetCostumePieceCount( int costumeId ) {
        int idx = _costumes.FindIndex( ( temp ) => {
            return ( temp._costumeId == costumeId );
        } );

        if ( idx < 0 ) {
            return 0;
        }

        return _costumes[idx]._pieceCnt;
    }

    public bool HasCostume( int costumeId ) {
        int idx = _costumes.FindIndex( ( temp ) => {
            return ( temp._costumeId == costumeId && temp._owned == true );
        } );

        if ( idx >= 0 ) {
            return true;
        }

        return false;
    }

    public void EquipCostume( int costumeId ) {
        _equipCostumeId = costumeId;
    }

    public void UnequipCostume() {
        _equipCostumeId = ConstHelper.kInvalidValue;
    }

    /// <summary>
    /// Buying an unowned costume costs _buyItemCounts[_pieceCountIdx] pieces and grants ownership;
    /// buying an owned one costs _lvUpPieceCnt and adds a level. All-round pieces cover part of the
    /// cost: with a cost of 10 and 4 all-round pieces, _pieceCnt drops by 6 while _consumedPieceCnt
    /// grows by the full 10.
    /// </summary>
    public void BuyCostume( int costumeId, long consumedAllroundPieceCount ) {
        // Creates an empty entry first so the index lookup below finds it.
        if ( GetCostume( costumeId ) == null ) {
            AddCostumePiece( costumeId, 0 );
        }

        int idx = _costumes.FindIndex( ( temp ) => {
            return ( temp._costumeId == costumeId );
        } );

        Res.Costume resCostume = ResourceMgr.Instance.costumeLoader.GetData( costumeId );

        long reducePieceCount = 0;

        if ( !_costumes[idx]._owned ) {
            reducePieceCount = resCostume._buyItemCounts[resCostume._pieceCountIdx] - consumedAllroundPieceCount;
            _costumes[idx]._owned = true;
            _costumes[idx]._consumedPieceCnt += resCostume._buyItemCounts[resCostume._pieceCountIdx];
        } else {
            reducePieceCount = resCostume._lvUpPieceCnt - consumedAllroundPieceCount;
            ++_costumes[idx]._lv;
            _costumes[idx]._consumedPieceCnt += (int)resCostume._lvUpPieceCnt;
        }

        _costumes[idx]._pieceCnt -= (int)reducePieceCount;
    }

    /// <summary>
    /// A new entry starts unowned at level 0 with its count capped at the costume's total pieces.
    /// For an existing entry, nothing is added once the held count reaches RemainCount, and any sum
    /// above it is clamped: with 18 held, 20 remaining and 5 added, the count ends at 20.
    /// </summary>
    public void AddCostumePiece( int costumeId, int count ) {
        int idx = _costumes.FindIndex( ( temp ) => {
            return ( temp._costumeId == costumeId );
        } );

        if ( idx < 0 ) {
            CostumeData data = new CostumeData();
            data._costumeId = costumeId;
            data._pieceCnt = Mathf.Min( count, data.RemainCount( ConstHelper.kInvalidValue ) );
            data._owned = false;
            data._lv = 0;
            data._consumedPieceCnt = 0;

            _costumes.Add( data );
        } else {
            CostumeData data = _costumes[idx];

            int remainCount = data.RemainCount( ConstHelper.kInvalidValue );

            if ( data._pieceCnt >= remainCount ) {
                return;
            }

            _costumes[idx]._pieceCnt += count;

            // data and _costumes[idx] are the same object, so this reads the count just raised.
            if ( data._pieceCnt >= remainCount ) {
                _costumes[idx]._pieceCnt = remainCount;
            }
        }
    }
}
