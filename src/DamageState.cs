/// <summary>
/// Plays the hit animation, then routes the character. A dead character goes to ProcDead, and one
/// with a known attacker goes to a counter. A chaser not hit as a secondary target starts chasing,
/// and a moved character walks back. Any other character settles and announces that no counter
/// follows. While active, it drops the ChaseTarget role on kReleaseChaseTargetEvt.
/// </summary>
public class DamageState : CharacterStateMachine {
	public override void Init(UnitStateIndex stateIdx, Character owner) {
		base.Init(stateIdx, owner);
	}

	public override void Enter(object subData) {
		// ダメージアニメーションを再生
		_owner.SetAnimation(AniType.Damage, false);

		_currTime = 0f;

		DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kReleaseChaseTargetEvt, HandleEventType);
	}

	public override void Exit() {
		// Cleared on exit, so subDamaged blocks chasing only for this one hit.
		if (_owner.subDamaged) {
			_owner.subDamaged = false;
		}

		_owner.HideSpeechBubble();

		DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kReleaseChaseTargetEvt, HandleEventType);
	}

	public override void Update() {
		// アニメーションを監視して、終わっていたら次の状態へ遷移
		if (_owner.IsPlaying(AniType.Damage)) {
			return;
		}

		// 死亡チェック
		if (_owner.isDead) {
			_owner.ProcDead();
		} else if (_owner.attackerSlotIdx != ConstHelper.kInvalidValue) {
			_owner.SetState(UnitStateIndex.CounterAttackStart, null);
		} else if (!_owner.subDamaged && _owner.chaseType == ChaseType.Chaser) {
			_owner.SetState(UnitStateIndex.ChaseStart, null);
		} else if (_owner.moved) {
			// A moved chase target gets no transition and rechecks each Update until the release
			// event resets its chaseType to None.
			if (_owner.chaseType != ChaseType.ChaseTarget) {
				_owner.SetState(UnitStateIndex.BackMove, null);
			}
		} else {
			// The character matching the battle's attackerCharId idles, and every other survivor
			// goes to AttackWait; both push kImpossibleCounterAttackEvt so the waiting attack
			// states can finish.
			if (_owner.charId == DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.attackerCharId) {
				if (_owner.chaseType != ChaseType.ChaseTarget) {
					_owner.SetState(UnitStateIndex.Idle, null);
					//攻撃権を持ってるキャラはカウンター不可
					DontDestroySingleton<GameMgr>.Instance.PushEventMsg( new EventMsg(GameEventType.kImpossibleCounterAttackEvt, 0, 0));
				}
			} else {
				_owner.SetState(UnitStateIndex.AttackWait, null);
				//攻撃権を持ってるキャラはカウンター不可
				DontDestroySingleton<GameMgr>.Instance.PushEventMsg( new EventMsg(GameEventType.kImpossibleCounterAttackEvt, 0, 0));
			}
		}
	}

	private void HandleEventType(EventMsg evtMsg) {
		var		evt	= evtMsg._evtType;
		switch (evt) {
		case GameEventType.kReleaseChaseTargetEvt:
			if (_owner.chaseType == ChaseType.ChaseTarget) {
				_owner.chaseType	= ChaseType.None;
			}
			break;
		}
	}
}
