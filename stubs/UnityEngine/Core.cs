// Stand-in for the Unity engine: Debug, PlayerPrefs, Resources, Application, Screen, Input, attributes and scenes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        internal static bool rethrow;
        /// <summary>
        /// Always true here; Unity reports true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
        public static void Break() { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the life of the process, and Save writes
        /// nothing, whereas Unity keeps them on disk between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void Save() { }
    }

    public static class Resources
    {
        /// <summary>What the host registered under the path, else a blank placeholder of the asked type.</summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// When nothing is registered under the path, this returns a new placeholder instead of
        /// Unity's null. The placeholder is cached under the path, a # and the type's full name, so
        /// later calls return the same object; for example, Load&lt;AudioClip&gt;("Sounds/hit")
        /// creates an AudioClip named hit, stored as Sounds/hit#UnityEngine.AudioClip.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (EngineLoop.resources.TryGetValue(path, out var found))
            {
                if (type.IsInstanceOfType(found)) return found;
                if (found is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                if (found is Component c && type == typeof(GameObject)) return c.gameObject;
            }
            var key = path + "#" + type.FullName;
            if (EngineLoop.resources.TryGetValue(key, out var blank)) return blank;
            Object placeholder;
            if (type == typeof(GameObject) || type == typeof(Object)) placeholder = new GameObject(Name(path));
            else if (typeof(Component).IsAssignableFrom(type)) placeholder = new GameObject(Name(path)).AddComponent(type);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) placeholder = ScriptableObject.CreateInstance(type);
            else placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = Name(path);
            EngineLoop.RegisterResource(key, placeholder);
            return placeholder;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Keys containing # are the placeholders Load makes, so they are skipped and LoadAll
            // returns only what the host registered.
            return EngineLoop.resources.Where(p => (p.Key == path || p.Key.StartsWith(path.TrimEnd('/') + "/")) && !p.Key.Contains("#"))
                .Select(p => p.Value is T t ? t : p.Value is GameObject go ? go.GetComponent<T>() : null)
                .Where(t => t != null).ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }
        public static Object[] LoadAll(string path, Type type) { return LoadAll<Object>(path).Where(type.IsInstanceOfType).ToArray(); }
        public static void UnloadUnusedAssets() { }
        static string Name(string path) { return path.Substring(path.LastIndexOf('/') + 1); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { English = 10, Portuguese = 28, Spanish = 34, French = 14, German = 15, Russian = 30, Chinese = 6, Japanese = 22, Korean = 23, Italian = 21, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; internal set; } = "1.0";
        /// <summary>
        /// The system temporary folder, rather than Unity's per-application data folder.
        /// </summary>
        public static string persistentDataPath { get { return System.IO.Path.GetTempPath(); } }
        /// <summary>
        /// Always true, where Unity reports false in the Editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        internal static readonly List<string> openedUrls = new List<string>();
        internal static bool quitRequested;
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit() { quitRequested = true; Debug.Log("Application.Quit"); }
        [Obsolete] public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        [Obsolete] public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
        [Obsolete] public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// Fixed at 160 rather than the device's value.
        /// </summary>
        public static float dpi { get { return 160f; } }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static string[] names { get; } = { "Low", "Medium", "High" };
        public static void SetQualityLevel(int index) { level = index; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class GUIUtility { public static string systemCopyBuffer { get; set; } = ""; }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } public RequireComponent(Type a, Type b) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class ContextMenuItemAttribute : Attribute { public ContextMenuItemAttribute(string name, string function) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
        public bool IsValid() { return sceneName != null; }
        /// <summary>
        /// The index follows the order in which scene names were first loaded in this run, and a
        /// name never loaded gives -1; it is not the position in Unity's build settings.
        /// </summary>
        public int buildIndex { get { return SceneManager.buildIndexes.IndexOf(sceneName); } }
        public bool isLoaded { get { return SceneManager.loaded.Contains(sceneName); } }
        public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
        public static bool operator !=(Scene a, Scene b) { return a.sceneName != b.sceneName; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return sceneName == null ? 0 : sceneName.GetHashCode(); }
    }

    public static class SceneManager
    {
        static string active = "";
        static string building;
        internal static readonly List<string> loaded = new List<string>();
        internal static readonly List<string> buildIndexes = new List<string>();
        static readonly List<KeyValuePair<AsyncOperation, Action>> pending = new List<KeyValuePair<AsyncOperation, Action>>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static Scene loadingScene { get { return new Scene(building ?? active); } }
        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetActiveScene() { return new Scene(active); }
        public static Scene GetSceneByName(string name) { return loaded.Contains(name) ? new Scene(name) : default(Scene); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(buildIndexes[index]); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, new AsyncOperation()); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int index) { return LoadSceneAsync(buildIndexes[index]); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Queue(sceneName, mode, op);
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => { EngineLoop.ClearScene(sceneName); loaded.Remove(sceneName); }));
            return op;
        }
        /// <summary>
        /// Accepts any scene, loaded or not, and always returns true, where Unity returns false for
        /// a scene that is not loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { active = scene.name; return true; }

        static void Queue(string sceneName, LoadSceneMode mode, AsyncOperation op)
        {
            op.progress = 0.9f;
            pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(sceneName, mode)));
        }

        /// <summary>Loads now (the host's first scene): destroys the current scene and runs the scene's builder.</summary>
        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                EngineLoop.ClearScene(null);
                loaded.Clear();
                active = sceneName;
                Time.levelLoadTime = Time.time;
            }
            loaded.Add(sceneName);
            if (!buildIndexes.Contains(sceneName)) buildIndexes.Add(sceneName);
            building = sceneName;
            try { if (EngineLoop.sceneBuilders.TryGetValue(sceneName, out var builder)) builder(); }
            finally { building = null; }
            Debug.Log("Scene loaded: " + sceneName);
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
        }

        internal static void ProcessPending()
        {
            foreach (var p in pending.ToArray())
            {
                if (!p.Key.allowSceneActivation) continue;
                pending.Remove(p);
                p.Value();
                p.Key.progress = 1f;
                p.Key.isDone = true;
            }
        }

        internal static void Reset() { active = ""; building = null; loaded.Clear(); pending.Clear(); sceneLoaded = null; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation { get; set; } = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public int priority { get; set; }
    }
}
