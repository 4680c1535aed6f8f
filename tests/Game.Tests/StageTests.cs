/*
 * Runs GameScene forward in engine time and checks the stage loop: the opening on first login,
 * recruiting hero 1, automatic battles that pay gold and save, defeat looping, touch and
 * background gold, and the back-key exit. StageRuleTests calls VictoryStage and DefeatStage
 * directly to check boss rewards and the lowest stage. stageData reads the live StageData again on
 * each use, so values set by a test are seen by the game.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : GameRun
{
    private static StageData stageData { get { return game.gameInfo.stageInfo.stageData; } }

    [Fact]
    public void FirstLoginPlaysTheOpeningThenEntersGameSceneWithTheHeroTabOpenAndASecondRunSkipsIt()
    {
        StartToLoginPage();
        Tap("UI Root/LoginPage/_loginUi/GuestLoginBt");
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        Assert.NotNull(GameObject.Find("UI Root/OpeningPage"));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "GameScene", 20f));
        Engine.Step(2);
        Assert.NotNull(GameObject.Find("UI Root/Panels/HeroPanel"));
        // Quitting, resetting and loading PreGameScene again stands for a second launch that keeps
        // the saved data.
        Engine.Quit();

        Engine.Reset();
        Engine.LoadFirstScene("PreGameScene");
        Engine.Step(1);
        bool openingSeen = false;
        Assert.True(Engine.RunUntil(() =>
        {
            // With |= any frame that ever showed the opening counts, even if the page is gone
            // later.
            openingSeen |= GameObject.Find("UI Root/OpeningPage") != null;
            return SceneManager.GetActiveScene().name == "GameScene";
        }, 20f));
        Assert.False(openingSeen);
        AssertNoExceptions();
    }

    [Fact]
    public void RecruitingTheFirstHeroShowsTheTalkThenSpendsTheGoldAndPutsTheHeroOnTheField()
    {
        EnterGameScene();
        Res.Character hero = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(1);
        long before = gold;

        Tap(kHeroRow + "/JoinBt");
        Assert.NotNull(GameObject.Find("PopupParent/TalkPopup(Clone)"));
        // Hero 1 has not joined while the talk is still open.
        Assert.Null(game.gameInfo.teamInfo.GetCharacterData(1));

        Tap("PopupParent/TalkPopup(Clone)/SkipBt");
        Assert.NotNull(game.gameInfo.teamInfo.GetCharacterData(1));
        Assert.Equal(before - hero._joinPrice, gold);
        // Recruiting also counts one clear for quest 2.
        Assert.Equal(1, game.gameInfo.questInfo.questList.First(q => q._questId == 2)._clearCount);
        Assert.Contains(game.characterMgr.teamList, c => c != null && c.charId == 1);
        AssertNoExceptions();
    }

    [Fact]
    public void TheStageBattleRunsByItselfPaysKillGoldAndSavesEachVictory()
    {
        EnterGameScene();
        RecruitFirstHero();
        long before = gold;

        // Up to 120 seconds of automatic play for the stage index to reach 3.
        Assert.True(Engine.RunUntil(() => stageData._currStageIndex >= 3, 120f), "no victories");
        Assert.True(gold > before);
        Assert.True(stageData._maxClearStageIndex >= 2);
        Engine.Step(2);
        // Reads the copy saved under "stage", not the live data.
        StageData saved = SaveMgr.LoadClassData<StageData>("stage");
        Assert.True(saved._currStageIndex >= 2);
        AssertNoExceptions();
    }

    [Fact]
    public void ADefeatLowersTheStageAndLoopsUntilTheBattleStartButtonResumes()
    {
        EnterGameScene();
        RecruitFirstHero();
        // Starts far ahead so that the battle is lost.
        stageData._currStageIndex = 24;

        Assert.True(Engine.RunUntil(() => game.gameInfo.stageInfo.stageLoop, 120f), "no defeat");
        // One defeat lowers 24 to 23 and turns the loop on.
        Assert.Equal(23, stageData._currStageIndex);
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/TopUi/BattleStartBt") != null, 10f));

        Tap("UI Root/TopUi/BattleStartBt");
        // The button ends the loop.
        Assert.False(game.gameInfo.stageInfo.stageLoop);
        AssertNoExceptions();
    }

    [Fact]
    public void TappingAnEnemyPaysTouchGold()
    {
        EnterGameScene();
        RecruitFirstHero();
        Assert.True(Engine.RunUntil(() => game.characterMgr.enemyList.Any(e => e != null && !e.isDead), 10f));
        Character enemy = game.characterMgr.enemyList.First(e => e != null && !e.isDead);
        long touchGold = game.gameInfo.GetGoldByTouch();
        long before = gold;

        Assert.True(Engine.Tap(Engine.PathOf(enemy.gameObject)));
        Assert.True(Engine.RunUntil(() => gold >= before + touchGold, 5f), "no touch gold");

        // Enemies made again replace the ones in their slots, which leave the scene.
        Character[] old = game.characterMgr.enemyList.Where(e => e != null).ToArray();
        game.InstantiateEnemy();
        Engine.Step(2);
        // Destroyed Unity objects compare equal to null, so each replaced enemy must be gone.
        Assert.All(old, e => Assert.True(e == null, "a replaced enemy stayed in the scene"));
        AssertNoExceptions();
    }

    [Fact]
    public void BackgroundGoldIsPaidEverySixtySecondsOfPlay()
    {
        EnterGameScene();
        long before = gold;
        long perMinute = game.gameInfo.GetGoldByBackground();

        // 61 seconds is just past one 60-second tick, so exactly one payment is expected.
        Engine.RunSeconds(61f);
        Assert.Equal(before + perMinute, gold);
        AssertNoExceptions();
    }

    [Fact]
    public void TheBackKeyAsksToExitAndOkQuitsAndSaves()
    {
        EnterGameScene();
        RecruitFirstHero();
        Engine.PressBack();
        Engine.Step(2);
        Assert.Equal(ResourceMgr.GetCapt("confirm_exit"), MsgText());

        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        Assert.True(Engine.quit);
        // The team saved under "character" on quit contains hero 1.
        Assert.NotNull(SaveMgr.LoadClassData<TeamData>("character").GetCharacterData(1));
    }
}

public class StageRuleTests : GameRun
{
    [Fact]
    public void ABossStagePaysItsRewardOnlyOnItsFirstClear()
    {
        EnterGameScene();
        StageInfo stageInfo = game.gameInfo.stageInfo;
        InvenInfo inven = game.gameInfo.invenInfo;
        stageInfo.stageData._currStageIndex = 25;
        // A highest clear of 24 makes winning stage 25 its first clear.
        stageInfo.stageData._maxClearStageIndex = 24;
        long red = inven.GetItemNum(ItemIndex.RedGrade);

        stageInfo.VictoryStage();
        Engine.Step(2);
        // The first clear pays 5 RedGrade, advances to 26 and opens the reward popup.
        Assert.Equal(red + 5, inven.GetItemNum(ItemIndex.RedGrade));
        Assert.Equal(26, stageInfo.stageData._currStageIndex);
        Assert.NotNull(GameObject.Find("PopupParent/DungeonRewardPopup(Clone)"));

        stageInfo.stageData._currStageIndex = 25;
        stageInfo.VictoryStage();
        // Stage 25 is now cleared, so winning it again pays nothing more.
        Assert.Equal(red + 5, inven.GetItemNum(ItemIndex.RedGrade));

        stageInfo.DefeatStage();
        stageInfo.DefeatStage();
        // Each defeat lowers the stage by one: 26, then 25, then 24.
        Assert.Equal(24, stageInfo.stageData._currStageIndex);
        stageInfo.stageData._currStageIndex = 1;
        stageInfo.DefeatStage();
        // Stage 1 is the floor: a defeat leaves it at 1.
        Assert.Equal(1, stageInfo.stageData._currStageIndex);
        AssertNoExceptions();
    }
}
