// Stand-in for Unity's Application, PlayerPrefs, Debug, SystemInfo and the editor attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        /// <summary>Folder of PlayerPrefs and saved files: GAME_DATA_PATH, else PersistentData under the working folder.</summary>
        public static string persistentDataPath { get; private set; }
        public static string streamingAssetsPath { get; set; }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "Cache"); } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.ChineseSimplified;
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = 30;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string bundleIdentifier { get { return identifier; } }
        public static string loadedLevelName { get { return SceneManager.GetActiveScene().name; } }
        public static int loadedLevel { get { return SceneManager.GetActiveScene().buildIndex; } }
        public static readonly List<string> OpenedUrls = new List<string>();
        internal static bool quitting;
        public static bool hasQuit { get { return quitting; } }

        internal static void Reset(string path)
        {
            persistentDataPath = path ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
            Directory.CreateDirectory(persistentDataPath);
            streamingAssetsPath = Path.Combine(persistentDataPath, "StreamingAssets");
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            quitting = false;
            OpenedUrls.Clear();
        }

        /// <summary>
        /// The application keeps running here; only the flag and a log line record the call, while
        /// Unity closes the player.
        /// </summary>
        public static void Quit() { quitting = true; Debug.Log("Application.Quit"); }
        /// <summary>
        /// The URL is only recorded in OpenedUrls and logged; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
        // The web cam is granted only on a device that has a camera (WebCamTexture.devices).
        public static bool HasUserAuthorization(UserAuthorization mode) { return mode != UserAuthorization.WebCam || WebCamTexture.devices.Length > 0; }
        /// <summary>
        /// It completes at once without asking anyone; Unity shows the platform's permission
        /// request and finishes when the user answers.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) { var op = new AsyncOperation(); op.SetDone(true, 1); return op; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (!System.IO.File.Exists(File)) return;
            using (JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(File)))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    JsonElement v = p.Value.GetProperty("v");
                    switch (p.Value.GetProperty("t").GetString())
                    {
                        case "i": values[p.Name] = v.GetInt32(); break;
                        case "f": values[p.Name] = v.GetSingle(); break;
                        default: values[p.Name] = v.GetString(); break;
                    }
                }
        }

        /// <summary>
        /// Only this call writes the file; Quit does not, while Unity also writes PlayerPrefs when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            var data = values.ToDictionary(kv => kv.Key, kv => new Dictionary<string, object>
            {
                { "t", kv.Value is int ? "i" : kv.Value is float ? "f" : "s" }, { "v", kv.Value }
            });
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(data));
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Debug
    {
        // The phone runs a release build.
        public static bool isDebugBuild { get { return false; } }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogFormat(string format, params object[] args) { Write("", string.Format(CultureInfo.InvariantCulture, format, args)); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(CultureInfo.InvariantCulture, format, args)); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(CultureInfo.InvariantCulture, format, args)); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception: ", exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void Break() { }
        public static void Assert(bool condition) { if (!condition) Write("Assert: ", "assertion failed"); }

        static void Write(string kind, object message)
        {
            string line = "[" + Time.frameCount.ToString(CultureInfo.InvariantCulture) + "] " + kind + message;
            lock (EngineHost.Log) EngineHost.Log.Add(line);
            if (EngineHost.EchoLog) Console.WriteLine(line);
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// This and the other members below are fixed values, unlike Unity, which reads them from
        /// the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "device-0001"; } }
        public static string deviceModel { get { return "Stand-in phone"; } }
        public static string operatingSystem { get { return "Android (stand-in)"; } }
        public static int systemMemorySize { get { return 4096; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    /// <summary>
    /// The required types are not stored, so nothing can read them; Unity's attribute keeps them,
    /// and AddComponent adds the required components.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type type, Type type2) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
