// Stand-in for Unity's engine (UnityEngine): PlayerPrefs, Resources, JsonUtility, WWW (real HTTP,
// pointed at this machine by UNITY_WWW_HOST), Social (the leaderboard service, not rebuilt: scores
// kept in memory), Application, Debug, Gizmos, yield instructions, attributes, and the camera, canvas,
// sprite, particle and audio components, which keep their state (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Coroutine waits, HTTP downloads, saved settings, resource loading and the media components
    /// keep only state in memory, and other parts of the program read that state, for example the
    /// clips gathered in oneShots, in place of any output.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Both draw calls are empty here, unlike Unity, where they draw in the scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the run of the process, unlike Unity, which
        /// stores them on disk between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path) as T;
        public static Object Load(string path)
        {
            if (Host.resources.TryGetValue(path, out var asset)) return asset;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json writes public properties as well as public fields here, unlike Unity's
        /// JsonUtility, which writes fields only.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>An HTTP GET. UNITY_WWW_HOST (e.g. http://127.0.0.1:8099) replaces the URL's scheme and
    /// host; without it the download fails at once and nothing is contacted.</summary>
    public class WWW : IDisposable
    {
        volatile bool finished;
        string body = "";
        public string error { get; private set; }
        public bool isDone => finished;
        public string text => finished ? body : "";

        public WWW(string url)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
            if (string.IsNullOrEmpty(host))
            {
                error = "Cannot resolve destination host: UNITY_WWW_HOST is not set";
                finished = true;
                return;
            }
            string target = host.TrimEnd('/') + new Uri(url).PathAndQuery;
            Task.Run(async () =>
            {
                try
                {
                    using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                    body = await client.GetStringAsync(target);
                }
                catch (Exception e) { error = e.Message; }
                finished = true;
            });
        }

        /// <summary>Lets go of the downloaded text.</summary>
        public void Dispose() => body = "";
    }

    /// <summary>The leaderboard service is not rebuilt: each board's best score is kept in memory and logged.</summary>
    public static class Social
    {
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();
        internal static void Clear() => best.Clear();
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!best.TryGetValue(board, out var old) || score > old) best[board] = score;
            Debug.Log("Leaderboard " + board + ": " + best[board]);
            callback?.Invoke(true);
        }
        public static void ShowLeaderboardUI() =>
            Debug.Log("Leaderboards: " + string.Join(", ", best.Select(b => b.Key + " " + b.Value)));
    }

    public static class Application
    {
        public static string identifier => Environment.GetEnvironmentVariable("UNITY_APP_IDENTIFIER") ?? "com.example.rungun";
        /// <summary>
        /// Only logged here, nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Host.objects.Where(o => o.Live && o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; }
        public Sprite(string name, Vector2 size) { this.name = name; bounds = new Bounds(Vector3.zero, size); }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Bounds bounds => new Bounds(transform.position, sprite ? sprite.bounds.size : Vector3.zero);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>Host-only reader: every clip played with PlayOneShot, in order.</summary>
        public List<AudioClip> oneShots { get; } = new List<AudioClip>();
        /// <summary>
        /// The flag stays true until Stop is called, whatever loop and the clip's length are,
        /// unlike Unity, where a non-looping source stops playing at the end of its clip.
        /// </summary>
        public void Play() => isPlaying = clip;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip c) => oneShots.Add(c);
        /// <summary>
        /// The volume scale is ignored here, unlike Unity.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale) => oneShots.Add(c);
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only holds the namespace that the home screen imports; no scene is loaded here.</summary>
    public static class SceneManager { }
}
