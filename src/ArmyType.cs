/// <summary>
/// Army kinds, with None as the zero default value.
/// </summary>
public enum ArmyType
{
    None,
    Infantry,
    Armor,
    Magician
}
