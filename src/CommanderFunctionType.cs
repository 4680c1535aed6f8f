/// <summary>
/// Commander function kinds, None zero and IncreaseStatus last at five.
/// </summary>
public enum CommanderFunctionType
{
    None,
    GoldSteal,
    GoldEnemyKill,
    GoldBackground,
    CommanderAtk,
    IncreaseStatus
}
