// Menu jobs 1-7 of JOBS.md, played through the scenes that the start builds.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts a new game through Play or Host.Start and sets its own saved prefs and
/// environment variables before it runs. Host, Engine and those variables are shared by all tests,
/// and Play's assembly attribute makes the tests run one at a time.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// These three helpers read a named object's label text, sprite name and local height.
    /// Host.Find is used with no null check, so a missing object ends the test with an exception
    /// instead of a failed assertion.
    /// </summary>
    static string Text(string name) => Host.Find(name).GetComponent<Text>().text;
    static string Sprite(string name) => Host.Find(name).GetComponent<Image>().sprite.name;
    static float Y(string name) => Host.Find(name).transform.localPosition.y;

    [Fact]
    public void Job1_SplashThenMenu_WithFeed()
    {
        // The game is still on the splash at 3.9 s and on the menu 0.2 s later, so the scene
        // switch falls between 3.9 and 4.1 s. The feed's start line is printed during the splash.
        var log = Play.Output(() => { Play.Start(true); Host.Wait(3.9f); });
        Assert.Equal("Splash", Engine.SceneName);
        Assert.Contains("[heyzap] started", log);
        Host.Wait(0.2f);
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Equal(1, Play.Index("Title"));
        // bottom_Menu starts 450 units below its place and reaches 0 within the next 2 s. The last
        // argument compares the values to one decimal place.
        Assert.Equal(-450, Y("bottom_Menu"), 1);
        Host.Wait(2);
        Assert.Equal(0, Y("bottom_Menu"), 1);
        Assert.True(Play.Active("Ads"));          // the ads object lived on
        Assert.True(Play.Active("bigAd"));        // the feed's house ad
        Assert.NotNull(Host.Find("MoreGame4"));   // the feed's games
        // The feed's sequence: level selection asks "mv" (heyzap video) once its 10 s timer ran.
        Host.Wait(4);
        // About 3.9 + 0.2 + 2 + 4 = 10.1 s have passed since the start, which is beyond the 10 s
        // timer. Pressing PlayAtMenu now therefore lets level selection show the video.
        log = Play.Output(() => { Host.Press("PlayAtMenu"); Host.Wait(1.5f); });
        Assert.Contains("[heyzap] incentivized shown", log);
    }

    [Fact]
    public void Job1_SplashThenMenu_WithoutFeed()
    {
        // At 4.1 s the menu is already up. With no WEB_ROOT set, Unity Ads is initialized and the
        // feed's network never starts.
        var log = Play.Output(() => { Play.Start(false); Host.Wait(4.1f); });
        Assert.Equal("Menu", Engine.SceneName);
        Assert.Contains("[unityads] initialized", log);
        Assert.DoesNotContain("[heyzap] started", log);
        Assert.True(Advertisement.IsReady());
        Assert.False(Play.Active("bigAd"));
        Assert.Null(Host.Find("MoreGame1"));
        // The fallback sequence: level selection asks "u" (Unity Ads) once its 60 s timer ran.
        Host.Wait(57);
        // 4.1 + 57 = 61.1 s since the start, which is beyond the 60 s fallback timer. No heyzap
        // line may appear at all.
        log = Play.Output(() => { Host.Press("PlayAtMenu"); Host.Wait(1.5f); });
        Assert.Contains("[unityads] video shown", log);
        Assert.DoesNotContain("[heyzap]", log);
    }

    [Fact]
    public void Job2_LevelSelection_BrowsesLevels1To15()
    {
        // The saved callback runs after Start and before the menu opens, so level selection reads
        // these values when it is built.
        Play.ToLevelSelection(saved: () =>
        {
            GameData.SetLevelUnlockTo("true", 3);
            GameData.SetLevelUnlockTo("false", 1);    // level 1 stays open whatever is saved
        });
        Assert.Equal("Level 1", Text("levelText"));
        Assert.True(Play.Active("levelObj1"));
        Assert.False(Play.Active("preLevelBtn"));
        Assert.True(Play.Active("fightBtn"));
        // Level 2 has nothing saved, so it shows as locked: the previous arrow appears, the fight
        // button hides and the lock button shows.
        Host.Press("nexLevelBtn");
        Assert.Equal("Level 2", Text("levelText"));
        Assert.False(Play.Active("levelObj1"));
        Assert.True(Play.Active("preLevelBtn"));
        Assert.False(Play.Active("fightBtn"));
        Assert.True(Play.Active("levelLockBtn"));
        Host.Press("nexLevelBtn");
        Assert.True(Play.Active("fightBtn"));     // level 3 saved unlocked
        // Twelve presses, with i running from 3 to 14, move from level 3 to level 15. Level 15 is
        // the last level, so the next arrow hides there.
        for (int i = 3; i < 15; i++) Host.Press("nexLevelBtn");
        Assert.True(Play.Active("levelObj15"));
        Assert.False(Play.Active("nexLevelBtn"));
        Host.Press("preLevelBtn");
        Assert.Equal("Level 14", Text("levelText"));
        Assert.True(Play.Active("nexLevelBtn"));
    }

    [Fact]
    public void Job3_Fight_LoadingThenInGameAtThatLevel()
    {
        Play.ToLevelSelection(saved: () => GameData.SetLevelUnlockTo("true", 3));
        Host.Press("nexLevelBtn");
        // Level 2 is locked, so fightBtn is hidden and Host.Press is expected to throw
        // ArgumentException for it.
        Assert.Throws<ArgumentException>(() => Host.Press("fightBtn"));   // locked: no fight
        Host.Press("nexLevelBtn");
        Host.Press("fightBtn");
        Assert.True(Play.Active("loadingObj"));
        Assert.StartsWith("LOADING", Text("loadingTxt"));
        Assert.Contains(Text("loadingMsgText"), new[] { "Click on tank to upgrade, repair or sell",
            "Heavy weapon is great against stronger enemies, but has slow reload",
            "Keep a good balance between light and heavy weapons, and you\u2019ll protect the base" });
        // The level selection panel closes while the loading screen shows. The scene is still Menu
        // 2.8 s after the fight press and InGame by 3.2 s, with level 3 saved and its handler
        // active.
        Assert.Equal(0, Play.Index("levelSelectionPanel"));
        Host.Wait(2.8f);
        Assert.Equal("Menu", Engine.SceneName);
        Host.Wait(0.4f);
        Assert.Equal("InGame", Engine.SceneName);
        Assert.Equal(3, GameData.GetLevel());
        Assert.True(Play.Active("levelHandler3"));
    }

    [Fact]
    public void Job4_UnlockLevelByVideo()
    {
        // Nothing is saved, so level 2 is locked. There is no feed, so the unlock video comes from
        // Unity Ads.
        Play.ToLevelSelection();
        Host.Press("nexLevelBtn");
        Host.Press("levelLockBtn");
        Assert.Equal(1, Play.Index("msg_itsLock"));
        // A shown video closes the lock message, opens the success message and saves
        // IsLevel2Unlock as "true", which makes level 2 playable at once.
        var log = Play.Output(() => { Host.Press("WatchToUnlockLevel"); Host.Wait(0.2f); });
        Assert.Contains("[unityads] video shown", log);
        Assert.Equal(0, Play.Index("msg_itsLock"));
        Assert.Equal(1, Play.Index("msg_successfullyUnlockLevel"));
        Assert.Equal("true", PlayerPrefs.GetString("IsLevel2Unlock"));
        Assert.Equal("Level 2", Text("levelText"));
        Assert.True(Play.Active("fightBtn"));
        Assert.False(Play.Active("levelLockBtn"));
    }

    [Fact]
    public void Job5_Settings_DifficultyMusicSound()
    {
        Play.ToMenu(false);
        // The number of Click(Clone) objects in the scene is used as the count of click sounds
        // made by button presses.
        int Clicks() => Engine.Objects.Count(o => o.name == "Click(Clone)");
        Host.Press("OnSettingClick");
        Host.Wait(0.5f);
        Assert.Equal(1, Play.Index("settingPanel"));
        // Difficulty 1 is on by default. Choosing image 3 turns image 1 off and saves difficulty
        // 3.
        Assert.Equal("on", Sprite("difficultiesImage1"));
        Host.Press("difficultiesImage3");
        Assert.Equal("on", Sprite("difficultiesImage3"));
        Assert.Equal("off", Sprite("difficultiesImage1"));
        Assert.Equal(3, GameData.GetDifficulty());
        var music = Host.Find("Menu").GetComponent<AudioSource>();
        Assert.True(music.enabled);
        // Each Music press toggles the menu's AudioSource and saves the state. Three presses leave
        // the music off.
        Host.Press("Music");
        Assert.False(music.enabled);
        Assert.Equal("Off", PlayerPrefs.GetString("Music"));
        Host.Press("Music");
        Assert.True(music.enabled);
        Host.Press("Music");
        // The count is taken while sound is still on. After Sound is turned off, Escape,
        // PlayAtMenu and fightBtn must add no Click(Clone) object.
        int clicks = Clicks();
        Assert.True(clicks > 0);                  // sound on: clicks sound
        Host.Press("Sound");
        Assert.Equal("Off", PlayerPrefs.GetString("Sound"));
        Host.Key("Escape");
        Host.Wait(0.5f);
        Host.Press("PlayAtMenu");
        Host.Wait(0.5f);
        Assert.Equal(clicks, Clicks());           // sound off: silent clicks
        Host.Press("fightBtn");
        Host.Wait(5);
        Assert.Equal("InGame", Engine.SceneName);
        Assert.Equal(200f, AISpawnHandler.instance.noOfEnemyPerMinute);   // level 1: 200 * 3 / 3 waves
        // The music and sound choices made in the menu carry into InGame: the GameManager source
        // stays disabled and the wave start clip is never played.
        Assert.False(Host.Find("GameManager").GetComponent<AudioSource>().enabled);
        Assert.Equal(0, Host.Find("waveStartClip").GetComponent<AudioSource>().plays);
    }

    [Fact]
    public void Job5_NotificationsOff_NoRemindersOnNextStart()
    {
        // A fixed temp prefs file is deleted first, so the first launch starts with no saved
        // choices and the second launch reads what the first one saved.
        var file = Path.Combine(Path.GetTempPath(), "menutests-prefs.txt");
        File.Delete(file);
        Environment.SetEnvironmentVariable("WEB_ROOT", null);
        Environment.SetEnvironmentVariable("PREFS_FILE", file);
        try
        {
            Host.Start();
            Host.Wait(4.5f);
            // The first launch schedules three reminders.
            Assert.Equal(new[] { 18000, 136800, 136800 }, UM_NotificationController.Instance.Scheduled.Select(n => n.Delay));
            Host.Press("OnSettingClick");
            Host.Wait(0.5f);
            // Notification, Music and difficulty 2 are all changed before the restart, so the
            // second launch checks that each choice is read back from the file.
            Host.Press("Notification");
            Host.Press("Music");
            Host.Press("difficultiesImage2");
            Assert.Equal("Off", PlayerPrefs.GetString("Notification"));
            Assert.Equal("off", Sprite("Notification"));
            Host.Start();                         // the game again, with the saved prefs
            Host.Wait(4.5f);
            Assert.Equal("Menu", Engine.SceneName);
            Assert.Empty(UM_NotificationController.Instance.Scheduled);
            Assert.Equal("off", Sprite("Notification"));
            Assert.False(Host.Find("Menu").GetComponent<AudioSource>().enabled);
            Assert.Equal("on", Sprite("difficultiesImage2"));
        }
        finally
        {
            // This runs even when an assertion fails, so later launches do not read these prefs.
            Environment.SetEnvironmentVariable("PREFS_FILE", null);
            File.Delete(file);
        }
    }

    [Fact]
    public void Job6_BackKey_PopupFirstThenPagesThenExit()
    {
        Play.ToLevelSelection();
        Host.Press("nexLevelBtn");
        Host.Press("levelLockBtn");
        // The first Escape closes only the lock popup and leaves level selection open. The second
        // Escape goes back to the title.
        Host.Key("Escape");
        Assert.Equal(0, Play.Index("msg_itsLock"));
        Assert.Equal(1, Play.Index("levelSelectionPanel"));
        Host.Key("Escape");
        Host.Wait(0.5f);
        Assert.Equal(1, Play.Index("Title"));
        Host.Press("OnSettingClick");
        Host.Wait(0.5f);
        // Escape from settings closes them. After 2 s the panel and the fade are gone and
        // bottom_Menu is back at 0.
        Host.Key("Escape");
        Host.Wait(2);
        Assert.Equal(0, Play.Index("settingPanel"));
        Assert.False(Play.Active("fadeObjPopUp"));
        Assert.Equal(1, Play.Index("Title"));
        Assert.Equal(0, Y("bottom_Menu"), 1);
        // From the bare menu, Escape opens the exit panel and hides the title, and the next Escape
        // closes it again.
        Host.Key("Escape");
        Host.Wait(0.5f);
        Assert.Equal(1, Play.Index("exitPanel"));
        Assert.Equal(0, Play.Index("Title"));
        Host.Key("Escape");
        Host.Wait(0.5f);
        Assert.Equal(0, Play.Index("exitPanel"));
        Assert.Equal(1, Play.Index("Title"));
        // From that same state a third Escape reopens the exit panel, whose yes button asks the
        // engine to quit.
        Host.Key("Escape");
        Host.Wait(0.5f);
        Assert.Contains("Application.Quit", Play.Out("OnYesToExitGame"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Job7_MenuLinks()
    {
        Play.ToMenu(true);
        Host.Press("OnMoreGame");
        Assert.True(Play.Active("moreGameContent0"));
        Assert.True(Play.Active("MoreGame4"));
        Host.Press("moreGameContent0Close");
        Assert.Contains("OpenURL market://details?id=com.example.towerdefence", Play.Out("OnRate"));
        Assert.Contains("[social] post: Tower Defence", Play.Out("OnShare"));
        // Each Play.Out is a separate press, so the leaderboard button is pressed twice and the
        // first press must show the sign-in.
        Assert.Contains("[gameservices] connected", Play.Out("OnLeadBoard"));   // signs in first
        Assert.Contains("[gameservices] leaderboards shown", Play.Out("OnLeadBoard"));
        Assert.Contains("[gameservices] achievements shown", Play.Out("OnAch"));
        var like = Play.Out("OnLikeFB");
        Assert.Contains("[analytics] social hit: like facebook /Button", like);
        Assert.Contains("OpenURL https://studio.example/", like);
        // noAdsButton is also pressed twice. The purchase stays unpaid, so NoAds stays 0 and the
        // button stays visible.
        Assert.Contains("[billing] products retrieved: 1", Play.Out("noAdsButton"));
        Assert.Contains("[billing] purchase noadspack: unpaid", Play.Out("noAdsButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.True(Play.Active("noAdsButton"));
    }

    // Rules: the menu reopens on the last level played; a locked level's fight click does nothing.
    [Fact]
    public void Job2_3_Rules_LastLevelReopens_LockedFightInert()
    {
        // Level 15 is saved as the current level but never unlocked, so level selection opens on
        // it in the locked state.
        Play.ToLevelSelection(saved: () => GameData.SetLevel(15));
        Assert.Equal("Level 15", Text("levelText"));
        Assert.False(Play.Active("nexLevelBtn"));
        Assert.True(Play.Active("levelLockBtn"));
        // The listener is invoked directly instead of through Host.Press, so the fight handler
        // itself runs on a locked level. Four seconds later nothing has loaded.
        Host.Find("fightBtn").GetComponent<Button>().onClick.Invoke();
        Host.Wait(4);
        Assert.Equal("Menu", Engine.SceneName);
        Assert.False(Play.Active("loadingObj"));
        Assert.Equal(1, Play.Index("levelSelectionPanel"));
    }

    // Level 15 is the highest: clearing it saves 15 again with no bonus, next opens the menu at
    // level 15 with the next arrow hidden, and fight plays it again.
    [Fact]
    public void Job2_3_17_Rules_ClearingLastLevel_StaysAt15()
    {
        // ToLevel unlocks and saves level 15 before it presses fight.
        Play.ToLevel(15);
        GameManager.instance.OnLevelCompleted();
        Host.Wait(1);
        Assert.Equal(15, GameData.GetLevel());
        Assert.False(GameData.IsLevelUnlock(16));
        Host.Press("OnNext");
        // Index 0 means the bonus panel stays closed. The Menu scene is back by 3.1 s, and 1.5 s
        // later level selection is open at level 15.
        Assert.Equal(0, Play.Index("levelBonusPanel"));
        Host.Wait(3.1f);
        Assert.Equal("Menu", Engine.SceneName);
        Host.Wait(1.5f);
        Assert.Equal("Level 15", Text("levelText"));
        Assert.False(Play.Active("nexLevelBtn"));
        Host.Press("fightBtn");
        Host.Wait(3.5f);
        Assert.True(Play.Active("levelHandler15"));
    }

    [Fact]
    public void Job7_Rules_MoreGamesWithoutFeed_OpensStorePage()
    {
        // Without the feed, More Games opens the developer's store page and builds no list.
        Play.ToMenu(false);
        Assert.Contains("OpenURL https://play.google.com/store/apps/developer?id=mellanex", Play.Out("OnMoreGame"));
        Assert.False(Play.Active("moreGameContent0"));
    }
}
