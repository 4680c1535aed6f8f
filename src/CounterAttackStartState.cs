/*
 * Short pause before a counter: loops idle and shows the counter caption plus any attack turn
 * skill name. After 0.2 seconds it compares the attacker's and its own element attack types to
 * choose between walking up first and countering in place.
 */
using UnityEngine;

public class CounterAttackStartState : CharacterStateMachine {
	private	float	_waitTime	= 0.2f;

	public override void Enter(object subData) {
		_currTime = 0f;

		_owner.SetAnimation(AniType.Idle, true);

		// カウンター攻撃中スピーチバルーン表示
		string			cap = null;
		if (_owner.IsNowTurnSkill(SkillApplyPoint.kAttack)) {
			Res.TurnSkill			turnSkillData			= DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(_owner.turnSkillId);
			cap	= ResourceMgr.GetCapt(DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(_owner.turnSkillId)._nameCaptId);
		}
		_owner.ShowSpeechBubble(cap, ResourceMgr.GetCapt("counter_atk"));
	}

	public override void Exit() {

	}

	public override void Update() {
		// 一定時間waitする
		if (_currTime < _waitTime) {
			_currTime += UnityEngine.Time.deltaTime;
			return;
		}

		var				targetList	= DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(_owner.isEnemy);
		// DamageState enters this state only when attackerSlotIdx is not kInvalidValue, so it must
		// index an occupied opponent slot.
		var				attacker	= targetList[_owner.attackerSlotIdx];
		Res.Character	dataC		= DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(attacker.charId);
		Res.Element		dataEAtk	= DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(dataC._elementId);
				dataC		= DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(_owner.charId);
		Res.Element		dayaEMatk	= DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(dataC._elementId);

		// Only a Matk attacker countered by an Atk character leads to Move first; every other
		// pairing, including Atk against Atk, counters at once.
		if (dataEAtk._attackType == AttackType.Matk &&
			dayaEMatk._attackType == AttackType.Atk) {
			_owner.SetState(UnitStateIndex.Move, null);
		} else {
			_owner.SetState(UnitStateIndex.CounterAttack, null);
		}
	}
}
