/// <summary>
/// Attack kinds: None is zero, then Atk and Matk.
/// </summary>
public enum AttackType
{
    None,
    Atk,
    Matk
}
