// Stand-in for the AssetBundleManager sample scripts (namespace AssetBundles), written for this
// project from ConfigFile's use of them. Plain: a bundle is fetched with WWW from
// BaseDownloadingURL + its name and read in the stand-in's own format (see Network.cs); a level
// operation waits at progress 0.9 until allowSceneActivation, then SceneManager loads the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>The game's data is laid out for Windows (DataManager.platformData), whatever runs it.</summary>
        public static string GetPlatformName() { return "Windows"; }
    }

    public static class AssetBundleManager
    {
        static readonly Dictionary<string, WWW> s_downloads = new Dictionary<string, WWW>();
        static AssetBundleManager() { Host.AddReset(s_downloads.Clear); }

        public static string BaseDownloadingURL { get; set; } = "";

        // One download per URL, shared by the operations on that bundle (a failed one is tried again).
        internal static WWW Download(string name)
        {
            string url = BaseDownloadingURL + name;
            WWW www;
            if (!s_downloads.TryGetValue(url, out www) || (www.isDone && www.error != null)) s_downloads[url] = www = new WWW(url);
            return www;
        }

        /// <summary>
        /// Only downloads the bundle named after the platform and reports when it is in; the
        /// sample's manifest operation also reads the AssetBundleManifest from it so that later
        /// loads can fetch each bundle's dependencies, which this stub never reads or loads.
        /// </summary>
        public static AssetBundleLoadManifestOperation Initialize() { return new AssetBundleLoadManifestOperation(Utility.GetPlatformName()); }
        public static AssetBundleLoadAssetBundleOperation LoadAssetBundleAsync(string assetBundleName) { return new AssetBundleLoadAssetBundleOperation(assetBundleName); }
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type) { return new AssetBundleLoadAssetOperation(assetBundleName, assetName, type); }
        public static AssetBundleLoadLevelOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive, bool allowSceneActivation)
        {
            return new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive, allowSceneActivation);
        }

        /// <summary>The listed name matching an asset or level name (case ignored, extension optional).</summary>
        internal static string FindName(AssetBundle bundle, string name)
        {
            string bare = Path.GetFileNameWithoutExtension(name);
            foreach (string n in bundle.GetAllAssetNames())
                if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(n), bare, StringComparison.OrdinalIgnoreCase)) return n;
            return null;
        }
    }

    /// <summary>Progress and completion of a bundle download, as an AsyncOperation.</summary>
    sealed class DownloadOperation : AsyncOperation
    {
        readonly WWW m_www;
        internal DownloadOperation(WWW www) { m_www = www; }
        public override bool isDone { get { return m_www.isDone; } }
        public override float progress { get { return m_www.isDone ? 1f : m_www.progress; } }
    }

    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        internal readonly string m_bundleName;
        internal readonly WWW m_download;
        bool m_reported;

        internal AssetBundleLoadOperation(string bundleName)
        {
            m_bundleName = bundleName;
            m_download = AssetBundleManager.Download(bundleName);
            operation = new DownloadOperation(m_download);
        }

        public AsyncOperation operation { get; protected set; }
        public abstract bool IsDone();
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }

        internal bool Downloaded()
        {
            if (!m_download.isDone) return false;
            if (m_download.error != null && !m_reported)
            {
                m_reported = true;
                Debug.LogError("Failed downloading bundle " + m_bundleName + " from " + m_download.url + ": " + m_download.error);
            }
            return true;
        }
        internal AssetBundle Bundle() { return Downloaded() && m_download.error == null ? m_download.assetBundle : null; }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadOperation
    {
        internal AssetBundleLoadManifestOperation(string platformName) : base(platformName) { }
        public override bool IsDone() { return Downloaded(); }
    }

    public class AssetBundleLoadAssetBundleOperation : AssetBundleLoadOperation
    {
        internal AssetBundleLoadAssetBundleOperation(string bundleName) : base(bundleName) { }
        public override bool IsDone() { return Downloaded(); }
        public AssetBundle AssetBundle { get { return Bundle(); } }
    }

    public class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        readonly string m_assetName;
        readonly Type m_type;
        Object m_asset;
        bool m_loaded;

        internal AssetBundleLoadAssetOperation(string bundleName, string assetName, Type type) : base(bundleName) { m_assetName = assetName; m_type = type; }
        public override bool IsDone() { return Downloaded(); }

        public T GetAsset<T>() where T : Object
        {
            if (!m_loaded && IsDone())
            {
                m_loaded = true;
                AssetBundle bundle = Bundle();
                string listed = bundle != null ? AssetBundleManager.FindName(bundle, m_assetName) : null;
                if (listed != null) m_asset = bundle.LoadAsset(listed, m_type ?? typeof(Object));
                else if (bundle != null) Debug.LogError("There is no asset with name \"" + m_assetName + "\" in " + m_bundleName);
            }
            return m_asset as T;
        }
    }

    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        readonly string m_levelName;
        readonly LoadSceneMode m_mode;
        readonly bool m_allowSceneActivation;
        bool m_started;

        internal AssetBundleLoadLevelOperation(string bundleName, string levelName, bool isAdditive, bool allowSceneActivation) : base(bundleName)
        {
            m_levelName = levelName.EndsWith(".unity", StringComparison.OrdinalIgnoreCase) ? levelName.Substring(0, levelName.Length - 6) : levelName;
            m_mode = isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single;
            m_allowSceneActivation = allowSceneActivation;
        }

        /// <summary>True once the scene is ready to activate (progress 0.9) or loaded; until the bundle
        /// is in, operation is its download. A failed bundle
        /// or a level it does not list logs an error and gives an operation already done.</summary>
        public override bool IsDone()
        {
            if (!m_started && Downloaded())
            {
                m_started = true;
                AssetBundle bundle = Bundle();
                if (bundle != null && AssetBundleManager.FindName(bundle, m_levelName) != null)
                {
                    operation = SceneManager.LoadSceneAsync(m_levelName, m_mode);
                    operation.allowSceneActivation = m_allowSceneActivation;
                }
                else
                {
                    if (bundle != null) Debug.LogError("There is no scene with name \"" + m_levelName + "\" in " + m_bundleName);
                    operation = new AsyncOperation();
                    operation.Complete();
                }
            }
            return m_started && (operation.isDone || operation.progress >= 0.9f);
        }
    }
}
