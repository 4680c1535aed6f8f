/*
 * Checks start-up: the first run reaches the login page with all tables loaded and the first-run
 * inventory, commander levels and explore list. A language saved before quitting is read on the
 * next launch. Guest login shows a warning before it creates and saves a user id.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameRun
{
    [Fact]
    public void FirstRunReachesTheLoginPageWithEveryTableLoadedAndTheFirstRunState()
    {
        StartToLoginPage();

        ResourceMgr res = DontDestroySingleton<ResourceMgr>.Instance;
        Assert.Equal(ResourceMgr.GetCapt("complete_loading"), GameObject.Find("UI Root/LoginPage").GetComponent<LoginPageUi>()._loadingDescLb.text);
        Assert.Equal(res.settingLoader._initGold, game.gameInfo.invenInfo.GetItemNum(ItemIndex.Gold));
        Assert.Equal(res.settingLoader._initGem, game.gameInfo.invenInfo.GetItemNum(ItemIndex.Gem));
        Assert.Equal(1, game.gameInfo.commanderInfo.GetLv(3));
        Assert.Equal(1, game.gameInfo.commanderInfo.GetLv(4));
        // Commanders 3 and 4 start at level 1, while commander 1 starts at level 0.
        Assert.Equal(0, game.gameInfo.commanderInfo.GetLv(1));
        Assert.Equal(3, game.gameInfo.exploreInfo.exploreList.Count);
        Assert.True(string.IsNullOrEmpty(game.gameInfo.accountInfo.userId));
        AssertNoExceptions();
    }

    [Fact]
    public void ASecondRunFindsTheSavedLanguage()
    {
        StartToLoginPage();
        Assert.Equal("en", PlayerPrefs.GetString("language"));
        // Saved before quitting, so the next launch reads "jp" as LangType.Jp.
        PlayerPrefs.SetString("language", "jp");
        Engine.Quit();

        Engine.Reset();
        Engine.LoadFirstScene("PreGameScene");
        Engine.Step(2);
        Assert.Equal(LangType.Jp, game.langType);
    }

    [Fact]
    public void GuestLoginWarnsThenCreatesAndSavesTheUserId()
    {
        StartToLoginPage();
        Tap("UI Root/LoginPage/_loginUi/GuestLoginBt");

        Assert.Equal(ResourceMgr.GetCapt("guestlogin_warning"), MsgText());
        // No user id exists until the warning is confirmed.
        Assert.True(string.IsNullOrEmpty(game.gameInfo.accountInfo.userId));

        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");

        string userId = game.gameInfo.accountInfo.userId;
        Assert.EndsWith("Player", userId);
        Assert.True(game.gameInfo.accountInfo.isGuest);
        // The id must also be saved under "accountData".
        AccountData saved = SaveMgr.LoadClassData<AccountData>("accountData");
        Assert.Equal(userId, saved._userId);
        AssertNoExceptions();
    }
}
