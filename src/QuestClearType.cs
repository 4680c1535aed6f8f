/// <summary>
/// Quest clear conditions, with None as zero and CollectHero last.
/// </summary>
public enum QuestClearType
{
    None,
    LoginTime,
    StageClear,
    DungeonClear,
    LevelUp,
    EnemyKill,
    MaxStageClear,
    CollectHero
}
