// Starts the game as the host does, with PlayerPrefs in memory and the clock turned off.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>
    /// A new player who has given consent, in the main scene; prefs are set before the start.
    /// </summary>
    public static Host Start(params (string Key, object Value)[] prefs) => StartOn(1080, 1920, prefs);

    /// <summary>
    /// The same on a screen of the given size.
    /// </summary>
    public static Host StartOn(int width, int height, params (string Key, object Value)[] prefs)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("result_gdpr", 1);
        return Restart(width, height, prefs);
    }

    /// <summary>
    /// A player who has seen every tutorial, so no hint or monolog gets in the way.
    /// </summary>
    public static Host Game(params (string Key, object Value)[] prefs) =>
        Start(Enumerable.Range(0, 5).SelectMany(i => new (string, object)[] { ($"Tutorial_{i}_Views", 2), ($"FullscreenTutorial_{i}_Showed", 1) })
            .Concat(prefs).ToArray());

    /// <summary>
    /// The same player opens the game again: the saved prefs are kept.
    /// </summary>
    public static Host Restart(int width = 1080, int height = 1920, params (string Key, object Value)[] prefs)
    {
        foreach (var (key, value) in prefs)
            if (value is int i) PlayerPrefs.SetInt(key, i);
            else PlayerPrefs.SetString(key, value.ToString());
        var host = new Host(null, width, height);
        host.Start();
        return host;
    }

    public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    public static long Coins => GameController.Instance.Coins.Value;
    public static bool Shown(string name) => Host.FindAll(name).Any(o => o.activeInHierarchy);
    public static string Text(string name) => Host.Find<TextMeshProUGUI>(name).text;
    public static long Net => Coins - GameController.Instance.CurrentProgress.Value;
    public static Level Lane(int n) => MapController.Instance.AllLevels[n - 1];

    /// <summary>
    /// A skittle's look: its sprite, "hidden", or "gone" once it broke into pieces.
    /// </summary>
    public static string Look(string type)
    {
        var skittle = Host.FindAll(type + "(Clone)").FirstOrDefault();
        if (skittle == null) return "gone";
        var renderer = skittle.GetComponent<SpriteRenderer>();
        return renderer.enabled ? renderer.sprite.name : "hidden";
    }

    /// <summary>
    /// Runs frames until the test holds; false if it does not within the game seconds.
    /// </summary>
    public static bool Until(this Host host, Func<bool> test, float seconds = 10)
    {
        for (int i = 0; !test(); i++)
        {
            if (i * Host.FrameTime > seconds) return false;
            host.Wait(Host.FrameTime);
        }
        return true;
    }

    /// <summary>
    /// Runs the game while the wall clock passes, for what the game times by the clock.
    /// </summary>
    public static bool UntilClock(this Host host, Func<bool> test, float seconds)
    {
        var clock = Stopwatch.StartNew();
        while (!test())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            host.Wait(0.25f);
            Thread.Sleep(50);
        }
        return true;
    }

    /// <summary>
    /// What the game and the stand-ins print while the action runs.
    /// </summary>
    public static string Output(Action action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(old); }
        return text.ToString();
    }
}
