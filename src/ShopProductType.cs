/// <summary>
/// Shop product kinds, None zero and Emblem last at five.
/// </summary>
public enum ShopProductType
{
    None,
    Item,
    RemoveBanner,
    GameSpeed,
    CostumeByDungeon,
    Emblem
}
