// The console host: it does the Unity player's part for this game. It builds the scenes
// (Scenes.cs), runs frames at the wall clock's pace, and delivers the player's taps, swipes,
// keys and app pauses. Tests drive the same calls with the clock turned off.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public partial class Host
{
    public const float FrameTime = 1 / 60f;
    readonly bool realTime;
    readonly Stopwatch clock = new Stopwatch();
    double clockFrames;

    public Host(string prefsFile, int width = 1080, int height = 1920, bool realTime = false)
    {
        this.realTime = realTime;
        Player.Reset();
        if (prefsFile != null) PlayerPrefs.Load(prefsFile);
        Screen.width = width;
        Screen.height = height;
        Player.Scenes.Add(("loading", BuildLoading));
        Player.Scenes.Add(("GDPR", BuildConsent));
        Player.Scenes.Add(("AppodealDemo", BuildGame));
    }

    public void Start()
    {
        clock.Start();
        Application.LoadLevel(0);
        Frames(3);
    }

    #region Commands
    /// <summary>
    /// Runs one command line; false once the game has quit.
    /// </summary>
    public bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        float Arg(int i, float fallback) => words.Length > i ? float.Parse(words[i], System.Globalization.CultureInfo.InvariantCulture) : fallback;
        switch (words[0])
        {
            case "tap": Tap(words[1]); break;
            case "swipe": Swipe((int)Arg(1, 1), Arg(2, 700), Arg(3, 0.25f)); break;
            case "scroll": Scroll(Arg(1, 300)); break;
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
            case "wait": Wait(Arg(1, 1)); break;
            case "pause": Broadcast("OnApplicationPause", true); break;
            case "resume": Broadcast("OnApplicationPause", false); break;
            case "rate": AndroidRateUsPopUp.OnRateUs?.Invoke((RateUsMessageState)Enum.Parse(typeof(RateUsMessageState), words[1])); break;
            case "screen": Console.Write(ScreenText()); break;
            case "quit": Quit(); return false;
            default: Console.WriteLine("commands: tap NAME, swipe LANE PIXELS [SECONDS], scroll PIXELS, key Space|R, wait SECONDS, pause, resume, rate RATED|REMIND|DECLINED, screen, quit"); break;
        }
        return true;
    }

    /// <summary>
    /// A button's onClick when it is active and interactable, else OnMouseDown of an object with a collider.
    /// </summary>
    public void Tap(string name)
    {
        var target = FindAll(name).FirstOrDefault(o => o.activeInHierarchy && (o.GetComponent<Button>() != null || o.GetComponent<Collider2D>() != null));
        if (target == null) Console.WriteLine($"> {name} is not on screen");
        else if (modal && modal.activeInHierarchy && !PathOf(target).StartsWith(PathOf(modal))) Console.WriteLine($"> {name} is covered by {PathOf(modal)}");
        else if (target.GetComponent<Button>() is Button button)
        {
            if (button.interactable) button.onClick.Invoke();
            else Console.WriteLine($"> {name} is off");
        }
        else target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        Frames(1);
    }

    /// <summary>
    /// A drag to the right that starts in the lane's throw zone.
    /// </summary>
    public void Swipe(int lane, float pixels, float seconds = 0.25f)
    {
        GameObject zone = FindAll($"Lane{lane}/ThrowZone").First();
        Drag(zone, Camera.main.WorldToScreenPoint(zone.transform.position), new Vector2(pixels, 0), seconds);
    }

    /// <summary>
    /// A vertical drag over the lanes.
    /// </summary>
    public void Scroll(float pixels) => Drag(FindAll("LevelsScroller").First(), new Vector2(Screen.width / 2, Screen.height / 2), new Vector2(0, pixels), 0.25f);

    void Drag(GameObject over, Vector2 from, Vector2 move, float seconds)
    {
        var scroller = over.GetComponentInParent<LevelsScroller>();
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        var data = new PointerEventData { pointerEnter = over, position = from };
        scroller.OnBeginDrag(data);
        for (int i = 0; i < frames; i++)
        {
            data.delta = move / frames;
            data.position += data.delta;
            Input.touches.Clear();
            Input.touches.Add(new Touch { position = data.position, deltaPosition = data.delta });
            scroller.OnDrag(data);
            Frames(1);
        }
        Input.touches.Clear();
        scroller.OnEndDrag(data);
        Frames(1);
    }

    public void Key(KeyCode key)
    {
        Input.keysDown.Add(key);
        Frames(1);
    }

    public void Wait(float seconds) => Frames((int)Math.Round(seconds / FrameTime));

    public void Broadcast(string message, object value = null)
    {
        foreach (var go in Player.Objects.ToArray()) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// OnApplicationQuit, then PlayerPrefs are saved.
    /// </summary>
    public void Quit()
    {
        Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
    }

    void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Player.Step(FrameTime);
            clockFrames++;
            if (realTime)
            {
                int ahead = (int)(clockFrames * FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0) Thread.Sleep(ahead);
            }
        }
    }
    #endregion

    #region Objects
    public static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>
    /// Live objects whose path holds the names of NAME in order, ending with the object itself.
    /// </summary>
    public static IEnumerable<GameObject> FindAll(string name)
    {
        string[] parts = name.Split('/');
        foreach (var go in Player.Objects.ToArray())
        {
            if (go.name != parts[parts.Length - 1]) continue;
            int i = parts.Length - 2;
            for (var t = go.transform.parent; t != null && i >= 0; t = t.parent)
                if (t.name == parts[i]) i--;
            if (i < 0) yield return go;
        }
    }

    public static T Find<T>(string name) => FindAll(name).First().GetComponent<T>();

    /// <summary>
    /// The active texts, buttons (on/off) and fill bars, by object path.
    /// </summary>
    public static string ScreenText()
    {
        var text = new StringBuilder();
        foreach (var go in Player.Objects.Where(o => o.activeInHierarchy))
        {
            if (go.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI label) text.AppendLine($"{PathOf(go)}: {label.text}");
            if (go.GetComponent<Button>() is Button button) text.AppendLine($"{PathOf(go)} [{(button.interactable ? "on" : "off")}]");
            if (go.GetComponent<Image>() is Image image) text.AppendLine($"{PathOf(go)}: {image.fillAmount * 100:0}%");
        }
        return text.ToString();
    }
    #endregion
}
