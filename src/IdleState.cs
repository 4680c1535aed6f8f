/*
 * Holding state that loops the idle animation until another caller sets a new state.
 */
using UnityEngine;

public class IdleState : CharacterStateMachine {
	public override void Enter(object subData) {
		_owner.SetAnimation(AniType.Idle, true);
		_currTime = 0f;
	}

	public override void Exit() {

	}

	public override void Update() {

	}
}
