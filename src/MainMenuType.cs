/// <summary>
/// The values index GameUiCtrl's panel, tab and tab-label arrays, in this order.
/// </summary>
public enum MainMenuType
{
    Commander = 0,
    Hero,
    Quest,
    Dungeon,
    Relic,
    Shop,
    Explore,
    Emblem
}
