using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests : GameRun
{
    private static long gold { get { return game.gameInfo.invenInfo.GetItemNum(ItemIndex.Gold); } }

    [Fact]
    public void LevelUpSpendsTheRowPriceAndRaisesTheLevelAndRefusesWithoutGold()
    {
        EnterGameScene();
        RecruitFirstHero();
        CharacterData hero = game.gameInfo.teamInfo.GetCharacterData(1);
        Res.Character res = DontDestroySingleton<ResourceMgr>.Instance.characterLoader.GetData(1);
        game.SetPause(true);
        long price = MathFunc.CalcCharacterLvUp(hero._level, res._lvUpPrice);
        long before = gold;

        Tap(kHeroRow + "/LevelUpBt");
        Assert.Equal(2, hero._level);
        Assert.Equal(before - price, gold);

        game.gameInfo.invenInfo.UseItem(ItemIndex.Gold, gold);
        Tap(kHeroRow + "/LevelUpBt");
        Assert.Equal(2, hero._level);
        Assert.Equal(0, gold);
        AssertNoExceptions();
    }

    [Fact]
    public void TeamEditPlacesAndSwapsHeroesAndFormationEditSwapsTheirPlaces()
    {
        EnterGameScene();
        RecruitFirstHero();
        Tap("UI Root/Panels/HeroPanel/ScrollView/List/1/CharacterInfoUi(Clone)/JoinBt");
        TeamData team = game.gameInfo.teamInfo.teamData;
        Assert.Equal(new[] { 1, 2 }, team.GetPlacementCharacterList(0).Take(2));

        Tap("UI Root/Panels/HeroPanel/TeamEditBt");
        Tap("PopupParent/TeamEditPopup(Clone)/Slots/0");
        Tap("UI Root/Panels/HeroPanel/ScrollView/List/1/CharacterInfoUi(Clone)");
        Assert.Equal(new[] { 2, 1 }, team.GetPlacementCharacterList(0).Take(2));

        Tap("PopupParent/TeamEditPopup(Clone)/FormationBt");
        UISlotDragDropItem from = GameObject.Find("PopupParent/FormationEditPopup(Clone)/Slots/0").GetComponent<UISlotDragDropItem>();
        from.StandInDragTo(GameObject.Find("PopupParent/FormationEditPopup(Clone)/Slots/1"));
        Engine.Step(2);
        Assert.Equal(new[] { 1, 2 }, team.GetPlacementCharacterList(0).Take(2));

        Tap("PopupParent/FormationEditPopup(Clone)/BackArrowBt");
        Assert.NotNull(GameObject.Find("PopupParent/TeamEditPopup(Clone)"));
        AssertNoExceptions();
    }
}
