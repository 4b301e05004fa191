// Jobs 19 to 26 (through the ads object), each through the buttons and calls the game makes, and a
// few tests of the rules they rest on: the big ad's close link, the ad timers and the fallback,
// and the choices saved from one launch to the next.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test starts its own game. Tests that need a changed feed or a prefs file make unique temp
/// paths and remove them in finally.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// Every store link a feed game opens begins with this prefix, and the tests append the app id.
    /// </summary>
    const string Store = "OpenURL market://details?id=com.example.";

    /// <summary>
    /// All buttons are pressed in turn, then one wait follows, and everything printed during the
    /// presses and the wait is returned.
    /// </summary>
    static string Run(float seconds, params string[] buttons) =>
        Play.Output(() => { foreach (var b in buttons) Host.Press(b); Host.Wait(seconds); });

    // A launch as the start makes it, with the feed folder and the prefs file given.
    static void Launch(string web, string prefs)
    {
        // Unlike Play.Start, this also sets PREFS_FILE, so two launches with the same file share
        // saved choices.
        Environment.SetEnvironmentVariable("WEB_ROOT", web);
        Environment.SetEnvironmentVariable("PREFS_FILE", prefs);
        Host.Start();
    }

    // Play.Start sets WEB_ROOT to the feed's folder.
    static string FeedFolder()
    {
        // Play.Start launches a game with the feed as a side effect, and the folder is then read
        // back from the variable it set.
        Play.Start();
        return Environment.GetEnvironmentVariable("WEB_ROOT");
    }

    /// <summary>
    /// A Guid in "N" format is appended, so each call gives a new path. Nothing is created on disk.
    /// </summary>
    static string Temp(string name) => Path.Combine(Path.GetTempPath(), name + Guid.NewGuid().ToString("N"));

    [Fact]
    public void Job19_HouseAdsFromFeed()
    {
        Play.ToMenu();
        Assert.True(Play.Active("bigAd"));
        Assert.Contains(Store + "game", Play.Out("bigAdPic"));
        // The first close tap opens the developer page and leaves the big ad up, and the second
        // tap closes it.
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=mellanex", Play.Out("OnCloseBigAd"));
        Assert.True(Play.Active("bigAd"));
        Host.Press("OnCloseBigAd");
        Assert.False(Play.Active("bigAd"));

        Host.Press("OnMoreGame");
        Assert.True(Play.Active("moreGameContent0"));
        Assert.All(new[] { 1, 2, 3, 4 }, i => Assert.True(Play.Active("MoreGame" + i)));
        Assert.Contains(Store + "game3", Play.Out("MoreGame3"));
        Host.Press("moreGameContent0Close");
        Assert.False(Play.Active("moreGameContent0"));

        // The small banner is shown by a direct call, because no button opens it.
        JAllCalls.instance.ShowCSmallBanner();
        Assert.True(Play.Active("smallAd"));
        Assert.Contains(Store + "game", Play.Out("adPic"));

        // With the feed, Escape from the menu opens exitPage, and OnShowInfoExitPage toggles its
        // info content on and off.
        Host.Key("Escape");
        Host.Wait(0.5f);
        Assert.True(Play.Active("exitPage"));
        Host.Press("OnShowInfoExitPage");
        Assert.True(Play.Active("exitPageInfoContent0"));
        Host.Press("OnShowInfoExitPage");
        Assert.False(Play.Active("exitPageInfoContent0"));
        Assert.Contains(Store + "game2", Play.Out("exitSprite"));
        Assert.Contains(Store + "game1", Play.Out("featureSprite"));

        Host.Key("Escape");
        Host.Wait(0.5f);
        Assert.False(Play.Active("exitPage"));
        // Opening level selection, moving to level 2 and tapping its lock shows exitpage2 within
        // 1.5 s.
        Run(1.5f, "PlayAtMenu", "nexLevelBtn", "levelLockBtn");
        Assert.True(Play.Active("exitpage2"));
        Assert.Contains(Store + "game2", Play.Out("exitPics1"));
        Assert.Contains(Store + "game4", Play.Out("downloadPics3"));
    }

    [Fact]
    public void Job20_AdNetworksFollowTheFeed()
    {
        Play.Start();
        // These are set during the splash, before the 10 s wait, so level selection and fight both
        // use level 2.
        GameData.SetLevelUnlockTo("true", 2);           // level 2: no help popup blocks the pause
        GameData.SetLevel(2);
        Host.Wait(10);                                   // first menu: the big ad, no network ad
        var levelsel = Run(1.5f, "PlayAtMenu");          // "mv", 10 s
        Assert.Contains("[heyzap] incentivized shown: post-level", levelsel);
        Assert.DoesNotContain("interstitial shown", levelsel);
        var menu = Run(1.5f, "HandleBackEvent");         // "ad", 5 s
        Assert.Contains("[heyzap] interstitial shown", menu);

        // The fight press shows a top banner while loading. The banner position is cleared once
        // InGame is up 3.5 s later.
        Host.Press("PlayAtMenu");
        Host.Wait(1.5f);
        Assert.Contains("[heyzap] banner shown: top", Play.Out("fightBtn"));
        Assert.Equal("top", Heyzap.HZBannerAd.Position);
        Host.Wait(3.5f);
        Assert.Equal("InGame", Engine.SceneName);
        Assert.Null(Heyzap.HZBannerAd.Position);

        Host.Wait(1);
        Assert.Contains("[heyzap] interstitial shown", Run(0.2f, "OnShowLevelPaused")); // "ad"
        Host.Press("OnHidePausePage");
        Host.Wait(3);
        var fail = Play.Output(() => { GameManager.instance.OnLevelFailed(); Host.Wait(1); }); // "mv"
        Assert.Contains("[heyzap] incentivized shown", fail);
        // OnHome shows the banner again on the way back, and it is cleared once the Menu scene is
        // up.
        Assert.Contains("[heyzap] banner shown: top", Run(3.5f, "OnHome"));
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Null(Heyzap.HZBannerAd.Position);
        Run(1.5f, "PlayAtMenu");
        Run(3.5f, "fightBtn");
        var com = Play.Output(() => { GameManager.instance.OnLevelCompleted(); Host.Wait(1); }); // "c"
        Assert.Contains("[heyzap] interstitial shown", com);
    }

    [Fact]
    public void Job21_RewardedVideoReachesTheScreenThatAsked()
    {
        // With the feed, the unlock video comes from heyzap and Unity Ads prints nothing.
        Play.ToMenu();
        Host.Press("PlayAtMenu");
        Host.Wait(1.5f);
        Host.Press("nexLevelBtn");
        Host.Press("levelLockBtn");
        Assert.Equal(1, Play.Index("msg_itsLock"));
        var video = Run(0.2f, "WatchToUnlockLevel");
        Assert.Contains("[heyzap] incentivized shown", video);
        Assert.DoesNotContain("[unityads]", video);
        Assert.True(GameData.IsLevelUnlock(2));
        Assert.Equal(1, Play.Index("msg_successfullyUnlockLevel"));
        Assert.True(Play.Active("fightBtn"));

        Play.ToLevel(1);                                 // no feed: Unity Ads
        int gems = GameData.GetGems();
        // A shown video adds 250 gems and opens the gems popup.
        Assert.Contains("[unityads] video shown", Run(0.2f, "OnWatchToGetGems"));
        Assert.Equal(gems + 250, GameData.GetGems());
        Assert.Equal(1, Play.Index("popUp_gemsGet"));
    }

    [Fact]
    public void Job22_GameServices()
    {
        // The output printed during ToMenu is collected to check that the plus button was hidden.
        Assert.Contains("plus button hidden at 19,648", Play.Output(() => Play.ToMenu(false)));
        Host.Press("SignInGoogle");
        Assert.True(GooglePlayConnection.CheckState());
        Assert.Contains("IsConnectedWithGoogle True", Play.Out("IsConnectedWithGoogle"));
        Host.Press("SubmitScore");
        // SubmitScore records a best of 100 on that leaderboard, and the leaderboard dialog shows
        // it.
        Assert.Equal(100, GooglePlayManager.Instance.GetLeaderBoard("CgkItcajossLEAIQBg").Best);
        Assert.Contains("dialog: leaderboard_best_defender  score: 100", Play.Out("OnLeadBoard"));
        Host.Press("UnlockAchivments");
        // Exactly one achievement exists after the unlock, and the reset removes it.
        Assert.Equal("CgkItcajossLEAIQAQ", GooglePlayManager.Instance.Achievements.Single().Id);
        Assert.Contains("[gameservices] achievements shown", Play.Out("OnAch"));
        Host.Press("ResetAllAchivements");
        Assert.Empty(GooglePlayManager.Instance.Achievements);
        Assert.Contains("plus button shown at 19,648", Play.Out("ShowGPlus"));
        Assert.Contains("plus button hidden at 19,648", Play.Out("HideGPlus"));
        Host.Press("SignOutGoogle");
        Assert.False(GooglePlayConnection.CheckState());
        Assert.Contains("IsConnectedWithGoogle False", Play.Out("IsConnectedWithGoogle"));
    }

    [Fact]
    public void Job23_Social()
    {
        Play.ToMenu();
        var fb = SPFacebook.Instance;
        Host.Press("InitFacebook");
        Assert.True(fb.IsInited);
        // After init and login, OnShare posts the game's title with its store link.
        Host.Press("SignInFacebook");
        Assert.True(fb.IsLoggedIn);
        var post = Play.Out("OnShare");
        Assert.Contains("[social] post: Tower Defence", post);
        Assert.Contains("https://play.google.com/store/apps/details?id=com.example.towerdefence", post);
        Host.Press("GetUserData");
        Assert.Equal("Player", fb.userInfo.Name);
        // The loaded profile image is the same object that JAllCalls returns.
        Assert.NotNull(JFacebook.instance._UserProfileImage);
        Assert.Same(JFacebook.instance._UserProfileImage, JAllCalls.instance.GetFbProfileImage());
        Host.Press("LoadFriendsApps");
        // Three friends are loaded, and each one has a square profile image.
        Assert.Equal(3, fb.friendsList.Count);
        Assert.All(fb.friendsList, f => Assert.NotNull(f.GetProfileImage(FB_ProfileImageSize.square)));
        Host.Press("SignOutFacebook");
        Assert.False(fb.IsLoggedIn);
    }

    [Fact]
    public void Job24_Analytics()
    {
        Play.ToMenu();
        // Tracking is on by the time the menu is up. A like sends a social hit and then opens the
        // link, and SendAnalyticsUserAt sends a screen hit for Menu.
        Assert.True(SA.Analytics.Google.Manager.IsTracking);
        var like = Play.Out("OnLikeFB");
        Assert.Contains("[analytics] social hit: like facebook /Button", like);
        Assert.Contains("OpenURL https://studio.example/", like);
        Assert.Contains("[analytics] screen hit: Menu", Play.Out("SendAnalyticsUserAt"));
    }

    [Fact]
    public void Job25_NoAdsPurchase()
    {
        Play.ToMenu();
        var billing = AndroidInAppPurchaseManager.Client;
        // The first press retrieves one product and the second press tries to buy it, but the
        // purchase stays unpaid.
        Assert.Contains("[billing] products retrieved: 1", Play.Out("noAdsButton"));
        Assert.Equal("noadspack", billing.Inventory.Products.Single().SKU);
        Assert.Contains("purchase noadspack: unpaid", Play.Out("noAdsButton"));
        Assert.False(JAdController.IsNoAdsPurchased());
        Assert.True(Play.Active("noAdsButton"));

        // ApproveNextPurchase lets the third press succeed. The purchase is consumed at once, so
        // the inventory keeps no purchase while the no-ads flag reads true.
        billing.ApproveNextPurchase();
        Assert.Contains("consume noadspack: consumed", Play.Out("noAdsButton"));
        Assert.Empty(billing.Inventory.Purchases);
        Assert.True(JAdController.IsNoAdsPurchased());

        GameData.SetLevelUnlockTo("true", 2);
        GameData.SetLevel(2);
        Host.Wait(5);
        // The outputs of level selection, fight, pause and home are joined. After the purchase,
        // none of them may show an interstitial or an incentivized video, and back at Menu the
        // button is gone.
        var after = Run(1.5f, "PlayAtMenu") + Run(4, "nexLevelBtn", "fightBtn") + Run(3.5f, "OnShowLevelPaused", "OnHome");
        Assert.Equal("Menu", Engine.SceneName);
        Assert.False(Play.Active("noAdsButton"));
        Assert.DoesNotContain("interstitial shown", after);
        Assert.DoesNotContain("incentivized shown", after);
    }

    [Fact]
    public void Job26_Notifications()
    {
        Play.ToMenu();
        var n = UM_NotificationController.Instance;
        Assert.Equal(new[] { 18000, 136800, 136800 }, n.Scheduled.Select(x => x.Delay));
        JNotification.instance.ClearHoursNotification();  // as the next launch starts
        Assert.Empty(n.Scheduled);
        // SetFreshNotification schedules three reminders again, which is why cancelling the last
        // one leaves a count of 2.
        JNotification.instance.SetFreshNotification();
        Assert.True(GoogleCloudMessageService.Instance.IsInited);
        Assert.Contains("[notifications] toast: Hello", Play.Out("ToastMessage"));
        Assert.Contains("[notifications] popup: Hello", Play.Out("ShowNotificationPopUp"));
        var last = n.Scheduled.Last();
        Host.Press("CancleLastNotification");
        Assert.DoesNotContain(last, n.Scheduled);
        Assert.Equal(2, n.Scheduled.Count);
        Host.Press("CancleAllNotification");
        Assert.Empty(n.Scheduled);
    }

    // The big ad's first close tap opens the close link only when the feed makes it clickable.
    [Fact]
    public void Rules_BigAdCloseLinkOnlyWhenClickable()
    {
        // A copy of the feed folder is made, with every clickable attribute set to false.
        string web = Temp("feed");
        Directory.CreateDirectory(web);
        try
        {
            // FeedFolder launches a game once to find the folder, and Launch then starts again
            // using the copy.
            foreach (var f in Directory.GetFiles(FeedFolder()))
                File.Copy(f, Path.Combine(web, Path.GetFileName(f)));
            var xml = Path.Combine(web, "strikeherodefence.xml");
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("clickable=\"true\"", "clickable=\"false\""));
            Launch(web, null);
            Host.Wait(6);
            Assert.True(Play.Active("bigAd"));
            // With the link turned off, a single tap closes the big ad and opens no URL.
            Assert.DoesNotContain("OpenURL", Play.Out("OnCloseBigAd"));
            Assert.False(Play.Active("bigAd"));
        }
        finally { Directory.Delete(web, true); }
    }

    // A feed whose feature and exit game is this game, installed, and whose one listed game has no
    // pictures: that game alone is listed and the panels are built, with no picture ready.
    [Fact]
    public void Rules_Job19_FeedListsThisGame_PicturesMissing()
    {
        string web = Temp("feed");
        Directory.CreateDirectory(web);
        try
        {
            // The count attribute drops from 5 to 2. Only the XML is written to the new folder,
            // with no picture files.
            string xml = File.ReadAllText(Path.Combine(FeedFolder(), "strikeherodefence.xml")).Replace("noof=\"5\"", "noof=\"2\"");
            // Regex.Replace with a count of 2 rewrites only the first two appId attributes naming
            // game1 or game2. Any remaining quoted "game1" then becomes "game9".
            xml = new Regex("appId=\"game[12]\"").Replace(xml, "appId=\"towerdefence\"", 2).Replace("\"game1\"", "\"game9\"");
            File.WriteAllText(Path.Combine(web, "strikeherodefence.xml"), xml);
            Launch(web, null);
            Host.Wait(6);
            var list = JMoreGameList.instance;
            // game9 is the only uninstalled game. None of the three picture sets is ready, yet
            // MoreGame1 is still built.
            Assert.Equal("game9", list._UnInstalledList.Single().gameId);
            Assert.False(list.isFeaturePicReady || list.isExitPicReady || list.isMoreGameReady);
            Assert.NotNull(Host.Find("MoreGame1"));
        }
        finally { Directory.Delete(web, true); }
    }

    // No ad before its timer: the feed's 5 s between interstitials; without the feed, the Unity
    // Ads fallback ("u" at pause) waits 60 s.
    [Fact]
    public void Rules_AdTimersAndFallback()
    {
        // With the feed at level 2, the first pause shows an interstitial and an immediate second
        // pause does not. After 5 s a third pause shows one again.
        Play.ToLevel(2, feed: true);
        Assert.Contains("interstitial shown", Run(0.2f, "OnShowLevelPaused"));
        Host.Press("OnHidePausePage");
        Assert.DoesNotContain("interstitial shown", Run(0.2f, "OnShowLevelPaused"));
        Host.Press("OnHidePausePage");
        Host.Wait(5);
        Assert.Contains("interstitial shown", Run(0.2f, "OnShowLevelPaused"));

        // A fresh launch without the feed. Early level selection and back presses must show no ad
        // from either network.
        Play.ToMenu(false);                              // levelsel "u", menu "ad": no network
        var early = Run(1.5f, "PlayAtMenu") + Run(1.5f, "HandleBackEvent");
        Assert.DoesNotContain("[unityads] video shown", early);
        Assert.DoesNotContain("[heyzap]", early);
        // This waits until Time.time reaches 59, so the press comes at 59 s and the output is
        // collected until about 60.5 s, across the 60 s timer.
        Host.Wait(59 - Time.time);
        Assert.Contains("[unityads] video shown", Run(1.5f, "PlayAtMenu"));
    }

    // What the player chose is read at the next launch: notifications off → no reminders; no ads
    // bought → no big ad on the first menu and no no-ads button.
    [Fact]
    public void Rules_SavedChoicesAtNextLaunch()
    {
        // The prefs path does not exist yet. FeedFolder launches a game once, and only the folder
        // it returns is used.
        string prefs = Temp("prefs"), web = FeedFolder();
        try
        {
            // The first launch buys no ads (the second press is approved) and turns notifications
            // off, and both choices are saved to the prefs file.
            Launch(web, prefs);
            Host.Wait(6);
            Host.Press("noAdsButton");
            AndroidInAppPurchaseManager.Client.ApproveNextPurchase();
            Host.Press("noAdsButton");
            Host.Press("OnSettingClick");
            Host.Wait(0.5f);
            Host.Press("Notification");

            // The second launch with the same file must schedule no reminders and show neither the
            // big ad nor the no-ads button.
            Launch(web, prefs);
            Host.Wait(6);
            Assert.Empty(UM_NotificationController.Instance.Scheduled);
            Assert.False(Play.Active("bigAd"));
            Assert.False(Play.Active("noAdsButton"));
        }
        finally { Environment.SetEnvironmentVariable("PREFS_FILE", null); File.Delete(prefs); }
    }
}
