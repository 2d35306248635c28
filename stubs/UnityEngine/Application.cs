// Stand-in for the Unity engine (not Unity itself): Application (paths and version from settings), PlayerPrefs, Debug, Time, Screen, Input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
    public enum SystemLanguage { Bulgarian, Czech, English, French, German, Hungarian, Italian, Polish, Portuguese, Russian, SerboCroatian, Spanish, Turkish, Ukrainian, Unknown }
    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Application
    {
        internal static int? _quitCode;
        static Dictionary<string, string> _file;

        // Settings: environment variable, else a line NAME=value in UnityEngine.settings next to the start.
        internal static string Setting(string key, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(key);
            if (!string.IsNullOrEmpty(v)) return v;
            if (_file == null)
            {
                _file = new Dictionary<string, string>();
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UnityEngine.settings");
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                        if (line.Contains("=") && !line.StartsWith("#")) _file[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return _file.TryGetValue(key, out v) ? v : fallback;
        }
        static string Home { get { return Environment.GetFolderPath(Environment.SpecialFolder.UserProfile); } }

        public static string productName { get { return Setting("UNITY_PRODUCT_NAME", "GarneNo PRO"); } }
        public static string companyName { get { return Setting("UNITY_COMPANY_NAME", "GarneNo"); } }
        public static string version { get { return Setting("UNITY_APP_VERSION", "1.0.0"); } }
        public static string dataPath { get { return Setting("UNITY_DATA_PATH", Path.Combine(Home, ".local", "share", companyName, productName, "Data")); } }
        public static string streamingAssetsPath { get { return Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(dataPath, "StreamingAssets")); } }
        public static string persistentDataPath
        {
            get
            {
                string path = Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Home, ".config", "unity3d", companyName, productName));
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage l;
                return Enum.TryParse(Setting("UNITY_SYSTEM_LANGUAGE", "English"), true, out l) ? l : SystemLanguage.English;
            }
        }
        /// <summary>
        /// This stub always reports LinuxPlayer, whereas Unity reports the platform the player is
        /// actually running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool runInBackground;
        public static int targetFrameRate = -1;

        /// <summary>
        /// Here the URL is only written to the log and nothing is opened, unlike Unity, which hands
        /// the URL to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { Quit(0); }
        public static void Quit(int exitCode) { if (_quitCode == null) _quitCode = exitCode; }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> _prefs;
        static object _lock = new object();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (_prefs == null)
                {
                    _prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                        foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                            _prefs[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : p.Value.Type == JTokenType.Float ? (object)(float)p.Value : (string)p.Value;
                }
                return _prefs;
            }
        }
        static T Get<T>(string key, T defaultValue)
        {
            lock (_lock) { object v; return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
        }
        /// <summary>
        /// Every set here rewrites the whole JSON file at once, whereas Unity keeps changes in
        /// memory until Save or quit.
        /// </summary>
        static void Set(string key, object value) { lock (_lock) { Prefs[key] = value; Save(); } }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { lock (_lock) return Prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (_lock) { Prefs.Remove(key); Save(); } }
        public static void DeleteAll() { lock (_lock) { Prefs.Clear(); Save(); } }
        /// <summary>
        /// The stub stores prefs as PlayerPrefs.json under persistentDataPath, not in Unity's own
        /// per-platform prefs store.
        /// </summary>
        public static void Save() { lock (_lock) File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented)); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Time
    {
        static Stopwatch _clock = Stopwatch.StartNew();
        static float _last;
        public static float time, deltaTime, fixedDeltaTime = 0.02f;
        public static int frameCount;
        public static float realtimeSinceStartup { get { return (float)_clock.Elapsed.TotalSeconds; } }
        internal static void Tick()
        {
            float now = realtimeSinceStartup;
            deltaTime = frameCount == 0 ? fixedDeltaTime : now - _last;
            _last = now;
            time += deltaTime;
            frameCount++;
        }
    }

    public static class Screen
    {
        public static int width = int.Parse(Application.Setting("UNITY_SCREEN_WIDTH", "1920"));
        public static int height = int.Parse(Application.Setting("UNITY_SCREEN_HEIGHT", "1080"));
        public static FullScreenMode fullScreenMode = FullScreenMode.Windowed;
    }

    public class Display
    {
        public static Display[] displays = { new Display() };
        public bool active = true;
        public int systemWidth { get { return Screen.width; } }
        public int systemHeight { get { return Screen.height; } }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// No image file is written here, only a log line, unlike Unity, which saves a PNG
        /// screenshot.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("ScreenCapture: no screen here, " + filename + " not written"); }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Plus, Comma, Minus, Period, Slash, Equals, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow, F10, F11, F12,
        RightShift, LeftShift, RightControl, LeftControl, Mouse0, Mouse1, Mouse2
    }

    // No devices here: nothing is pressed unless the host calls SetKey; a key goes down/up for one frame.
    public static class Input
    {
        static HashSet<KeyCode> _held = new HashSet<KeyCode>(), _up = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) _held.Add(key);
            else if (_held.Remove(key)) _up.Add(key);
        }
        internal static void EndFrame() { _up.Clear(); }
        public static bool GetKey(KeyCode key) { return _held.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return _up.Contains(key); }
        public static bool GetMouseButton(int button) { return _held.Contains(KeyCode.Mouse0 + button); }
    }
}
