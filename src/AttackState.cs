/*
 * Plays the attack animation once and waits for it to end before passing to AttackEnd. While
 * active, it records any kImpossibleCounterAttackEvt and hands that type to AttackEnd as subData.
 */
using UnityEngine;

public class AttackState : CharacterStateMachine {
	/// <summary>
	/// Stays at the enum's default until the event arrives; it is what AttackEnd receives in Enter.
	/// </summary>
	private	GameEventType	_gameEventType;

	public override void Enter(object subData) {
		// 呼び出すアニメーション種別から、呼び出すアニメーションを決定する
		_owner.SetAnimation(AniType.Attack, false);

		_currTime = 0f;

		DontDestroySingleton<GameMgr>.Instance.RegisterEventListener(GameEventType.kImpossibleCounterAttackEvt, HandleEventType);
	}

	public override void Exit() {
		DontDestroySingleton<GameMgr>.Instance.UnregisterEventListener(GameEventType.kImpossibleCounterAttackEvt, HandleEventType);
	}

	public override void Update() {
		if (_currTime < 0.01f) {
			_currTime += Time.deltaTime;
			return;
		}
		// アニメーションを監視して、終わっていたら次の状態へ遷移
		if (!_owner.IsPlaying(AniType.Attack)) {
			_owner.SetState(UnitStateIndex.AttackEnd, _gameEventType);
		}
	}

	#region Private Methods
	private void HandleEventType(EventMsg evtMsg) {
		var		evt	= evtMsg._evtType;
		switch (evt) {
		case GameEventType.kImpossibleCounterAttackEvt:
			_gameEventType	= evtMsg._evtType;
			break;
		}
	}
	#endregion
}
