// Stand-in for the Unity engine (UnityEngine.dll): time, logging, input fed by the player, screen, application
// folders under APP_DATA, PlayerPrefs in a file, and the device facts the code reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 30f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Here deltaTime is always Step times timeScale, so each frame is 1/30 s of game time;
        /// Unity measures the real length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Step * timeScale; } }
        /// <summary>
        /// Counts fixed frame steps in this stub, where Unity reports real time elapsed since
        /// startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }
        internal static void BeginFrame() { }
        internal static void EndFrame()
        {
            frameCount++;
            time += deltaTime;
            unscaledTime += Step;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string text)
        {
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.RaiseLog(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null"); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null"); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null"); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.ToString()); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum IMECompositionMode { Auto, On, Off }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    // Holds what the player feeds in for the current frame; the frame's end clears the one-frame parts.
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Touch> touchList = new List<Touch>();
        public static string inputString = "";
        public static string compositionString = "";
        public static IMECompositionMode imeCompositionMode;
        public static Vector2 compositionCursorPos;
        public static Vector3 mousePosition;

        public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }
        public static void ReleaseKey(KeyCode key) { held.Remove(key); up.Add(key); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void AddTouch(Touch t) { touchList.Add(t); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        internal static void EndFrame()
        {
            foreach (KeyCode k in down.ToList()) if (k < KeyCode.Mouse0) held.Remove(k);
            down.Clear();
            up.Clear();
            axes.Clear();
            touchList.Clear();
            inputString = "";
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    // The host sets the screen's size (width, height): the display's, and the window's that fills it. SetResolution
    // sizes the window, and in full screen the display with it; currentResolution stays the display's.
    public static class Screen
    {
        static Resolution display = new Resolution { width = 1920, height = 1080 };
        static int windowWidth = 1920, windowHeight = 1080;
        /// <summary>
        /// Unity's Screen.width and Screen.height are read-only; here setting either one sizes both
        /// the window and the display.
        /// </summary>
        public static int width { get { return windowWidth; } set { windowWidth = display.width = value; } }
        public static int height { get { return windowHeight; } set { windowHeight = display.height = value; } }
        public static bool fullScreen;
        public static Resolution currentResolution { get { return display; } }
        public static void SetResolution(int w, int h, bool full)
        {
            if (full) display = new Resolution { width = w, height = h };
            windowWidth = w;
            windowHeight = h;
            fullScreen = full;
            Debug.Log("Screen: " + w + "x" + h + (full ? " full screen" : " windowed"));
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Chinese = 6, English = 10, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// Passes an empty stack trace, where Unity hands its listeners the message's stack trace.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static string productName = "Showroom";
        public static string version = "1.0.0";
        public static int targetFrameRate = -1;
        public static SystemLanguage systemLanguage = SystemLanguage.ChineseSimplified;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxEditor; } }

        // APP_DATA stands for the device's storage; every folder the game writes to lies under it.
        public static string DataRoot
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("APP_DATA");
                if (string.IsNullOrEmpty(root)) root = Path.Combine(Directory.GetCurrentDirectory(), "appdata");
                return Path.GetFullPath(root);
            }
        }
        static string Folder(string name)
        {
            string path = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }

        /// <summary>
        /// Only logs the address, where Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>
        /// Only logs here, and the program keeps running; a Unity player closes.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
        public static void CaptureScreenshot(string filename, int superSize) { ScreenCapture.CaptureScreenshot(filename, superSize); }
    }

    public static partial class ScreenCapture
    {
        static partial void Capture(string filename, int superSize);
        public static void CaptureScreenshot(string filename, int superSize)
        {
            Debug.Log("CaptureScreenshot: " + filename);
            Capture(filename, superSize);
        }
    }

    // Saved as one "key<TAB>type<TAB>value" line each in APP_DATA/PlayerPrefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Application.DataRoot, "PlayerPrefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }
        internal static void Reload() { values = null; }
        public static void Save()
        {
            Directory.CreateDirectory(Application.DataRoot);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
        }
        /// <summary>
        /// Every Set writes the whole file at once, where Unity keeps changes in memory until Save
        /// or quitting.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
    }

    /// <summary>
    /// These are fixed, settable fields here; in Unity they are read-only properties that report
    /// the real device.
    /// </summary>
    public static class SystemInfo
    {
        public static int systemMemorySize = 8192;
        public static bool supportsGyroscope;
        public static string deviceModel = "Player";
        public static string operatingSystem = Environment.OSVersion.ToString();
        public static OperatingSystemFamily operatingSystemFamily = OperatingSystemFamily.Windows;
        public static string deviceUniqueIdentifier = "player-device";
    }
}
