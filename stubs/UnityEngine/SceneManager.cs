// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager / Scene and UnityEngine.AsyncOperation (engine not available):
// a load destroys what is not DontDestroyOnLoad and has the host build the named scene (StubEngine.SceneBuilder).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        bool done;
        float prog;

        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : prog; } }
        public int priority { get; set; }
        public virtual bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Here a handler added after the operation has completed never runs, unlike Unity, which
        /// calls such a handler at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void SetProgress(float p) { prog = p; }

        internal void Complete()
        {
            if (done) return;
            done = true;
            prog = 1f;
            Action<AsyncOperation> c = completed;
            if (c != null) c(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        internal string sceneName;
        internal int index;

        public string name { get { return sceneName ?? ""; } }
        /// <summary>
        /// This path is built from the name and need not exist, unlike Unity, which gives the
        /// scene's real asset path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { return handle != 0 && handle == SceneManager.activeHandle; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return handle != 0; }

        public GameObject[] GetRootGameObjects()
        {
            return isLoaded ? StubEngine.RootObjects.Where(g => !g.dontDestroyOnLoad).ToArray() : new GameObject[0];
        }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        /// <summary>Scene names by build index (the host may set them; LoadScene(int) reads it).</summary>
        public static List<string> BuildScenes = new List<string> { "Splash", "Loading", "UI", "Game" };

        internal static int activeHandle;
        static int handles;
        static Scene active;
        static string pendingLoad;
        static readonly List<KeyValuePair<AsyncOperation, string>> asyncLoads = new List<KeyValuePair<AsyncOperation, string>>();

        public static int sceneCount { get { return activeHandle == 0 ? 0 : 1; } }
        public static int sceneCountInBuildSettings { get { return BuildScenes.Count; } }

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return active; }
        /// <summary>
        /// The index is ignored and the active scene is returned, unlike Unity, which gives the
        /// loaded scene at that index.
        /// </summary>
        public static Scene GetSceneAt(int index) { return active; }
        public static Scene GetSceneByName(string name) { return active.name == name ? active : default(Scene); }
        /// <summary>
        /// This only reports whether the scene is already active and changes nothing, unlike Unity,
        /// which makes a loaded scene the active one.
        /// </summary>
        public static bool SetActiveScene(Scene scene) { return scene == active; }

        static string NameOf(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildScenes.Count) throw new ArgumentException("Scene index " + sceneBuildIndex + " is not in the build");
            return BuildScenes[sceneBuildIndex];
        }

        /// <summary>As in Unity, the load happens at the start of the next frame (StubEngine.Tick).</summary>
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode is ignored, so an additive load replaces the scene just as a single load does,
        /// unlike Unity.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pendingLoad = sceneName; }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameOf(sceneBuildIndex)); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            asyncLoads.Add(new KeyValuePair<AsyncOperation, string>(op, sceneName));
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            // This completes at once and leaves the scene loaded, unlike Unity, which unloads the
            // named scene.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>Loads the named scene now (the host's first scene, tests): the same as a LoadScene processed by Tick.</summary>
        public static void LoadSceneNow(string sceneName)
        {
            pendingLoad = null;
            DoLoad(sceneName);
        }

        internal static void ProcessPendingLoad()
        {
            if (pendingLoad == null) return;
            string name = pendingLoad;
            pendingLoad = null;
            DoLoad(name);
        }

        // an async load gets to 0.9 over a few frames, then switches the scene once allowSceneActivation is true
        internal static void StepAsyncLoads()
        {
            foreach (var kv in asyncLoads.ToList())
            {
                AsyncOperation op = kv.Key;
                if (op.progress < 0.9f)
                {
                    op.SetProgress(Math.Min(0.9f, op.progress + 0.3f));
                    continue;
                }
                if (!op.allowSceneActivation) continue;
                asyncLoads.Remove(kv);
                DoLoad(kv.Value);
                op.Complete();
            }
        }

        static void DoLoad(string sceneName)
        {
            Scene old = active;
            StubEngine.DestroySceneObjects();
            if (old.IsValid())
            {
                var u = sceneUnloaded;
                if (u != null) u(old);
            }
            active = new Scene { handle = ++handles, sceneName = sceneName, index = BuildScenes.IndexOf(sceneName) };
            activeHandle = active.handle;
            Time.LevelLoaded();
            Action<string> builder = StubEngine.SceneBuilder;
            if (builder != null)
            {
                // the whole scene is built before its first Awake
                StubEngine.Build(() =>
                {
                    try { builder(sceneName); }
                    catch (Exception e) { StubEngine.ReportException(e); }
                });
            }
            else Debug.LogWarning("SceneManager: no scene builder for " + sceneName);
            var c = activeSceneChanged;
            if (c != null) c(old, active);
            var l = sceneLoaded;
            if (l != null) l(active, LoadSceneMode.Single);
        }

        internal static void ResetState()
        {
            pendingLoad = null;
            asyncLoads.Clear();
            active = default(Scene);
            activeHandle = 0;
        }
    }
}
