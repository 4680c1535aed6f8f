/// <summary>
/// BattleStateMgr creates the class named member + "State" for every value from BattleReady up
/// to Max, and uses the value as an index; Max stays last.
/// </summary>
public enum BattleStateIndex
{
    BattleReady = 0,
    BattleTurnStart,
    Battle,
    BattleResult,
    Max
}
