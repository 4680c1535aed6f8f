/// <summary>
/// The names are sent to analytics, so they keep their spelling.
/// </summary>
public enum AppStateType
{
    EnterPreGameScene,
    AppExitPreGameScene,
    EnterGameScene,
    AppExiGameScene
}
