using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests : GameRun
{
    private const string kGroupList = "UI Root/Panels/DungeonPanel/ScrollView/List";
    private const string kListPopup = "PopupParent/DungeonListPopup(Clone)";
    private const string kTeamEdit = "PopupParent/DungeonTeamEditPopup(Clone)";
    private const string kThreeTeamEdit = "PopupParent/DungeonThreeTeamEditPopup(Clone)";
    private const string kBattleList = "PopupParent/DungeonBattleListPopup(Clone)";

    /// <summary>
    /// These getters re-read on each use, so they follow the team and stage data even if gameInfo
    /// replaces them.
    /// </summary>
    private static TeamData team { get { return game.gameInfo.teamInfo.teamData; } }
    private static StageData stageData { get { return game.gameInfo.stageInfo.stageData; } }

    /// <summary>
    /// Row i of the group list. Rows are list children named by their index.
    /// </summary>
    private static string GroupRow(int i) { return kGroupList + "/" + i + "/DungeonGroupListUi(Clone)"; }
    private static string DungeonRow(int i) { return kListPopup + "/ScrollView/List/" + i + "/DungeonListUi(Clone)"; }

    /// <summary>Recruits the first count heroes of the Hero tab, with gold enough for their prices.</summary>
    private static void RecruitHeroes(int count)
    {
        game.gameInfo.invenInfo.AddItem(ItemIndex.Gold, 100000, UsePointType.Debug);
        RecruitFirstHero();
        for (int i = 1; i < count; ++i)
            RecruitHero(i);
        // count must be at least 1, because RecruitFirstHero always recruits one.
        Assert.Equal(count, team._characterList.Count);
    }

    /// <summary>Opens the Dungeon tab and closes its first-time tutorial.</summary>
    private static void OpenDungeonTab()
    {
        Tap("UI Root/Tabs/DungeonTab");
        // The tutorial is asserted, so this fits only the first opening in a game.
        Assert.NotNull(GameObject.Find("PopupParent/TutorialPopup(Clone)"));
        Tap("PopupParent/TutorialPopup(Clone)/Screen");
        Assert.NotNull(GameObject.Find("UI Root/Panels/DungeonPanel"));
    }

    /// <summary>Taps item i of a list cell that holds several rows of one name (a tap on that row).</summary>
    private static void TapItem(string cell, int i)
    {
        // Rows of one cell share a name, so a path would find only the first. The child index
        // picks the row, and OnClick is sent straight to it.
        GameObject go = GameObject.Find(cell).transform.GetChild(i).gameObject;
        // Hidden rows are still children, so an index past the shown rows would tap nothing
        // visible.
        Assert.True(go.activeInHierarchy, "row " + i + " of " + cell + " is hidden");
        UICamera.Notify(go, "OnClick", null);
        Engine.Step(2);
    }

    private static string ListCell(string popup, int i) { return popup + "/ScrollView/List/" + i; }

    private static string Capt(string id) { return ResourceMgr.GetCapt(id); }

    /// <summary>Puts the heroes in the dungeon team through the team editor of the open dungeon list.</summary>
    private static void PlaceDungeonTeam(int count)
    {
        Tap(kListPopup + "/PartyManageBt");
        for (int i = 0; i < count; ++i)
        {
            Tap(kTeamEdit + "/Slots/" + i);
            // Item 0 is the first hero not yet in the team (see the editor test), so each slot
            // gets a different hero.
            TapItem(ListCell(kTeamEdit, 0), 0);
        }
        Tap(kTeamEdit + "/BackArrowBt");
    }

    /// <summary>Fills the three teams of four with the twelve heroes through the three-team editor.</summary>
    private static void FillThreeTeams()
    {
        Tap(kListPopup + "/PartyManageBt");
        for (int i = 0; i < 12; ++i)
        {
            // Hero i goes to team i / 4, slot i % 4, and is row i % 5 of cell i / 5, since cells
            // hold five rows. For i = 7: team 1, slot 3, cell 1, row 2.
            Tap(kThreeTeamEdit + "/Teams/" + (i / 4) + "/Slots/" + (i % 4));
            // Placed heroes stay in this list with JoinUi shown, so index i keeps pointing at the
            // same hero as earlier ones are placed.
            TapItem(ListCell(kThreeTeamEdit, i / 5), i % 5);
        }
        Tap(kThreeTeamEdit + "/BackArrowBt");
    }

    /// <summary>
    /// Adds the same number of levels to every recruited hero.
    /// </summary>
    private static void LevelUpAll(int levels)
    {
        foreach (CharacterData hero in team._characterList)
            for (int i = 0; i < levels; ++i)
                game.gameInfo.teamInfo.LevelUp(hero._charId);
    }

    /// <summary>
    /// Empty enemy places hold null, so only filled places are counted.
    /// </summary>
    private static int EnemyCount() { return game.characterMgr.enemyList.Count(e => e != null); }

    /// <summary>Back-dates the group's last completion by the given seconds, as if that time had passed.</summary>
    private static void CompletedSecondsAgo(int groupId, int seconds)
    {
        // In UTC and in the same format the commander test writes to _receivedTime.
        stageData.GetDungeonGroupData(groupId)._receivedTime = System.DateTime.UtcNow.AddSeconds(-seconds).ToString("yyyy/MM/dd HH:mm:ssZ");
    }

    private static string BgmName()
    {
        // The first AudioSource on SoundMgr is taken as the one playing the background music.
        return DontDestroySingleton<SoundMgr>.Instance.GetComponents<AudioSource>()[0].clip.name;
    }

    [Fact]
    public void ANormalDungeonWinPaysItsRewardsStartsTheCooldownAndReturnsToTheDungeonTab()
    {
        EnterGameScene();
        RecruitHeroes(1);
        // 29 level-ups so the lone hero can win within the 120 s wait.
        for (int i = 1; i < 30; ++i)
            game.gameInfo.teamInfo.LevelUp(1);
        OpenDungeonTab();
        Tap(GroupRow(0) + "/GoBt");
        PlaceDungeonTeam(1);
        // The placement list holds character ids, and hero 1 now sits in slot 0.
        Assert.Equal(1, team._dungeonPlacements[0]);
        long red = Count(ItemIndex.RedGrade);

        Tap(DungeonRow(0) + "/BattleBt");
        Assert.True(Engine.RunUntil(() => GameObject.Find(kBattleList) != null, 10f), "no dungeon battle");
        Assert.Equal(BattleType.Dungeon, game.gameInfo.battleType);
        Assert.Equal("dungeon", Object.FindObjectOfType<GameScene>()._bgSr[0].sprite.name);
        Assert.Equal("bgm_dungeon", BgmName());
        Assert.True(Engine.RunUntil(() => GameObject.Find("PopupParent/DungeonRewardPopup(Clone)") != null, 120f), "no victory");
        UISlider damageShare = GameObject.Find(kBattleList + "/ScrollView/List/0/DungeonBattleListUi(Clone)/AtkSl").GetComponent<UISlider>();
        // With one hero, its share of the damage is the whole bar, 1.
        Assert.Equal(1f, damageShare.value);

        Res.Dungeon dungeon = DontDestroySingleton<ResourceMgr>.Instance.dungeonLoader.GetData(1);
        // The reward passes through the relic adjustment, so the expected count is computed the
        // same way.
        Assert.Equal(red + CommonUtil.GetItemCountWithRelic(ItemIndex.RedGrade, dungeon._rewardItemCounts[0]), Count(ItemIndex.RedGrade));
        Assert.Equal(dungeon._rewardCostumePieceCount, team.GetCharacterData(1).GetCostumePieceCount(1));
        // A paid win starts the cooldown.
        Assert.False(game.gameInfo.stageInfo.CanEnterDungeon(1));
        Tap("PopupParent/DungeonRewardPopup(Clone)/Ok");
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/Panels/DungeonPanel") != null, 10f), "not back on the Dungeon tab");
        Assert.Equal(BattleType.Stage, game.gameInfo.battleType);
        Assert.Equal("bgm_stage", BgmName());
        AssertNoExceptions();
    }

    [Fact]
    public void TheTeamEditorsPlaceTheChosenHeroInTheSelectedSlotAndTheThreeTeamEditorMovesAPlacedHero()
    {
        EnterGameScene();
        RecruitHeroes(3);
        OpenDungeonTab();
        Tap(GroupRow(0) + "/GoBt");
        Tap(kListPopup + "/PartyManageBt");
        Tap(kTeamEdit + "/Slots/0");
        TapItem(ListCell(kTeamEdit, 0), 0);
        Tap(kTeamEdit + "/Slots/1");
        TapItem(ListCell(kTeamEdit, 0), 0);
        // -1 marks an empty slot.
        Assert.Equal(new[] { 1, 2, -1 }, team._dungeonPlacements.Take(3));
        Tap(kTeamEdit + "/Slots/0");
        TapItem(ListCell(kTeamEdit, 0), 0);
        // Picking for a filled slot replaces hero 1. Item 0 is now hero 3, the only one not
        // placed.
        Assert.Equal(new[] { 3, 2, -1 }, team._dungeonPlacements.Take(3));
        Tap(kTeamEdit + "/BackArrowBt");
        Res.Character third = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(3);
        Assert.Equal(Capt(third._nameCaptId), GameObject.Find(kListPopup + "/Party/0/NameLb").GetComponent<UILabel>().text);

        Tap(kListPopup + "/BackArrowBt");
        Tap(GroupRow(1) + "/GoBt");
        Tap(kListPopup + "/PartyManageBt");
        Tap(kThreeTeamEdit + "/Teams/0/Slots/0");
        TapItem(ListCell(kThreeTeamEdit, 0), 0);
        Assert.Equal(1, game.gameInfo.teamInfo.threeTeamPlacements[0]._placementCharacterList[0]);
        Tap(kThreeTeamEdit + "/Teams/1/Slots/0");
        TapItem(ListCell(kThreeTeamEdit, 0), 0);
        // Choosing a hero placed in another team moves it, and its old slot becomes -1.
        Assert.Equal(-1, game.gameInfo.teamInfo.threeTeamPlacements[0]._placementCharacterList[0]);
        Assert.Equal(1, game.gameInfo.teamInfo.threeTeamPlacements[1]._placementCharacterList[0]);
        Assert.True(GameObject.Find(ListCell(kThreeTeamEdit, 0)).transform.GetChild(0).Find("JoinUi").gameObject.activeSelf);

        Tap(kThreeTeamEdit + "/Teams/0/Slots/0");
        // Hero 2 goes into team 0's slot, then hero 1, which is placed in team 1, is picked for
        // that same slot. The two heroes swap places.
        TapItem(ListCell(kThreeTeamEdit, 0), 1);
        Tap(kThreeTeamEdit + "/Teams/0/Slots/0");
        TapItem(ListCell(kThreeTeamEdit, 0), 0);
        Assert.Equal(1, game.gameInfo.teamInfo.threeTeamPlacements[0]._placementCharacterList[0]);
        Assert.Equal(2, game.gameInfo.teamInfo.threeTeamPlacements[1]._placementCharacterList[0]);

        // A team whose places are all taken has none for a hero added to an empty slot.
        List<int> full = game.gameInfo.teamInfo.threeTeamPlacements[2]._placementCharacterList;
        for (int i = 0; i < full.Count; i++)
            full[i] = 10 + i;
        game.gameInfo.teamInfo.ChangeDungeon3TeamCharacter(2, ConstHelper.kInvalidValue, 3);
        Assert.Equal(new[] { 10, 11, 12, 13, 14, 15 }, full);
        AssertNoExceptions();
    }

    [Fact]
    public void GivingUpADungeonBattleCountsAsADefeatAndReturnsWithNothing()
    {
        EnterGameScene();
        RecruitHeroes(1);
        OpenDungeonTab();
        Tap(GroupRow(0) + "/GoBt");
        PlaceDungeonTeam(1);
        long red = Count(ItemIndex.RedGrade);
        Tap(DungeonRow(0) + "/BattleBt");
        Assert.True(Engine.RunUntil(() => GameObject.Find(kBattleList) != null && EnemyCount() > 0, 10f), "no dungeon battle");

        Tap(kBattleList + "/GiveUpBt");
        Assert.Equal(Capt("confirm_give_up"), MsgText());
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Cancel");
        // Cancel keeps the battle running.
        Engine.RunSeconds(1f);
        Assert.Equal(BattleType.Dungeon, game.gameInfo.battleType);
        Tap(kBattleList + "/GiveUpBt");
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        // The defeat is set as soon as OK is tapped, before the scene returns.
        Assert.False(game.gameInfo.stageInfo.isVictory);
        Assert.True(Engine.RunUntil(() => game.gameInfo.battleType == BattleType.Stage && GameObject.Find("UI Root/Panels/DungeonPanel") != null, 20f), "not back on the Dungeon tab");
        Engine.Step(2);
        // The return selects the Dungeon tab, not the Hero tab.
        Assert.True(GameObject.Find("UI Root/Tabs/DungeonTab").GetComponent<UIToggle>().value);
        Assert.False(GameObject.Find("UI Root/Tabs/HeroTab").GetComponent<UIToggle>().value);
        Assert.Null(GameObject.Find("PopupParent/DungeonRewardPopup(Clone)"));
        Assert.Equal(red, Count(ItemIndex.RedGrade));
        // A given-up battle pays nothing and starts no cooldown.
        Assert.True(game.gameInfo.stageInfo.CanEnterDungeon(1));
        AssertNoExceptions();
    }

    [Fact]
    public void TheSpecialDungeonFightsThreeStepsWithItsThreeTeamsAndPaysTheEmblemsOfEachStep()
    {
        EnterGameScene();
        RecruitHeroes(12);
        LevelUpAll(2999);
        // The enemies' levels follow the heroes'; maxed relics (+100% attack and defence) let the
        // heroes win every step.
        game.gameInfo.invenInfo.AddItem(ItemIndex.Gem, 2000, UsePointType.Debug);
        while (game.gameInfo.relicInfo.GachaRelic() != ConstHelper.kInvalidValue) { }
        OpenDungeonTab();
        Tap(GroupRow(1) + "/GoBt");
        FillThreeTeams();
        Res.DungeonContinue rows = DontDestroySingleton<ResourceMgr>.Instance.dungeonContinueLoader.GetData(2);

        Tap(DungeonRow(0) + "/BattleBt");
        for (int step = 0; step < 3; ++step)
        {
            // A C# for loop shares one variable across iterations, so the lambda captures this
            // copy of the step.
            int s = step;
            Assert.True(Engine.RunUntil(() => game.gameInfo.dungeonEnemyInfo.currStep == s && GameObject.Find(kBattleList) != null
                && EnemyCount() == 4, 120f), "step " + s + " never started");
            Assert.Equal(BattleType.Dungeon3Battle, game.gameInfo.battleType);
            // The heroes on the field are team s's placement, with empty places (-1) dropped and
            // order ignored.
            Assert.Equal(game.gameInfo.teamInfo.threeTeamPlacements[s]._placementCharacterList.Where(id => id != -1).OrderBy(id => id),
                game.characterMgr.teamList.Where(c => c != null).Select(c => c.charId).OrderBy(id => id));
            // Enemy places 0 to 2 form the front line and the rest the back line. Each step has
            // two front enemies.
            Character[] front = game.characterMgr.enemyList.Take(3).Where(e => e != null).ToArray();
            Character[] back = game.characterMgr.enemyList.Skip(3).Where(e => e != null).ToArray();
            Assert.Equal(2, front.Length);
            Assert.All(front, e => Assert.Contains(e.charId, rows._frontLineEnemies));
            Assert.All(back, e => Assert.Contains(e.charId, rows._backLineEnemies));
            // Enemy level rises 50 per step: 3000, 3050, 3100.
            Assert.All(front.Concat(back), e => Assert.Equal(3000 + 50 * s, e.level));
        }

        Assert.True(Engine.RunUntil(() => GameObject.Find("PopupParent/DungeonContinueRewardPopup(Clone)") != null, 120f), "the run never ended");
        // A full run pays the emblems of all three steps, for emblems 1 and 2 alike.
        Assert.Equal(rows._rewardEmblemCounts.Sum(), game.gameInfo.emblemInfo.GetEmblemData(1)._cnt);
        Assert.Equal(rows._rewardEmblemCounts.Sum(), game.gameInfo.emblemInfo.GetEmblemData(2)._cnt);
        // Costume pieces are counted over all of the run's reward costumes together.
        Assert.Equal(rows._rewardCostumePieceCounts.Sum(), rows._rewardCostumeIds.Sum(c => team.GetCharacterData(c).GetCostumePieceCount(c)));
        Assert.False(game.gameInfo.stageInfo.CanEnterDungeon(2));
        Tap("PopupParent/DungeonContinueRewardPopup(Clone)/Ok");
        Assert.True(Engine.RunUntil(() => game.gameInfo.battleType == BattleType.Stage && GameObject.Find("UI Root/Panels/DungeonPanel") != null, 20f), "not back on the Dungeon tab");
        AssertNoExceptions();
    }

    [Fact]
    public void ALockedGroupOrOneInItsCooldownCannotBeEnteredAndABattleNeedsAHeroInTheTeam()
    {
        EnterGameScene();
        RecruitHeroes(1);
        OpenDungeonTab();
        // Row 2 is locked, so GoBt opens no list.
        Assert.True(GameObject.Find(GroupRow(2) + "/LockSp") != null);
        Tap(GroupRow(2) + "/GoBt");
        Assert.Null(GameObject.Find(kListPopup));

        Tap(GroupRow(0) + "/GoBt");
        // No hero is placed yet, so the battle does not start and the list stays open.
        Tap(DungeonRow(0) + "/BattleBt");
        Engine.RunSeconds(2f);
        Assert.Equal(BattleType.Stage, game.gameInfo.battleType);
        Assert.NotNull(GameObject.Find(kListPopup));
        Tap(kListPopup + "/BackArrowBt");

        // Group ids start at 1 and rows at 0, so group 1 is row 0.
        stageData.CompleteDungeonGroup(1);
        CompletedSecondsAgo(1, 125);
        Tap("UI Root/Tabs/HeroTab");
        Tap("UI Root/Tabs/DungeonTab");
        // With 601 s enough (below) and 125 s gone, the label matches 600 − 125 = 475 s = 0:7:55.
        // StartsWith allows for seconds passing.
        Assert.StartsWith("0:7:5", GameObject.Find(GroupRow(0) + "/Time/TimeLb").GetComponent<UILabel>().text);
        Tap(GroupRow(0) + "/GoBt");
        Assert.Equal(Capt("can_not_enter_dungeon_wait_time"), MsgText());
        Assert.Null(GameObject.Find(kListPopup));
        Tap("PopupParent/MsgPopup(Clone)/Ok");
        // Completing group 1 unlocks row 2.
        Assert.Null(GameObject.Find(GroupRow(2) + "/LockSp"));
        Tap(GroupRow(2) + "/GoBt");
        Assert.Equal(Capt("dg_3_name"), GameObject.Find(DungeonRow(0) + "/NameLb").GetComponent<UILabel>().text);
        Tap(kListPopup + "/BackArrowBt");

        // 601 s back passes the cooldown, so the list opens.
        CompletedSecondsAgo(1, 601);
        Tap(GroupRow(0) + "/GoBt");
        Assert.NotNull(GameObject.Find(kListPopup));
        AssertNoExceptions();
    }

    [Fact]
    public void TheSpecialDungeonNeedsAllTwelveSlotsAndADefeatPaysOnlyTheStepsClearedBeforeIt()
    {
        EnterGameScene();
        RecruitHeroes(12);
        LevelUpAll(2999);
        OpenDungeonTab();
        Tap(GroupRow(1) + "/GoBt");
        Tap(DungeonRow(0) + "/BattleBt");
        // Fewer than twelve placed heroes block the start.
        Assert.Equal(Capt("not_enough_hero_in_party"), MsgText());
        Tap("PopupParent/MsgPopup(Clone)/Ok");
        FillThreeTeams();
        Res.DungeonContinue rows = DontDestroySingleton<ResourceMgr>.Instance.dungeonContinueLoader.GetData(2);

        // The reward preview shows each win's emblem count as the run pays it.
        Tap(DungeonRow(0) + "/SpecialRewardInfoBt");
        // Preview row Win n shows "+" and emblem 1's count for that win.
        for (int win = 0; win < 3; ++win)
            Assert.Equal("+" + rows._rewardEmblemCounts[win],
                GameObject.Find("PopupParent/SpecialDgRewardInfoPopup(Clone)/Win" + win + "/Emblems/1/CountLb").GetComponent<UILabel>().text);
        Tap("PopupParent/SpecialDgRewardInfoPopup(Clone)/BackArrowBt");

        // A defeat at the first step pays nothing and keeps the enemy team that won.
        int[] firstEnemies = game.gameInfo.dungeonEnemyInfo.dungeonEnemyData._enemies[0]._placementCharacterList.ToArray();
        Tap(DungeonRow(0) + "/BattleBt");
        Assert.True(Engine.RunUntil(() => GameObject.Find(kBattleList) != null && EnemyCount() == 4, 10f), "no dungeon battle");
        Tap(kBattleList + "/GiveUpBt");
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        Assert.True(Engine.RunUntil(() => game.gameInfo.battleType == BattleType.Stage && GameObject.Find("UI Root/Panels/DungeonPanel") != null, 20f), "not back on the Dungeon tab");
        // null means no emblem 1 is owned after a first-step defeat.
        Assert.Null(game.gameInfo.emblemInfo.GetEmblemData(1));
        Assert.True(game.gameInfo.stageInfo.CanEnterDungeon(2));
        Tap(GroupRow(1) + "/GoBt");
        Assert.Equal(firstEnemies, game.gameInfo.dungeonEnemyInfo.dungeonEnemyData._enemies[0]._placementCharacterList);

        // A defeat at the second step pays the first step's emblems and starts the cooldown.
        Tap(DungeonRow(0) + "/BattleBt");
        // Step 1 is reached only by winning step 0.
        Assert.True(Engine.RunUntil(() => game.gameInfo.dungeonEnemyInfo.currStep == 1 && GameObject.Find(kBattleList) != null && EnemyCount() == 4, 120f), "no second step");
        Tap(kBattleList + "/GiveUpBt");
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        Assert.True(Engine.RunUntil(() => GameObject.Find("PopupParent/DungeonContinueRewardPopup(Clone)") != null, 20f), "no reward");
        Engine.Step(2);
        // Only step 0's emblems are paid.
        Assert.Equal(rows._rewardEmblemCounts[0], game.gameInfo.emblemInfo.GetEmblemData(1)._cnt);
        Assert.Equal(rows._rewardEmblemCounts[0], game.gameInfo.emblemInfo.GetEmblemData(2)._cnt);
        Assert.Equal(Capt("win_reward_0"), GameObject.Find("PopupParent/DungeonContinueRewardPopup(Clone)/NameLb").GetComponent<UILabel>().text);
        // The popup has no row for step 1, which was not won.
        Assert.Null(GameObject.Find("PopupParent/DungeonContinueRewardPopup(Clone)/Step1"));
        // A defeat after a won step starts the cooldown.
        Assert.False(game.gameInfo.stageInfo.CanEnterDungeon(2));
        Tap("PopupParent/DungeonContinueRewardPopup(Clone)/Ok");
        Assert.True(Engine.RunUntil(() => game.gameInfo.battleType == BattleType.Stage && GameObject.Find("UI Root/Panels/DungeonPanel") != null, 20f), "not back on the Dungeon tab");
        AssertNoExceptions();
    }
}
