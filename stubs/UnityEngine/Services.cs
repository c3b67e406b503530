// Stand-in for the Unity engine's services the game calls: Resources (prefab data and blank
// placeholder art), PlayerPrefs (a file under persistentDataPath), JsonUtility, WWW (a real HTTP
// GET), Application, Debug, Input and Time (set by the host per frame), LayerMask (the game's
// layer settings), Screen, Social and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>Prefab data becomes a GameObject asset; art is missing, so an art type gets a
        /// blank placeholder named after its path.</summary>
        public static Object Load(string path, Type type)
        {
            if (!cache.TryGetValue(path, out Object asset))
            {
                JsonObject json = Prefabs.ReadJson(path);
                if (json != null && json["asset"] != null) asset = Placeholder(Prefabs.FindType((string)json["asset"], typeof(Object)), path);
                else if (json != null) asset = Prefabs.Build(json, Path.GetFileName(path));
                cache[path] = asset;
            }
            bool art = type != typeof(Object) && type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type);
            // Unity's Resources.Load gives null when nothing is at the path; this stub gives null
            // only for Object, GameObject and component types, and a blank placeholder for any
            // other type.
            if (asset == null && art)
            {
                string key = type.Name + ":" + path;
                if (!cache.TryGetValue(key, out asset)) cache[key] = asset = Placeholder(type, path);
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return asset;
        }

        static Object Placeholder(Type type, string path)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = path;
            return o;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Load()
        {
            values = System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        /// <summary>
        /// Each SetInt writes the file at once here, whereas Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value.ToString(); Save(); }
        public static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(values));
    }

    public static class JsonUtility
    {
        /// <summary>Fills the public fields of a new T from the JSON object; absent fields keep their default.</summary>
        public static T FromJson<T>(string json)
        {
            var obj = (T)Activator.CreateInstance(typeof(T), true);
            var node = JsonNode.Parse(json) as JsonObject;
            // Only public fields are filled here; Unity's JsonUtility also fills private fields
            // marked [SerializeField].
            foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (node != null && node[f.Name] != null) f.SetValue(obj, node[f.Name].Deserialize(f.FieldType));
            return obj;
        }
    }

    /// <summary>A real HTTP GET; a coroutine that yields it resumes once the answer (or the error) is in.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;
        public string url { get; }
        public WWW(string url)
        {
            this.url = url;
            request = client.GetStringAsync(url);
        }

        internal bool WaitDone()
        {
            try { request.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { }
            return request.IsCompleted;
        }

        public bool isDone => request.IsCompleted;
        public string error => !request.IsCompleted ? null : request.IsFaulted ? request.Exception.InnerException.Message : null;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
        /// <summary>The request holds nothing of its own: the shared client keeps its connections.</summary>
        public void Dispose() { }
    }

    public static class Application
    {
        public static string persistentDataPath => EngineHost.dataPath;
        public static string bundleIdentifier => EngineHost.BundleIdentifier;
        /// <summary>
        /// Only logs a report; Unity's Application.Quit closes the player, and OpenURL below opens
        /// the link.
        /// </summary>
        public static void Quit() => EngineHost.Report("application: quit");
        public static void OpenURL(string url) => EngineHost.Report("application: open url " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Report("log: " + message);
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static bool down, held, up, nextDown, nextUp;
        static Vector3 mouse, nextMouse;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static bool frameBegun;

        public static Vector3 mousePosition { get { Begin(); return mouse; } }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { Begin(); return button == 0 && down; }
        public static bool GetMouseButton(int button) { Begin(); return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { Begin(); return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { Begin(); return keys.Contains(key); }

        // What the host set between frames takes effect at the next frame.
        static void Begin()
        {
            if (frameBegun) return;
            frameBegun = true;
            down = nextDown; up = nextUp; mouse = nextMouse;
            if (down) held = true;
            if (up) held = false;
            nextDown = nextUp = false;
            keys.Clear(); keys.UnionWith(nextKeys); nextKeys.Clear();
        }

        internal static void EndFrame() { Begin(); frameBegun = false; }
        internal static void Press(Vector3 p) { nextMouse = p; nextDown = true; }
        internal static void Drag(Vector3 p) { nextMouse = p; }
        internal static void Release() { nextUp = true; }
        internal static void KeyDown(KeyCode k) { nextKeys.Add(k); }
        internal static void Clear() { down = held = up = nextDown = nextUp = frameBegun = false; keys.Clear(); nextKeys.Clear(); }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public struct LayerMask
    {
        static Dictionary<string, int> layers;

        static Dictionary<string, int> Layers => layers ?? (layers = Prefabs.ReadJson("layers").Deserialize<Dictionary<string, int>>());

        public static int NameToLayer(string layerName) => Layers.TryGetValue(layerName, out int id) ? id : -1;
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame: objects not kept by DontDestroyOnLoad go, then the
        /// scene the host registered under that name is built.</summary>
        public static void LoadScene(string sceneName) => EngineHost.LoadScene(sceneName);
    }
}
