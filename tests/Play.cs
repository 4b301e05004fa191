// Shared steps for the tests: start the game as the start does, with or without the promo feed,
// and reach the menu or a level through the game's own screens.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    static string web;
    static string Web
    {
        get
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); web == null && d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "stubs", "web"))) web = Path.Combine(d.FullName, "stubs", "web");
            return web;
        }
    }

    public static void Start(bool feed = true)
    {
        Environment.SetEnvironmentVariable("WEB_ROOT", feed ? Web : null);
        Environment.SetEnvironmentVariable("PREFS_FILE", null);
        Host.Start();
    }

    // The splash, then the menu with its first tweens done.
    public static void ToMenu(bool feed = true)
    {
        Start(feed);
        Host.Wait(6);
    }

    // The menu, with any progress saved first, then level selection opened.
    public static void ToLevelSelection(bool feed = false, Action saved = null)
    {
        Start(feed);
        saved?.Invoke();
        Host.Wait(4.5f);
        Host.Press("PlayAtMenu");
        Host.Wait(0.5f);
    }

    // Level selection at that level (unlocked first when asked, after any progress saved), then
    // fight: the level is loaded.
    public static void ToLevel(int level, bool feed = false, bool unlock = true, Action saved = null)
    {
        ToLevelSelection(feed, () =>
        {
            saved?.Invoke();
            if (unlock) GameData.SetLevelUnlockTo("true", level);
            GameData.SetLevel(level);
        });
        Host.Press("fightBtn");
        Host.Wait(3.5f);
    }

    public static int Index(string name) => Host.Find(name).GetComponent<Animator>().GetInteger("Index");

    public static bool Active(string name) => Host.Find(name) != null && Host.Find(name).activeInHierarchy;

    // What is printed while these buttons are pressed in turn.
    public static string Out(params string[] buttons) => Output(() => { foreach (var b in buttons) Host.Press(b); });

    // What the game and the stand-ins print while the action runs.
    public static string Output(Action action)
    {
        var old = Console.Out;
        var sw = new StringWriter();
        Console.SetOut(sw);
        try { action(); }
        finally { Console.SetOut(old); }
        return sw.ToString();
    }
}
