/// <summary>
/// Battle kinds; TeammateUi opens the team editor with Stage.
/// </summary>
public enum BattleType
{
    Stage,
    Dungeon,
    Dungeon3Battle
}
