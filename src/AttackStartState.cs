/*
 * Opening phase of an attack: shows the turn skill's name in a speech bubble when a skill applies
 * to attacks, then pauses 0.2 seconds before choosing Move or Attack; the bubble is hidden on
 * exit.
 */
using UnityEngine;

public class AttackStartState : CharacterStateMachine {
	private float	_waitTime	= 0.2f;

	public override void Enter(object subData) {
		_currTime = 0f;

		if (_owner.IsNowTurnSkill(SkillApplyPoint.kAttack)) {
			string					cap			= ResourceMgr.GetCapt(DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(_owner.turnSkillId)._nameCaptId);
			_owner.ShowSpeechBubble(cap, string.Empty);
		}
	}

	public override void Exit() {
		_owner.HideSpeechBubble();
	}

	public override void Update() {
		// 一定時間waitする
		if (_currTime < _waitTime) {
			_currTime += Time.deltaTime;
			return;
		}
		// この状態から次の状態に遷移
		Res.Character dataC = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_owner.charId);
		Res.Element	dataE	= DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(dataC._elementId);

		// Atk-type elements walk up to the target first; any other type attacks from where it
		// stands.
		if (dataE._attackType == AttackType.Atk)
		{
			_owner.SetState(UnitStateIndex.Move, null);
		}
		else
		{
			_owner.SetState(UnitStateIndex.Attack, null);
		}
	}
}
