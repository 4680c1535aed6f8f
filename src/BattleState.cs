/*
 * Plays one turn of combat. Enter collects every occupied ally and enemy slot into an attack order
 * sorted by speed. Each Update, unless the battle is paused, steps the current attacker through
 * its unit states and may auto-tap an enemy. When an attacker goes back to Idle or Dead, the index
 * moves on and both sides are checked for a wipe, which leads to BattleResult. When the whole list
 * has acted, the survivors return to AttackWait and BattleTurnStart begins the next turn. The
 * index and list are rebuilt only in Enter.
 */
using System.Collections.Generic;
using UnityEngine;
//==========================================================================
// クラス      ：戦闘状態クラス
// クラス説明  ：戦闘状態を制御するクラス
// 補足説明    ：なし
//==========================================================================
public class BattleState : BattleStateMachine
{

    //==========================================================================
    // 変数宣言
    //==========================================================================
    #region 変数宣言

    //======================================================================
    // プライベートメンバ変数
    //======================================================================
    private int _currAttackerIdx;
    /// <summary>
    /// Attackers in speed order, rebuilt each time the state is entered; _currAttackerIdx points
    /// into it.
    /// </summary>
    private List<Character> _atkOderList = new List<Character>();
    /// <summary>
    /// Seconds accumulated toward the next auto-tap, counted only while auto-touch is on and the
    /// battle is not paused.
    /// </summary>
    private float _accumAutoTouchSec;
    #endregion

    //==========================================================================
    // パブリック関数
    //==========================================================================
    #region パブリック関数

    //======================================================================
    // クラスの初期化/終端処理
    //======================================================================
    #region クラスの初期化/終端処理

    /// <summary>
    /// 戦闘状態クラスコンストラクタ
    /// </summary>
    public BattleState()
    {
    }
    #endregion

    //======================================================================
    // 通常のパブリック変数
    //======================================================================
    #region 通常のパブリック変数

