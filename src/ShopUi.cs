/// <summary>
/// The shop panel (MainMenuType.Shop). Its rows call Refresh on it.
/// </summary>
public class ShopUi : MainPanelUi
{
}
