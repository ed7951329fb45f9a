// Stand-in of the Unity engine: PlayerPrefs, Application, scenes, Time, Input, Debug, coroutine
// waits, and the phone's own services, which print what they are asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    // Kept in memory; the host keeps them in a file that lasts between runs.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string File;

        internal static void Load(string file)
        {
            File = file;
            values.Clear();
            if (System.IO.File.Exists(file))
                foreach (var line in System.IO.File.ReadAllLines(file).Select(l => l.Split('\t')).Where(l => l.Length == 3))
                    values[line[0]] = line[1] == "i" ? int.Parse(line[2]) : (object)line[2];
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            if (File != null)
                System.IO.File.WriteAllLines(File, values.Select(p => $"{p.Key}\t{(p.Value is int ? "i" : "s")}\t{p.Value}"));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    // The stand-in is an Android phone.
    public enum RuntimePlatform { Android }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string identifier => "com.example.bowling";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Always reports a local network connection, whatever the machine's real network state,
        /// unlike Unity, which reports the device's current reachability.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int loadedLevel => Player.Scene;
        public static void LoadLevel(int index) => Player.PendingScene = index;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { Space = 32, R = 114 }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// The mouse position is the first touch's position, or zero when there is no touch; Unity
        /// reports the pointer itself.
        /// </summary>
        public static Vector3 mousePosition => touches.Count > 0 ? touches[0].position : Vector2.zero;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("[phone] vibrate");
    }

    public class AndroidJavaObject
    {
        protected readonly string name;
        public AndroidJavaObject(string className, params object[] args) { name = className; }

        /// <summary>
        /// Instead of calling into Java, this returns a new object named after the call, and it
        /// only accepts object result types, unlike Unity, which also returns primitives and
        /// strings.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) where T : AndroidJavaObject => (T)new AndroidJavaObject($"{name}.{methodName}({string.Join(", ", args)})");
        public void Call(string methodName, params object[] args) => Debug.Log($"[android] {name}.{methodName}({string.Join(", ", args.Select(a => a is Array array ? string.Join(" ", array.Cast<object>()) : a))})");
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject($"{name}.{fieldName}");
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitWhile
    {
        internal readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.LoadScene(sceneName);
    }
}