    /// <summary>
    /// ステートに入ったときの処理
    /// </summary>
    public override void Enter()
    {
        _accumAutoTouchSec = 0.0f;
        
        // 攻撃順をリセット
        _currAttackerIdx = 0;
        _atkOderList.Clear();
        // Before sorting, the list alternates by slot: ally 0, enemy 0, ally 1, enemy 1 and so on,
        // skipping empty slots.
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            Character ally = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            if (ally != null)
            {
                _atkOderList.Add(ally);
            }
            Character enemy = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];
            if (enemy != null)
            {
                _atkOderList.Add(enemy);
            }
        }
        // Descending speed counting always-on skills: speeds 12, 30, 12 give the order 30, then
        // the two 12s in either order.
        _atkOderList.Sort((Character left, Character right) =>
        {
            // 素早さが大きいほうを前に
            int leftSpd = left.GetStatusValue(StatusIndex.Speed, SkillApplyPoint.kAlways);
            int rightSpd = right.GetStatusValue(StatusIndex.Speed, SkillApplyPoint.kAlways);
            if (leftSpd > rightSpd)
            {
                return -1;
            }
            else if (leftSpd < rightSpd)
            {
                return 1;
            }
            return 0;
        });
    }

    /// <summary>
    /// ステートから抜けるときの処理
    /// </summary>
    public override void Exit()
    {
    }

    /// <summary>
    /// 戦闘状態更新
    /// </summary>
    public override void Update()
    {
        // Returning here stops both the attack step and the auto-touch timer, so paused time never
        // counts toward a tap.
        if (DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.pause)
        {
            // 一時停止
            return;
        }

        ProcAttack();
        ProcAutoTouch();
    }
    #endregion
    #endregion

    /// <summary>
    /// 攻撃する作業
    /// </summary>
    private void ProcAttack()
    {
        // The list must not be empty here. BattleReadyState only leaves once a team slot is
        // filled.
        Character attacker = _atkOderList[_currAttackerIdx];
        // A waiting attacker searches for a victim only before its first attack (atkCount below
        // 1), then starts attacking.
        if(attacker.IsCurrState(UnitStateIndex.AttackWait))
        {
            // 攻撃待機状態だったら攻撃状態にする
            if(attacker.atkCount < 1)
            {
                // 最初の攻撃前のみ
                DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.SearchVictim(attacker.charId, attacker.slotIdx, attacker.isEnemy);
            }
            attacker.SetState(UnitStateIndex.AttackStart);
        }
        else if (attacker.IsCurrState(UnitStateIndex.Idle) || attacker.IsCurrState(UnitStateIndex.Dead))
        {
            // This runs for dead attackers as well as idle ones before the index moves on.
            attacker.ProcInitAttackEnd();

            // 待機状態だったら次のキャラにする
            _currAttackerIdx++;
            // Enemies are checked first, so if both sides are wiped at the same step the result is
            // a victory. When the index reaches Count, one of the three branches always changes
            // state, so it is never read out of range.
            if(IsDead(isEnemy: true))
            {
                // "味方"勝利
                DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.VictoryStage();
                DontDestroySingleton<GameMgr>.Instance.battleStateMgr.SetState(BattleStateIndex.BattleResult);
            }
            else if(IsDead(isEnemy: false))
            {
                // "敵"勝利
                DontDestroySingleton<GameMgr>.Instance.gameInfo.stageInfo.DefeatStage();
                DontDestroySingleton<GameMgr>.Instance.battleStateMgr.SetState(BattleStateIndex.BattleResult);
            }
            else if (_currAttackerIdx == _atkOderList.Count)
            {
                // 生きている人全員が待機状態にする
                ChangeAttackWaitState();
                DontDestroySingleton<GameMgr>.Instance.battleStateMgr.SetState(BattleStateIndex.BattleTurnStart);
            }
        }
    }

    /// <summary>
    /// 生存しているキャラ全員を攻撃待機状態にする
    /// </summary>
    private void ChangeAttackWaitState()
    {
        // Dead characters are skipped so they stay out of the next turn's wait state.
        for (int i = 0; i < _atkOderList.Count; i++)
        {
            Character currChara = _atkOderList[i];
            if(!currChara.isDead)
            {
                currChara.SetState(UnitStateIndex.AttackWait);
            }
        }
    }

    /// <summary>
    /// 指定キャラが全滅してるかどうか
    /// </summary>
    /// <param name="isEnemy">true:敵側を調べる　false:味方側を調べる</param>
    /// <returns>true:全滅している</returns>
    private bool IsDead(bool isEnemy)
    {
        // A side counts as wiped when every slot is either null or dead, so a side with no
        // characters at all returns true.
        bool bRes = true;
        for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
        {
            Character character = null;
            if (isEnemy)
            {
                character = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];
            }
            else
            {
                character = DontDestroySingleton<GameMgr>.Instance.characterMgr.teamList[i];
            }

            if(character != null && !character.isDead)
            {
                bRes = false;
            }
        }
        return bRes;
    }


    /// <summary>
    /// オート中敵を連続タッチしていく
    /// </summary>
    private void ProcAutoTouch()
    {
        if (!DontDestroySingleton<GameMgr>.Instance.gameInfo.autoTouch)
        {
            return;
        }

        // With 60 fps the timer reaches 0.7 after about 42 frames. Then it resets, one enemy is
        // tapped, and counting starts again.
        float intervalSec = 0.7f;
        if (_accumAutoTouchSec >= intervalSec)
        {
            _accumAutoTouchSec = 0.0f;
            // Only the first living enemy in slot order is tapped; the break stops after one tap.
            for (int i = 0; i < ConstHelper.kTeamSlotCount; i++)
            {
                Character enemy = DontDestroySingleton<GameMgr>.Instance.characterMgr.enemyList[i];
                if(enemy != null && !enemy.isDead)
                {
                    enemy.OnClick(Vector3.zero);
                    break;
                }
            }
        }
        // The timer is advanced after the check, so a tap happens on the first frame whose
        // accumulated total is already at least 0.7.
        _accumAutoTouchSec += Time.deltaTime;
    }
}
