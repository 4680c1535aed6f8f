/// <summary>
/// The hero panel (MainMenuType.Hero). Its rows call Refresh on it.
/// </summary>
public class TeammateUi : MainPanelUi
{
}
