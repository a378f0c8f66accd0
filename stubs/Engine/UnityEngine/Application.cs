// Stand-in for Unity's Application, Time, Input, WWW, PlayerPrefs, SystemInfo and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown }
    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public class AsyncOperation : YieldInstruction { }

    public static class Application
    {
        /// <summary>
        /// Starts at 30 here; Unity's default is -1.
        /// </summary>
        public static int targetFrameRate = 30;
        public static string persistentDataPath { get; internal set; }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string temporaryCachePath
        {
            get { string p = persistentDataPath + "/cache"; Directory.CreateDirectory(p); return p; }
        }
        /// <summary>
        /// Always Android here, whatever the host runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                string n = c.Name;
                if (n == "zh" || n.StartsWith("zh-"))
                {
                    if (n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")) return SystemLanguage.ChineseTraditional;
                    if (n.Contains("Hans") || n.EndsWith("CN") || n.EndsWith("SG")) return SystemLanguage.ChineseSimplified;
                    return SystemLanguage.Chinese;
                }
                while (!c.IsNeutralCulture && !string.IsNullOrEmpty(c.Parent.Name)) c = c.Parent;
                SystemLanguage l;
                return Enum.TryParse(c.EnglishName, out l) ? l : SystemLanguage.Unknown;
            }
        }
        public static void LoadLevel(string name) { EngineHost.pendingScene = name; }
        /// <summary>
        /// The returned operation carries no progress or completion state, unlike Unity's.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
    }

    public static class Time
    {
        public static float time { get { return (float)EngineHost.now; } }
        /// <summary>
        /// Fixed at one frame of targetFrameRate (30 when that is zero or less), not a measured
        /// frame time as in Unity.
        /// </summary>
        public static float deltaTime { get { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30); } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
    }

    // Reads file:// URLs at once; other URLs fail.
    public class WWW
    {
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public WWW(string url)
        {
            bytes = new byte[0];
            if (!url.StartsWith("file://")) { error = "unsupported URL: " + url; return; }
            string path = "/" + url.Substring(7).TrimStart('/');
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string File_ { get { return Application.persistentDataPath + "/PlayerPrefs.json"; } }
        internal static void Load()
        {
            values = File.Exists(File_) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(File_)) : new Dictionary<string, object>();
        }
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) ? Convert.ToInt32(v) : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void Save() { File.WriteAllText(File_, JsonConvert.SerializeObject(values)); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string s = message == null ? "Null" : message.ToString();
            Console.WriteLine(s);
            lock (EngineHost.Logs) EngineHost.Logs.Add(s);
        }
    }
}
