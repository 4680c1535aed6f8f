/*
 * Decides where a character goes after its attack animation ends, acting only when
 * kImpossibleCounterAttackEvt arrives: either passed in as Enter's subData or pushed later through
 * the game manager's event queue while the state is active. Until then Update does nothing, so the
 * character stays here.
 */
using System.Collections.Generic;

public class AttackEndState : CharacterStateMachine {
	public override void Enter(object subData) {
		_currTime = 0f;

		DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kImpossibleCounterAttackEvt, HandleEventType);

		var		evtType	= (GameEventType)subData;
		// subData is unboxed to GameEventType, so the caller must pass a boxed event type, never
		// null.
		if (evtType == GameEventType.kImpossibleCounterAttackEvt) {
			ProcImpossibleCounterAttackEvt();
		}
	}

	public override void Exit() {
		DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kImpossibleCounterAttackEvt, HandleEventType);
	}

	public override void Update() {

	}
	#region Private Methods
	private void HandleEventType(EventMsg evtMsg) {
		var		evt	= evtMsg._evtType;
		switch (evt) {
		case GameEventType.kImpossibleCounterAttackEvt:	ProcImpossibleCounterAttackEvt();	break;
		}
	}
	private void ProcImpossibleCounterAttackEvt() {
		bool	isDeadTarget	= IsDeadTarget();
		// A living target keeps a multi-attacker waiting for its next strike, or keeps a chaser
		// chasing. Otherwise the character idles if it never left its slot, or walks back if it
		// did.
		if (_owner.IsMultiAtk() && !isDeadTarget) {
			_owner.SetState(UnitStateIndex.AttackWait, null);

		} else if (_owner.chaseType == ChaseType.Chaser && !isDeadTarget) {
			_owner.SetState(UnitStateIndex.ChaseStart, null);

		} else if (!_owner.moved) {
			_owner.SetState(UnitStateIndex.Idle, null);
		} else {
			_owner.SetState(UnitStateIndex.BackMove, null);
		}
	}

	// 攻撃対象のキャラが死亡しているか調べる
	private bool IsDeadTarget() {
		// victimSlotIdx indexes the opponent list directly, so it must be a valid slot that holds
		// a character.
		List<Character> targetList	= DontDestroySingleton<GameMgr>.Instance.characterMgr.GetOpponentList(_owner.isEnemy);
		int				victimIdx	= DontDestroySingleton<GameMgr>.Instance.gameInfo.battleInfo.victimSlotIdx;
		var				chara		= targetList[victimIdx];
		return chara.isDead;
	}
	#endregion
}
