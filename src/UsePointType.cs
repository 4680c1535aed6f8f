/// <summary>
/// Where an item was gained or spent; the names are sent to analytics.
/// </summary>
public enum UsePointType
{
    Debug,
    Etc,
    Shop,
    Ads,
    Coupon,
    Quest,
    EnemyKill,
    EnemyTouch,
    StageReward,
    DungeonReward,
    ExploreReward,
    Transmigration,
    CommanderGoldBackgroundAppOn,
    CommanderGoldBackgroundAppOff
}
