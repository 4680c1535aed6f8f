/*
 * Tracks a running battle's state: which opponent an attack hits, the battle pause, and the
 * commander attack gauge. Ally attacks fill the gauge through ProcAllyAttack.
 * CheckAndWaitCommanderAttack then pauses and marks an attack as waiting, and ProcCommanderAttack
 * shows the cut-in popup. The popup's close callback spends the gauge, spawns the effect, damages
 * every enemy and clears the waiting flag. Update lifts the pause only after that and once no
 * enemy is still in its Damage state, so these calls must come in that order for the battle to
 * resume.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleInfo {
    private bool _pause;                // 전투 정지
    private bool _victimIsEnemy;
    private int _attackerCharId = ConstHelper.kInvalidValue;
    private int _victimSlotIdx = ConstHelper.kInvalidValue;
    /// <summary>
    /// Set by CheckAndWaitCommanderAttack and cleared at the end of the commander attack popup
    /// callback; while set, Update keeps the pause and no second commander attack can start.
    /// </summary>
    private bool _atkWaiting;
    private int _commanderAtkGauge;
    private string _commanderAtkElementId;

    public BattleInfo() {
    }

    /// <summary>
    /// Picks a random living opponent slot, preferring the attacker's row, and returns the
    /// character there; opponentList must hold at least kTeamSlotCount entries because it is
    /// indexed up to that count.
    /// </summary>
    public Character SearchVictim( int attackerCharId, int attackerSlotIdx, bool isEnemy ) {
        _attackerCharId = attackerCharId;
        _victimIsEnemy = !isEnemy;

        List<Character> opponentList = GameMgr.Instance.characterMgr.GetOpponentList( isEnemy );

        Res.Character resCharData = ResourceMgr.Instance.characterLoader.GetData( attackerCharId );
        Res.Element resElement = ResourceMgr.Instance.elementLoader.GetData( resCharData._elementId );

        bool hasFrontLine = GameMgr.Instance.characterMgr.IsAliveFrontLine( opponentList );

        List<int> victimSlots = new List<int>();

        for ( int i = 0; i < ConstHelper.kTeamSlotCount; ++i ) {
            Character opponentChar = opponentList[i];

            // An element whose _atkRng is 1 can reach only the first kFrontLineCount slots while
            // IsAliveFrontLine is true for the opponents; otherwise every slot is open.
            if ( resElement._atkRng == 1 && hasFrontLine ) {
                if ( i >= ConstHelper.kFrontLineCount ) {
                    continue;
                }
            }

            if ( opponentChar == null || opponentChar.isDead ) {
                continue;
            }

            victimSlots.Add( i );
        }

        // Finds the attacker's row: a slot listed in neither kFirstRowIndices nor
        // kSecondRowIndices is treated as the third row.
        bool currIdxCate = System.Array.Exists( ConstHelper.kFirstRowIndices, ( slotIdx ) => {
            return ( attackerSlotIdx == slotIdx );
        } );

        int[] targetRowIndices = null;

        if ( currIdxCate ) {
            targetRowIndices = ConstHelper.kFirstRowIndices;
        } else {
            currIdxCate = System.Array.Exists( ConstHelper.kSecondRowIndices, ( slotIdx ) => {
                return ( attackerSlotIdx == slotIdx );
            } );

            if ( currIdxCate ) {
                targetRowIndices = ConstHelper.kSecondRowIndices;
            } else {
                targetRowIndices = ConstHelper.kThirdRowIndices;
            }
        }

        // Only the first two entries of the row's index array are compared, so each row is taken
        // to hold two slots.
        List<int> inSameRowSlots = victimSlots.FindAll( ( slotIdx ) => {
            return ( slotIdx == targetRowIndices[0] || slotIdx == targetRowIndices[1] );
        } );

        // Random.Range with int bounds excludes the upper bound, so every candidate index can be
        // drawn; the whole living list is used only when nobody stands in the attacker's row.
        if ( inSameRowSlots.Count > 0 ) {
            int randomIdx = Random.Range( 0, inSameRowSlots.Count );
            _victimSlotIdx = inSameRowSlots[randomIdx];
        } else {
            int randomIdx = Random.Range( 0, victimSlots.Count );
            _victimSlotIdx = victimSlots[randomIdx];
        }

        return opponentList[_victimSlotIdx];
    }

    public bool pause {
        get { return _pause; }
        set { _pause = value; }
    }

    public int attackerCharId {
        get { return _attackerCharId; }
    }

    public int victimSlotIdx {
        get { return _victimSlotIdx; }
    }

    public bool victimIsEnemy {
        get { return _victimIsEnemy; }
    }

    public int commanderAtkGauge {
        get { return _commanderAtkGauge; }
    }

    public string commanderAtkElementId {
        get { return _commanderAtkElementId; }
    }

    public int accumContinueStage { get; set; }

    public void Update() {
        // Does nothing unless paused with no commander attack waiting; one enemy still in the
        // Damage state keeps the pause until a later call.
        if ( !pause || _atkWaiting ) {
            return;
        }

        bool finish = true;
        for ( int i = 0; i < GameMgr.Instance.characterMgr.enemyList.Count; ++i ) {
            Character enemyChar = GameMgr.Instance.characterMgr.enemyList[i];
            if ( enemyChar == null ) {
                continue;
            }

            if ( enemyChar.IsCurrState( UnitStateIndex.Damage ) ) {
                finish = false;
            }
        }

        if ( finish ) {
            pause = false;
        }
    }

    /// <summary>
    /// Adds one gauge point per call and records the element; at kCommanderAtkMaxGauge it returns
    /// before either changes, so the element stays that of the last attack that still filled the
    /// gauge.
    /// </summary>
    public void ProcAllyAttack( string elementId ) {
        if ( _commanderAtkGauge >= ConstHelper.kCommanderAtkMaxGauge ) {
            return;
        }

        ++_commanderAtkGauge;
        _commanderAtkElementId = elementId;

        GameMgr.Instance.PushEventMsg( new EventMsg( GameEventType.kUpdateCommanderAtkUiEvt, 0, 0 ) );
    }

    /// <summary>
    /// Returns false outside the Battle state or while an attack is already waiting; the gauge
    /// level is not checked here.
    /// </summary>
    public bool CheckAndWaitCommanderAttack() {
        if ( !GameMgr.Instance.battleStateMgr.IsCurrState( BattleStateIndex.Battle ) || _atkWaiting ) {
            return false;
        }

        pause = true;
        _atkWaiting = true;
        return true;
    }

    public void ProcCommanderAttack() {
        if ( !GameMgr.Instance.battleStateMgr.IsCurrState( BattleStateIndex.Battle ) ) {
            return;
        }

        // Integer division gives whole levels: with a gauge of 7 and a per-level step of 3, level
        // is 2 and the callback leaves 1 point.
        int level = _commanderAtkGauge / ConstHelper.kCommanderAtkGaugeLv;
        CutinCommanderAtkPopupData data = new CutinCommanderAtkPopupData( level, _commanderAtkElementId );
        // The level is fixed before the popup opens, but the gauge is reduced only in the close
        // callback, so points gained while the popup shows are kept.
        DontDestroySingleton<PopupManager>.Instance.ShowPopup( PopupType.CutinCommanderAtkPopup, PopupBtType.kNoBtn, data, ( result, closeData ) => {
            int strongPercentLv = GameMgr.Instance.gameInfo.commanderInfo.GetLv( 4 );
            Res.Commander resCommander = ResourceMgr.Instance.commanderLoader.GetData( 4 );

            _commanderAtkGauge -= ( level * ConstHelper.kCommanderAtkGaugeLv );

            int attackAmount = resCommander._value * strongPercentLv;

            // Levels 2 and 3 scale the base damage; any other level, including 0 and 1, keeps it,
            // and the level 2 result is truncated by the int cast.
            switch ( level ) {
                case 2: {
                        attackAmount = (int)( attackAmount * ConstHelper.kCommanderAtkLv2 );
                        break;
                    }
                case 3: {
                        attackAmount = attackAmount * ConstHelper.kCommanderAtkLv3;
                        break;
                    }
            }

            GameMgr.Instance.PushEventMsg( new EventMsg( GameEventType.kUpdateCommanderAtkUiEvt, 0, 0 ) );

            Transform startPos = GameMgr.Instance.characterMgr.GetOrigPos( true, 0 );
            Transform destPos = GameMgr.Instance.characterMgr.GetOrigPos( true, 3 );

            float fixedDist = Vector3.Distance( startPos.position, destPos.position );
            // Moving half the distance from start toward destination puts the effect at their
            // midpoint.
            Vector3 spawnPos = Vector3.MoveTowards( startPos.position, destPos.position, fixedDist / 2.0f );

            Res.Element resElement = ResourceMgr.Instance.elementLoader.GetData( _commanderAtkElementId );
            Res.Effect resEffect = ResourceMgr.Instance.effectLoader.GetData( resElement._commanderAtkEffectId );

            GameObject commanderEffect = ResourceMgr.InstantiateGameObj( resEffect._pfPath, spawnPos, Quaternion.identity );

            ParticleEffect effect = commanderEffect.GetComponent<ParticleEffect>();

            // Each child particle system's start color is tinted with the element's commander
            // attack color; in Unity, setting a field on the MainModule copy applies to the
            // system.
            for ( int i = 0; i < effect._childrenPs.Length; ++i ) {
                ParticleSystem.MainModule main = effect._childrenPs[i].main;
                main.startColor = new ParticleSystem.MinMaxGradient( resElement._commanderAtkColor );
            }

            for ( int i = 0; i < GameMgr.Instance.characterMgr.enemyList.Count; ++i ) {
                Character enemyChar = GameMgr.Instance.characterMgr.enemyList[i];

                if ( enemyChar != null ) {
                    enemyChar.SetCommanderDamage( attackAmount, _commanderAtkElementId );
                }
            }

            // Clearing the flag lets Update lift the pause and lets the next
            // CheckAndWaitCommanderAttack succeed.
            _atkWaiting = false;
        } );
    }
}
