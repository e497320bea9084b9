// Stand-in for UnityEngine.SceneManagement, written for this project. A scene is a name and the
// builder the host part registered for it (Host.RegisterScene); loads happen at the end of a frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public override string ToString() { return name; }
    }

    public static class SceneManager
    {
        internal static string s_active = "";
        static readonly List<SceneLoadOperation> s_loading = new List<SceneLoadOperation>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Host.AddPoller(Poll);
            Host.AddReset(() => { s_active = ""; sceneLoaded = null; s_loading.Clear(); });
        }

        public static Scene GetActiveScene() { return new Scene { name = s_active }; }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Schedule(sceneName, mode, null); }

        /// <summary>
        /// Unity returns null when it cannot find the named scene; this stub always returns an
        /// operation, whatever the name.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new SceneLoadOperation(sceneName, mode);
            s_loading.Add(op);
            return op;
        }

        // Each frame a pending async load reaches 0.9; it is activated (at the end of the frame)
        // once allowSceneActivation holds.
        static void Poll()
        {
            foreach (SceneLoadOperation op in s_loading.ToArray())
            {
                if (op.progress < 0.9f) { op.progress = 0.9f; continue; }
                if (!op.allowSceneActivation) continue;
                s_loading.Remove(op);
                Schedule(op.m_scene, op.m_mode, op);
            }
        }

        static void Schedule(string sceneName, LoadSceneMode mode, AsyncOperation op)
        {
            Host.s_pendingSceneLoad += () => Load(sceneName, mode, op);
        }

        static void Load(string sceneName, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Host.s_gameObjects.ToArray())
                    if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroy) Lifecycle.DestroyNow(go);
                s_active = sceneName;
            }
            Action builder;
            // A name with no registered builder still becomes the active scene and still raises
            // sceneLoaded here; Unity instead logs an error and loads nothing for a scene it
            // cannot find.
            if (Host.s_sceneBuilders.TryGetValue(sceneName, out builder)) Host.Build(builder);
            if (op != null) op.Complete();
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
            {
                try { handler(new Scene { name = sceneName }, mode); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        sealed class SceneLoadOperation : AsyncOperation
        {
            internal readonly string m_scene;
            internal readonly LoadSceneMode m_mode;
            internal SceneLoadOperation(string scene, LoadSceneMode mode) { m_scene = scene; m_mode = mode; }
        }
    }
}
