/*
 * Walks a character back to its home slot. Enter records the start point, the home transform's
 * position and the direction. Each Update then steps toward the target until it is within arrival
 * distance. At that point it snaps to the target, clears the moved flag and picks the next state
 * from the one before BackMove.
 */
using UnityEngine;

public class BackMoveState : CharacterStateMachine {
	private Vector3 _sourcePos;
	private Vector3	_targetPos;
	private Vector3	_dir;
	/// <summary>
	/// Step length per Update in world units, not scaled by frame time.
	/// </summary>
	private float	_speed		= 1f;
	/// <summary>
	/// Arrival radius; at 1 unit per step, a character 6 units away moves 6→5→4→3→2 and arrives on
	/// the fifth Update.
	/// </summary>
	private float	_distance	= 2.5f;

	public override void Enter(object subData) {
		
		_owner.SetAnimation(AniType.Run, true);
		_currTime = 0f;

		// スタートポジションと移動方向を作成しておく
		_sourcePos		= _owner.pos;
		var origPos		= DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOrigPos(_owner.isEnemy, _owner.slotIdx);
		_targetPos		= origPos.position;
		_dir			= (_targetPos - _sourcePos);
		_dir.Normalize();
	}

	public override void Exit() {
		// 状態を抜けるときは移動済みかもフラグをクリアしておく
		_owner.moved	= false;

		//元居た場所に戻る過程で端数できるから
		//最終的にOrigPosにそろえておく
		if(_owner.pos != _targetPos)
		{
			_owner.pos = _targetPos;
		}
	}

	public override void Update() {
		// 現在地が元の位置から一定距離以下なら到着とみなして終了
		Vector3		currPos		= _owner.pos;
		
		var distance = (currPos - _targetPos).magnitude;
		if (distance <= _distance) {
			// IsPrevState looks at the state that was exited when BackMove began.
			if (_owner.IsPrevState(UnitStateIndex.CounterAttack)) {
				_owner.SetState(UnitStateIndex.AttackWait, null);
			} else if (_owner.IsPrevState(UnitStateIndex.Chase)) {
				// 敵味方が同じ陣営だったらChaseが攻撃権を持っているのでアイドル状態移行しない
				if (_owner.isEnemy == DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimIsEnemy) {
					_owner.SetState(UnitStateIndex.AttackWait, null);
				}
				else {
					_owner.SetState(UnitStateIndex.Idle, null);
				}
			} else {
				_owner.SetState(UnitStateIndex.Idle, null);
			}
			_owner.moved	= false;
			_owner.pos		= _targetPos;
		} else {
			// 元の位置に向かって移動し続ける
			_owner.pos		= Vector3.MoveTowards(currPos, _targetPos, _speed);
		}
	}
}
