/// <summary>
/// Eight compass directions plus None, which is the zero value.
/// </summary>
public enum FormationDirectionType
{
    None,
    North,
    South,
    East,
    West,
    NorthEast,
    NorthWest,
    SouthEast,
    SouthWest
}
