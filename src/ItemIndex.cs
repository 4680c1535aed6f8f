/// <summary>
/// The values are the item table's ids, are written as numbers in the other tables and are
/// kept in saves, so they must not change.
/// </summary>
public enum ItemIndex
{
    None = 0,
    Gold = 1,
    GoldBillion = 2,
    Gem = 3,
    GemPaid = 4,
    AbilityUp = 5,
    RedGrade = 6,
    BlueGrade = 7,
    GreenGrade = 8,
    CostumePiece = 9,
    CriticalPoint = 10
}
