// Stand-ins for Unity's Time, Application, SystemInfo, PlayerPrefs, Debug, Resources, JsonUtility and
// ScriptableObject (engine not available headless). Time is simulated (Engine.step a frame); PlayerPrefs live in a
// JSON file under Application.persistentDataPath, chosen by the setting GAME_DATA_DIR; reachability follows the
// host's offline switch (WebSettings.Offline).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        internal static void Advance(float step)
        {
            frameCount++;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = 0f; timeScale = 1f; frameCount = 0; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        /// <summary>
        /// Unity reads the version from the project's settings; here it comes from the GAME_VERSION
        /// environment variable with a fixed fallback.
        /// </summary>
        public static string version { get { return Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0.0"; } }
        public static string productName { get { return "Game"; } }
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// These values are fixed, while Unity reports the running platform, whether it runs in the
        /// editor and the system's language.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return WebSettings.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
        public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "headless-" + Environment.MachineName; } }
        public static string deviceModel { get { return "Headless"; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
                return values;
            }
        }
        /// <summary>Forgets the in-memory copy, so the next read comes from the file of the current data folder.</summary>
        public static void Reload() { values = null; }
        /// <summary>
        /// Each change is written to the file at once; Unity keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && (v is double || v is float || v is long) ? Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class Logger { public bool logEnabled { get; set; } = true; }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        // Log lines go to the console's error stream, so that standard output holds what a person would see.
        static void Write(string kind, object message) { if (unityLogger.logEnabled) Console.Error.WriteLine(kind + message); }
        public static void Log(object message) { Write("", message); }
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogError(object message, Object context) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        /// <summary>
        /// The DrawLine overloads do nothing here; Unity draws the lines in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Resources
    {
        // There are no project resources here: a load gives a blank placeholder of the asked type and name.
        public static Object Load(string path, Type type)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = path.Replace('\\', '/').Substring(path.Replace('\\', '/').LastIndexOf('/') + 1);
            return o;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// Always empty here, and Load never gives null, whereas Unity gives null for a path with
        /// no asset.
        /// </summary>
        public static Object[] LoadAll(string path, Type type) { return new Object[0]; }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.done = true; return op; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft.Json also fills properties and dictionaries and needs no Serializable
        /// attribute, so it accepts JSON that Unity's JsonUtility, limited to serializable fields,
        /// would leave unset.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        /// <summary>
        /// Only the constructor runs here; Unity's CreateInstance also calls Awake and OnEnable on
        /// the new instance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
        /// <summary>
        /// The mode is ignored and sceneLoaded always reports Single, unlike Unity, where Additive
        /// keeps the open scenes.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestScene(sceneName); }
        internal static void RaiseLoaded(string name) { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }
    }
}

namespace UnityEngine.Assertions
{
    // Stand-in namespace for Unity's assertions; WelcomeSceneLoad imports it and calls nothing from it.
    public static class Assert { }
}
