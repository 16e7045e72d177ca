// Stand-in for Unity's UnityEngine.Resources (engine not available): a prefab path gives a blank template object named after
// the path carrying the script the host registered in StubEngine.Prefabs (built fresh on each load, prefab rule on); other
// assets (sprites, materials, clips, textures, text) are blank placeholders named after the path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assetCache = new Dictionary<string, Object>();

        static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim().Trim('/');
        }

        static string LastSegment(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // Any path gives an object here, even one that has nothing registered, unlike
                // Unity, which returns null when no asset exists at the path.
                GameObject template = StubEngine.BuildPrefab(path);
                if (type == typeof(Object) || type == typeof(GameObject)) return template;
                return template.GetComponent(type);
            }
            string key = type.FullName + "|" + path;
            Object cached;
            lock (assetCache)
            {
                if (assetCache.TryGetValue(key, out cached) && cached) return cached;
            }
            Object asset = StubEngine.BuildPlaceholder(LastSegment(path), type);
            if (asset != null) lock (assetCache) assetCache[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            // The load finishes before the request is returned, so isDone is already true, unlike
            // Unity, where the request completes on a later frame.
            r.loaded = Load(path, type);
            r.Complete();
            return r;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        // the names the host listed for the folder (StubEngine.ResourceFolders) and the prefabs registered under it
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string folder = Normalize(path);
            List<string> paths = new List<string>();
            string[] names;
            if (StubEngine.ResourceFolders.TryGetValue(folder, out names) || StubEngine.ResourceFolders.TryGetValue(folder + "/", out names))
                foreach (string n in names) paths.Add(folder.Length == 0 ? n : folder + "/" + n);
            string prefix = folder.Length == 0 ? "" : folder + "/";
            foreach (string p in StubEngine.Prefabs.Keys.Select(Normalize).OrderBy(p => p, StringComparer.Ordinal))
                if (p.StartsWith(prefix, StringComparison.Ordinal) && !paths.Contains(p)) paths.Add(p);
            List<Object> result = new List<Object>();
            foreach (string p in paths)
            {
                Object o = Load(p, systemTypeInstance);
                if (o != null && systemTypeInstance.IsInstanceOfType(o)) result.Add(o);
            }
            return result.ToArray();
        }

        /// <summary>
        /// This does nothing here, unlike Unity, which unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This completes at once without freeing anything, unlike Unity, which unloads assets
            // that nothing references.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void ClearCache() { lock (assetCache) assetCache.Clear(); }
    }

    public static partial class StubEngine
    {
        /// <summary>Builds the template object of a Resources prefab path: blank, named after the path's last part, carrying
        /// the script registered in Prefabs for the path; not in the scene (no messages), prefab rule on.</summary>
        /// <summary>Resources path → what the host adds to the prefab's template beyond its root script (children, other components).</summary>
        public static Dictionary<string, Action<GameObject>> PrefabBuilders = new Dictionary<string, Action<GameObject>>();

        public static GameObject BuildPrefab(string path)
        {
            string p = (path ?? "").Replace('\\', '/').Trim().Trim('/');
            int i = p.LastIndexOf('/');
            GameObject template = new GameObject(i < 0 ? p : p.Substring(i + 1), true, true);
            Type script;
            if (Prefabs.TryGetValue(p, out script) && script != null && typeof(Component).IsAssignableFrom(script))
                template.AddComponent(script);
            Action<GameObject> builder;
            if (PrefabBuilders.TryGetValue(p, out builder) && builder != null) builder(template);
            return template;
        }

        internal static Object BuildPlaceholder(string name, Type type)
        {
            Object asset;
            if (type == typeof(Sprite)) asset = Sprite.Placeholder(name);
            else if (type == typeof(Texture2D) || type == typeof(Texture)) asset = new Texture2D(4, 4);
            else if (type == typeof(Material)) asset = new Material((Shader)null);
            else if (type == typeof(Shader)) asset = new Shader();
            else if (type == typeof(AudioClip)) asset = new AudioClip();
            else if (type == typeof(TextAsset)) asset = new TextAsset("");
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) asset = ScriptableObject.CreateInstance(type);
            else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
            {
                try { asset = (Object)Activator.CreateInstance(type, true); }
                catch (Exception) { return null; }
            }
            else return null;
            asset.name = name;
            return asset;
        }

        internal static void CallAssetMessage(Object asset, string name)
        {
            var m = FindMethod(asset.GetType(), name, 0);
            if (m == null) return;
            try { m.Invoke(asset, null); }
            catch (System.Reflection.TargetInvocationException e) { ReportException(e.InnerException ?? e); }
        }
    }
}
