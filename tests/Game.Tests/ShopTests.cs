/*
 * Drives the running game through its shop by tapping object paths and advancing engine time, then
 * checks inventory counts, popup texts and saved prefs after purchases, ad rewards, banner removal
 * and coupons. Each test enters GameScene, either signed in or through EnterGameScene, and opens
 * the shop tab. Rows are then addressed by their position through Row, so the index of every row
 * after the outfit pack depends on whether hero 1 has been recruited. Buy wraps the player's
 * confirmation taps, and Shown and ShownCapt match popup labels against exact text. Flags on
 * StandInStore, Advertisement and IgaworksUnityPluginAOS are set before a tap and decide how that
 * purchase, ad or coupon resolves.
 */
using System;
using System.IO;
using System.Linq;
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameRun
{
    private const string kPopups = "PopupParent";
    /// <summary>
    /// Path of the plain message popup; tests tap its Ok child for notices and OkCancel/Ok for
    /// questions.
    /// </summary>
    private const string kMsgPopup = "PopupParent/MsgPopup(Clone)";


    /// <summary>
    /// Adds _cnt over every entry in the emblem list, so it is the total emblem count and 0 when
    /// the list is empty.
    /// </summary>
    private static long emblems { get { return game.gameInfo.emblemInfo.storageData._emblemList.Sum(e => e._cnt); } }

    /// <summary>
    /// Rows are found by their position under List, e.g. Row(2) gives
    /// ".../List/2/ShopListUi(Clone)".
    /// </summary>
    private static string Row(int index) { return "UI Root/Panels/ShopPanel/ScrollView/List/" + index + "/ShopListUi(Clone)"; }

    // Rows in shop.json order, once hero 1 is recruited: the outfit pack is listed only then.
    private const int kGemPack = 0, kRemoveBanner = 1, kOutfitPack = 2, kAdvGold = 3, kAdvOutfitPiece = 4, kAdvEmblem = 5;

    /// <summary>Whether an open popup shows this text.</summary>
    private static bool Shown(string text)
    {
        // With no PopupParent in the scene nothing can be shown, so the result is false.
        GameObject parent = GameObject.Find(kPopups);
        // The whole label text must equal the argument, so a caption whose placeholders were never
        // filled will not match.
        return parent != null && parent.GetComponentsInChildren<UILabel>().Any(lb => lb.text == text);
    }

    private static bool ShownCapt(string captId, params object[] args)
    {
        // The caption is filled with args through string.Format before matching, e.g. a product id
        // and a failure reason for "iap_purchase_failed".
        return Shown(string.Format(ResourceMgr.GetCapt(captId), args));
    }

    /// <summary>Signs in with the platform login button and runs until GameScene has started.</summary>
    private static void SignInAndEnterGameScene()
    {
        StartToLoginPage();
        Tap("UI Root/LoginPage/_loginUi/PlatformLoginBt");
        // Waits up to 20 seconds of engine time for HeroPanel to exist.
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/Panels/HeroPanel") != null, 20f), "GameScene never started");
        // Gives the new scene two more frames before any test taps into it.
        Engine.Step(2);
    }

    /// <summary>The player's confirmations of a purchase: the pack warning (ticked) if asked, then "iap_warning".</summary>
    private static void Buy(int row)
    {
        Tap(Row(row) + "/BuyBt");
        // Only some rows ask this question; the gem pack goes straight to "iap_warning".
        if (GameObject.Find("PopupParent/MsgTogglePopup(Clone)") != null)
        {
            Tap("PopupParent/MsgTogglePopup(Clone)/ConfirmToggle");
            Tap("PopupParent/MsgTogglePopup(Clone)/OkCancel/Ok");
        }
        // Asserting the warning here makes a guest or an uninitialised store, which show other
        // messages instead, fail at this point.
        Assert.True(Shown(ResourceMgr.GetCapt("iap_warning")));
        Tap(kMsgPopup + "/OkCancel/Ok");
        // Leaves time for the store's result and the popup that follows it.
        Engine.RunSeconds(2f);
    }

    [Fact]
    public void PurchaseConfirmsTwiceFailsUnpaidAndGrantsThePackOnceTheStoreIsPaid()
    {
        SignInAndEnterGameScene();
        Tap("UI Root/Tabs/ShopTab");
        string packName = ResourceMgr.GetCapt("shop_outfit_pack_fire_name");
        // Before hero 1 joins, no shop label may carry the pack's name.
        Assert.DoesNotContain(GameObject.Find("UI Root/Panels/ShopPanel").GetComponentsInChildren<UILabel>(), lb => lb.text == packName);
        Tap("UI Root/Tabs/HeroTab");
        RecruitFirstHero();
        CharacterData hero = game.gameInfo.teamInfo.GetCharacterData(1);
        Tap("UI Root/Tabs/ShopTab");
        long gems = Count(ItemIndex.Gem);
        // Pieces are counted both on hero 1's outfit 1 and in the inventory, so a grant landing in
        // either place is seen.
        long pieces = hero.GetCostumePieceCount(1) + Count(ItemIndex.CostumePiece);

        Tap(Row(kOutfitPack) + "/BuyBt");
        Assert.NotNull(GameObject.Find("PopupParent/MsgTogglePopup(Clone)"));
        // Ok without the tick leaves the question open, as the next assert checks.
        Tap("PopupParent/MsgTogglePopup(Clone)/OkCancel/Ok");
        Assert.NotNull(GameObject.Find("PopupParent/MsgTogglePopup(Clone)"));
        Tap("PopupParent/MsgTogglePopup(Clone)/ConfirmToggle");
        Tap("PopupParent/MsgTogglePopup(Clone)/OkCancel/Ok");
        // The product is not marked paid yet, so confirming "iap_warning" ends in a failure with
        // UserCancelled.
        Tap(kMsgPopup + "/OkCancel/Ok");
        Engine.RunSeconds(2f);
        Assert.True(ShownCapt("iap_purchase_failed", "outfit_pack_fire", PurchaseFailureReason.UserCancelled));
        // After the failure, gems and pieces must equal the counts read before it.
        Assert.Equal(gems, Count(ItemIndex.Gem));
        Assert.Equal(pieces, hero.GetCostumePieceCount(1) + Count(ItemIndex.CostumePiece));
        Tap(kMsgPopup + "/Ok");

        // After MarkPaid, the next purchase of this product id succeeds.
        StandInStore.MarkPaid("outfit_pack_fire");
        Buy(kOutfitPack);
        Assert.True(ShownCapt("iap_purchase_complete"));
        // The pack adds 50 gems, all of them also counted as GemPaid, and 10 outfit pieces.
        Assert.Equal(gems + 50, Count(ItemIndex.Gem));
        Assert.Equal(50, game.gameInfo.invenInfo.GetItemNumOnly(ItemIndex.GemPaid));
        Assert.Equal(pieces + 10, hero.GetCostumePieceCount(1) + Count(ItemIndex.CostumePiece));
        // After a delivery the pending-purchase record is removed.
        Assert.False(PlayerPrefs.HasKey("purchase_miss"));
        AssertNoExceptions();
    }

    [Fact]
    public void APurchaseIsRefusedToAGuestAndWhileTheStoreIsNotInitialised()
    {
        EnterGameScene();
        Tap("UI Root/Tabs/ShopTab");
        long gems = Count(ItemIndex.Gem);
        Tap(Row(kGemPack) + "/BuyBt");
        // A guest gets "iap_purchase_guest" at once: no warning is shown and no pending purchase
        // is written.
        Assert.True(ShownCapt("iap_purchase_guest"));
        Assert.False(Shown(ResourceMgr.GetCapt("iap_warning")));
        Assert.False(PlayerPrefs.HasKey("purchase_miss"));

        // Deleting the prefs file and resetting gives a fresh first run, so the next sign-in is
        // not the guest.
        File.Delete(_prefsFile);
        Engine.Reset();
        // Set before start-up, so store initialisation fails and a buy answers "iap_not_init".
        StandInStore.StandInBillingUnavailable = true;
        SignInAndEnterGameScene();
        Tap("UI Root/Tabs/ShopTab");
        Tap(Row(kGemPack) + "/BuyBt");
        Assert.True(ShownCapt("iap_not_init"));
        Assert.False(Shown(ResourceMgr.GetCapt("iap_warning")));
        // Compares with the count from the guest run, which holds because both runs start with the
        // same gems.
        Assert.Equal(gems, Count(ItemIndex.Gem));
        AssertNoExceptions();
    }

    [Fact]
    public void AReceiptTheStoreDidNotIssueGrantsNothing()
    {
        SignInAndEnterGameScene();
        Tap("UI Root/Tabs/ShopTab");
        long gems = Count(ItemIndex.Gem);
        // With this flag the store answers with a receipt it did not issue.
        StandInStore.StandInTampered = true;

        Buy(kGemPack);
        // Extra time, so that a late grant would still show up.
        Engine.RunSeconds(2f);
        Assert.Equal(gems, Count(ItemIndex.Gem));
        Assert.False(ShownCapt("iap_purchase_complete"));
        // Not even a message popup is left open.
        Assert.Null(GameObject.Find(kMsgPopup));
        AssertNoExceptions();
    }

    [Fact]
    public void APurchaseTheGameClosedDuringIsDeliveredOnceAtTheNextStart()
    {
        SignInAndEnterGameScene();
        Tap("UI Root/Tabs/ShopTab");
        long gems = Count(ItemIndex.Gem);
        // Not marked paid, so this Buy ends in the failure popup, dismissed next, with gems
        // unchanged.
        Buy(kGemPack);
        Tap(kMsgPopup + "/Ok");
        Tap(Row(kGemPack) + "/BuyBt");
        Tap(kMsgPopup + "/OkCancel/Ok");
        // "purchase_miss" holds the product id from the confirmed warning until delivery; no frame
        // runs here, so the store has not answered.
        Assert.Equal("gem_pack_small", PlayerPrefs.GetString("purchase_miss"));

        // The game closes while the store's dialog is open; the player paid.
        Engine.Reset();
        // After the reset, the store reports this product as paid but not yet processed when it
        // starts.
        StandInStore.MarkPaidUnprocessed("gem_pack_small");
        Engine.LoadFirstScene("PreGameScene");
        Assert.True(Engine.RunUntil(() => GameObject.Find("UI Root/Panels/HeroPanel") != null, 20f));
        Engine.RunSeconds(2f);
        // The restore notice is filled with the product's display name.
        Assert.True(ShownCapt("iap_purchase_miss_restored", ResourceMgr.GetCapt("shop_gem_pack_small_name")));
        // Delivered exactly once: 100 gems over the count from before the first Buy.
        Assert.Equal(gems + 100, Count(ItemIndex.Gem));
        Assert.False(PlayerPrefs.HasKey("purchase_miss"));
        AssertNoExceptions();
    }

    [Fact]
    public void AnAdRewardsOnlyWhenFinishedThenTheRowWaitsAndNoCandidateShowsPieceIsFull()
    {
        EnterGameScene();
        Tap("UI Root/Tabs/ShopTab");

        // No hero yet, so no outfit pack row: the rows after it move up one.
        Tap(Row(kAdvOutfitPiece - 1) + "/AdvBt");
        // With no hero to receive pieces, the row answers "costume_piece_is_full" and no ad
        // starts.
        Assert.True(ShownCapt("costume_piece_is_full"));
        Assert.False(Advertisement.isShowing);
        Tap(kMsgPopup + "/Ok");

        // The next ad ends as skipped.
        Advertisement.StandInNextResult = ShowResult.Skipped;
        Tap(Row(kAdvEmblem - 1) + "/AdvBt");
        Assert.True(Advertisement.isShowing);
        // Four seconds lets the ad finish.
        Engine.RunSeconds(4f);
        // A skipped ad grants nothing, opens no reward popup and leaves IsPlaying false.
        Assert.Equal(0, emblems);
        Assert.Null(GameObject.Find("PopupParent/MsgIconPopup(Clone)"));
        Assert.False(game.adsCtrl.IsPlaying);

        Tap(Row(kAdvEmblem - 1) + "/AdvBt");
        Engine.RunSeconds(4f);
        Assert.Equal(1, emblems);
        Assert.True(ShownCapt("ads_reward_title"));
        // A reward records ShopAdvData 6 for the emblem row; it holds the row's waiting time.
        Assert.NotNull(game.gameInfo.etcInfo.etcData.GetShopAdvData(6));
        Tap("PopupParent/MsgIconPopup(Clone)/OkBt");

        // Tapped again within the hour: no ad starts and the count stays at 1.
        Tap(Row(kAdvEmblem - 1) + "/AdvBt");
        Assert.False(Advertisement.isShowing);
        Engine.RunSeconds(4f);
        Assert.Equal(1, emblems);
        AssertNoExceptions();
    }

    [Fact]
    public void AnAdRowIsLiveAgainOnlyAfterAnHourSinceTheLastReward()
    {
        EnterGameScene();
        RecruitFirstHero();
        game.SetPause(true);
        Tap("UI Root/Tabs/ShopTab");
        Tap(Row(kAdvOutfitPiece) + "/AdvBt");
        Engine.RunSeconds(4f);
        // One finished ad gives 3 pieces on hero 1's outfit 1.
        Assert.Equal(3, game.gameInfo.teamInfo.GetCharacterData(1).GetCostumePieceCount(1));
        Tap("PopupParent/MsgIconPopup(Clone)/OkBt");
        // Record of the outfit piece row, whose _receivedTime is rewritten below.
        ShopAdvData adv = game.gameInfo.etcInfo.etcData.GetShopAdvData(5);

        // 3500 seconds ago in UTC, in the saved "yyyy/MM/dd HH:mm:ssZ" form: under 3600, so the
        // row must still wait.
        adv._receivedTime = DateTime.UtcNow.AddSeconds(-3500).ToString("yyyy/MM/dd HH:mm:ssZ");
        // The shop tab is reopened before each tap, so the row is shown again after the time is
        // rewritten.
        Tap("UI Root/Tabs/HeroTab");
        Tap("UI Root/Tabs/ShopTab");
        Tap(Row(kAdvOutfitPiece) + "/AdvBt");
        Assert.False(Advertisement.isShowing);

        // 3601 seconds is just past the hour, so the ad runs and adds 3 more pieces: 3 + 3 = 6.
        adv._receivedTime = DateTime.UtcNow.AddSeconds(-3601).ToString("yyyy/MM/dd HH:mm:ssZ");
        Tap("UI Root/Tabs/HeroTab");
        Tap("UI Root/Tabs/ShopTab");
        Tap(Row(kAdvOutfitPiece) + "/AdvBt");
        Assert.True(Advertisement.isShowing);
        Engine.RunSeconds(4f);
        Assert.Equal(6, game.gameInfo.teamInfo.GetCharacterData(1).GetCostumePieceCount(1));
        AssertNoExceptions();
    }

    [Fact]
    public void TheBannerShowsAtStartHidesUnderHeroInfoAndTutorialAndGoesOnceRemoveBannerIsBought()
    {
        SignInAndEnterGameScene();
        Assert.True(game.adsCtrl.IsBannerOnScreen());
        RecruitFirstHero();
        // The hero info popup hides the banner, and closing it shows the banner again.
        Tap(kHeroRow);
        Assert.False(game.adsCtrl.IsBannerOnScreen());
        Tap("PopupParent/CharacterInfoPopup(Clone)/BackArrowBt");
        Assert.True(game.adsCtrl.IsBannerOnScreen());
        Tap("UI Root/Tabs/CommanderTab");
        // The first visit to the commander tab opens the tutorial, which also hides the banner.
        Assert.NotNull(GameObject.Find("PopupParent/TutorialPopup(Clone)"));
        Assert.False(game.adsCtrl.IsBannerOnScreen());
        Tap("PopupParent/TutorialPopup(Clone)/Screen");
        Assert.True(game.adsCtrl.IsBannerOnScreen());

        StandInStore.MarkPaid("remove_banner");
        Tap("UI Root/Tabs/ShopTab");
        Tap(Row(kRemoveBanner) + "/BuyBt");
        // Kept from the old scene; once that scene unloads, Unity's destroyed-object check makes
        // it compare equal to null.
        GameObject uiRoot = GameObject.Find("UI Root");
        Tap(kMsgPopup + "/OkCancel/Ok");
        // Buying "remove_banner" reloads GameScene, so this waits for the old root to go and a new
        // HeroPanel to appear.
        Assert.True(Engine.RunUntil(() => uiRoot == null && GameObject.Find("UI Root/Panels/HeroPanel") != null, 10f), "GameScene was not reloaded");
        Engine.Step(2);
        Assert.True(game.gameInfo.etcInfo.BannerOff());
        Assert.False(UM_AdManager.IsBannerOnScreen(1));
        // With the banner off, TopUi sits at its local origin.
        Assert.Equal(Vector3.zero, GameObject.Find("UI Root/TopUi").transform.localPosition);
        AssertNoExceptions();
    }

    [Fact]
    public void AnUnknownCouponFailsAndARegisteredOnePaysItsCampaignReward()
    {
        EnterGameScene();
        // Outside Kr the option popup's coupon button picks the language: Kr makes it the coupon button.
        Tap("UI Root/TopUi/OptionBt");
        Tap("PopupParent/OptionPopup(Clone)/CouponBt");
        Tap("PopupParent/LanguagePopup(Clone)/KrBt");
        // Choosing Kr reloads the scene; the wait ends once the language popup is closed and
        // HeroPanel is back.
        Assert.True(Engine.RunUntil(() => GameObject.Find("PopupParent/LanguagePopup(Clone)") == null && GameObject.Find("UI Root/Panels/HeroPanel") != null, 10f));
        Engine.Step(2);
        game.SetPause(true);
        // Registers this code for the "spring_redgrade" campaign, worth 5 RedGrade.
        IgaworksUnityPluginAOS.StandInRegisterCoupon("SPRING-RED", "spring_redgrade", 5);
        long red = Count(ItemIndex.RedGrade);

        OpenCouponDialog();
        // An unregistered code ends in "igaw_coupon_failed".
        IgaworksUnityPluginAOS.StandInEnterCouponCode("NO-SUCH-CODE");
        Engine.RunSeconds(1f);
        Assert.True(ShownCapt("igaw_coupon_failed"));
        Tap(kMsgPopup + "/Ok");

        OpenCouponDialog();
        IgaworksUnityPluginAOS.StandInEnterCouponCode("SPRING-RED");
        Engine.RunSeconds(1f);
        // The registered code pays exactly its 5 RedGrade.
        Assert.Equal(red + 5, Count(ItemIndex.RedGrade));
        Assert.True(ShownCapt("coupon_reward"));
        // The connecting popup is closed after the reward.
        Assert.Null(GameObject.Find("PopupParent/ConnectingPopup(Clone)"));
        AssertNoExceptions();
    }

    /// <summary>The option popup's coupon button (Kr) opens the IGAWorks coupon dialog.</summary>
    private static void OpenCouponDialog()
    {
        // The option popup can still be open from an earlier use, so it is opened only if missing.
        if (GameObject.Find("PopupParent/OptionPopup(Clone)") == null)
            Tap("UI Root/TopUi/OptionBt");
        Tap("PopupParent/OptionPopup(Clone)/CouponBt");
    }
}
