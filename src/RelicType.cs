/// <summary>
/// Relic effect kinds, with None as zero and AbilityUpItemExplore last at twelve.
/// </summary>
public enum RelicType
{
    None,
    EnemyKillGold,
    TouchGold,
    AllStat,
    HpStat,
    AtkStat,
    SpdStat,
    DefStat,
    MdefStat,
    GradeUpItem,
    AbilityUpItem,
    GradeUpItemExplore,
    AbilityUpItemExplore
}
