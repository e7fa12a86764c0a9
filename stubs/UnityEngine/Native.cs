// Stand-in for the game engine: HTTP (WWW, WWWForm), the Android bridge and immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Real HTTP: GET, or POST when there is data; yields until done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Task.Run(() => Send(postData, headers ?? new Dictionary<string, string>()));
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                    else
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                HttpResponseMessage response = await client.SendAsync(request);
                bytes = await response.Content.ReadAsByteArrayAsync();
                var received = response.Headers.Concat(response.Content.Headers).ToDictionary(p => p.Key.ToUpperInvariant(), p => string.Join(", ", p.Value));
                received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                responseHeaders = received;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; }
        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public string error { get; private set; }
        /// <summary>
        /// Stays at 0 until the whole request and answer are done and then jumps to 1, whereas
        /// Unity reports upload progress as it goes.
        /// </summary>
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        /// <summary>
        /// Data that is not an image gives null here, whereas Unity's WWW returns a small
        /// question-mark image in that case.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                return t.LoadImage(bytes) ? t : null;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(bytes); }
        /// <summary>
        /// Uri.EscapeDataString turns a space into "%20" with upper-case hex, whereas Unity's
        /// EscapeURL writes "+" for a space and lower-case hex.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }

        /// <summary>The answer is held in managed memory: nothing native to release.</summary>
        public void Dispose() { }
    }

    /// <summary>URL-encoded form data, or multipart data once binary data is added.</summary>
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string file, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----form" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add((fieldName, contents, fileName, mimeType));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" } };
            }
        }

        public byte[] data
        {
            get
            {
                if (!multipart)
                    return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)))));
                var s = new MemoryStream();
                foreach (var f in fields)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.file != null ? "; filename=\"" + f.file + "\"\r\nContent-Type: " + f.mime : "") + "\r\n\r\n";
                    s.Write(Encoding.UTF8.GetBytes(head));
                    s.Write(f.data);
                    s.Write(Encoding.UTF8.GetBytes("\r\n"));
                }
                s.Write(Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                return s.ToArray();
            }
        }
    }

    /// <summary>
    /// The phone's native side: every construction, call and static read is printed, and answered by
    /// Hook (object, member, arguments, result type) when it is set; otherwise a new object for object
    /// results and default values for the rest.
    /// </summary>
    public class AndroidJavaObject
    {
        public static Func<AndroidJavaObject, string, object[], Type, object> Hook;
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (GetType() == typeof(AndroidJavaObject)) Native("new", args, null);
        }

        protected object Native(string member, object[] args, Type result)
        {
            Console.WriteLine("[android] " + className + "." + member + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.className : a + "")) + ")");
            object answer = Hook?.Invoke(this, member, args, result);
            if (answer == null && result == typeof(AndroidJavaObject)) answer = new AndroidJavaObject(className + "." + member, true);
            return answer ?? (result != null && result.IsValueType ? Activator.CreateInstance(result) : null);
        }

        AndroidJavaObject(string className, bool quiet) { this.className = className; }

        public void Call(string methodName, params object[] args) { Native(methodName, args, null); }
        public T Call<T>(string methodName, params object[] args) { return (T)Native(methodName, args, typeof(T)); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Native(methodName, args, typeof(T)); }
        public T GetStatic<T>(string fieldName) { return (T)Native(fieldName, new object[0], typeof(T)); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    [Serializable]
    public class GUIStyleState
    {
        public Color textColor;
    }

    [Serializable]
    public class GUIStyle
    {
        public bool stretchWidth, stretchHeight;
        public RectOffset overflow = new RectOffset();
        public Vector2 contentOffset;
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public TextAnchor alignment;
    }

    public class GUIContent
    {
        public string text;
        public Texture image;
        public GUIContent() { }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    /// <summary>Draws nothing; buttons answer false; the labels of the last frame are kept.</summary>
    public static class GUI
    {
        static List<string> drawing = new List<string>();
        public static IReadOnlyList<string> lastFrameLabels { get; private set; } = new List<string>();
        public static Color color = Color.white;
        public static GUISkin skin { get; } = new GUISkin();

        internal static void BeginFrame() { drawing = new List<string>(); }
        internal static void EndFrame() { lastFrameLabels = drawing; }

        internal static void Draw(string text) { if (!string.IsNullOrEmpty(text)) drawing.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Draw(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { Draw(text); return false; }
        public static bool Button(Rect position, GUIContent content, GUIStyle style) { Draw(content.text); return false; }
        /// <summary>
        /// The scroll position always comes back unchanged because there is no input here, whereas
        /// Unity returns it moved by the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    /// <summary>The event OnGUI runs for: the stand-in calls OnGUI once a frame, to repaint.</summary>
    public enum EventType { Repaint }

    public class Event
    {
        public static Event current { get; } = new Event();
        /// <summary>
        /// Always Repaint, whereas Unity also runs OnGUI for Layout and input events, so its OnGUI
        /// runs more than once a frame.
        /// </summary>
        public EventType type { get { return EventType.Repaint; } }
    }

    public static class GUILayout
    {
        public static void Label(GUIContent content) { GUI.Draw(content.text); }
    }
}
