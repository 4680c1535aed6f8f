/// <summary>
/// Five animation kinds, numbered 0 to 4 in declaration order, Idle first.
/// </summary>
public enum AniType
{
    Idle,
    Attack,
    Run,
    Dead,
    Damage
}
