/// <summary>
/// CharacterStateMgr creates the class named member + "State" for every value from Idle to 13
/// and uses the value as an index into its 14 slots; None (0) is never used.
/// </summary>
public enum UnitStateIndex
{
    None = 0,
    Idle = 1,
    Move,
    Attack,
    AttackStart,
    AttackWait,
    AttackEnd,
    BackMove,
    Chase,
    ChaseStart,
    CounterAttack,
    CounterAttackStart,
    Damage,
    Dead
}
