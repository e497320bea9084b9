// Stand-in for UnityEngine.Resources, written for this project: objects the host part registered
// under a path, else files under the resource folders (text, PNG/JPEG, WAV, JSON assets filled
// like Unity's serializer fills a ScriptableObject, and JSON prefabs: components and children).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        // Loaded objects by path (case ignored): a later load of the path gives the first that fits the type.
        static readonly Dictionary<string, List<Object>> s_cache = new Dictionary<string, List<Object>>();
        static readonly HashSet<string> s_loading = new HashSet<string>();
        static readonly string[] s_textExtensions = { ".txt", ".xml", ".ini", ".url" };
        static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg" };

        static Resources() { Host.AddReset(() => { s_cache.Clear(); s_loading.Clear(); }); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            Type type = systemTypeInstance ?? typeof(Object);
            string key = path.Replace('\\', '/').Trim('/');
            Object found = Registered(path, type) ?? Registered(key, type);
            if (found) return found;

            string cacheKey = key.ToLowerInvariant();
            List<Object> cached;
            if (!s_cache.TryGetValue(cacheKey, out cached)) s_cache[cacheKey] = cached = new List<Object>();
            found = cached.FirstOrDefault(o => o && type.IsInstanceOfType(o));
            if (found) return found;
            if (!s_loading.Add(cacheKey + "|" + type.FullName)) { Debug.LogError("Resources.Load: " + key + " refers to itself"); return null; }
            try
            {
                // The sprite is cut from the whole texture with its pivot in the middle, unlike
                // Unity, which returns the sprite set up in the texture's import settings.
                if (type == typeof(Sprite))
                {
                    var texture = Load(key, typeof(Texture2D)) as Texture2D;
                    found = texture ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null;
                }
                else found = FromFiles(key, type);
            }
            finally { s_loading.Remove(cacheKey + "|" + type.FullName); }
            if (found) cached.Add(found);
            return found;
        }

        static Object Registered(string path, Type type)
        {
            Object asset;
            if (!Host.s_assets.TryGetValue(path, out asset) || !asset) return null;
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (asset is Component c && type == typeof(GameObject)) return c.gameObject;
            return null;
        }

        static IEnumerable<string> Folders()
        {
            if (Host.s_resourceFolders.Count > 0) return Host.s_resourceFolders;
            string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
            return Directory.Exists(beside) ? new[] { beside } : new string[0];
        }

        static Object FromFiles(string path, Type type)
        {
            foreach (string folder in Folders())
                foreach (string file in Candidates(folder, path))
                {
                    Object o = FromFile(file, type);
                    if (o != null && type.IsInstanceOfType(o)) return o;
                }
            return null;
        }

        // Files named like the path's last part (extension left out, case ignored, an exact case
        // first) in the folder its other parts name.
        static IEnumerable<string> Candidates(string folder, string path)
        {
            string[] parts = path.Split('/');
            string dir = folder;
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).OrderBy(d => Path.GetFileName(d) == parts[i] ? 0 : 1)
                    .FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
            if (dir == null || !Directory.Exists(dir)) return new string[0];
            string last = parts[parts.Length - 1];
            // A path that keeps the file's extension still finds the file here, while Unity's
            // Resources.Load finds nothing unless the extension is left out.
            return Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), last, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Path.GetFileNameWithoutExtension(f) == last || Path.GetFileName(f) == last ? 0 : 1).ThenBy(f => f, StringComparer.Ordinal);
        }

        static Object FromFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
            bool text = s_textExtensions.Contains(ext) || ext == ".json" && type == typeof(TextAsset);
            if (text && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file), name);
            if (s_imageExtensions.Contains(ext) && type.IsAssignableFrom(typeof(Texture2D)))
            {
                var texture = new Texture2D(0, 0) { name = name };
                texture.LoadImage(File.ReadAllBytes(file));
                return texture;
            }
            if (ext == ".wav" && type.IsAssignableFrom(typeof(AudioClip))) return AudioClip.FromWav(File.ReadAllBytes(file), name);
            // Unlike Unity, where a .json file under Resources only ever loads as a TextAsset,
            // here a .json file asked for as any other type is parsed into an asset or a prefab.
            if (ext == ".json" && !text) return JsonAsset.Read(File.ReadAllText(file), type, name);
            return null;
        }
    }

    /// <summary>Builds an engine object from JSON as Unity's serializer fills an asset: only the
    /// serialized fields; a string in a field of an engine Object type is a resource path, a JSON
    /// object there a new object of its "type" (or the declared type).</summary>
    internal static class JsonAsset
    {
        internal static Object Read(string json, Type type, string name)
        {
            JObject o;
            try { o = JObject.Parse(json); }
            catch (JsonException e) { Debug.LogError("Resources: " + name + " is no valid JSON: " + e.Message); return null; }
            if (!(o["components"] is JArray)) return NewObject(o, type, name, 0);
            GameObject prefab = Host.Prefab(name, go => Build(go, o, 0));
            return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
        }

        /// <summary>A prefab's object: its "components" by type, their serialized fields filled, then
        /// its "children", each named by "name".</summary>
        static void Build(GameObject go, JObject o, int depth)
        {
            foreach (JObject c in o["components"].OfType<JObject>())
            {
                Type t = Lifecycle.FindType((string)c["type"] ?? "");
                if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("Resources: no component type " + c["type"] + " for " + go.name); continue; }
                Fill(go.GetComponent(t) ?? go.AddComponent(t), c, depth);
            }
            foreach (JObject child in (o["children"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var g = new GameObject((string)child["name"] ?? "");
                g.transform.SetParent(go.transform, false);
                Build(g, child, depth + 1);
            }
        }

        static Type Named(JObject o, Type declared)
        {
            var typeName = o["type"] as JValue;
            if (typeName == null || typeName.Type != JTokenType.String || SerializedFields.Fields(declared).Any(f => f.Name == "type")) return declared;
            Type named = Lifecycle.FindType((string)typeName);
            if (named != null && declared.IsAssignableFrom(named)) return named;
            Debug.LogError("Resources: no type " + typeName + " deriving from " + declared.Name);
            return null;
        }

        static Object NewObject(JObject o, Type declared, string name, int depth)
        {
            Type t = Named(o, declared);
            if (t == null) return null;
            if (t.IsAbstract || t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Debug.LogError("Resources: cannot make a " + t.Name + " from JSON (name its class in \"type\")");
                return null;
            }
            // Fields first, then what Unity does on load: defaults, OnAfterDeserialize, Awake/OnEnable.
            var obj = (Object)Activator.CreateInstance(t, true);
            obj.name = name ?? (o["name"] as JValue)?.Value as string ?? "";
            Fill(obj, o, depth);
            SerializedFields.FillDefaults(obj, 0);
            if (obj is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            if (obj is ScriptableObject) { Lifecycle.SendWith(obj, "Awake", null); Lifecycle.SendWith(obj, "OnEnable", null); }
            return obj;
        }

        static void Fill(object target, JObject o, int depth)
        {
            foreach (FieldInfo f in SerializedFields.Fields(target.GetType()))
            {
                JToken token;
                if (!o.TryGetValue(f.Name, out token)) continue;
                try { f.SetValue(target, Value(token, f.FieldType, depth + 1)); }
                catch (Exception e) { Debug.LogWarning("Resources: field " + f.Name + " of " + target.GetType().Name + " left as is: " + (e.InnerException ?? e).Message); }
            }
        }

        static bool IsClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static object Value(JToken token, Type t, int depth)
        {
            // Nesting is cut off once the depth passes 30, and it is counted per field step and
            // per array or list element, while Unity stops serializable classes at a nesting depth
            // of 10.
            if (token == null || token.Type == JTokenType.Null || depth > 30) return null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (token.Type == JTokenType.String)
                {
                    string path = (string)token;
                    if (path.Length == 0) return null;
                    Object o = Resources.Load(path, t);
                    if (!o) Debug.LogWarning("Resources: " + path + " (" + t.Name + ") not found");
                    return o;
                }
                return token is JObject jo ? NewObject(jo, t, null, depth) : null;
            }
            if (t.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(t, (string)token, true) : Enum.ToObject(t, token.ToObject<long>());
            if (t == typeof(string)) return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
            if (t.IsArray && token is JArray array)
            {
                Type e = t.GetElementType();
                Array result = Array.CreateInstance(e, array.Count);
                for (int i = 0; i < array.Count; i++) result.SetValue(Value(array[i], e, depth + 1), i);
                return result;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && token is JArray items)
            {
                var list = (IList)Activator.CreateInstance(t);
                Type e = t.GetGenericArguments()[0];
                foreach (JToken item in items) list.Add(Value(item, e, depth + 1));
                return list;
            }
            if (token is JObject fields && ((t.IsValueType && !t.IsPrimitive) || IsClass(t)))
            {
                Type actual = t.IsValueType ? t : Named(fields, t);
                if (actual == null) return null;
                object v = Activator.CreateInstance(actual, true);
                Fill(v, fields, depth);
                if (!t.IsValueType) SerializedFields.FillDefaults(v, 0);
                if (v is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
                return v;
            }
            return token.ToObject(t);
        }
    }
}
