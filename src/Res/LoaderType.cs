namespace Res
{
    /// <summary>
    /// The 33 table loaders. LoginPageUi casts its loading counter 0..32 to this type, so the
    /// members are numbered 0..32 without gaps (ResourceMgr.GetLoaderCount returns 33).
    /// </summary>
    public enum LoaderType
    {
        kCaptionLoader = 0,
        kCharacterLoader,
        kCommanderLoader,
        kCostumeLoader,
        kDungeonLoader,
        kDungeonContinueLoader,
        kDungeonGroupLoader,
        kEffectLoader,
        kElementLoader,
        kEmblemLoader,
        kEnemyLvSlotLoader,
        kExploreLoader,
        kGradeLoader,
        kGradeAccLoader,
        kGradeTreeAbilityLoader,
        kHelpLoader,
        kItemLoader,
        kNumberLoader,
        kNeighborLoader,
        kOpeningLoader,
        kQuestLoader,
        kRelicLoader,
        kSettingLoader,
        kShopLoader,
        kSoundLoader,
        kSpineSlotLoader,
        kStageLoader,
        kStageRewardLoader,
        kSupportSkillLoader,
        kTurnSkillLoader,
        kTalkLoader,
        kTutorialLoader,
        kWeaponLoader
    }
}
