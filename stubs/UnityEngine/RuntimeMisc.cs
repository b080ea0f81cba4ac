// Stand-in for UnityEngine (engine core): Debug log, Application, Screen, Input, Camera and PlayerPrefs (one JSON file). Not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>One console line per call; the lines are also kept in Debug.Lines (cleared by Engine.Reset).</summary>
    public static class Debug
    {
        /// <summary>Host API: every line written since the last Engine.Reset (lock it when reading from another thread).</summary>
        public static readonly List<string> Lines = new List<string>();

        /// <summary>False, as in a release build (settable here, not in Unity).</summary>
        public static bool isDebugBuild { get; set; }

        internal static void Write(string line)
        {
            lock (Lines)
                Lines.Add(line);
            Console.WriteLine(line);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        private static string Format(string format, object[] args)
        {
            try
            {
                return string.Format(CultureInfo.InvariantCulture, format ?? string.Empty, args ?? new object[0]);
            }
            catch (FormatException)
            {
                // A bad format string gives back the format text unformatted in this stub, unlike
                // Unity, where LogFormat throws the FormatException.
                return format;
            }
        }

        public static void Log(object message)
        {
            Write(Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(Format(format, args));
        }

        public static void LogWarning(object message)
        {
            // The severity is only a text prefix on the line in this stub, while Unity keeps the
            // message text as given and records the warning or error as the entry's log type.
            Write("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Write("Error: " + Text(message));
        }

        /// <summary>"Exception: Type: message at first-stack-frame" on one line (the first frame in the game's code where there is one).</summary>
        public static void LogException(Exception exception)
        {
            if (exception == null)
            {
                Write("Exception: Null");
                return;
            }
            // The exception is written as one line with at most one stack frame in this stub,
            // while Unity logs the full stack trace with the entry.
            string line = "Exception: " + exception.GetType().Name + ": " + exception.Message;
            string stack = exception.StackTrace;
            if (!string.IsNullOrEmpty(stack))
            {
                string[] frames = stack.Split('\n');
                string first = (System.Array.Find(frames, f => f.Contains(".cs:line") && !f.Contains("/stubs/")) ?? frames[0]).Trim();
                if (first.Length > 0)
                    line += " " + first;
            }
            Write(line.Replace("\r", string.Empty).Replace("\n", " "));
        }

        /// <summary>
        /// Empty here. In Unity, DrawLine draws a line that shows in the Scene view, and in the
        /// Game view when gizmos are on.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public static class Application
    {
        private static string s_PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");

        /// <summary>Where PlayerPrefs.json lives. Settable (host API); Engine.Reset(dataDir) sets it.</summary>
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath; }
            set { s_PersistentDataPath = value; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>English unless a test sets another (settable here, not in Unity).</summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Host API: set by Quit(); Engine.Run stops when it is true.</summary>
        public static bool quitRequested { get; set; }

        public static void OpenURL(string url)
        {
            // Only writes a log line in this stub. Unity opens the URL with the system's handler,
            // such as the browser.
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            // Only sets a flag and logs in this stub. Unity shuts down the player.
            quitRequested = true;
            Debug.Log("[Application] Quit");
        }

        internal static void ResetState()
        {
            quitRequested = false;
            targetFrameRate = -1;
            systemLanguage = SystemLanguage.English;
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Width, height and dpi are fixed values in this stub. Unity reports the actual screen
            // or window.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static float dpi
        {
            get { return 326f; }
        }

        /// <summary>-1 never sleep, -2 system setting (Unity's SleepTimeout values).</summary>
        public static int sleepTimeout { get; set; } = -2;
    }

    /// <summary>Keys pressed by the host (Input.PressKey): GetKeyDown is true during the next frame only.</summary>
    public static class Input
    {
        private static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        /// <summary>Host API: the key goes down at the next frame and up the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            s_Pending.Add(key);
        }

        internal static void BeginFrame()
        {
            s_Down = s_Pending;
            s_Pending = new HashSet<KeyCode>();
        }

        internal static void ResetState()
        {
            s_Pending = new HashSet<KeyCode>();
            s_Down = new HashSet<KeyCode>();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            // Only keys queued through PressKey ever read as down here. Unity reads the real
            // keyboard.
            return s_Down.Contains(key);
        }
    }

    /// <summary>
    /// Draws nothing. Screen/world mapping: a 1080x1920 screen around the camera's position; orthographic
    /// (the default) shows 2*orthographicSize world units over the screen height.
    /// </summary>
    public class Camera : Behaviour
    {
        internal static readonly List<Camera> s_Cameras = new List<Camera>();

        public Camera()
        {
            s_Cameras.Add(this);
        }

        /// <summary>The first active enabled camera tagged MainCamera, else the first active enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in s_Cameras)
                {
                    if (c.m_Destroyed || !c.m_Enabled || ReferenceEquals(c.m_GameObject, null) || !c.m_GameObject.activeInHierarchy || !c.m_GameObject.IsLive)
                        continue;
                    if (c.m_GameObject.m_Tag == "MainCamera")
                        return c;
                    if (ReferenceEquals(first, null))
                        first = c;
                }
                // Falls back to the first usable untagged camera in this stub, unlike Unity, whose
                // Camera.main gives null when no enabled camera is tagged MainCamera.
                return first;
            }
        }

        private float m_Aspect = -1f;

        /// <summary>
        /// A new camera is orthographic with size 10 in this stub. A camera added in Unity starts
        /// out perspective with an orthographic size of 5.
        /// </summary>
        internal bool orthographic { get; set; } = true;
        internal float orthographicSize { get; set; } = 10f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get
            {
                RenderTexture t = targetTexture;
                return !ReferenceEquals(t, null) && t.width > 0 ? t.width : Screen.width;
            }
        }

        public int pixelHeight
        {
            get
            {
                RenderTexture t = targetTexture;
                return !ReferenceEquals(t, null) && t.height > 0 ? t.height : Screen.height;
            }
        }

        public float aspect
        {
            get { return m_Aspect > 0f ? m_Aspect : (float)pixelWidth / pixelHeight; }
            set { m_Aspect = value; }
        }

        /// <summary>
        /// Empty here. Unity's Render draws the camera's view into its target.
        /// </summary>
        public void Render()
        {
        }

        // World units per pixel at distance z in front of the camera.
        private float UnitsPerPixel(float z)
        {
            float h = pixelHeight;
            if (orthographic)
                return 2f * orthographicSize / h;
            float viewHeight = 2f * Math.Abs(z) * (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            return viewHeight / h;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float upp = UnitsPerPixel(position.z);
            Vector3 local = new Vector3((position.x - pixelWidth * 0.5f) * upp, (position.y - pixelHeight * 0.5f) * upp, position.z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float upp = UnitsPerPixel(local.z);
            if (upp == 0f)
                return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, local.z);
            return new Vector3(local.x / upp + pixelWidth * 0.5f, local.y / upp + pixelHeight * 0.5f, local.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }
    }

    /// <summary>Kept in persistentDataPath/PlayerPrefs.json, written on Save and at the end of any frame that changed it.</summary>
    public static class PlayerPrefs
    {
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values = new Dictionary<string, object>();
        private static string s_LoadedPath;
        private static bool s_Dirty;

        static PlayerPrefs()
        {
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => FlushIfDirty();
        }

        private static string CurrentPath
        {
            get { return Path.Combine(Application.persistentDataPath ?? string.Empty, "PlayerPrefs.json"); }
        }

        private static void EnsureLoaded()
        {
            string path = CurrentPath;
            if (s_LoadedPath == path)
                return;
            if (s_Dirty && s_LoadedPath != null)
                WriteFile(s_LoadedPath);
            Load(path);
        }

        internal static void Reload()
        {
            lock (s_Lock)
                Load(CurrentPath);
        }

        private static void Load(string path)
        {
            s_Values = new Dictionary<string, object>();
            s_LoadedPath = path;
            s_Dirty = false;
            if (!File.Exists(path))
                return;
            try
            {
                JObject root = JObject.Parse(File.ReadAllText(path));
                if (root["int"] is JObject ints)
                {
                    foreach (KeyValuePair<string, JToken> p in ints)
                        s_Values[p.Key] = p.Value.Value<int>();
                }
                if (root["float"] is JObject floats)
                {
                    foreach (KeyValuePair<string, JToken> p in floats)
                        s_Values[p.Key] = (float)p.Value.Value<double>();
                }
                if (root["string"] is JObject strings)
                {
                    foreach (KeyValuePair<string, JToken> p in strings)
                        s_Values[p.Key] = p.Value.Value<string>() ?? string.Empty;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        private static void WriteFile(string path)
        {
            JObject ints = new JObject(), floats = new JObject(), strings = new JObject();
            List<string> keys = new List<string>(s_Values.Keys);
            keys.Sort(StringComparer.Ordinal);
            foreach (string k in keys)
            {
                object v = s_Values[k];
                if (v is int i)
                    ints[k] = i;
                else if (v is float f)
                    floats[k] = (double)f;
                else
                    strings[k] = (string)v;
            }
            JObject root = new JObject { ["int"] = ints, ["float"] = floats, ["string"] = strings };
            try
            {
                string dir = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(dir))
                    Directory.CreateDirectory(dir);
                string tmp = path + ".tmp";
                File.WriteAllText(tmp, root.ToString(Formatting.Indented));
                File.Move(tmp, path, true);
                s_Dirty = false;
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not write " + path + ": " + e.Message);
            }
        }

        internal static void FlushIfDirty()
        {
            lock (s_Lock)
            {
                if (s_Dirty && s_LoadedPath != null)
                    WriteFile(s_LoadedPath);
            }
        }

        private static void Set(string key, object value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            lock (s_Lock)
            {
                EnsureLoaded();
                s_Values[key] = value;
                s_Dirty = true;
            }
        }

        private static object Get(string key)
        {
            if (key == null)
                return null;
            lock (s_Lock)
            {
                EnsureLoaded();
                return s_Values.TryGetValue(key, out object v) ? v : null;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key) is int i ? i : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key) is float f ? f : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key) is string s ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Get(key) != null;
        }

        public static void DeleteAll()
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                s_Values.Clear();
                s_Dirty = true;
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                EnsureLoaded();
                WriteFile(s_LoadedPath);
            }
        }
    }
}
