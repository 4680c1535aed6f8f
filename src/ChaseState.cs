/// <summary>
/// Plays the chase attack once. When it ends, a character that moved returns home, one on the
/// victim's side waits in AttackWait, and any other idles. Exit pushes kReleaseChaseTargetEvt,
/// which DamageState uses to drop the target's ChaseTarget role.
/// </summary>
public class ChaseState : CharacterStateMachine {
	public override void Enter(object subData) {
		// 呼び出すアニメーション種別から、呼び出すアニメーションを決定する
		_owner.SetAnimation(AniType.Attack, false);

		_currTime = 0f;
	}

	public override void Exit() {
		_owner.HideSpeechBubble();

		// Only a chaser has its attacker slot cleared; every character leaves with its chase role
		// reset to None.
		if (_owner.chaseType == ChaseType.Chaser) {
			if (_owner.attackerSlotIdx != ConstHelper.kInvalidValue) {
				// 攻撃者情報をクリアしておく
				_owner.attackerSlotIdx = ConstHelper.kInvalidValue;
			}
		}

		_owner.chaseType = ChaseType.None;
		DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kReleaseChaseTargetEvt, 0, 0));
	}

	public override void Update() {
		if (_currTime < 0.01f) {
			_currTime += UnityEngine.Time.deltaTime;
			return;
		}
		// アニメーションを監視して、終わっていたら次の状態へ遷移
		if (!_owner.IsPlaying(AniType.Attack)) {
			if (_owner.moved) {
				_owner.SetState(UnitStateIndex.BackMove, null);
			} else 	if(_owner.isEnemy == DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimIsEnemy){
				_owner.SetState(UnitStateIndex.AttackWait, null);
			} else {
				_owner.SetState(UnitStateIndex.Idle, null);
			}
		}
	}
}
