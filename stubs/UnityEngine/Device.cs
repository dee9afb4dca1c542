// Stand-in for the device side of Unity: Time, Debug, Input, Application, SystemInfo, Handheld, PlayerPrefs, Screen, ScreenCapture and Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum KeyCode { None = 0, Space = 32, Escape = 27, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static partial class Time
    {
        internal static float frameTime, fixedTimeValue, unscaled;
        static bool inFixed;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount { get; private set; }
        public static float time => inFixed ? fixedTimeValue : frameTime;
        public static float fixedTime => fixedTimeValue;
        public static float deltaTime => inFixed ? fixedDeltaTime : unscaledDeltaTime * timeScale;
        /// <summary>
        /// Every frame lasts exactly 1/60 s here, while Unity measures the real time between
        /// frames.
        /// </summary>
        public static float unscaledDeltaTime => 1f / 60f;
        public static float unscaledTime => unscaled;
        internal static void Reset() { frameTime = fixedTimeValue = unscaled = 0; frameCount = 0; timeScale = 1f; }
        internal static void BeginFrame() { frameCount++; unscaled += unscaledDeltaTime; frameTime += unscaledDeltaTime * timeScale; }
        internal static void BeginFixed() { fixedTimeValue += fixedDeltaTime; inFixed = true; }
        internal static void EndFixed() => inFixed = false;
    }

    public static partial class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Engine.Log("WARNING " + message);
        public static void LogError(object message) => Engine.Log("ERROR " + message);
        public static void LogException(Exception e) => Engine.Log("EXCEPTION " + e);
    }

    public static partial class Engine
    {
        public static Action<string> Output = Console.WriteLine;
        public static void Log(string line) => Output($"[{Time.time,7:0.00}] {line}");
    }

    public static partial class Input
    {
        public static Vector3 acceleration;
        internal static HashSet<string> buttonsDown = new HashSet<string>();
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        /// <summary>
        /// Any name is accepted here, while Unity throws ArgumentException for a button that is not
        /// set up in the Input Manager.
        /// </summary>
        public static bool GetButtonDown(string buttonName) => buttonsDown.Contains(buttonName);
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>Presses a button for the next frame, as the console's fire does.</summary>
        public static void PressButton(string buttonName) => buttonsDown.Add(buttonName);
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        internal static void EndFrame() => buttonsDown.Clear();
        internal static void Reset() { acceleration = Vector3.zero; buttonsDown.Clear(); keys.Clear(); }
    }

    public static partial class Application
    {
        /// <summary>
        /// These values are fixed whatever the host is, while Unity reports the platform it runs on
        /// and the version set in Player Settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string version => "1.0";
        // The language of LANG (ja_JP.UTF-8 gives Japanese, fr_FR.UTF-8 French); English when it names none.
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.NeutralCultures)
                .FirstOrDefault(c => c.Name == (Environment.GetEnvironmentVariable("LANG") ?? "").Split('_', '.', '@')[0])?.EnglishName, out SystemLanguage l) ? l : SystemLanguage.English;
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Always reachable over LAN, while Unity reports the device's real connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static partial class SystemInfo
    {
        public static string operatingSystem => "Android OS (stand-in)";
        public static bool supportsVibration => true;
    }

    public static partial class Handheld
    {
        public static void Vibrate() => Debug.Log("Vibrate");
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.txt");
        internal static void Reload()
        {
            values = new Dictionary<string, string>();
            if (System.IO.File.Exists(File))
                foreach (var line in System.IO.File.ReadAllLines(File))
                {
                    var i = line.IndexOf('\t');
                    if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
                }
        }
        static Dictionary<string, string> Values { get { if (values == null) Reload(); return values; } }
        static void Set(string key, string v)
        {
            Values[key] = v;
            // Every set rewrites the whole file, while Unity writes to disk on quit or on
            // PlayerPrefs.Save.
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
        }
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        /// <summary>
        /// Values are stored untyped, so GetString on a key set by SetInt gives its digits, while
        /// Unity keeps the types apart and returns the default on a mismatch.
        /// </summary>
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value ?? "");
    }

    public static partial class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920 portrait, while Unity returns the real resolution.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static partial class ScreenCapture
    {
        static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        /// <summary>No renderer here: writes a blank PNG, relative names under persistentDataPath as on a phone.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var path = Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename);
            File.WriteAllBytes(path, BlankPng);
            Debug.Log("CaptureScreenshot " + path);
        }
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main => Engine.components.OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera") && c.isActiveAndEnabled);
        public float aspect => (float)Screen.width / Screen.height;
        /// <summary>
        /// Only an orthographic camera with no rotation is modelled, while Unity applies the
        /// camera's full transform and projection.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }
    }
}
