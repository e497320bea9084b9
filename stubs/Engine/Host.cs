// The host part of the Unity engine stand-in, written for this project: what the editor, the
// player loop and the scene files do. Not Unity's API: tests, the example and anyone driving a job
// use it to build scenes, set input and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<Component> s_deferred = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Action> s_pollers = new List<Action>();
        internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        internal static readonly List<string> s_resourceFolders = new List<string>();
        internal static int s_deferDepth, s_buildingAsset;
        internal static Action s_pendingSceneLoad;

        /// <summary>Every message the scripts logged, as "Log: ...", "Warning: ...", "Error: ...".</summary>
        public static readonly List<string> Logs = new List<string>();
        public static bool EchoLogs = true;

        internal sealed class Invocation
        {
            public readonly MonoBehaviour owner; public readonly string method; public float time; public readonly float repeat;
            public Invocation(MonoBehaviour o, string m, float t, float r) { owner = o; method = m; time = t; repeat = r; }
        }

        /// <summary>Game time of one frame before timeScale; 1/60 s unless set.</summary>
        public static float frameTime = 1f / 60f;

        // ---- building scenes and assets ----

        /// <summary>Builds objects as a scene file would load them: Awake and OnEnable run once the
        /// whole build (fields wired) is done, in the order the components were added.</summary>
        public static void Build(Action build)
        {
            s_deferDepth++;
            try { build(); } finally { EndDefer(); }
        }

        internal static void EndDefer()
        {
            if (--s_deferDepth > 0) return;
            Component[] list = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (Component c in list) c.m_pending = false;
            foreach (Component c in list) Lifecycle.Activate(c);
        }

        /// <summary>Builds an asset (a prefab): its objects are in no scene and get no messages
        /// until instantiated.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            s_buildingAsset++;
            try { var go = new GameObject(name); build(go); return go; } finally { s_buildingAsset--; }
        }

        /// <summary>Makes an object loadable with Resources.Load under a path.</summary>
        public static void RegisterAsset(string path, Object asset) { s_assets[path] = asset; }

        /// <summary>The builder SceneManager.LoadScene runs for that scene name.</summary>
        public static void RegisterScene(string sceneName, Action builder) { s_sceneBuilders[sceneName] = builder; }

        /// <summary>Sets a serialized field, private ones too, as a scene file does.</summary>
        public static void SetField(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new ArgumentException("No field " + field + " on " + target.GetType());
        }

        /// <summary>Folders searched by Resources.Load for files, in order.</summary>
        public static void AddResourceFolder(string folder) { s_resourceFolders.Add(folder); }

        public static string dataPath { get { return Application.s_dataPath; } set { Application.s_dataPath = value; } }
        public static string playerPrefsFolder { get { return PlayerPrefs.s_folder; } set { PlayerPrefs.s_folder = value; PlayerPrefs.s_values = null; } }
        public static void SetScreenSize(int width, int height) { Screen.s_width = width; Screen.s_height = height; }

        // ---- input ----

        public static Vector3 mousePosition { get { return Input.s_mouse; } set { Input.s_mouse = value; } }
        /// <summary>Holds a key down (GetKeyDown is true for the next frame) or releases it.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && Input.s_keys.Add(key)) Input.s_keysDownNext.Add(key);
            if (!held) Input.s_keys.Remove(key);
        }
        public static void SetAxis(string axis, float value) { Input.s_axes[axis] = value; }
        public static void SetButton(string button, bool held) { if (held) Input.s_buttons.Add(button); else Input.s_buttons.Remove(button); }
        public static readonly List<Touch> touches = new List<Touch>();

        // ---- pointer and physics events, as the EventSystem and physics would send them ----

        public static void PointerEnter(GameObject target) { Pointer<IPointerEnterHandler>(target, EventTriggerType.PointerEnter, (h, e) => h.OnPointerEnter(e)); }
        public static void PointerExit(GameObject target) { Pointer<IPointerExitHandler>(target, EventTriggerType.PointerExit, (h, e) => h.OnPointerExit(e)); }
        public static void PointerClick(GameObject target, int clickCount = 1)
        {
            Pointer<IPointerClickHandler>(target, EventTriggerType.PointerClick, (h, e) => { e.clickCount = clickCount; h.OnPointerClick(e); });
        }
        public static void PointerDown(GameObject target) { Pointer<IPointerDownHandler>(target, EventTriggerType.PointerDown, (h, e) => h.OnPointerDown(e)); }
        public static void PointerUp(GameObject target) { Pointer<IPointerUpHandler>(target, EventTriggerType.PointerUp, (h, e) => h.OnPointerUp(e)); }

        static void Pointer<T>(GameObject target, EventTriggerType type, Action<T, PointerEventData> call) where T : class
        {
            var data = new PointerEventData(EventSystem.current) { position = Input.s_mouse, pointerEnter = target };
            EventSystem.Execute<T>(target, type, data, (h, e) => call(h, (PointerEventData)e));
        }

        /// <summary>
        /// Only active and enabled behaviours get trigger messages here; Unity also sends trigger
        /// messages to disabled MonoBehaviours.
        /// </summary>
        public static void TriggerEnter(GameObject target, Collider other) { Message(target, "OnTriggerEnter", other); }
        public static void TriggerExit(GameObject target, Collider other) { Message(target, "OnTriggerExit", other); }

        /// <summary>Sends an engine message (by name, with one argument) to every behaviour of the object.</summary>
        public static void Message(GameObject target, string message, object arg)
        {
            foreach (Component c in target.m_components.ToArray())
                if (c is Behaviour b && b.isActiveAndEnabled) Lifecycle.Send(c, message, arg);
        }

        // ---- frames ----

        public static void RunFrames(int count) { for (int i = 0; i < count; i++) Frame(); }

        /// <summary>Runs frames until the given span of game time has passed.</summary>
        public static void RunFor(float seconds)
        {
            float end = Time.s_time + seconds;
            while (Time.s_time < end - 1e-5f) Frame();
        }

        /// <summary>Runs frames until the condition holds; false if it still does not after maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 6000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (s_pending > 0) System.Threading.Thread.Sleep(1);
                Frame();
            }
            return condition();
        }

        /// <summary>Requests in flight (network, worker threads); RunUntil gives them real time.</summary>
        internal static int s_pending;

        internal static void AddPoller(Action poll) { if (!s_pollers.Contains(poll)) s_pollers.Add(poll); }

        static IEnumerable<Behaviour> Live()
        {
            foreach (Component c in s_components.ToArray())
                if (c is Behaviour b && !c.m_destroyed && c.m_awoken && b.m_enabled && c.m_gameObject.m_activeInHierarchy) yield return b;
        }

        static void Call(string message, Func<Behaviour, bool> filter = null)
        {
            foreach (Behaviour b in Live())
                if (b.m_started && !b.m_destroyed && b.m_enabled && b.m_gameObject.m_activeInHierarchy && (filter == null || filter(b)))
                    Lifecycle.Send(b, message);
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Time.s_deltaTime = frameTime * Time.timeScale;
            Time.s_unscaledDeltaTime = frameTime;
            Time.s_time += Time.s_deltaTime;
            Time.s_frameCount++;
            Input.BeginFrame();

            for (int pass = 0; pass < 10; pass++)
            {
                Behaviour[] starting = Live().Where(b => !b.m_started).ToArray();
                if (starting.Length == 0) break;
                foreach (Behaviour b in starting)
                    if (!b.m_started && b.isActiveAndEnabled) { b.m_started = true; Lifecycle.Send(b, "Start"); }
            }
            // FixedUpdate and the fixed steps run exactly once per frame here, with the frame's
            // scaled delta; Unity runs them zero or more times per frame, each step at
            // Time.fixedDeltaTime.
            Call("FixedUpdate");
            foreach (Component c in s_components.ToArray())
                if (c is IFixedStep s && !c.m_destroyed && c.m_gameObject.m_activeInHierarchy) s.FixedStep(Time.s_deltaTime);
            Call("Update");
            foreach (Action poll in s_pollers.ToArray()) poll();
            RunCoroutines(false);
            RunInvokes();
            Call("LateUpdate");
            // Animator steps run after LateUpdate here; in Unity the animation update comes before
            // LateUpdate, so LateUpdate can change animated poses.
            foreach (Component c in s_components.ToArray())
                if (c is IAnimationStep a && !c.m_destroyed && c.m_gameObject.m_activeInHierarchy) a.AnimationStep(Time.s_deltaTime);
            RunCoroutines(true);
            RunDestroys();
            if (s_pendingSceneLoad != null) { Action load = s_pendingSceneLoad; s_pendingSceneLoad = null; load(); }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            s_coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines.ToArray()) if (c.m_owner == owner) c.Stop();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || !c.m_owner || !c.m_owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (!i.owner) { s_invokes.Remove(i); continue; }
                if (Time.s_time < i.time - 1e-5f) continue;
                if (i.repeat < 0) s_invokes.Remove(i); else i.time += Mathf.Max(i.repeat, 1e-4f);
                if (i.owner.gameObject.activeInHierarchy) Lifecycle.Send(i.owner, i.method);
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.s_time + delay));
        }

        static void RunDestroys()
        {
            foreach (var d in s_destroys.ToArray())
                if (Time.s_time >= d.Value - 1e-5f) { s_destroys.Remove(d); Lifecycle.DestroyNow(d.Key); }
        }

        /// <summary>Destroys every object (not the assets) and clears what the engine keeps.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_gameObjects.ToArray()) if (go.transform.parent == null) Lifecycle.DestroyNow(go);
            s_gameObjects.Clear(); s_components.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroys.Clear();
            s_deferred.Clear(); s_deferDepth = 0; s_buildingAsset = 0; s_pendingSceneLoad = null;
            s_assets.Clear(); s_sceneBuilders.Clear(); s_resourceFolders.Clear();
            Logs.Clear(); touches.Clear(); frameTime = 1f / 60f;
            Time.Reset(); Input.Reset(); Screen.Reset(); Application.Reset(); Cursor.Reset();
            foreach (Action reset in s_resets) reset();
        }

        static readonly List<Action> s_resets = new List<Action>();
        internal static void AddReset(Action reset) { if (!s_resets.Contains(reset)) s_resets.Add(reset); }
    }

    /// <summary>Components the frame loop steps after FixedUpdate (physics, navigation).</summary>
    internal interface IFixedStep { void FixedStep(float deltaTime); }
    /// <summary>Components the frame loop steps after LateUpdate (animators).</summary>
    internal interface IAnimationStep { void AnimationStep(float deltaTime); }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get; internal set; }
        public virtual bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete never runs here; in Unity a handler added to an operation
        /// that has already completed is called at once.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { progress = 1f; isDone = true; if (completed != null) completed(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        object m_wait;
        float m_until;
        int m_frame;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

        internal void Stop() { m_done = true; m_stack.Clear(); }

        internal bool Ready(bool endOfFrame)
        {
            if (m_done) return false;
            if (m_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || m_frame >= Time.s_frameCount) return false;
            // WaitForFixedUpdate is treated like a null yield here: the coroutine resumes in the
            // next frame's pass after Update. In Unity it resumes right after the next fixed step,
            // before Update.
            if (m_wait == null || m_wait is WaitForFixedUpdate) return true;
            if (m_wait is WaitForSeconds) return Time.s_time >= m_until - 1e-5f;
            if (m_wait is AsyncOperation op) return op.isDone;
            if (m_wait is CustomYieldInstruction cy) return !cy.keepWaiting;
            if (m_wait is Coroutine co) return co.m_done;
            return true;
        }

        internal void Step()
        {
            while (m_stack.Count > 0 && !m_done)
            {
                IEnumerator e = m_stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (m_done) return;
                if (!more) { m_stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { m_stack.Push(nested); continue; }
                m_wait = y;
                m_frame = Time.s_frameCount;
                if (y is WaitForSeconds w) m_until = Time.s_time + w.m_seconds;
                return;
            }
            m_done = true;
        }
    }
}
