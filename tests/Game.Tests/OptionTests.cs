/*
 * Tests the option popup and the cloud, language, share and game-service features behind it. Some
 * checks read what the outside services print to the console, which the constructor sends into
 * _log; the cloud checks read the saved-games JSON file named after the PlayerPrefs file. The
 * explicit Dispose undoes the console redirect and the SAVEDGAMES_FILE variable, deletes that
 * file, and then runs GameRun's cleanup. Signed-in tests start through EnterGameSceneSignedIn and
 * guest tests through EnterGameScene; several tests quit and restart the engine partway through.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// IDisposable is listed again so that xUnit's call through the interface reaches the explicit
/// Dispose below, which then calls the base Dispose.
/// </summary>
public class OptionTests : GameRun, IDisposable
{
    private const string kOption = "PopupParent/OptionPopup(Clone)";
    private const string kMsg = "PopupParent/MsgPopup(Clone)";

    // The outside services (share, mail, cafe, leaderboard) only print what they get: the log is read.
    private readonly StringWriter _log = new StringWriter();
    /// <summary>
    /// This keeps the console writer from before the constructor so Dispose can put it back.
    /// Without it, later tests would keep writing into this test's StringWriter.
    /// </summary>
    private readonly TextWriter _stdout = Console.Out;

    public OptionTests()
    {
        // From here on, every Console write lands in _log.
        Console.SetOut(_log);
    }

    void IDisposable.Dispose()
    {
        Console.SetOut(_stdout);
        // Setting the variable to null removes it, so the next test does not pick up this test's
        // cloud file.
        Environment.SetEnvironmentVariable("SAVEDGAMES_FILE", null);
        // File.Delete does nothing when the file is absent, so this also works for tests that
        // never saved to the cloud.
        File.Delete(savedGamesFile);
        // This is GameRun's public Dispose: it resets the engine and deletes the PlayerPrefs
        // files.
        Dispose();
    }

    /// <summary>
    /// Each read returns everything captured since the constructor, not just the latest line.
    /// </summary>
    private string log { get { return _log.ToString(); } }

    // The saved-games stand-in's file: next to the PlayerPrefs file, named after it.
    private string savedGamesFile
    {
        // For "/tmp/game-tests-abc.json" this gives "/tmp/game-tests-abc.savedgames.json", the
        // same name GameRun.Dispose deletes.
        get { return Path.Combine(Path.GetDirectoryName(_prefsFile), Path.GetFileNameWithoutExtension(_prefsFile) + ".savedgames.json"); }
    }

    private static EtcData etcData { get { return game.gameInfo.etcInfo.etcData; } }

    private static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    /// <summary>Runs until a message popup with one OK button has shown its text.</summary>
    private static string WaitForMsg()
    {
        // "/Ok" exists only on the single-button layout; confirmations use "OkCancel/Ok". Two more
        // frames let the text be set before it is read.
        Assert.True(Engine.RunUntil(() => Shown(kMsg + "/Ok"), 5f), "no message");
        Engine.Step(2);
        return MsgText();
    }

    /// <summary>Logs in with the platform account (not a guest) and runs until GameScene has started and the player is signed in.</summary>
    private static void EnterGameSceneSignedIn()
    {
        StartToLoginPage();
        Tap("UI Root/LoginPage/_loginUi/PlatformLoginBt");
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/Panels/HeroPanel") != null, 20f), "GameScene never started");
        // Sign-in is checked on its own, after the scene has started, with its own five-second
        // limit.
        Assert.True(Engine.RunUntil(() => game.gameServiceCtrl.IsConnect(), 5f), "never signed in");
        Engine.Step(2);
    }

    // The cloud snapshot "cloud_save" of the signed-in player, as the stand-in keeps it.
    private static string CloudSnapshot(string file)
    {
        if (!File.Exists(file))
            return null;
        // Goes through the top-level entries and returns the "data" string of the first one
        // holding "cloud_save". The result is null if the file is missing or no entry has a
        // snapshot.
        foreach (JsonProperty player in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
        {
            JsonElement snapshot;
            if (player.Value.TryGetProperty("cloud_save", out snapshot))
                return snapshot.GetProperty("data").GetString();
        }
        return null;
    }

    private static void CloudSave()
    {
        Tap("UI Root/TopUi/OptionBt");
        Tap(kOption + "/CloudSaveBt");
        Tap(kMsg + "/OkCancel/Ok");
        // The wait passes as soon as no connecting popup is shown, including the case where it has
        // already closed.
        Assert.True(Engine.RunUntil(() => !Shown("PopupParent/ConnectingPopup(Clone)"), 5f), "the save never ended");
        Tap(kOption + "/BackArrowBt");
    }

    [Fact]
    public void TheToggleButtonsMuteTheSoundsFlipTheDisplayPushAndAutoSaveFlagsAndAreSavedWithEtc()
    {
        EnterGameSceneSignedIn();
        Tap("UI Root/TopUi/OptionBt");
        // The asserts below treat source 0 as the looping music source and every other source as a
        // sound effect.
        AudioSource[] sources = DontDestroySingleton<SoundMgr>.Instance.GetComponents<AudioSource>();

        Tap(kOption + "/BgmToggle");
        Tap(kOption + "/SeToggle");
        Tap(kOption + "/DefeatDispToggle");
        Tap(kOption + "/GradeUpDispToggle");
        Tap(kOption + "/ExplorePushToggle");
        Tap(kOption + "/AutoCloudSaveToggle");

        Assert.True(sources[0].loop && sources[0].mute);
        Assert.All(sources.Skip(1), s => Assert.True(s.mute));
        Assert.False(GameObject.Find(kOption + "/BgmToggle").GetComponent<UIToggle>().value);
        Assert.True(etcData._defeatDispOff && etcData._gradeUpDispOff && etcData._explorePushOff && etcData._autoCloudSave);
        // The push toggle must cancel push event 1 through the push service, which the log shows.
        Assert.Contains("IGAWorks: cancel push event 1", log);
        Assert.Equal(ResourceMgr.GetCapt("option_auto_cloud_save_msg"), MsgText());

        // The flags are checked in the save read after a focus loss, so they must be written by
        // that point, not only held in memory.
        Engine.Focus(false);
        Engine.Step(2);
        EtcData saved = SaveMgr.LoadClassData<EtcData>("etc");
        Assert.True(saved._bgmMute && saved._seMute && saved._defeatDispOff && saved._gradeUpDispOff && saved._explorePushOff && saved._autoCloudSave);
        AssertNoExceptions();
    }

    [Fact]
    public void ChoosingAnotherLanguageReloadsItsCaptionsSavesItAndReloadsGameScene()
    {
        EnterGameScene();
        Tap("UI Root/TopUi/OptionBt");
        // In this popup, CouponBt opens the language popup and closes the option popup.
        Tap(kOption + "/CouponBt");
        Assert.False(Shown(kOption));
        Assert.Equal("日本語", GameObject.Find("PopupParent/LanguagePopup(Clone)/JpBt/Label").GetComponent<UILabel>().text);
        // After a reload, FindObjectOfType returns a different GameUiCtrl. Keeping this one lets
        // the wait below tell that a reload happened.
        GameUiCtrl before = UnityEngine.Object.FindObjectOfType<GameUiCtrl>();

        Tap("PopupParent/LanguagePopup(Clone)/JpBt");
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameUiCtrl>() != before
            && GameObject.Find("UI Root/Panels/HeroPanel") != null, 10f), "GameScene was not reloaded");
        Assert.Equal(LangType.Jp, game.langType);
        // Besides the saved language code, the captions and the image paths must also come from
        // the new language.
        Assert.Equal("jp", SaveMgr.LoadLanguage());
        Assert.Equal("言語", ResourceMgr.GetCapt("language"));
        Assert.Equal("Image/Ui/title", DontDestroySingleton<ResourceMgr>.Instance.imgLoader.GetPath("title"));
        AssertNoExceptions();
    }

    [Fact]
    public void ACloudLoadBringsBackTheSavedStateSavesItAndReloadsAndFailsWithoutASnapshot()
    {
        EnterGameSceneSignedIn();
        Tap("UI Root/TopUi/OptionBt");
        Tap(kOption + "/CloudLoadBt");
        Tap(kMsg + "/OkCancel/Ok");
        // No snapshot exists yet, so the first load must fail with the cloud_load_failed message.
        Assert.Equal(ResourceMgr.GetCapt("cloud_load_failed"), WaitForMsg());
        Tap(kMsg + "/Ok");
        Tap(kOption + "/BackArrowBt");

        long savedGold = gold;
        CloudSave();
        // A snapshot has 11 ';'-separated parts; part 2 is the encoded InvenData holding the gold
        // at save time.
        string[] parts = CloudSnapshot(savedGamesFile).Split(';');
        Assert.Equal(11, parts.Length);
        Assert.Equal(savedGold, PlayerPrefsSerializer.Decode<InvenData>(parts[2]).GetItemData(ItemIndex.Gold)._num);

        RecruitFirstHero();
        // Recruiting changes gold, so the load below can be seen restoring the saved amount.
        Assert.NotEqual(savedGold, gold);
        Tap("UI Root/TopUi/OptionBt");
        Tap(kOption + "/CloudLoadBt");
        Tap(kMsg + "/OkCancel/Ok");
        Assert.Equal(ResourceMgr.GetCapt("cloud_load_success"), WaitForMsg());
        // Right after a load, before OK is tapped, hero 1 is already gone in memory, and the saved
        // "inventory" and "character" keys already hold the snapshot.
        Assert.Null(game.gameInfo.teamInfo.GetCharacterData(1));
        Assert.Equal(savedGold, SaveMgr.LoadClassData<InvenData>("inventory").GetItemData(ItemIndex.Gold)._num);
        Assert.DoesNotContain(SaveMgr.LoadClassData<TeamData>("character")._characterList, c => c._charId == 1);
        // The battle goes on while the message waits for OK.
        Engine.RunSeconds(20f);
        AssertNoExceptions();

        GameUiCtrl before = UnityEngine.Object.FindObjectOfType<GameUiCtrl>();
        Tap(kMsg + "/Ok");
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<GameUiCtrl>() != before
            && GameObject.Find("UI Root/Panels/HeroPanel") != null, 10f), "GameScene was not reloaded");
        // The reloaded scene still has no hero 1, so the load was not undone by the reload.
        Assert.Null(game.gameInfo.teamInfo.GetCharacterData(1));
        AssertNoExceptions();
    }

    [Fact]
    public void AGuestLinksAnAccountAndThenSeesTheCloudButtons()
    {
        EnterGameScene();
        Tap("UI Root/TopUi/OptionBt");
        // A guest sees none of the cloud controls.
        Assert.False(Shown(kOption + "/CloudSaveBt") || Shown(kOption + "/CloudLoadBt") || Shown(kOption + "/AutoCloudSaveToggle"));

        Tap(kOption + "/AccountConnectBt");
        // Linking shows the cloud buttons, hides the connect button, signs the player in, and
        // saves the account as no longer a guest.
        Assert.True(Engine.RunUntil(() => Shown(kOption + "/CloudSaveBt"), 5f), "the cloud buttons never showed");
        Assert.True(Shown(kOption + "/CloudLoadBt"));
        Assert.False(Shown(kOption + "/AccountConnectBt"));
        Assert.True(game.gameServiceCtrl.IsConnect());
        Assert.False(SaveMgr.LoadClassData<AccountData>("accountData")._isGuest);
        AssertNoExceptions();
    }

    [Fact]
    public void ANewRecordIsSubmittedAQuestRewardUnlocksItsAchievementAndTheListsNeedASignIn()
    {
        EnterGameSceneSignedIn();
        RecruitFirstHero();
        // The test runs for up to 60 seconds of battle until stage 1 is cleared. That first record
        // is submitted as score 1.
        Assert.True(Engine.RunUntil(() => game.gameInfo.stageInfo.stageData._recordMaxClearStage >= 1, 60f), "no victory");
        Assert.Contains("UM_GameServiceManager: score 1 submitted to high_stage", log);

        // Setting the record to 25 directly and processing the MaxStageClear quest makes a reward
        // ready; receiving it unlocks ach_stage_25.
        game.gameInfo.stageInfo.stageData._recordMaxClearStage = 25;
        game.gameInfo.questInfo.ProcQuest(QuestClearType.MaxStageClear);
        Tap("UI Root/Tabs/QuestTab");
        Tap("UI Root/Panels/QuestPanel/ReceiveAllBt");
        Assert.Contains("UM_GameServiceManager: achievement ach_stage_25 unlocked", log);

        Tap("UI Root/TopUi/OptionBt");
        Tap(kOption + "/LeaderboardBt");
        Tap(kOption + "/AchievementBt");
        Assert.Contains("UM_GameServiceManager: leaderboard high_stage: best 1", log);
        Assert.Contains("UM_GameServiceManager: achievements: ach_stage_25 100%", log);
        // While the player is signed in, both list buttons only print their lists and show no
        // message.
        Assert.False(Shown(kMsg));
        Engine.Quit();

        Engine.Reset();
        // After Quit and Reset, deleting the PlayerPrefs file makes the next start a fresh guest,
        // so both list buttons must refuse with platform_login_not_init.
        File.Delete(_prefsFile);
        EnterGameScene();
        Tap("UI Root/TopUi/OptionBt");
        Tap(kOption + "/LeaderboardBt");
        Assert.Equal(ResourceMgr.GetCapt("platform_login_not_init"), MsgText());
        Tap(kMsg + "/Ok");
        Tap(kOption + "/AchievementBt");
        Assert.Equal(ResourceMgr.GetCapt("platform_login_not_init"), MsgText());
        AssertNoExceptions();
    }

    [Fact]
    public void AccountInfoShowsTheTransmigrationCountAndTheGoldBonuses()
    {
        EnterGameScene();
        game.gameInfo.stageInfo.stageData._transmigrationCnt = 2;
        game.gameInfo.stageInfo.stageData._transmigrationMaxStage = 30;
        // Transmigration count 2 with max stage 30 must give a positive gold percent, so the bonus
        // lines below have a nonzero value to show.
        int transmigrationGold = game.gameInfo.stageInfo.GetTransmigrationGoldPercent();
        Assert.True(transmigrationGold > 0);

        Tap("UI Root/TopUi/OptionBt");
        Tap(kOption + "/AccountInfoBt");
        string desc = GameObject.Find("PopupParent/AccountInfoPopup(Clone)/DescLb").GetComponent<UILabel>().text;
        Assert.StartsWith(string.Format(ResourceMgr.GetCapt("transmigration_count"), 2), desc);
        Assert.Contains(string.Format(ResourceMgr.GetCapt("option_account_info_all_stat"), 0), desc);
        Assert.Contains(string.Format(ResourceMgr.GetCapt("option_account_info_kill_gold"), transmigrationGold), desc);
        // The background bonus is the commander's GoldBackground percent plus the transmigration
        // percent; for example, 5 and 10 would show 15.
        Assert.Contains(string.Format(ResourceMgr.GetCapt("option_account_info_back_gold"),
            game.gameInfo.commanderInfo.GetGoldPercentValue(CommanderFunctionType.GoldBackground) + transmigrationGold), desc);
        AssertNoExceptions();
    }

    [Fact]
    public void TheGemCheckMailsSupportAScreenshotWithTheCountsAndTheCafeButtonOpensTheCafe()
    {
        EnterGameScene();
        // GetItemNumOnly gives the free gems; the mail must report 0 paid and 0 consumed paid
        // gems.
        long freeGem = game.gameInfo.invenInfo.GetItemNumOnly(ItemIndex.Gem);
        Tap("UI Root/TopUi/OptionBt");

        Tap(kOption + "/GemCheckBt");
        // Thirty frames let the screenshot and the mail complete before the log is read.
        Engine.Step(30);
        Assert.Contains("paid_gem=0&free_gem=" + freeGem + "&consumed_paid_gem=0", log);
        // Costume pieces appear in the screenshot as "item/held/consumed".
        string costumeCounts = string.Format("item/{0}/{1}", game.gameInfo.invenInfo.GetItemNum(ItemIndex.CostumePiece), game.gameInfo.invenInfo.consumedCostumePiece);
        Assert.Contains("UM_ShareUtility: mail to support@studio.example \"" + ResourceMgr.GetCapt("title_name") + "\": "
            + ResourceMgr.GetCapt("option_question_msg") + "\n" + string.Format(ResourceMgr.GetCapt("option_version"), Application.version)
            + " [image 1080x1920 showing \"" + game.gameInfo.accountInfo.userId + "\\n" + costumeCounts + "\"]", log);
        // The popup's main panel must be back at full alpha once the mail has been sent.
        Assert.Equal(1.0f, GameObject.Find(kOption).GetComponent<OptionPopup>()._mainPanel.alpha);

        Tap(kOption + "/CafeBt");
        // Split gives one more piece than there are matches, hence the -1. The count covers every
        // open-cafe line since the constructor, not just the one from this tap.
        Assert.Equal(2, log.Split("GLink: executeHome").Length - 1);
        AssertNoExceptions();
    }

    [Fact]
    public void TheShareButtonSharesAScreenshotWithTheShareMessage()
    {
        EnterGameScene();
        Tap("UI Root/TopUi/ShareBt");
        // The share goes out under the title "Title" with the share_msg caption and a 1080x1920
        // screenshot.
        Assert.Contains("UM_ShareUtility: share \"Title\": " + ResourceMgr.GetCapt("share_msg") + " [image 1080x1920]", log);
        AssertNoExceptions();
    }

    [Fact]
    public void TheHelpAndStoryButtonsOpenTheirPopupsWithTheirRowsText()
    {
        EnterGameScene();
        Tap("UI Root/TopUi/StageInfoBt");
        Tap("PopupParent/StageInfoPopup(Clone)/HelpBt");
        Assert.Equal(ResourceMgr.GetCapt("help_char_info"), GameObject.Find("PopupParent/HelpPopup(Clone)/MsgLb").GetComponent<UILabel>().text);
        Tap("PopupParent/HelpPopup(Clone)/BackArrowBt");
        Tap("PopupParent/StageInfoPopup(Clone)/BackArrowBt");

        Tap("UI Root/Tabs/DungeonTab");
        Tap("UI Root/Panels/DungeonPanel/HelpBt");
        Assert.Equal(ResourceMgr.GetCapt("help_dungeon_info"), GameObject.Find("PopupParent/HelpPopup(Clone)/MsgLb").GetComponent<UILabel>().text);
        Tap("PopupParent/HelpPopup(Clone)/BackArrowBt");

        Res.DungeonGroup group = DontDestroySingleton<ResourceMgr>.Instance.dungeonGroupLoader.GetData(1);
        Tap("UI Root/Panels/DungeonPanel/ScrollView/List/0/DungeonGroupListUi(Clone)/StoryBt");
        // The story popup shows the description caption of dungeon group 1, the group in row 0.
        Assert.Equal(ResourceMgr.GetCapt(group._descCaptId), GameObject.Find("PopupParent/StoryPopup(Clone)/ContentLb").GetComponent<UILabel>().text);
        AssertNoExceptions();
    }

    [Fact]
    public void CloudDataRoundTripsAllElevenPartsAndOlderBackupsKeepTheLocalEmblemAndDungeonData()
    {
        EnterGameScene();
        RecruitFirstHero();
        GameInfo info = game.gameInfo;
        // TranslateSaveData joins the 11 parts with ';'. This snapshot is taken right after
        // recruiting.
        string cloud = info.TranslateSaveData();
        string[] parts = cloud.Split(';');
        Assert.Equal(11, parts.Length);

        // Changing gold, the emblems and the dungeon step makes the local data differ from the
        // cloud copy in parts 2, 9 and 10.
        info.invenInfo.AddItem(ItemIndex.Gold, 5000, UsePointType.Shop);
        info.emblemInfo.AddEmblem(1, 1);
        info.dungeonEnemyInfo.dungeonEnemyData._makeStep = 7;
        string local = info.TranslateSaveData();
        string[] localParts = local.Split(';');

        info.SyncClouadData(cloud);
        Assert.Equal(cloud, info.TranslateSaveData());
        // Syncing restores the snapshot exactly and also writes part 2 to the "inventory"
        // PlayerPrefs key.
        Assert.Equal(parts[2], PlayerPrefs.GetString("inventory"));

        info.SyncClouadData(local);
        // A nine-part backup sets the first nine parts and keeps the local emblem (part 9) and
        // dungeon enemy (part 10) data.
        info.SyncClouadData(string.Join(";", parts.Take(9)));
        Assert.Equal(parts.Take(9), info.TranslateSaveData().Split(';').Take(9));
        Assert.Equal(localParts[9], info.emblemInfo.TranslateSaveData());
        Assert.Equal(localParts[10], info.dungeonEnemyInfo.TranslateSaveData());

        // A ten-part backup takes the emblem data, and the dungeon enemy data stays local both in
        // memory and in PlayerPrefs.
        info.SyncClouadData(string.Join(";", parts.Take(10)));
        Assert.Equal(parts[9], info.emblemInfo.TranslateSaveData());
        Assert.Equal(localParts[10], info.dungeonEnemyInfo.TranslateSaveData());
        Assert.Equal(localParts[10], PlayerPrefs.GetString("dungeonEnemy"));

        // A backup from before the dungeon teams gets the team lists that a local load gives.
        TeamData older = PlayerPrefsSerializer.Decode<TeamData>(parts[3]);
        older._dungeonPlacements = null;
        older._threeTeamPlacements = null;
        parts[3] = PlayerPrefsSerializer.Encode(older);
        info.SyncClouadData(string.Join(";", parts));
        // After syncing, the nulled lists are rebuilt with kTeamSlotCount and
        // kThreeBattleMaxTeamCount entries.
        Assert.Equal(ConstHelper.kTeamSlotCount, info.teamInfo.teamData._dungeonPlacements.Count);
        Assert.Equal(ConstHelper.kThreeBattleMaxTeamCount, info.teamInfo.threeTeamPlacements.Count);
        AssertNoExceptions();
    }

    [Fact]
    public void ASaveOverAnotherDevicesSnapshotRaisesAConflictThatKeepsTheNewest()
    {
        string cloudFile = savedGamesFile;
        // Both sessions below share this one cloud file, while each gets its own PlayerPrefs file.
        Environment.SetEnvironmentVariable("SAVEDGAMES_FILE", cloudFile);
        EnterGameSceneSignedIn();
        CloudSave();
        // The first device's snapshot has no recruited heroes.
        string first = CloudSnapshot(cloudFile);
        Engine.Quit();

        // A second device of the same player: its own PlayerPrefs, the same cloud.
        string otherPrefs = _prefsFile + ".other.json";
        // The variable must change before Engine.Reset so that the new engine reads the other
        // PlayerPrefs file.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", otherPrefs);
        try
        {
            Engine.Reset();
            EnterGameSceneSignedIn();
            RecruitFirstHero();
            CloudSave();
            Assert.Contains("conflicts with the snapshot of another device", log);
            string kept = CloudSnapshot(cloudFile);
            Assert.NotEqual(first, kept);
            // The newest save is the one kept: it holds the second device's hero 1.
            Assert.Contains(PlayerPrefsSerializer.Decode<TeamData>(kept.Split(';')[3])._characterList, c => c._charId == 1);
            AssertNoExceptions();
        }
        finally
        {
            // Restoring the variable lets the base Dispose delete the right file, and the finally
            // block runs even when an assert fails.
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", _prefsFile);
            File.Delete(otherPrefs);
        }
    }

    [Fact]
    public void TheFirstStartTakesTheSystemLanguageAndAnUnknownSavedLanguageFallsBackToEnglish()
    {
        StartToLoginPage();
        // On a first start with no saved language, the system language must give English here, and
        // "en" is saved.
        Assert.Equal(LangType.En, game.langType);
        Assert.Equal("en", SaveMgr.LoadLanguage());
        Engine.Quit();

        Engine.Reset();
        // Written between Reset and the first scene load, so the start reads this value; a code
        // with no LangType falls back to English.
        PlayerPrefs.SetString("language", "de");
        StartToLoginPage();
        Assert.Equal(LangType.En, game.langType);
        Assert.Equal("Language", ResourceMgr.GetCapt("language"));
        AssertNoExceptions();
    }
}
