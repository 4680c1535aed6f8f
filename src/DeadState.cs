/*
 * Plays the death animation, refreshes battle-point abilities and pushes
 * kImpossibleCounterAttackEvt so a waiting attacker knows no counter follows; the character then
 * stays here.
 */
using UnityEngine;

public class DeadState : CharacterStateMachine {
	public override void Enter(object subData) {
		_owner.SetAnimation(AniType.Dead, false);
		_currTime = 0f;
		_owner.RefreshAbility(SkillApplyPoint.kBattle);

		DontDestroySingleton<GameMgr>.Instance.PushEventMsg(new EventMsg(GameEventType.kImpossibleCounterAttackEvt, 0, 0));
	}

	public override void Exit() {

	}

	public override void Update() {
	}
}
