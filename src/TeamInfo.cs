/*
 * Owns the player's saved team data and is the entry point for changing it. This covers heroes and
 * their placement in stage teams, the dungeon team and the three dungeon teams, plus abilities,
 * grades, costumes and emblems. FirstSetting must run first because it stores the owning GameInfo,
 * used for quests, inventory, emblems and battle type, and loads the data. Data is kept locally
 * under the key "character" and exchanged with the cloud as an encoded string. Changes to a hero's
 * grade or costume set reloadAsset, which only FirstSetting resets here.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamInfo {
	private TeamData _teamData;
	private GameInfo _owner;

	public TeamInfo() {

	}

    public bool reloadAsset { get; set; }

    /// <summary>
    /// Returns the stored list itself, so changes made through it reach the saved data.
    /// </summary>
    public List<PlacementData> threeTeamPlacements {
        get { return teamData._threeTeamPlacements; }
    }

    public void FirstSetting( GameInfo owner ) {
        reloadAsset = false;

        _owner = owner;
        
        LoadDataFromLocal();
    }

    /// <summary>
    /// Uses the same key LoadDataFromLocal reads.
    /// </summary>
    public void SaveDataToLocal() {
        SaveMgr.SaveClassData<TeamData>("character", _teamData);
    }

    /// <summary>
    /// With no saved data, builds kMaxTeamCount empty stage teams and an empty dungeon team; either
    /// way InitSubData then fills per-hero defaults. The checks that follow add the dungeon team
    /// and the kThreeBattleMaxTeamCount three-dungeon teams when saved data lacks them, so later
    /// calls can rely on these lists.
    /// </summary>
    public void LoadDataFromLocal() {
        _teamData = SaveMgr.LoadClassData<TeamData>("character");
        if ( _teamData == null ) {
            _teamData = new TeamData();
            
            for ( int i = 0; i < ConstHelper.kMaxTeamCount; ++i ) {
                PlacementData placementData = new PlacementData();
                placementData.Reset();
                _teamData._placementList.Add( placementData );
            }

            for ( int i = 0; i < ConstHelper.kTeamSlotCount; ++i ) {
                _teamData._dungeonPlacements.Add( ConstHelper.kInvalidValue );
            }
            
            InitSubData();
        } else {
            InitSubData();
        }

        if ( _teamData._dungeonPlacements == null ) {
            _teamData._dungeonPlacements = new List<int>();
            for ( int i = 0; i < ConstHelper.kTeamSlotCount; ++i ) {
                _teamData._dungeonPlacements.Add( ConstHelper.kInvalidValue );
            }
        }

        if ( _teamData._threeTeamPlacements == null ) {
            _teamData._threeTeamPlacements = new List<PlacementData>();
            for ( int i = 0; i < ConstHelper.kThreeBattleMaxTeamCount; ++i ) {
                PlacementData placementData = new PlacementData();
                placementData.Reset();
                _teamData._threeTeamPlacements.Add( placementData );
            }
        }
    }

    /// <summary>
    /// Encodes the whole team data; SyncClouadData accepts the same string back.
    /// </summary>
    public string TranslateSaveData() {
        string savedata = PlayerPrefsSerializer.Encode( _teamData );

        return savedata;
    }

    /// <summary>
    /// The decoded data is saved and loaded back, so it gets InitSubData and the null-list
    /// backfills done by LoadDataFromLocal.
    /// </summary>
    public void SyncClouadData( string cloudData ) {
        _teamData = PlayerPrefsSerializer.Decode<TeamData>( cloudData );
        SaveDataToLocal();
        LoadDataFromLocal();
    }

    /// <summary>
    /// Gives heroes with no costume list an empty one and no equipped costume, and turns an emblem
    /// id of 0 into kInvalidValue, the empty marker the emblem methods check.
    /// </summary>
    void InitSubData() {
        for ( int i = 0; i < _teamData._characterList.Count; ++i ) {
            CharacterData curCharData = _teamData._characterList[i];

            if ( curCharData._costumes == null ) {
                InitCostume( curCharData );
            }

            if ( curCharData._equipEmblemId == 0 ) {
                curCharData._equipEmblemId = ConstHelper.kInvalidValue;
            }
        }
    }

    void InitCostume( CharacterData charData ) {
        charData._costumes = new List<CostumeData>();
        charData._equipCostumeId = ConstHelper.kInvalidValue;
    }

    /// <summary>
    /// A duplicate id only logs. A new hero starts at level 1 and grade 1 with kMaxAbilityTypeCount
    /// empty equip slots, the slots CharacterData.AddAbility indexes by type. Quest progress for
    /// collecting heroes is reported after the hero is stored.
    /// </summary>
    public void AddCharacter( int charId ) {
        CharacterData data = _teamData.GetCharacterData( charId );
        if ( data != null ) {
            Debug.Log( string.Format( "Already Add. Index={0}", charId ) );
            return;
        }

        // 캐릭터 추가.
        data = new CharacterData();
        data._charId = charId;
        data._level = 1;
        data._grade = 1;
        data._abilitys = new List<AbilityData>();
        data._equipAbilitys = new List<int>();

        for ( int i = 0; i < ConstHelper.kMaxAbilityTypeCount; ++i ) {
            data._equipAbilitys.Add( ConstHelper.kInvalidValue );
        }

        InitCostume( data );

        data._equipEmblemId = ConstHelper.kInvalidValue;

        _teamData.AddCharacter( data );

        _owner.questInfo.ProcQuest( QuestClearType.CollectHero );
    }

    /// <summary>
    /// The hero must already exist; quest progress for level-ups is reported on every call.
    /// </summary>
    public void LevelUp( int charId ) {
        CharacterData data = _teamData.GetCharacterData( charId );
        ++data._level;
        _owner.questInfo.ProcQuest( QuestClearType.LevelUp );
    }

    public bool IsTeammate( int charId ) {
        CharacterData charData = _teamData.GetCharacterData( charId );
        if ( charData == null ) {
            return false;
        }

        return true;
    }

    public void SwitchTeamPlacement( BattleType battleType, int teamIdx, int placementSlotIdx1, int placementSlotIdx2 ) {
        teamData.SwitchTeamPlacement( battleType, teamIdx, placementSlotIdx1, placementSlotIdx2 );
    }

    /// <summary>
    /// With origCharId equal to kInvalidValue, newCharId goes into the team's first empty slot
    /// unless it is already there, and a full team stays unchanged. Otherwise newCharId takes
    /// origCharId's slot through ChangeTeamPlacement, so origCharId must be in the team.
    /// </summary>
    public void ChangeTeamCharacter( int placementIdx, int origCharId, int newCharId ) {
        if ( origCharId == newCharId ) {
            return;
        }

        PlacementData data = teamData._placementList[placementIdx];
        if ( origCharId == ConstHelper.kInvalidValue ) {
            if ( data._placementCharacterList.Contains( newCharId ) ) {
                return;
            }

            for ( int i = 0; i < data._placementCharacterList.Count; ++i ) {
                if ( data._placementCharacterList[i] == ConstHelper.kInvalidValue ) {
                    data._placementCharacterList[i] = newCharId;
                    break;
                }
            }

            return;
        }

        int findIdx = data._placementCharacterList.FindIndex( ( temp ) => {
            return origCharId == temp;
        } );

        ChangeTeamPlacement( placementIdx, findIdx, newCharId );
    }

    /// <summary>
    /// If charId already sits elsewhere in the team, the slot it leaves gets the replaced
    /// character, making this a swap: with [A, B, empty], placing B in slot 0 gives [B, A, empty].
    /// The replaced id is read before slot placementSlotIdx is written, which the swap depends on.
    /// </summary>
    public void ChangeTeamPlacement( int placementIdx, int placementSlotIdx, int charId ) {
        PlacementData data = teamData._placementList[placementIdx];
        int findIdx = data._placementCharacterList.FindIndex( ( temp ) => {
            return charId == temp;
        } );

        if ( findIdx >= 0 ) {
            int origCharId = data._placementCharacterList[placementSlotIdx];
            data._placementCharacterList[findIdx] = origCharId;
        }

        data._placementCharacterList[placementSlotIdx] = charId;
    }


    /// <summary>
    /// Same rules as ChangeTeamCharacter, applied to the single dungeon team.
    /// </summary>
    public void ChangeDungeonTeamCharacter( int origCharId, int newCharId ) {
        if ( origCharId == newCharId ) {
            return;
        }

        if ( origCharId == ConstHelper.kInvalidValue ) {
            if ( teamData._dungeonPlacements.Contains( newCharId ) ) {
                return;
            }

            for ( int i = 0; i < teamData._dungeonPlacements.Count; ++i ) {
                if ( teamData._dungeonPlacements[i] == ConstHelper.kInvalidValue ) {
                    teamData._dungeonPlacements[i] = newCharId;
                    break;
                }
            }

            return;
        }

        int findIdx = teamData._dungeonPlacements.FindIndex( ( temp ) => {
            return origCharId == temp;
        } );

        ChangeDungeonTeamPlacement( findIdx, newCharId );
    }

    /// <summary>
    /// Swaps within the dungeon team the same way ChangeTeamPlacement does within a stage team.
    /// </summary>
    private void ChangeDungeonTeamPlacement( int slotIdx, int charId ) {
        int findIdx = teamData._dungeonPlacements.FindIndex( ( temp ) => {
            return charId == temp;
        } );

        if ( findIdx >= 0 ) {
            int origCharId = teamData._dungeonPlacements[slotIdx];
            teamData._dungeonPlacements[findIdx] = origCharId;
        }

        teamData._dungeonPlacements[slotIdx] = charId;
    }



    /// <summary>
    /// The target slot is the team's first empty slot when adding, otherwise origCharId's slot;
    /// ChangeDungeon3TeamPlacement then places newCharId.
    /// </summary>
    public void ChangeDungeon3TeamCharacter( int teamIdx, int origCharId, int newCharId ) {
        if ( origCharId == newCharId ) {
            return;
        }

        int findSlotIdx = ConstHelper.kInvalidValue;

        PlacementData data = threeTeamPlacements[teamIdx];

        if ( origCharId == ConstHelper.kInvalidValue ) {
            if ( data._placementCharacterList.Contains( newCharId ) ) {
                return;
            }

            for ( int i = 0; i < data._placementCharacterList.Count; ++i ) {
                if ( data._placementCharacterList[i] == ConstHelper.kInvalidValue ) {
                    findSlotIdx = i;
                    break;
                }
            }

            // A full team has no slot to add to, as in ChangeTeamCharacter.
            if ( findSlotIdx < 0 ) {
                return;
            }
        }

        if ( findSlotIdx < 0 ) {
            findSlotIdx = data._placementCharacterList.FindIndex( ( temp ) => {
                return origCharId == temp;
            } );
        }

        ChangeDungeon3TeamPlacement( teamIdx, findSlotIdx, newCharId );
    }

    /// <summary>
    /// Searches all three teams for charId, not only the target team, so a hero already in another
    /// team is moved rather than placed twice. If X sits in team 0 slot 2 and is placed in team 1
    /// slot 0 holding Y, team 0 slot 2 gets Y. FindIndex stops at the first match, so the
    /// findSlotIdx set inside the lambda belongs to team findIdx.
    /// </summary>
    private void ChangeDungeon3TeamPlacement( int teamIdx, int slotIdx, int charId ) {
        PlacementData data = threeTeamPlacements[teamIdx];

        int findSlotIdx = ConstHelper.kInvalidValue;
        int findIdx = threeTeamPlacements.FindIndex( ( temp ) => {
            int tempSlotIdx = temp._placementCharacterList.FindIndex( ( tempId ) => {
                return tempId == charId;
            } );

            if ( tempSlotIdx >= 0 ) {
                findSlotIdx = tempSlotIdx;
                return true;
            }

            return false;
        } );

        if ( findSlotIdx >= 0) {
            int origCharId = data._placementCharacterList[slotIdx];
            teamData._threeTeamPlacements[findIdx]._placementCharacterList[findSlotIdx] = origCharId;
        }

        data._placementCharacterList[slotIdx] = charId;
    }

    public void AddAbility( int charId, int abilityId ) {
        _teamData.AddAbility( charId, abilityId );
    }

    public void UpgradeAbility( int charId, int abilityId ) {
        _teamData.UpgradeAbility( charId, abilityId );
    }

    public void AbilityLevelUp( int charId, int abilityId ) {
        _teamData.AbilityLevelUp( charId, abilityId );
    }

    public void ChangeAbility( int charId, List<int> equipAbilitys ) {
        _teamData.ChangeAbility( charId, equipAbilitys );
    }

    /// <summary>
    /// The grade is raised before the grade row is read, so the cost comes from the new grade's
    /// row; that price is spent in gems and again in the element's grade item.
    /// </summary>
    public void GradeUp( int charId ) {
        CharacterData data = GetCharacterData( charId );
        data.GradeUp();

        Res.Grade resGrade = ResourceMgr.Instance.gradeLoader.GetData( data._grade );
        Res.Character resChar = ResourceMgr.Instance.characterLoader.GetData( data._charId );
        Res.Element resElement = ResourceMgr.Instance.elementLoader.GetData( resChar._elementId );

        _owner.invenInfo.UseItem( ItemIndex.Gem, resGrade._buyPrice );
        _owner.invenInfo.UseItem( resElement._gradeItemIndex, resGrade._buyPrice );

        reloadAsset = true;
    }

    public void LvUpCriticalDmg( int charId ) {
        CharacterData data = GetCharacterData( charId );
        ++data._criticalDmg;
    }

    public void LvUpCriticalHit( int charId ) {
        CharacterData data = GetCharacterData( charId );
        ++data._criticalHit;
    }

    public CharacterData GetCharacterData( int charId ) {
        return teamData.GetCharacterData( charId );
    }

    /// <summary>
    /// Dungeon3Battle picks the team by the current dungeon step; any other non-stage type falls to
    /// the single dungeon team.
    /// </summary>
    public List<int> GetPlacementCharactersByBattleType() {
        if ( _owner.battleType == BattleType.Stage ) {
            return _teamData.GetPlacementCharacterList( _teamData._currPlacementIdx );
        } else if ( _owner.battleType == BattleType.Dungeon3Battle ) {
            return threeTeamPlacements[_owner.dungeonEnemyInfo.currStep]._placementCharacterList;
        }

        return _teamData._dungeonPlacements;
    }

    /// <summary>
    /// Reports whether charId is placed in the team used by the given battle type; Stage checks
    /// only the current stage team.
    /// </summary>
    public bool ConstrainsCharactersByBattleType( BattleType battleType, int charId ) {
        if ( battleType == BattleType.Stage ) {
            return _teamData.GetPlacementCharacterList( _teamData._currPlacementIdx ).Contains( charId );
        } else if ( battleType == BattleType.Dungeon ) {
            return _teamData._dungeonPlacements.Contains( charId );
        }

        // Any type other than Stage and Dungeon checks all three teams.
        int findIdx = _teamData._threeTeamPlacements.FindIndex( ( temp ) => {
            return temp._placementCharacterList.Contains( charId );
        } );

        return findIdx >= 0;
    }

    public List<int> GetPlacementCharacterList( int placementIdx ) {
        return _teamData.GetPlacementCharacterList( placementIdx );
    }

    /// <summary>
    /// Indexes the list directly, so the slot index must lie within it.
    /// </summary>
    public int GetPlacementCharacterId( int placementIdx, int placementSlotIdx ) {
        return _teamData.GetPlacementCharacterList( placementIdx )[placementSlotIdx];
    }

    public void Transmigration() {
        teamData.ResetLv();
    }

    /// <summary>
    /// Ownership is read before CharacterData.BuyCostume changes it, which tells a first purchase
    /// from an enhancement. A first purchase also spends each listed buy item except costume
    /// pieces, which CharacterData.BuyCostume already took from the hero, and returns true. An
    /// enhancement shows a message built from the costume's name and _maxLv + 1 and returns false.
    /// </summary>
    public bool BuyCostume( int charId, int costumeId, long consumedAllroundPieceCount ) {
        CharacterData charData = teamData.GetCharacterData( charId );
        Res.Costume resCostume = ResourceMgr.Instance.costumeLoader.GetData( costumeId );

        bool isOwned = charData.HasCostume( costumeId );

        charData.BuyCostume( costumeId, consumedAllroundPieceCount );

        string msg = string.Empty;

        if ( !isOwned ) {
            for ( int i = 0; i < resCostume._buyItemTypes.Count; ++i ) {
                if ( resCostume._buyItemTypes[i] != ItemIndex.CostumePiece ) {
                    _owner.invenInfo.UseItem( resCostume._buyItemTypes[i], resCostume._buyItemCounts[i] );
                }
            }

            return true;
        }

        msg = string.Format( ResourceMgr.GetCapt( "costume_enhance_complete" ), ResourceMgr.GetCapt( resCostume._nameCaptId ), resCostume._maxLv + 1 );

        DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.MsgPopup, PopupBtType.kOk, new MsgPopupData( msg ) );
        return false;
    }

    /// <summary>
    /// Unlike the other costume methods, an unknown hero is ignored here.
    /// </summary>
    public void AddCostumePiece( int charId, int costumeId, int count ) {
        CharacterData charData = GetCharacterData( charId );
        if ( charData != null ) {
            charData.AddCostumePiece( costumeId, count );
        }
    }

    /// <summary>
    /// Sets reloadAsset after the change, as GradeUp and UnequipCostume do.
    /// </summary>
    public void EquipCostume( int charId, int costumeId ) {
        CharacterData charData = GetCharacterData( charId );
        charData.EquipCostume( costumeId );

        reloadAsset = true;
    }

    public void UnequipCostume( int charId ) {
        CharacterData charData = GetCharacterData( charId );
        charData.UnequipCostume();

        reloadAsset = true;
    }

    /// <summary>
    /// Any emblem already on the hero is released in emblemInfo before the new one is recorded and
    /// equipped there.
    /// </summary>
    public void EquipEmblem( int charId, int emblemId ) {
        CharacterData charData = GetCharacterData( charId );

        if ( charData._equipEmblemId != ConstHelper.kInvalidValue ) {
            _owner.emblemInfo.UnequipEmblem( charData._equipEmblemId );
        }

        charData._equipEmblemId = emblemId;
        _owner.emblemInfo.EquipEmblem( emblemId );
    }

    /// <summary>
    /// With no emblem equipped, only the field is rewritten.
    /// </summary>
    public void UnequipEmblem( int charId ) {
        CharacterData charData = GetCharacterData( charId );

        if ( charData._equipEmblemId != ConstHelper.kInvalidValue ) {
            _owner.emblemInfo.UnequipEmblem( charData._equipEmblemId );
        }

        charData._equipEmblemId = ConstHelper.kInvalidValue;
    }

    public TeamData teamData {
        get {
            return _teamData;
        }
    }
}
