/*
 * Game-wide settings read by the other files: scene names, Resources paths, sprite names, format
 * strings, skill action and animation keys, number-size thresholds, id delimiters and gameplay
 * tuning values. They are plain public static fields, not const, so they are read at run time and
 * any code can assign them.
 */
using UnityEngine;

public class ConstHelper
{
    /// <summary>
    /// Marks "no id": CommonUtil.GetStatusValueForUi skips the emblem or costume when its id equals
    /// this value.
    /// </summary>
    public static int kInvalidValue = -1;

    public static string kPregameScene = "PreGameScene";
    public static string kGameScene = "GameScene";
    public static string kLoadingScene = "LoadingScene";

    public static string kUiPfPath = "Prefabs/Ui/{0}";
    public static string kGameSceneUiPfPath = "Prefabs/Ui/GameSceneUi";
    public static string kPreGameSceneUiPfPath = "Prefabs/Ui/PreGameSceneUi";
    public static string kEtGameSceneUiPfPath = "Prefabs/Ui/EtcGameSceneUi";
    public static string kBattleStatusUiPfPath = "Prefabs/Ui/BattleStatusUi";
    public static string kBattleSpeechBubbleUiPfPath = "Prefabs/Ui/BattleSpeechBubbleUi";
    public static string kFormationBuffUiPfPath = "Prefabs/Ui/ChildUi/FormationBuffUi";
    public static string kFormationBuffStatUiPath = "Prefabs/Ui/ChildUi/FormationBuffStatUi";
    public static string kCoinPfPath = "Prefabs/Etc/Coin";
    public static string kPartySlotUiPfPath = "Prefabs/Ui/PartyStageUi/respf_PartySlotUi";
    public static string kDmgTweenUiPfPath = "Prefabs/Ui/BattleStageUi/respf_DmgTweenUi";

    public static string kDamageUiPfName = "DamageUi";
    public static string kHealUiPfName = "HealUi";
    public static string kGoldUiPfName = "GoldUi";

    public static string kBattleStatusUp = "BattleStatusUp";
    public static string kBattleStatusDown = "BattleStatusDown";

    public static string[] kStageBgSpPaths = new string[] {"Image/Stage/stage_red", "Image/Stage/stage_blue", "Image/Stage/stage_green"};
    public static string kDungeonBgSpPath = "Image/Stage/dungeon";
    public static string kStoryPopupBgPath = "Image/Ui/bg_story";

    public static string kGradeString = "grade";
    public static string kLvString = "lv";
    /// <summary>
    /// These are string.Format templates with one {0} placeholder, so kPlusValue with 5 gives "+5"
    /// and kLevelFormat gives "LV. 5".
    /// </summary>
    public static string kPlusValue = "+{0}";
    public static string kCountValue = "X{0}";

    public static string kTurnPrefix = "Turn_";

    public static string kLevelFormat = "LV. {0}";
    public static string kPercent = "{0}%";
    public static string kPlusPercent = "+{0}%";

    public static string kShopAdv = "adv";

    public static string kSkillActionHeal = "heal";
    public static string kSkillActionChaseStop = "chaseStop";
    public static string kSkillActionAtkedChase = "atkedChase";
    public static string kSkillActionInitAtkChase = "initAtkChase";    
    public static string kSkillActionMultiAtk = "multiAtk";
    /// <summary>
    /// CommonUtil.CalcDamage looks up this action-skill key to double the element ratio.
    /// </summary>
    public static string kSkillActionElementAtk = "elementAtk";
    public static string kSkillActionResuscitation = "resuscitation";

    public static string kIdleAniName = "idle";
    public static string kAttackAniName = "attack";
    public static string kHitAniName = "hit";
    public static string kDeathAniName = "death";

    public static int kCommanderGoldBackgroundSec = 60;
    public static int kShopAdsSec = 3600;

    /// <summary>
    /// These are the thresholds for MathFunc.CalcNumber's K, M, B and T suffixes.
    /// kLimitQuadrillion, twice kQuadrillion, is the cap that MathFunc.AdjustLimitValue applies.
    /// </summary>
    public static long kThousand = 1000;
    public static long kMillion = 1000000;
    public static long kBillion = 1000000000;
    public static long kTrillion = 1000000000000;
    public static long kQuadrillion = 1000000000000000;
    public static long kLimitQuadrillion = 2000000000000000;

    /// <summary>
    /// These divisors split ability ids: 20305 / 10000 gives type 2 and 20305 / 100 gives category
    /// 203.
    /// </summary>
    public static int kAbilityTypeDelimiter = 10000;
    public static int kAbilityCategoryDelimiter = 100;
    public static int kMaxAbilityTypeCount = 3;

    public static int kTeamSlotCount = 6;
    public static int kMaxAllyTeamSlotCount = 4;
    public static int kFrontLineCount = 3;
    public static int kMaxTeamCount = 4;
    public static int kThreeBattleMaxTeamCount = 3;

    /// <summary>
    /// Together with kMaxElementTypeCount, this drives CommonUtil.CalcElementIdxByStage: the
    /// element index advances every 25 stages and cycles through 3 values.
    /// </summary>
    public static int kElementChangeStage = 25;
    public static int kEnemyBossAddLv = 10;
    public static int kBossAppearStage = 25;
    public static int kMaxElementTypeCount = 3;
    
    public static long kCriticalDmgUsingPoint = 2;
    public static long kCriticalHitUsingPoint = 1;

    public static int kCriticalDmgPercent = 10;
    public static int kCriticalDmgMaxLv = 20;
    public static int kCriticalHitPercent = 1;
    public static int kCriticalHitMaxLv = 30;

    public static int kCommanderAtkMaxGauge = 30;
    public static int kCommanderAtkGaugeLv = 10;
    public static float kCommanderAtkLv2 = 2.5f;
    public static int kCommanderAtkLv3 = 5;

    public static int kExploreSlotMaxCount = 15;
    public static int kExploreInitCount = 3;
    public static int kExpandExploreSlotPrice = 500;
    public static int kExploreRefreshPrice = 10;

    public static int kMaxRelicLv = 50;

    public static int kAtkMutipleStage = 1500;

    public static float kAniSpeed = 1.5f;

    /// <summary>
    /// These split the six team slots into three pairs, each slot with the one three places after
    /// it: 0 and 3, 1 and 4, 2 and 5.
    /// </summary>
    public static int[] kFirstRowIndices = new int[] { 0, 3 };
    public static int[] kSecondRowIndices = new int[] { 1, 4 };
    public static int[] kThirdRowIndices = new int[] { 2, 5 };

    /// <summary>
    /// Has four entries: index 0 is empty and indices 1 to 3 name the same sprite.
    /// </summary>
    public static string[] kCommanderAtkSpNames = new string[] {string.Empty, "Icon_commander_atk", "Icon_commander_atk", "Icon_commander_atk"};

    /// <summary>
    /// Frame of a team slot that holds no character.
    /// </summary>
    public static string kEmptySlotFrameSpName = "Frame_slot_character";
}
