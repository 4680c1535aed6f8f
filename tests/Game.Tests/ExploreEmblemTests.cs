/*
 * Drives the explore and emblem screens end to end by tapping scene paths, then checks inventory
 * counts, slot fields and labels against loader data. Each test enters the game scene through the
 * base helpers, opens a tab, and reads state through the explore and emblems properties, which
 * read the current game's info on every access. Path constants and ExploreRow build the paths for
 * taps. Cells and TapCell reach list cells that share one name and so can't be found by path.
 * TapNow is used where a count must be read right after a tap. Explore timing is moved by
 * rewriting a slot's start string and then reopening the tab so the rows read it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IgaworksUnityAOS;
using UnityEngine;
using Xunit;

public class ExploreEmblemTests : GameRun
{
    private const string kExplorePanel = "UI Root/Panels/ExplorePanel";
    private const string kSelectPopup = "PopupParent/ExploreSelectCharacterPopup(Clone)";
    private const string kEmblemPanel = "UI Root/Panels/EmblemPanel";
    /// <summary>
    /// A format pattern: {0} is the buy list row index, so string.Format(kBuyRow, 0) is the first
    /// row's buy entry and 1 the second.
    /// </summary>
    private const string kBuyRow = kEmblemPanel + "/BuyTabUi/ScrollView/List/{0}/EmblemBuyListUi(Clone)";
    private const string kComposePopup = "PopupParent/EmblemComposePopup(Clone)";
    private const string kEquipPopup = "PopupParent/EmblemSelectCharacterPopup(Clone)";

    /// <summary>
    /// These are properties rather than fields, so every access reads the info of the game as it is
    /// at that moment, not a copy taken once.
    /// </summary>
    private static ExploreInfo explore { get { return game.gameInfo.exploreInfo; } }
    private static EmblemInfo emblems { get { return game.gameInfo.emblemInfo; } }

    private static long EmblemCount(int emblemId)
    {
        // A null lookup counts as zero, so tests can assert 0 for an emblem that was never
        // obtained or was used up.
        EmblemData data = emblems.GetEmblemData(emblemId);
        return data == null ? 0 : data._cnt;
    }

    private static string ExploreRow(int listIdx)
    {
        // listIdx is the child index under List. Tests recompute it with exploreList.IndexOf after
        // a reopen, because a row is found by its slot's position in exploreList.
        return kExplorePanel + "/ScrollView/List/" + listIdx + "/ExploreListUi(Clone)";
    }

    /// <summary>Taps without running frames, so a count read right after sees only the tap.</summary>
    private static void TapNow(string path)
    {
        // A false return fails the test at once, with the path in the message.
        Assert.True(Engine.Tap(path), "nothing to tap at " + path);
    }

    /// <summary>The active cells of a picker or grid list, in row then column order.</summary>
    private static List<T> Cells<T>(string listPath) where T : Component
    {
        // GameObject.Find returns null for a missing or inactive list, so the .transform read then
        // throws instead of giving an empty list.
        Transform list = GameObject.Find(listPath).transform;
        var cells = new List<T>();
        // Two levels: each child of the list is a row and each row's children are cells. For
        // example, rows of three holding five items give row 0 cells 0 to 2, then row 1 cells 0 to
        // 1.
        for (int row = 0; row < list.childCount; ++row)
        {
            Transform cell = list.GetChild(row);
            for (int i = 0; i < cell.childCount; ++i)
            {
                // Hidden cells and children without T are skipped, so the result holds only
                // visible cells of that type.
                if (cell.GetChild(i).gameObject.activeInHierarchy && cell.GetChild(i).GetComponent<T>() != null)
                    cells.Add(cell.GetChild(i).GetComponent<T>());
            }
        }
        return cells;
    }

    /// <summary>A tap on a cell, as Engine.Tap gives it (cells of a row share one name).</summary>
    private static void TapCell(Component cell)
    {
        // SendMessage calls OnClick on the cell's components, and the two steps after it let the
        // picker or popup react before the caller reads it.
        cell.gameObject.SendMessage("OnClick");
        Engine.Step(2);
    }

    private static void OpenExploreTab()
    {
        Tap("UI Root/Tabs/ExploreTab");
        // If a tutorial popup is up, its Screen is tapped so that later taps reach the explore
        // panel.
        if (GameObject.Find("PopupParent/TutorialPopup(Clone)") != null)
            Tap("PopupParent/TutorialPopup(Clone)/Screen");
    }

    /// <summary>Reopens the tab, as the player does, so the rows read the slots again.</summary>
    private static void ReopenExploreTab()
    {
        // Going to another tab and back makes the rows read the slots again, which is how a
        // changed _receivedTime shows in the button's label and state.
        Tap("UI Root/Tabs/HeroTab");
        OpenExploreTab();
    }

    /// <summary>Sends this hero from the idle slot's row through the picker.</summary>
    private static void SendHero(int listIdx, int charId)
    {
        // An idle row's RewardBt opens the character picker.
        Tap(ExploreRow(listIdx) + "/RewardBt");
        // Picker cells share a name, so the hero is matched by its icon sprite name against the
        // character loader's icon for charId. First throws if that hero is not offered.
        var cell = Cells<ExploreSelectCharListUi>(kSelectPopup + "/ScrollView/List")
            .First(c => c._iconSp.spriteName == DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(charId)._iconSpName);
        TapCell(cell);
        Tap(kSelectPopup + "/OkBt");
    }

    /// <summary>Moves a running explore's start back, written as the game writes it (CommonUtil.GetUtcNow).</summary>
    private static void StartedSecondsAgo(ExploreData slot, int seconds)
    {
        // The start is set to now minus seconds. So seconds equal to _clearTime makes the run due,
        // while _clearTime - 5 leaves five seconds to go.
        slot._receivedTime = DateTime.UtcNow.AddSeconds(-seconds).ToString("yyyy/MM/dd HH:mm:ssZ");
    }

    // ---------------------------------------------------------------- J26 explore

    [Fact]
    public void AnExploreRunsUntilItsClearTimeThenPaysRewardCountTimesGradeAndRerollsTheSlot()
    {
        EnterGameScene();
        RecruitFirstHero();
        RecruitHero(1);
        OpenExploreTab();
        Assert.False(game.gameInfo.etcInfo.IsShowTutorial("tuto_4"));

        // Hero 1 goes into row 0, and slot 0 then holds that hero and a start time.
        SendHero(0, 1);
        ExploreData slot = explore.GetDataByIdx(0);
        // The loader row for the slot's explore supplies the reward item, reward count and clear
        // time used by the asserts below.
        Res.Explore res = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(slot._exploreId);
        Assert.Equal(1, slot._charId);
        Assert.False(string.IsNullOrEmpty(slot._receivedTime));

        // A hero already exploring is not offered for another slot.
        Tap(ExploreRow(1) + "/RewardBt");
        // Hero 1 is busy, so the picker for row 1 lists only hero 2's icon.
        string[] offered = Cells<ExploreSelectCharListUi>(kSelectPopup + "/ScrollView/List").Select(c => c._iconSp.spriteName).ToArray();
        Assert.Equal(new[] { DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(2)._iconSpName }, offered);
        Tap(kSelectPopup + "/BackArrowBt");

        // Running: the button is off and a tap pays nothing.
        long before = Count(res._rewardItemIndex);
        // Before the clear time, the tap leaves both the reward count and the slot's hero
        // unchanged.
        Tap(ExploreRow(0) + "/RewardBt");
        Assert.Equal(before, Count(res._rewardItemIndex));
        Assert.Equal(1, slot._charId);

        StartedSecondsAgo(slot, res._clearTime);
        ReopenExploreTab();
        // The slot is found by reference after the reopen, rather than assumed to still sit at
        // index 0.
        int listIdx = explore.exploreList.IndexOf(slot);
        Assert.Equal(ResourceMgr.GetCapt("explore_end_bt"), GameObject.Find(ExploreRow(listIdx) + "/RewardBt/Label").GetComponent<UILabel>().text);
        Tap(ExploreRow(listIdx) + "/RewardBt");

        // Pay is _rewardCount times the hero's grade. For example, a count of 3 with grade 1 pays
        // 3.
        Assert.Equal(before + res._rewardCount * game.gameInfo.teamInfo.GetCharacterData(1)._grade, Count(res._rewardItemIndex));
        Assert.NotNull(GameObject.Find("PopupParent/DungeonRewardPopup(Clone)"));
        // Collecting sets the hero to kInvalidValue and empties the start time, which leaves the
        // slot idle again.
        Assert.Equal(ConstHelper.kInvalidValue, slot._charId);
        Assert.True(string.IsNullOrEmpty(slot._receivedTime));
        AssertNoExceptions();
    }

    [Fact]
    public void RefreshCostsTenGemsAndNeedsAnIdleSlotAndExpandCostsFiveHundredUpToFifteenSlots()
    {
        EnterGameScene();
        RecruitFirstHero();
        RecruitHero(1);
        RecruitHero(2);
        OpenExploreTab();
        long gems = Count(ItemIndex.Gem);

        // TapNow lets the gem count be read before any frames run. A refresh with idle slots costs
        // 10 gems.
        TapNow(kExplorePanel + "/RefreshBt");
        Assert.Equal(gems - 10, Count(ItemIndex.Gem));
        // Frames then run so the refresh settles before the next taps.
        Engine.Step(2);

        // Every slot busy: a refresh is refused with a message and costs nothing.
        for (int i = 0; i < 3; ++i)
            SendHero(i, i + 1);
        gems = Count(ItemIndex.Gem);
        Tap(kExplorePanel + "/RefreshBt");
        Assert.Equal(gems, Count(ItemIndex.Gem));
        Assert.Equal(ResourceMgr.GetCapt("explore_can_not_refresh"), MsgText());
        Tap("PopupParent/MsgPopup(Clone)/Ok");

        // One expand adds a fourth slot for 500 gems.
        TapNow(kExplorePanel + "/ExpandSlotBt");
        Assert.Equal(4, explore.exploreList.Count);
        Assert.Equal(gems - 500, Count(ItemIndex.Gem));
        Engine.Step(2);

        // Short of gems: the price flashes red and nothing is added.
        game.gameInfo.invenInfo.UseItem(ItemIndex.Gem, Count(ItemIndex.Gem));
        game.gameInfo.invenInfo.AddItem(ItemIndex.Gem, 499, UsePointType.Debug);
        Tap(kExplorePanel + "/ExpandSlotBt");
        Assert.Equal(4, explore.exploreList.Count);
        Assert.Equal(499, Count(ItemIndex.Gem));
        Assert.Equal(Color.red, GameObject.Find(kExplorePanel + "/ExpandSlotBt/PriceLb").GetComponent<UILabel>().color);

        game.gameInfo.invenInfo.AddItem(ItemIndex.Gem, 20000, UsePointType.Debug);
        // With 20499 gems, the eleven expands from 4 to 15 slots cost 5500 at 500 each.
        while (explore.exploreList.Count < ConstHelper.kExploreSlotMaxCount)
            Tap(kExplorePanel + "/ExpandSlotBt");
        gems = Count(ItemIndex.Gem);
        // A tap at the cap neither adds a slot nor takes gems. Row 14, the fifteenth, exists.
        Tap(kExplorePanel + "/ExpandSlotBt");
        Assert.Equal(15, explore.exploreList.Count);
        Assert.Equal(gems, Count(ItemIndex.Gem));
        Assert.NotNull(GameObject.Find(ExploreRow(14)));
        AssertNoExceptions();
    }

    [Fact]
    public void AnExploreIsDoneOnlyAtItsClearTimeAndPaysRewardCountTimesGradePlusTheExploreRelic()
    {
        EnterGameScene();
        RecruitFirstHero();
        // The expected pay below uses 2 as hero 1's grade after this call.
        game.gameInfo.teamInfo.GradeUp(1);
        Tap("UI Root/Tabs/RelicTab");
        // The loop draws up to 30 times until relic 3 has a level, confirming each draw's popup.
        // The assert after it fails if the relic never comes.
        for (int i = 0; i < 30 && game.gameInfo.relicInfo.GetLv(3) == 0; ++i)
        {
            Tap("UI Root/Panels/RelicPanel/GachaBt");
            Tap("PopupParent/MsgIconPopup(Clone)/OkBt");
        }
        int relicLv = game.gameInfo.relicInfo.GetLv(3);
        Assert.True(relicLv > 0, "relic 3 never drawn");
        OpenExploreTab();
        SendHero(0, 1);
        ExploreData slot = explore.GetDataByIdx(0);
        Res.Explore res = DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(slot._exploreId);

        // Five seconds short of the clear time, the button is disabled and a tap pays nothing.
        StartedSecondsAgo(slot, res._clearTime - 5);
        ReopenExploreTab();
        int listIdx = explore.exploreList.IndexOf(slot);
        Assert.False(GameObject.Find(ExploreRow(listIdx) + "/RewardBt").GetComponent<UIButton>().isEnabled);
        long before = Count(res._rewardItemIndex);
        Tap(ExploreRow(listIdx) + "/RewardBt");
        Assert.Equal(before, Count(res._rewardItemIndex));

        StartedSecondsAgo(slot, res._clearTime);
        ReopenExploreTab();
        listIdx = explore.exploreList.IndexOf(slot);
        Assert.True(GameObject.Find(ExploreRow(listIdx) + "/RewardBt").GetComponent<UIButton>().isEnabled);
        Tap(ExploreRow(listIdx) + "/RewardBt");

        // Relic 3 adds 1 per level to both ability-up and grade-up explore rewards.
        int paid = res._rewardCount * 2 + relicLv;
        Assert.Equal(before + paid, Count(res._rewardItemIndex));
        DungeonRewardPopup popup = GameObject.Find("PopupParent/DungeonRewardPopup(Clone)").GetComponent<DungeonRewardPopup>();
        // The first reward label shows the total paid, with a plus sign in front.
        Assert.Equal("+" + paid, popup._rewardLbs[0].text);
        Assert.Equal(ConstHelper.kInvalidValue, slot._charId);
        AssertNoExceptions();
    }

    [Fact]
    public void TheExplorePushIsScheduledOnlyWithThePushOptionOnAndCancelledWhenItIsTurnedOff()
    {
        EnterGameScene();
        RecruitFirstHero();
        RecruitHero(1);
        OpenExploreTab();
        string text;
        int sec;

        SendHero(0, 1);
        // Sending records push event 1, due after the explore's clear time in seconds, with the
        // explore_notification caption.
        Assert.True(IgaworksUnityPluginAOS.StandInPushEvent(1, out text, out sec));
        Assert.Equal(DontDestroySingleton<ResourceMgr>.Instance.exploreLoader.GetData(explore.GetDataByIdx(0)._exploreId)._clearTime, sec);
        Assert.Equal(ResourceMgr.GetCapt("explore_notification"), text);

        Tap("UI Root/TopUi/OptionBt");
        // Toggling the option turns explorePushOn off and removes push event 1.
        Tap("PopupParent/OptionPopup(Clone)/ExplorePushToggle");
        Assert.False(game.gameInfo.etcInfo.explorePushOn);
        Assert.False(IgaworksUnityPluginAOS.StandInPushEvent(1, out text, out sec));
        Tap("PopupParent/OptionPopup(Clone)/BackArrowBt");

        // Hero 2 goes to the first idle slot. With the option off, no push event 1 is set even
        // though two slots are now running.
        SendHero(explore.exploreList.FindIndex(d => d._charId == ConstHelper.kInvalidValue), 2);
        Assert.Equal(2, explore.exploreList.Count(d => d._charId != ConstHelper.kInvalidValue));
        Assert.False(IgaworksUnityPluginAOS.StandInPushEvent(1, out text, out sec));
        AssertNoExceptions();
    }

    // ---------------------------------------------------------------- J27 buy

    [Fact]
    public void BuyingAnEmblemSpendsItsItemsAndShortOfOneTheLabelTurnsRedAndNothingIsBought()
    {
        EnterGameScene();
        Tap("UI Root/Tabs/EmblemTab");
        string row = string.Format(kBuyRow, 0);
        long gold = Count(ItemIndex.Gold);
        long gems = Count(ItemIndex.Gem);

        // The first buy row costs 500 gold and 10 gems and gives one emblem 1. TapNow lets the
        // counts be checked before frames run.
        TapNow(row + "/BuyBt");
        Assert.Equal(1, EmblemCount(1));
        Assert.Equal(gold - 500, Count(ItemIndex.Gold));
        Assert.Equal(gems - 10, Count(ItemIndex.Gem));
        Engine.Step(2);
        // SuccessLb appears once frames run and is gone 1.5 seconds later.
        Assert.NotNull(GameObject.Find(row + "/SuccessLb"));
        // The gem label shows the new count formatted by MathFunc.CalcNumber.
        Assert.Equal(MathFunc.CalcNumber(Count(ItemIndex.Gem)), GameObject.Find(kEmblemPanel + "/BuyTabUi/Items/Gem/Label").GetComponent<UILabel>().text);
        Engine.RunSeconds(1.5f);
        Assert.Null(GameObject.Find(row + "/SuccessLb"));

        // This leaves 9 gems, one short of the price, so the tap changes no gold, gems or emblems.
        game.gameInfo.invenInfo.UseItem(ItemIndex.Gem, Count(ItemIndex.Gem) - 9);
        gold = Count(ItemIndex.Gold);
        TapNow(row + "/BuyBt");
        Assert.Equal(1, EmblemCount(1));
        Assert.Equal(gold, Count(ItemIndex.Gold));
        Assert.Equal(9, Count(ItemIndex.Gem));
        UILabel btLb = GameObject.Find(row + "/BuyBt/Label").GetComponent<UILabel>();
        // The short price label flashes red and is white again after a second.
        Assert.Equal(Color.red, btLb.color);
        Engine.RunSeconds(1f);
        Assert.Equal(Color.white, btLb.color);
        AssertNoExceptions();
    }

    // ---------------------------------------------------------------- J28 compose

    [Fact]
    public void TwoEmblemsAndTheNextTiersGoldComposeIntoOneOfTheNextTierAndTheTopTierCannotCompose()
    {
        EnterGameScene();
        Tap("UI Root/Tabs/EmblemTab");
        // Two emblem 1s are bought, the number one compose needs.
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        Tap(kEmblemPanel + "/Tabs/ComposeTab");
        // The grid holds one cell, emblem 1; Single throws if it holds any other number.
        TapCell(Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single());
        long gold = Count(ItemIndex.Gold);

        // Compose takes both emblem 1s and 5000 gold and gives one emblem 2.
        TapNow(kComposePopup + "/ComposeUi/ComposeBt");
        Assert.Equal(0, EmblemCount(1));
        Assert.Equal(1, EmblemCount(2));
        Assert.Equal(gold - 5000, Count(ItemIndex.Gold));
        Engine.Step(2);
        Tap(kComposePopup + "/CloseBt");

        // The grid now holds only the top-tier emblem, whose popup has no compose part.
        EmblemListUi top = Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single();
        // X1 is the count label for a single emblem.
        Assert.Equal("X1", top._countLb.text);
        TapCell(top);
        Assert.NotNull(GameObject.Find(kComposePopup + "/EquipBt"));
        Assert.Null(GameObject.Find(kComposePopup + "/ComposeUi"));
        AssertNoExceptions();
    }

    [Fact]
    public void ComposeNeedsTwoOfTheEmblemAndTheGoldAndUsesExactlyTwo()
    {
        EnterGameScene();
        Tap("UI Root/Tabs/EmblemTab");
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        Tap(kEmblemPanel + "/Tabs/ComposeTab");
        TapCell(Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single());
        UIButton composeBt = GameObject.Find(kComposePopup + "/ComposeUi/ComposeBt").GetComponent<UIButton>();

        // One emblem: the button is off and a tap composes nothing.
        Assert.False(composeBt.isEnabled);
        Tap(kComposePopup + "/ComposeUi/ComposeBt");
        Assert.Equal(1, EmblemCount(1));
        Assert.Equal(0, EmblemCount(2));
        Tap(kComposePopup + "/CloseBt");

        // Three emblems but too little gold: still off.
        Tap(kEmblemPanel + "/Tabs/BuyTab");
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        // This leaves 4999 gold, one under the 5000 price, with three emblem 1s owned.
        game.gameInfo.invenInfo.UseItem(ItemIndex.Gold, Count(ItemIndex.Gold) - 4999);
        Tap(kEmblemPanel + "/Tabs/ComposeTab");
        TapCell(Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single());
        Assert.False(GameObject.Find(kComposePopup + "/ComposeUi/ComposeBt").GetComponent<UIButton>().isEnabled);
        Tap(kComposePopup + "/CloseBt");

        // With the gold: one compose takes two, leaves one, and the button goes off again.
        game.gameInfo.invenInfo.AddItem(ItemIndex.Gold, 1, UsePointType.Debug);
        // The popup is opened again so its button reads the new gold.
        TapCell(Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single());
        composeBt = GameObject.Find(kComposePopup + "/ComposeUi/ComposeBt").GetComponent<UIButton>();
        Assert.True(composeBt.isEnabled);
        // Compose uses exactly two of the three and all 5000 gold. The single emblem left turns
        // the button off.
        TapNow(kComposePopup + "/ComposeUi/ComposeBt");
        Assert.Equal(1, EmblemCount(1));
        Assert.Equal(1, EmblemCount(2));
        Assert.Equal(0, Count(ItemIndex.Gold));
        Assert.False(composeBt.isEnabled);
        Engine.Step(2);
        Assert.NotNull(GameObject.Find(kComposePopup + "/SuccessLb"));
        AssertNoExceptions();
    }

    // ---------------------------------------------------------------- J29 equip

    [Fact]
    public void EquippingAnEmblemTakesOneFromItsCountAddsItsStatsToTheHeroAndUnequippingReturnsIt()
    {
        EnterGameScene();
        RecruitFirstHero();
        CharacterData hero = game.gameInfo.teamInfo.GetCharacterData(1);
        // The label is kept across the tab changes and its text is compared after equipping.
        UILabel attackLb = GameObject.Find(kHeroRow + "/Stats/Attack").GetComponent<UILabel>();
        string attackBefore = attackLb.text;
        Tap("UI Root/Tabs/EmblemTab");
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        Tap(kEmblemPanel + "/Tabs/ComposeTab");

        TapCell(Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single());
        // EquipBt closes the compose popup and opens the hero picker.
        Tap(kComposePopup + "/EquipBt");
        Assert.Null(GameObject.Find(kComposePopup));
        TapCell(Cells<EmblemSelectCharListUi>(kEquipPopup + "/ScrollView/List").Single());
        Tap(kEquipPopup + "/OkUi/OkBt");
        // Equipping one of the two emblems leaves a count of one, shown as X1.
        Assert.Equal(1, hero._equipEmblemId);
        Assert.Equal(1, EmblemCount(1));
        Assert.Equal("X1", Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single()._countLb.text);

        // Emblem 1 gives Atk+5: the hero's row shows it, and the hero made for the next battle has it.
        Tap("UI Root/Tabs/HeroTab");
        Assert.NotEqual(attackBefore, attackLb.text);
        // After the scene reloads, the test waits up to 20 for hero 1 on the field, so the stat is
        // read from a hero built after the equip.
        game.MoveScene("GameScene");
        Assert.True(Engine.RunUntil(() => GameObject.Find(kHeroRow) != null && game.characterMgr.teamList.Any(c => c != null && c.charId == 1), 20f));
        Character onField = game.characterMgr.teamList.First(c => c != null && c.charId == 1);
        Res.Character res = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(1);
        ElementType element = DontDestroySingleton<ResourceMgr>.Instance.elementLoader.GetData(res._elementId)._elementType;
        // The plain attack is computed with kInvalidValue passed after the costume id. The field
        // hero's attack must then be its int truncation plus exactly 5.
        float plain = CommonUtil.GetStatusValueForUi(StatusIndex.Attack, element, hero._grade, hero._level, hero._equipCostumeId,
            ConstHelper.kInvalidValue, hero.GetEquipAbilitys(), res, SkillApplyPoint.kAlways);
        Assert.Equal((int)plain + 5, onField.GetStatusValue(StatusIndex.Attack, SkillApplyPoint.kAlways));

        // The hero wears it now: the picker offers unequip, which returns it to the count.
        Tap("UI Root/Tabs/EmblemTab");
        Tap(kEmblemPanel + "/Tabs/ComposeTab");
        TapCell(Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single());
        Tap(kComposePopup + "/EquipBt");
        TapCell(Cells<EmblemSelectCharListUi>(kEquipPopup + "/ScrollView/List").Single());
        // When the wearer is picked, the worn emblem shows in Slot. Unequipping returns it, so the
        // count becomes 2.
        Assert.NotNull(GameObject.Find(kEquipPopup + "/Slot/Emblem"));
        Tap(kEquipPopup + "/OkCancelUi/UnequipBt");
        Assert.Equal(ConstHelper.kInvalidValue, hero._equipEmblemId);
        Assert.Equal(2, EmblemCount(1));
        AssertNoExceptions();
    }

    [Fact]
    public void AnEmblemIsOfferedOnlyToHeroesOfItsElementsAndReplacingOneReturnsTheOldOne()
    {
        EnterGameScene();
        RecruitFirstHero();
        RecruitHero(1);
        Tap("UI Root/Tabs/EmblemTab");
        Tap(string.Format(kBuyRow, 0) + "/BuyBt");
        Tap(string.Format(kBuyRow, 1) + "/BuyBt");
        Tap(kEmblemPanel + "/Tabs/ComposeTab");
        // The two cells are emblem 1 and emblem 3, bought from buy rows 0 and 1.
        List<EmblemListUi> grid = Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List");
        Assert.Equal(2, grid.Count);
        string fire = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(1)._iconSpName;
        string water = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(2)._iconSpName;

        // Emblem 1 (grid cell 0, priority 1) allows every element; emblem 3 only fire.
        TapCell(grid[0]);
        Tap(kComposePopup + "/EquipBt");
        // Both heroes are offered for emblem 1, with the fire hero first.
        Assert.Equal(new[] { fire, water }, Cells<EmblemSelectCharListUi>(kEquipPopup + "/ScrollView/List").Select(c => c._iconSp.spriteName));
        TapCell(Cells<EmblemSelectCharListUi>(kEquipPopup + "/ScrollView/List")[0]);
        Tap(kEquipPopup + "/OkUi/OkBt");
        Assert.Equal(1, game.gameInfo.teamInfo.GetCharacterData(1)._equipEmblemId);

        // With emblem 1 worn its count is zero, so the only visible cell is emblem 3.
        TapCell(Cells<EmblemListUi>(kEmblemPanel + "/ComposeTabUi/ScrollView/List").Single());
        Tap(kComposePopup + "/EquipBt");
        List<EmblemSelectCharListUi> offered = Cells<EmblemSelectCharListUi>(kEquipPopup + "/ScrollView/List");
        Assert.Equal(new[] { fire }, offered.Select(c => c._iconSp.spriteName));
        TapCell(offered[0]);
        // The hero already wears an emblem, so the OkCancelUi button confirms. Emblem 3 is swapped
        // in, its count drops to 0, and emblem 1 goes back to 1.
        Tap(kEquipPopup + "/OkCancelUi/OkBt");
        Assert.Equal(3, game.gameInfo.teamInfo.GetCharacterData(1)._equipEmblemId);
        Assert.Equal(0, EmblemCount(3));
        Assert.Equal(1, EmblemCount(1));
        AssertNoExceptions();
    }
}
