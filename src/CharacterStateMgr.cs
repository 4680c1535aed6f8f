/// <summary>
/// Holds one instance of every state for a character, each built from the UnitStateIndex name plus
/// "State", and switches between them. SetState records the old state as previous, calls its Exit,
/// then calls the new state's Enter with subData. IsPrevState therefore reports the state left on
/// the last switch. Update forwards only to the current state.
/// </summary>
public class CharacterStateMgr {
	private CharacterStateMachine _currState;
	private	CharacterStateMachine _prevState;
	/// <summary>
	/// Indexed by (int)UnitStateIndex; Init fills the entries from Idle up to index 13.
	/// </summary>
	private CharacterStateMachine[] _states = new CharacterStateMachine[14];

	public void Init(Character owner) {
		var		state		= default(CharacterStateMachine);
		for (UnitStateIndex stateIdx = UnitStateIndex.Idle; (int)stateIdx < 14; stateIdx++) {
			CommonUtil.CreateInstanceToString(ref state, string.Format("{0}State", stateIdx.ToString()));
			_states[(int)stateIdx]	= state;
			state.Init(stateIdx, owner);
		}
	}

	public void Uninit() {
		_states	= null;
	}

	public void Update() {
		if (_currState == null) return;
		_currState.Update();
	}

	/// <summary>
	/// Setting the current state again exits it and re-enters it, so the previous state becomes the
	/// same state.
	/// </summary>
	public virtual void SetState(UnitStateIndex state, object subData) {
		_prevState	= _currState;
		_currState	= _states[(int)state];
		if (_prevState != null) {
			_prevState.Exit();
		}
		_currState.Enter(subData);
	}

	public bool IsCurrState(UnitStateIndex state) {
		if (_currState == null) {
			return false;
		}

		if (_currState.GetStateIndex() == state) {
			return true;
		}

		return false;
	}

	public bool IsPrevState(UnitStateIndex state) {
		if (_prevState == null) {
			return false;
		}
		
		if (_prevState.GetStateIndex() == state) {
			return true;
		}
		
		return false;
	}
}
