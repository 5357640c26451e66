// Stand-in for the game engine's device side: time, input, saved preferences, application, screen, resources, URL escaping,
// the Android bridge (logs each call) and the platform's social services (log and answer success).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time, input and online state come from Engine, preferences from a JSON file in its data
    /// folder, and Resources.Load from prefabs registered with it. The Android and social calls
    /// answer without a device.
    /// </summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Only Escape is here, while Unity's KeyCode lists every key; Escape has the same value, 27,
    /// in both.
    /// </summary>
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
        public static Vector3 mousePosition { get { return Engine.Pointer; } }
        public static int touchCount { get { return Engine.Touches; } }
    }

    // Kept in PlayerPrefs.json in the data folder, written on each change.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unlike Unity's, this PlayerPrefs has no GetFloat, HasKey, DeleteKey, DeleteAll or Save.
        /// </summary>
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, string> Values { get { return values ?? Load(); } }

        internal static Dictionary<string, string> Load()
        {
            return values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
        static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
        static string Get(string key, string kind) { return Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null; }

        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // The game assembly's version (else the program's), as "major.minor.build".
        public static string version
        {
            get
            {
                Assembly a = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == "Game") ?? Assembly.GetEntryAssembly();
                return a == null ? "" : a.GetName().Version.ToString(3);
            }
        }
        public static string persistentDataPath { get { return Engine.DataPath; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability
        {
            get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        public static void OpenURL(string url) { Engine.Opened(url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here, while Unity reports the real screen or window size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
    }

    // Prefabs the player registered (Engine.RegisterPrefab).
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (!Engine.prefabs.TryGetValue(path, out GameObject g)) return null;
            return g as T ?? g.GetComponent<T>();
        }

        // Nothing is loaded but the registered prefabs, which stay.
        public static void UnloadUnusedAssets() { }
    }

    public class WWW
    {
        // Spaces become '+'.
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    // A device stand-in: each call is logged; an object asked for is a new one, a static string is its own name.
    public class AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) : this(className) { Log("new", args); }
        AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) { Log(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName); }
        public T GetStatic<T>(string fieldName) { Log(fieldName, null); return Answer<T>(fieldName); }
        public override string ToString() { return className; }

        void Log(string member, object[] args)
        {
            Debug.Log("[Android] " + className + "." + member + (args == null ? "" : "(" + string.Join(", ", args) + ")"));
        }
        static T Answer<T>(string name)
        {
            if (typeof(T) == typeof(string)) return (T)(object)name;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Social
    {
        public static void ShowLeaderboardUI() { Debug.Log("[Social] Leaderboard shown"); }
        public static void ShowAchievementsUI() { Debug.Log("[Social] Achievements shown"); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("[Social] Progress " + achievementID + " " + progress);
            if (callback != null) callback(true);
        }
    }
}

// Only imported by the game; an empty namespace is not kept in a compiled library, so it holds one unused internal type.
namespace UnityEngine.Networking { internal static class Imported { } }
