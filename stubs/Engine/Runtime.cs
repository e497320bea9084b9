// Stand-in for Unity's runtime statics (Time, Input, Screen, Application, Cursor, Debug,
// PlayerPrefs), attributes and small enums, written for this project. The host part sets what the
// device would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_deltaTime, s_unscaledDeltaTime, s_time;
        internal static int s_frameCount;
        public static float deltaTime { get { return s_deltaTime; } }
        public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
        public static float time { get { return s_time; } }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        internal static void Reset() { s_deltaTime = s_unscaledDeltaTime = s_time = 0; s_frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public enum TouchPhase { Began, Moved }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static Vector3 s_mouse;
        internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_keysDown = new HashSet<KeyCode>(), s_keysDownNext = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> s_buttons = new HashSet<string>();

        internal static void BeginFrame()
        {
            s_keysDown.Clear();
            s_keysDown.UnionWith(s_keysDownNext);
            s_keysDownNext.Clear();
        }
        internal static void Reset() { s_mouse = Vector3.zero; s_keys.Clear(); s_keysDown.Clear(); s_keysDownNext.Clear(); s_axes.Clear(); s_buttons.Clear(); }

        public static Vector3 mousePosition { get { return s_mouse; } }
        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        /// <summary>
        /// An axis the host never set reads as 0 here, unlike Unity, which throws an
        /// ArgumentException for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return s_axes.TryGetValue(axisName, out v) ? v : 0f; }
        /// <summary>
        /// A button the host never set reads as false here, where Unity throws an ArgumentException
        /// for a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
    }

    public static class Screen
    {
        internal static int s_width = 1280, s_height = 720;
        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// This is always 96 here, while Unity reports the device's real DPI, or 0 when it cannot
        /// tell.
        /// </summary>
        public static float dpi { get { return 96f; } }
        internal static void Reset() { s_width = 1280; s_height = 720; fullScreen = false; sleepTimeout = 0; }
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public enum UserAuthorization { Microphone = 2 }

    public static class Application
    {
        internal static string s_dataPath = Path.Combine(Path.GetTempPath(), "engine-data");
        internal static readonly HashSet<UserAuthorization> s_authorized = new HashSet<UserAuthorization>();
        public static string dataPath { get { return s_dataPath; } }
        public static int targetFrameRate { get; set; }
        /// <summary>Recorded for the host part: Quit was asked.</summary>
        public static bool quitRequested { get; private set; }
        public static void Quit() { quitRequested = true; }
        /// <summary>The host grants every request at once.</summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            s_authorized.Add(mode);
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
        public static bool HasUserAuthorization(UserAuthorization mode) { return s_authorized.Contains(mode); }
        internal static void Reset() { quitRequested = false; s_authorized.Clear(); targetFrameRate = 0; }
    }

    public enum CursorLockMode { None, Locked }
    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
        /// <summary>Kept for the host part to read.</summary>
        public static Texture2D texture { get; private set; }
        public static Vector2 hotSpot { get; private set; }
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { Cursor.texture = texture; hotSpot = hotspot; }
        internal static void Reset() { lockState = CursorLockMode.None; visible = true; texture = null; hotSpot = Vector2.zero; }
    }

    public interface ILogger { void LogError(string tag, object message); }

    public static class Debug
    {
        sealed class Logger : ILogger
        {
            public void LogError(string tag, object message) { Write("Error", tag + ": " + message); }
        }
        public static readonly ILogger logger = new Logger();

        static void Write(string kind, string text)
        {
            string line = kind + ": " + text;
            lock (Host.Logs) Host.Logs.Add(line);
            if (Host.EchoLogs) Console.WriteLine(line);
        }
        public static void Log(object message) { Write("Log", Convert.ToString(message)); }
        public static void LogWarning(object message) { Write("Warning", Convert.ToString(message)); }
        public static void LogError(object message) { Write("Error", Convert.ToString(message)); }
        public static void LogException(Exception exception) { Write("Exception", exception.ToString()); }
        /// <summary>
        /// Draws nothing, while Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Kept in a file under a host-set folder, so a choice survives a restart.</summary>
    public static class PlayerPrefs
    {
        internal static string s_folder = Path.Combine(Path.GetTempPath(), "engine-prefs");
        internal static Dictionary<string, string> s_values;
        static string FilePath { get { return Path.Combine(s_folder, "playerprefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) s_values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                    }
                return s_values;
            }
        }
        public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        /// <summary>
        /// Each set writes the whole file to disk at once, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(s_folder);
            File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public interface ISerializationCallbackReceiver { void OnBeforeSerialize(); void OnAfterDeserialize(); }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

    public enum KeyCode
    {
        Tab = 9,
        RightShift = 303, LeftShift
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
