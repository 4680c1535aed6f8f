using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CommanderTests : GameRun
{
    private const string kPanel = "UI Root/Panels/CommanderPanel";


    /// <summary>
    /// Taps away the tutorial popup that the first opening of the tab shows.
    /// </summary>
    private static void OpenCommanderTab()
    {
        Tap("UI Root/Tabs/CommanderTab");
        Tap("PopupParent/TutorialPopup(Clone)/Screen");
    }

    [Fact]
    public void TheFirstCommanderTabShowsItsTutorialOnceAndALevelUpSpendsTheCommanderPrice()
    {
        EnterGameScene();
        Tap("UI Root/Tabs/CommanderTab");
        Assert.NotNull(GameObject.Find("PopupParent/TutorialPopup(Clone)"));
        Tap("PopupParent/TutorialPopup(Clone)/Screen");
        Assert.Null(GameObject.Find("PopupParent/TutorialPopup(Clone)"));

        long gold = Count(ItemIndex.Gold);
        Tap(kPanel + "/ScrollView/List/0/CommanderListUi(Clone)/LvUpBt");
        Assert.Equal(1, game.gameInfo.commanderInfo.GetLv(1));
        // The gold spent must be exactly MathFunc's price for 1, nothing more or less.
        Assert.Equal(gold - MathFunc.CalcCommanderTouchGoldLvUp(1), Count(ItemIndex.Gold));

        // With all gold spent, the next tap must leave the level at 1.
        game.gameInfo.invenInfo.UseItem(ItemIndex.Gold, Count(ItemIndex.Gold));
        Tap(kPanel + "/ScrollView/List/0/CommanderListUi(Clone)/LvUpBt");
        Assert.Equal(1, game.gameInfo.commanderInfo.GetLv(1));

        // Leaving the tab and coming back must not show the tutorial again.
        Tap("UI Root/Tabs/HeroTab");
        Tap("UI Root/Tabs/CommanderTab");
        Assert.Null(GameObject.Find("PopupParent/TutorialPopup(Clone)"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheCommanderAttackHitsEveryEnemyOnceTheGaugeReachesALevel()
    {
        EnterGameScene();
        RecruitFirstHero();
        OpenCommanderTab();
        BattleInfo battle = game.gameInfo.battleInfo;
        // An enemy still at full HP is needed so the hit shows as currHp falling below maxHp.
        Assert.True(Engine.RunUntil(() => battle.commanderAtkGauge >= 10 && game.battleStateMgr.IsCurrState(BattleStateIndex.Battle) && game.characterMgr.enemyList.Any(e => e != null && !e.isDead && e.currHp == e.maxHp), 120f), "gauge never filled");
        int gauge = battle.commanderAtkGauge;
        // Taken before the tap, so enemies that spawn afterwards are not checked.
        Character[] targets = game.characterMgr.enemyList.Where(e => e != null && !e.isDead).ToArray();

        Tap(kPanel + "/ActiveAttackUi/AttackBt");
        // The gauge falling below its value from before the tap is the sign that the attack fired.
        Assert.True(Engine.RunUntil(() => battle.commanderAtkGauge < gauge, 10f), "no commander attack");
        Engine.Step(2);
        Assert.All(targets, e => Assert.True(e.isDead || e.currHp < e.maxHp));
        AssertNoExceptions();
    }

    [Fact]
    public void TransmigrationNeedsItsStageThenGrantsCriticalPointsAndStartsOver()
    {
        EnterGameScene();
        RecruitFirstHero();
        OpenCommanderTab();
        StageData stage = game.gameInfo.stageInfo.stageData;
        // Without the stage requirement, OK changes nothing: after 4 s the count is still 0.
        Tap(kPanel + "/TransmigrationBt");
        Tap("PopupParent/TransmigrationPopup(Clone)/OkBt");
        Engine.RunSeconds(4f);
        Assert.Equal(0, stage._transmigrationCnt);
        Tap("PopupParent/TransmigrationPopup(Clone)/BackBt");

        // One hero level-up and stage indices 26 and 30 meet the requirement. Afterwards both the
        // stage and the hero go back to 1.
        game.gameInfo.teamInfo.LevelUp(1);
        stage._currStageIndex = 26;
        stage._maxClearStageIndex = 30;
        Tap(kPanel + "/TransmigrationBt");
        Tap("PopupParent/TransmigrationPopup(Clone)/OkBt");
        Assert.True(Engine.RunUntil(() => game.gameInfo.stageInfo.stageData._transmigrationCnt == 1 && GameObject.Find("UI Root/Panels") != null, 20f));

        // Read again, since the stage data after transmigration need not be the object held
        // before.
        stage = game.gameInfo.stageInfo.stageData;
        Assert.Equal(1, stage._currStageIndex);
        Assert.Equal(1, game.gameInfo.teamInfo.GetCharacterData(1)._level);
        Assert.True(Count(ItemIndex.CriticalPoint) > 0);
        // The count must reach the save under key "stage", not only memory.
        Assert.Equal(1, SaveMgr.LoadClassData<StageData>("stage")._transmigrationCnt);
        AssertNoExceptions();
    }

    [Fact]
    public void TheStageInfoPopupListsTheCurrentEnemies()
    {
        EnterGameScene();
        RecruitFirstHero();
        Assert.True(Engine.RunUntil(() => game.characterMgr.enemyList.Any(e => e != null), 10f));
        int enemies = game.characterMgr.enemyList.Count(e => e != null);

        Tap("UI Root/TopUi/StageInfoBt");
        StageInfoPopup popup = GameObject.Find("PopupParent/StageInfoPopup(Clone)").GetComponent<StageInfoPopup>();
        Assert.Equal(enemies, popup._enemyInfo.Count(info => info._slotUi.activeSelf));
        AssertNoExceptions();
    }

    [Fact]
    public void StartingAgainMinutesLaterPaysBackgroundGoldForTheWholeMinutes()
    {
        EnterGameScene();
        // The commander data is a private field reached by reflection, so renaming _commanderData
        // breaks this test at run time, not at compile time.
        CommanderData data = (CommanderData)typeof(CommanderInfo).GetField("_commanderData", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game.gameInfo.commanderInfo);
        // 150 s is two whole minutes and 30 s, so the restart must pay exactly twice
        // GetGoldByBackground and nothing for the spare half minute.
        data._receivedTime = DateTime.UtcNow.AddSeconds(-150).ToString("yyyy/MM/dd HH:mm:ssZ");
        Engine.Quit();
        // Read from the save after Quit, so the expected sum starts from what was stored.
        long saved = SaveMgr.LoadClassData<InvenData>("inventory").GetItemData(ItemIndex.Gold)._num;

        // Started again on the same PlayerPrefs: no focus is sent by hand.
        Engine.Reset();
        Engine.LoadFirstScene("PreGameScene");
        Assert.True(Engine.RunUntil(() => GameObject.Find("PopupParent/MsgPopup(Clone)") != null, 20f));
        Assert.Equal(saved + 2 * game.gameInfo.GetGoldByBackground(), gold);
        AssertNoExceptions();
    }

    [Fact]
    public void AFinishedQuestPaysItsGemsOnceThroughReceiveAll()
    {
        EnterGameScene();
        RecruitFirstHero();
        RecruitHero(1);
        RecruitHero(2);
        QuestData collect = game.gameInfo.questInfo.questList.First(q => q._questId == 2);
        // Three recruited heroes give quest 2 a clear count of 3.
        Assert.Equal(3, collect._clearCount);
        Tap("UI Root/Tabs/QuestTab");
        long gems = Count(ItemIndex.Gem);

        Tap("UI Root/Panels/QuestPanel/ReceiveAllBt");
        // Either reference is accepted, since the list may hold a new quest object after the
        // claim.
        Assert.True(collect._received || game.gameInfo.questInfo.questList.First(q => q._questId == 2)._received);
        // At least 30, because other finished quests may pay gems in the same claim.
        Assert.True(Count(ItemIndex.Gem) >= gems + 30);
        long after = Count(ItemIndex.Gem);
        Tap("UI Root/Panels/QuestPanel/ReceiveAllBt");
        Assert.Equal(after, Count(ItemIndex.Gem));
        // A repeated claim of the one-shot quest, as a second click on its row makes.
        game.gameInfo.questInfo.ProcReward(2);
        Assert.Equal(after, Count(ItemIndex.Gem));
        AssertNoExceptions();
    }

    [Fact]
    public void ARelicDrawCostsGemsAtTheRelicPriceAndRaisesARelic()
    {
        EnterGameScene();
        Tap("UI Root/Tabs/RelicTab");
        RelicInfo relics = game.gameInfo.relicInfo;
        long gems = Count(ItemIndex.Gem);
        // Read before the draw, as the price may depend on the relics owned.
        int price = relics.GetRelicPrice();

        Tap("UI Root/Panels/RelicPanel/GachaBt");
        Assert.Equal(gems - price, Count(ItemIndex.Gem));
        // Levels are summed over every relic, so one draw from none owned gives a total of 1.
        Assert.Equal(1, Enumerable.Range(0, relics.Count()).Sum(i => relics.GetLv(relics.GetRelicId(i))));
        Assert.NotNull(GameObject.Find("PopupParent/MsgIconPopup(Clone)"));
        Tap("PopupParent/MsgIconPopup(Clone)/OkBt");

        game.gameInfo.invenInfo.AddItem(ItemIndex.Gem, 1000000, UsePointType.Debug);
        // The loop ends when GachaRelic gives kInvalidValue. The next tap must then charge nothing
        // and show the all-relic message.
        while (relics.GachaRelic() != ConstHelper.kInvalidValue)
        {
        }
        gems = Count(ItemIndex.Gem);
        Tap("UI Root/Panels/RelicPanel/GachaBt");
        Assert.Equal(gems, Count(ItemIndex.Gem));
        Assert.Equal(ResourceMgr.GetCapt("all_relic_possession"), MsgText());
        AssertNoExceptions();
    }
}
