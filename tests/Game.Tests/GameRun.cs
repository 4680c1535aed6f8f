// Starts the game as the example does, on a fresh engine with its own PlayerPrefs file.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameRun : IDisposable
{
    protected readonly string _prefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");

    protected GameRun()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", _prefsFile);
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
        File.Delete(_prefsFile);
        File.Delete(Path.ChangeExtension(_prefsFile, ".savedgames.json"));
    }

    protected static GameMgr game { get { return DontDestroySingleton<GameMgr>.Instance; } }

    protected static long Count(ItemIndex item) { return game.gameInfo.invenInfo.GetItemNum(item); }

    protected static long gold { get { return Count(ItemIndex.Gold); } }

    protected static string MsgText()
    {
        return GameObject.Find("PopupParent/MsgPopup(Clone)").GetComponent<MsgPopup>()._contentLb.text;
    }

    /// <summary>Opens PreGameScene and runs until the login buttons show (a first run).</summary>
    protected static void StartToLoginPage()
    {
        Engine.LoadFirstScene("PreGameScene");
        Engine.Step(1);
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/LoginPage/_loginUi") != null, 10f), "login buttons never showed");
    }

    protected const string kHeroRow = "UI Root/Panels/HeroPanel/ScrollView/List/0/CharacterInfoUi(Clone)";

    /// <summary>Logs in as a new guest and runs until GameScene has started.</summary>
    protected static void EnterGameScene()
    {
        StartToLoginPage();
        Tap("UI Root/LoginPage/_loginUi/GuestLoginBt");
        Tap("PopupParent/MsgPopup(Clone)/OkCancel/Ok");
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/Panels/HeroPanel") != null, 20f), "GameScene never started");
        Engine.Step(2);
    }

    /// <summary>Recruits the first hero of the Hero tab through its join button and the first-hero talk.</summary>
    protected static void RecruitFirstHero()
    {
        RecruitHero(0);
        Tap("PopupParent/TalkPopup(Clone)/SkipBt");
    }

    /// <summary>Taps the join button of the Hero tab's row.</summary>
    protected static void RecruitHero(int row)
    {
        Tap("UI Root/Panels/HeroPanel/ScrollView/List/" + row + "/CharacterInfoUi(Clone)/JoinBt");
    }

    protected static void Tap(string path)
    {
        Assert.True(Engine.Tap(path), "nothing to tap at " + path);
        Engine.Step(2);
    }

    protected static void AssertNoExceptions()
    {
        Assert.True(Engine.exceptions.Count == 0, string.Join("\n", Engine.exceptions));
    }
}
