/// <summary>
/// Pause before a follow-up chase attack. It shows a bubble with the chase caption and, if an
/// attack turn skill applies, that skill's name, loops idle for 0.1 seconds, then enters Chase.
/// </summary>
public class ChaseStartState : CharacterStateMachine {
	private float	_waitTime	= 0.1f;

	public override void Enter(object subData) {
		_currTime = 0f;

		_owner.SetAnimation(AniType.Idle, true);

		// 追撃中スピーチバルーン表示
		string	cap = null;
		if (_owner.IsNowTurnSkill(SkillApplyPoint.kAttack)) {
			Res.TurnSkill	turnSkillData	= DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(_owner.turnSkillId);
					cap	= ResourceMgr.GetCapt(DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(_owner.turnSkillId)._nameCaptId);
		}
		// When no attack turn skill is active, the first argument is null.
		_owner.ShowSpeechBubble(cap, ResourceMgr.GetCapt("chase_atk"));
	}

	public override void Exit() {
		
	}

	public override void Update() {
		// 一定時間waitする
		if (_currTime < _waitTime) {
			_currTime += UnityEngine.Time.deltaTime;
			return;
		}
		
		// この状態から次の状態に遷移
		_owner.SetState(UnitStateIndex.Chase, null);
	}
}
