/*
 * Character state that runs the owner up to the opponent it is about to hit. Enter plays the run
 * animation and picks the target slot by the previous state: the battle's victim slot after
 * AttackStart, or the owner's recorded attacker after CounterAttackStart. Update steps toward that
 * target and, on arrival, switches to the matching Attack or CounterAttack state and sets moved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveState : CharacterStateMachine
{
    private Vector3 _sourcePos;
    private Vector3 _targetPos;
    private Vector3 _dir;

    /// <summary>
    /// Movement per second passed to Vector3.MoveTowards; at 100 the owner covers 100 units each
    /// second of frame time.
    /// </summary>
    private float _speed = 100.0f;
    /// <summary>
    /// Stop distance from the target's position, so the owner halts 2.5 units short and does not
    /// overlap the target.
    /// </summary>
    private float _distance = 2.5f;

    public MoveState()
        : base()
    {

    }

    public override void Enter(object subData)
    {
        _owner.SetAnimation(AniType.Run, true);
        _currTime = 0;
        _sourcePos = _owner.pos;

        int enemyIdx = -1;
        if (_owner.IsPrevState(UnitStateIndex.AttackStart))
        {
            enemyIdx = DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimSlotIdx;
        }
        else if (_owner.IsPrevState(UnitStateIndex.CounterAttackStart))
        {
            enemyIdx = _owner.attackerSlotIdx;
        }

        List<Character> enemyList = DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(_owner.isEnemy);
        Character victim = enemyList[enemyIdx];
        // The target position is captured once in Enter; if the victim moves later, it is not
        // followed.
        _targetPos = victim.pos;
        _dir = _targetPos - _sourcePos;
        _dir.Normalize();
    }

    public override void Exit()
    {

    }

    public override void Update()
    {
        Vector3 pos = _owner.pos;
        float diff = (pos - _targetPos).magnitude;
        if (diff <= _distance)
        {
            // 공격 States로 넘어가기
            if (_owner.IsPrevState(UnitStateIndex.AttackStart))
            {
                _owner.SetState(UnitStateIndex.Attack, null);
            }
            else if (_owner.IsPrevState(UnitStateIndex.CounterAttackStart))
            {
                _owner.SetState(UnitStateIndex.CounterAttack, null);
            }

            // moved is set on arrival whichever branch ran, even if neither previous-state check
            // matched.
            _owner.moved = true;
        }
        else
        {
            _owner.pos = Vector3.MoveTowards(pos, _targetPos, _speed * Time.deltaTime);
        }
    }
}
