// Stand-in for the Unity engine (not rebuilt): PlayerPrefs in memory, Debug to the console, Application,
// Screen, SystemInfo, the input state that the host sets, the inspector attributes, and WWW / WWWForm that
// send real HTTP requests (to GAME_SERVER, when that is set, in place of the URL's scheme and host).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Every line logged, for the host to read; also written to the console.</summary>
        public static event Action<LogType, string> logged;
        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            logged?.Invoke(type, text);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
    }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        /// <summary>Every address OpenURL was asked to open, in order.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>
        /// The platform is always Android here.
        /// </summary>
        public static RuntimePlatform platform { get; } = RuntimePlatform.Android;
        public static void OpenURL(string url) { openedURLs.Add(url); Console.WriteLine("OpenURL: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Screen size and dpi are fixed, where Unity reports the real device's values.
        /// </summary>
        public static int width { get; } = 640;
        public static int height { get; } = 1136;
        public static float dpi { get; } = 320f;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; } = "Host Device";
        public static string operatingSystem { get; } = "Android OS 8.0.0 / API-26";
    }

    public enum AndroidActivityIndicatorStyle { Small = 2 }
    public static class Handheld
    {
        public static bool indicatorShown { get; private set; }
        /// <summary>
        /// The style is ignored.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { indicatorShown = true; }
        public static void StopActivityIndicator() { indicatorShown = false; }
    }

    /// <summary>One finger (mouse button 0, touch 0), set by the host through EngineHost.Press / Move / Release.</summary>
    public static class Input
    {
        private static bool held, down, up;
        private static Vector3 pos;
        internal static void Reset() { held = down = up = false; pos = Vector3.zero; }
        internal static void Press(Vector2 p) { pos = p; held = true; down = true; }
        internal static void Move(Vector2 p) { pos = p; }
        internal static void Release() { held = false; up = true; }
        internal static void EndFrame() { down = false; up = false; }
        public static Vector3 mousePosition { get { return pos; } }
        /// <summary>
        /// Only button 0 ever reports input; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

    public sealed class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
        /// <summary>
        /// The encoding is ignored, so the value is always sent as UTF-8, while Unity encodes the
        /// field with the encoding given.
        /// </summary>
        public void AddField(string name, string value, Encoding e) { AddField(name, value); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); } }
    }

    /// <summary>A real HTTP request, sent at once; a coroutine that yields it waits until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task task;
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        /// <summary>Waits for the answer: the frame clock does not move while the network works.</summary>
        public bool isDone { get { Wait(); return true; } }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            task = Send(Route(url), form);
        }

        /// <summary>Where a request really goes: to GAME_SERVER, path and query kept, when it is set.</summary>
        public static string Route(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return url;
            return server.TrimEnd('/') + u.PathAndQuery;
        }

        private async Task Send(string target, WWWForm form)
        {
            try
            {
                HttpResponseMessage response;
                if (form == null) response = await client.GetAsync(target).ConfigureAwait(false);
                else
                {
                    var content = new ByteArrayContent(form.data);
                    content.Headers.TryAddWithoutValidation("Content-Type", form.headers["Content-Type"]);
                    response = await client.PostAsync(target, content).ConfigureAwait(false);
                }
                bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                text = Encoding.UTF8.GetString(bytes);
                // Only response headers are copied, not content headers, so entries such as
                // Content-Type and Content-Length, which HttpClient keeps on the content, do not
                // appear. Unity's responseHeaders include them.
                foreach (var h in response.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }

        private void Wait() { try { task.Wait(); } catch (AggregateException) { } }
        /// <summary>
        /// Nothing is released or aborted; the request runs on to its end.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToList()) a(arg); }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Nothing of it is called: the namespace is imported by the asset-bundle loader.</summary>
    public class UnityWebRequest { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        private Material mat;
        /// <summary>The image's own material, made on first use as Unity gives a default one.</summary>
        public Material material { get { return mat ?? (mat = new Material((Shader)null)); } }
        public Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
    }
}
