/*
 * Drives the hero screens by tapping UI paths and then checks the game data those taps change:
 * CharacterData, TeamData placements and item counts. Every test enters GameScene and recruits
 * hero 1 first; HeroInfoTests does this through OpenHeroInfo, which also opens that hero's info
 * popup. To reach a state quickly (a level, a grade, an empty stock), the tests call teamInfo and
 * invenInfo directly, reopen the popup so it redraws, and then tap. Each test ends with
 * AssertNoExceptions, which fails on anything the engine logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Hero-tab tests for the level-up buttons and for team and formation editing. Each test runs on
/// the fresh engine and PlayerPrefs file that the GameRun constructor sets up.
/// </summary>
public class HeroTests : GameRun
{

    [Fact]
    public void LevelUpSpendsTheRowPriceQuickTapsOfferFiveLevelsAndNoGoldRefuses()
    {
        EnterGameScene();
        RecruitFirstHero();
        // The asserts below read _level from this same object after each tap, so the test relies
        // on it being the team's live entry for hero 1.
        CharacterData hero = game.gameInfo.teamInfo.GetCharacterData(1);
        Res.Character res = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(1);
        // The exact-gold asserts that follow need gold to change only through the taps, so the
        // game is paused first.
        game.SetPause(true);
        // This is the cost of going from level 1 to 2, worked out from the row's _lvUpPrice the
        // same way the button must charge it.
        long price = MathFunc.CalcCharacterLvUp(hero._level, res._lvUpPrice);
        long before = gold;

        Tap(kHeroRow + "/LevelUpBt");
        Assert.Equal(2, hero._level);
        Assert.Equal(before - price, gold);

        // Four more single taps take the hero from 2 to 6, so the five-level tap below starts at
        // level 6.
        for (int i = 0; i < 4; ++i)
            Tap(kHeroRow + "/LevelUpBt");
        Assert.Equal(6, hero._level);
        before = gold;
        // Level5UpBt goes from 6 to 11 and charges the sum of the single prices at levels 6, 7, 8,
        // 9 and 10, which are exactly the values of Enumerable.Range(6, 5).
        Tap(kHeroRow + "/Level5UpBt");
        Assert.Equal(11, hero._level);
        // One tap, then four, then five makes the ten level-ups that the quest count below
        // expects.
        Assert.Equal(before - Enumerable.Range(6, 5).Sum(lv => MathFunc.CalcCharacterLvUp(lv, res._lvUpPrice)), gold);
        // Ten level-ups finish the "Training" quest (7).
        Assert.Equal(10, game.gameInfo.questInfo.questList.First(q => q._questId == 7)._clearCount);

        // Spending the whole balance leaves nothing to pay with, so the next tap must be refused:
        // the level stays at 11 and gold stays at 0.
        game.gameInfo.invenInfo.UseItem(ItemIndex.Gold, gold);
        Tap(kHeroRow + "/LevelUpBt");
        Assert.Equal(11, hero._level);
        Assert.Equal(0, gold);
        AssertNoExceptions();
    }

    [Fact]
    public void TeamEditPlacesAndSwapsHeroesAndFormationEditSwapsTheirPlaces()
    {
        EnterGameScene();
        RecruitFirstHero();
        // The second join has no talk popup to skip. Both heroes fill team 0's slots in join
        // order, as the next assert shows.
        RecruitHero(1);
        TeamData team = game.gameInfo.teamInfo.teamData;
        // GetPlacementCharacterList(0) holds one character id per slot of team 0; Take(2) compares
        // only the first two slots.
        Assert.Equal(new[] { 1, 2 }, team.GetPlacementCharacterList(0).Take(2));

        Tap("UI Root/Panels/HeroPanel/TeamEditBt");
        Tap("PopupParent/TeamEditPopup(Clone)/Slots/0");
        // Slot 0 is selected and hero 2 in row 1 is tapped. Hero 2 moves into slot 0 and hero 1
        // takes the slot hero 2 left, giving {2, 1}, a swap rather than a duplicate.
        Tap("UI Root/Panels/HeroPanel/ScrollView/List/1/CharacterInfoUi(Clone)");
        Assert.Equal(new[] { 2, 1 }, team.GetPlacementCharacterList(0).Take(2));
        // The selected hero's panel stays shown though the last slots are empty.
        Assert.NotNull(GameObject.Find("PopupParent/TeamEditPopup(Clone)/SelectCharUi"));

        Tap("PopupParent/TeamEditPopup(Clone)/FormationBt");
        // The drag-drop component of formation slot 0 stays in `from` and is reused for every drag
        // below.
        UISlotDragDropItem from = GameObject.Find("PopupParent/FormationEditPopup(Clone)/Slots/0").GetComponent<UISlotDragDropItem>();
        // Dropping slot 0 on slot 1 swaps the heroes back to {1, 2}.
        from.StandInDragTo(GameObject.Find("PopupParent/FormationEditPopup(Clone)/Slots/1"));
        // The engine steps two frames so the drop is applied before the placement is read.
        Engine.Step(2);
        Assert.Equal(new[] { 1, 2 }, team.GetPlacementCharacterList(0).Take(2));
        // A drop on nothing changes nothing, and the next drags from the same slot still swap.
        from.StandInDragTo(null);
        from.StandInDragTo(GameObject.Find("PopupParent/FormationEditPopup(Clone)/Slots/4"));
        from.StandInDragTo(GameObject.Find("PopupParent/FormationEditPopup(Clone)/Slots/1"));
        Engine.Step(2);
        // Trace from {1, 2, -1, -1, -1}, where -1 marks an empty slot: the null drop changes
        // nothing; slot 0 to 4 moves hero 1 into empty slot 4, giving {-1, 2, -1, -1, 1}; the
        // now-empty slot 0 to slot 1 gives {2, -1, -1, -1, 1}.
        Assert.Equal(new[] { 2, -1, -1, -1, 1 }, team.GetPlacementCharacterList(0).Take(5));

        Tap("PopupParent/FormationEditPopup(Clone)/BackArrowBt");
        // Going back from the formation editor returns to the team-edit popup instead of closing
        // both.
        Assert.NotNull(GameObject.Find("PopupParent/TeamEditPopup(Clone)"));
        AssertNoExceptions();
    }
}

/// <summary>
/// Tests for the hero info popup: grade-up, abilities, critical points and costumes, each reached
/// through OpenHeroInfo.
/// </summary>
public class HeroInfoTests : GameRun
{
    private const string kPopup = "PopupParent/CharacterInfoPopup(Clone)";


    /// <summary>
    /// Enters GameScene with hero 1 recruited and taps that hero's row to open the info popup. It
    /// returns hero 1's data so callers can compare fields after their taps.
    /// </summary>
    private static CharacterData OpenHeroInfo()
    {
        EnterGameScene();
        RecruitFirstHero();
        Tap(kHeroRow);
        Assert.NotNull(GameObject.Find(kPopup));
        return game.gameInfo.teamInfo.GetCharacterData(1);
    }

    [Fact]
    public void GradeUpNeedsTheLevelThenConfirmsPlaysTheEffectAndChargesTheGrade()
    {
        CharacterData hero = OpenHeroInfo();
        Tap(kPopup + "/InfoPanel/GradeUpBt");
        // At level 1, a grade-up tap brings no confirmation popup.
        Assert.Null(GameObject.Find("PopupParent/MsgPopup(Clone)"));

        Tap(kPopup + "/BackArrowBt");
        // Nine LevelUp calls take the hero from level 1 to 10. The popup is closed first and
        // reopened after, so it shows the new level.
        for (int i = 1; i < 10; ++i)
            game.gameInfo.teamInfo.LevelUp(1);
        Tap(kHeroRow);
        // Counts are read before the grade-up so its cost can be checked as a difference: 10 gems
        // and 10 RedGrade.
        long gems = Count(ItemIndex.Gem);
        long red = Count(ItemIndex.RedGrade);
        Tap(kPopup + "/InfoPanel/GradeUpBt");
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        // The effect popup's OK button appears over several frames, so the test runs for up to
        // five seconds until it shows.
        Assert.True(Engine.RunUntil(() => GameObject.Find("PopupParent/GradeUpEffectPopup(Clone)/OkBt") != null, 5f));
        Tap("PopupParent/GradeUpEffectPopup(Clone)/OkBt");

        Assert.Equal(2, hero._grade);
        Assert.Equal(gems - 10, Count(ItemIndex.Gem));
        Assert.Equal(red - 10, Count(ItemIndex.RedGrade));
        AssertNoExceptions();
    }

    [Fact]
    public void AnAbilityIsBoughtWithGemsAndLevelledWithAbilityUpItems()
    {
        CharacterData hero = OpenHeroInfo();
        Tap(kPopup + "/Tabs/AbilityTab");
        string row = kPopup + "/AbilityList/Wrap/0/CharacterInfoAbilityListUi(Clone)";
        long gems = Count(ItemIndex.Gem);

        Tap(row + "/BuyBt");
        // The bought ability is the hero's only one. The gem cost is checked only as a drop, not
        // as an amount.
        Assert.Single(hero._abilitys);
        Assert.True(Count(ItemIndex.Gem) < gems);

        // With the AbilityUp stock emptied, the level-up tap is refused and the new ability stays
        // at level 0. Adding 100 lets one tap raise it to 1.
        game.gameInfo.invenInfo.UseItem(ItemIndex.AbilityUp, Count(ItemIndex.AbilityUp));
        Tap(row + "/LevelUpBt");
        Assert.Equal(0, hero._abilitys[0]._level);
        game.gameInfo.invenInfo.AddItem(ItemIndex.AbilityUp, 100, UsePointType.Debug);
        Tap(row + "/LevelUpBt");
        Assert.Equal(1, hero._abilitys[0]._level);
        AssertNoExceptions();
    }

    [Fact]
    public void CriticalLevelsAreBoughtWithCriticalPointsAndRefusedWithoutThem()
    {
        CharacterData hero = OpenHeroInfo();
        // After each tap the point counts show this: the first damage level leaves 1 point, a
        // second damage level is refused with 1 left, and a hit level takes the last point.
        game.gameInfo.invenInfo.AddItem(ItemIndex.CriticalPoint, 3, UsePointType.Debug);
        Tap(kPopup + "/Critical/CriPointBt");

        Tap("PopupParent/CriticalEnhancePopup(Clone)/CriDmg/UseBt");
        Assert.Equal(1, hero._criticalDmg);
        Assert.Equal(1, Count(ItemIndex.CriticalPoint));
        Tap("PopupParent/CriticalEnhancePopup(Clone)/CriDmg/UseBt");
        Assert.Equal(1, hero._criticalDmg);
        Tap("PopupParent/CriticalEnhancePopup(Clone)/CriHit/UseBt");
        Assert.Equal(1, hero._criticalHit);
        Assert.Equal(0, Count(ItemIndex.CriticalPoint));
        AssertNoExceptions();
    }

    [Fact]
    public void ACostumeIsBoughtWithAllRoundPiecesForTheShortfallThenEquippedAndNotEnhancedWithoutPieces()
    {
        CharacterData hero = OpenHeroInfo();
        Tap(kPopup + "/Tabs/CostumeTab");
        string buy = kPopup + "/CostumePanel/CostumeList/Wrap/0/CharacterInfoCostumeListUi(Clone)/BuyUi/BuyBt";
        // The test starts from a stock of 10 pieces, and the purchase below uses all of them.
        Assert.Equal(10, Count(ItemIndex.CostumePiece));

        Tap(buy);
        // GetCostume can give null before anything is bought, so a missing entry counts as not
        // owned.
        Assert.False(hero.GetCostume(1)?._owned ?? false);
        // The first OK confirms the purchase and the second confirms equipping costume 1.
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        Assert.True(hero.GetCostume(1)._owned);
        Assert.Equal(0, Count(ItemIndex.CostumePiece));
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        Assert.Equal(1, hero._equipCostumeId);

        int lv = hero.GetCostume(1)._lv;
        // With no pieces left, the same button shows no popup and the costume's level stays the
        // same.
        Tap(buy);
        Assert.Null(GameObject.Find("PopupParent/MsgPopup(Clone)"));
        Assert.Equal(lv, hero.GetCostume(1)._lv);
        AssertNoExceptions();
    }

    [Fact]
    public void AnAbilityAtItsLevelCapTiersUpThenASecondOfItsTypeIsOfferedAndChangedTo()
    {
        CharacterData hero = OpenHeroInfo();
        Tap(kPopup + "/Tabs/AbilityTab");
        string row = kPopup + "/AbilityList/Wrap/0/CharacterInfoAbilityListUi(Clone)";
        Tap(row + "/BuyBt");
        int abilityId = hero._abilitys[0]._abilityId;
        // Ten direct ability level-ups, nine hero level-ups (1 to 10) and one grade-up set up the
        // tier step. Reopening the popup rebuilds its rows from that state.
        for (int i = 0; i < 10; ++i)
            game.gameInfo.teamInfo.AbilityLevelUp(1, abilityId);
        for (int i = 1; i < 10; ++i)
            game.gameInfo.teamInfo.LevelUp(1);
        game.gameInfo.teamInfo.GradeUp(1);
        Tap(kPopup + "/BackArrowBt");
        Tap(kHeroRow);
        Tap(kPopup + "/Tabs/AbilityTab");

        Tap(row + "/BuyBt");
        // Buying at the cap moves the ability to the next step of its tree, index 1.
        Assert.Equal(1, hero._abilitys[0]._treeIdx);
        // Row 2 showed the support skill and now shows the turn skill with its turn count.
        GameObject turnCount = GameObject.Find(kPopup + "/AbilityList/Wrap/2/CharacterInfoAbilityListUi(Clone)/StatLb");
        Assert.NotNull(turnCount);
        // The label must show the _turn value of turn skill 20101 as text.
        Assert.Equal(DontDestroySingleton<ResourceMgr>.Instance.turnSkillLoader.GetData(20101)._turn.ToString(), turnCount.GetComponent<UILabel>().text);

        // A weapon one step from its tree's end offers the hero's second weapon (row 1).
        string second = kPopup + "/AbilityList/Wrap/1/CharacterInfoAbilityListUi(Clone)";
        Tap(second + "/BuyBt");
        // The second weapon is added after the first, while slot 0 of _equipAbilitys still holds
        // the first.
        Assert.Equal(new[] { abilityId, 10201 }, hero._abilitys.Select(a => a._abilityId));
        Assert.Equal(abilityId, hero._equipAbilitys[0]);
        UIButton change = GameObject.Find(kPopup + "/AbilityPanel/ChangeBt").GetComponent<UIButton>();
        Tap(row);
        // ChangeBt stays disabled while the equipped row is selected and becomes enabled when the
        // other weapon is selected.
        Assert.False(change.isEnabled);
        Tap(second);
        Assert.True(change.isEnabled);
        Tap(kPopup + "/AbilityPanel/ChangeBt");
        Assert.Equal(10201, hero._equipAbilitys[0]);

        Tap(kPopup + "/BackArrowBt");
        // After the popup closes, the test runs for up to 60 seconds until the battle hero in team
        // slot 0 carries ability 10201.
        Assert.True(Engine.RunUntil(() => game.characterMgr.teamList[0] != null
            && game.characterMgr.teamList[0].abilitys.Any(a => a._abilityId == 10201), 60f), "the battle hero never got the ability");
        Engine.Quit();
        // The save read back after Quit must hold the change, so the equip has to reach
        // PlayerPrefs and not only memory.
        Assert.Equal(10201, SaveMgr.LoadClassData<TeamData>("character").GetCharacterData(1)._equipAbilitys[0]);
        AssertNoExceptions();
    }
}
