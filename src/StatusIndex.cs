/// <summary>
/// The values index CommanderInfo's six-slot stat lists and are written as numbers in the
/// costume and emblem tables.
/// </summary>
public enum StatusIndex
{
    None = 0,
    Hp = 1,
    Attack = 2,
    Defense = 3,
    MagicDefense = 4,
    Speed = 5
}
