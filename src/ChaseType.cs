/// <summary>
/// Chase roles: None is zero, then Chaser and ChaseTarget.
/// </summary>
public enum ChaseType
{
    None,
    Chaser,
    ChaseTarget
}
