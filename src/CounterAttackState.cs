/// <summary>
/// Plays the counter attack once, then sends a chaser whose target lives to ChaseStart, a character
/// that never moved to AttackWait, and any other to BackMove. Exit clears the attacker slot except
/// for chasers, whose slot ChaseState clears on its own exit.
/// </summary>
public class CounterAttackState : CharacterStateMachine {
	public override void Enter(object subData) {
		// 呼び出すアニメーション種別から、呼び出すアニメーションを決定する
		_owner.SetAnimation(AniType.Attack, false);

		_currTime = 0f;
	}

	public override void Exit() {
		_owner.HideSpeechBubble();

		if (_owner.chaseType != ChaseType.Chaser) {
			_owner.attackerSlotIdx = ConstHelper.kInvalidValue;
		}
	}

	public override void Update() {
		if (_currTime < 0.01f) {
			_currTime += UnityEngine.Time.deltaTime;
			return;
		}
		// アニメーションを監視して、終わっていたら次の状態へ遷移
		if (!_owner.IsPlaying(AniType.Attack)) {
			bool isDeadTarget = IsDeadTarget();
			if (_owner.chaseType == ChaseType.Chaser && !isDeadTarget) {
				_owner.SetState(UnitStateIndex.ChaseStart, null);
			} else if (!_owner.moved) {
				_owner.SetState(UnitStateIndex.AttackWait, null);
			} else {
				_owner.SetState(UnitStateIndex.BackMove, null);
			}
		}
	}

	// 攻撃対象のキャラが死亡しているか調べる
	private bool IsDeadTarget() {
		var listCharacter	= DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(_owner.isEnemy);
		// When the victim is on this character's side, the target is its attacker; otherwise it is
		// the recorded victim. For example, a team character with victimIsEnemy false checks
		// enemyList[attackerSlotIdx].
		var slotNum			= DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimIsEnemy == _owner.isEnemy ? _owner.attackerSlotIdx : DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimSlotIdx;
		var character		= listCharacter [slotNum];
		return character.isDead;
	}
}
