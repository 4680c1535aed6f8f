/// <summary>
/// Base for per-state behaviour: Init binds the state index and owning character, Enter, Exit and
/// Update default to doing nothing, and _currTime is a timer each state resets.
/// </summary>
public class CharacterStateMachine {
	private	UnitStateIndex	_stateIdx;
	protected	Character	_owner;
	protected	float		_currTime;

	public virtual void Init(UnitStateIndex stateIdx, Character owner) {

		_stateIdx	= stateIdx;
		_owner		= owner;
	}

	public virtual void Enter(object subData) {
		
	}

	public virtual void Exit() {
		
	}

	public virtual void Update() {
		
	}

	public UnitStateIndex GetStateIndex() {
		return	_stateIdx;
	}
}
