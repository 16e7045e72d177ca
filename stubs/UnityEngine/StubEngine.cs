// Stand-in for the Unity engine's player loop (engine not available): StubEngine is a stub-only helper (not a Unity name)
// that the host drives: frames, lifecycle messages by name, coroutines, Invoke timers, destroys, Instantiate copies, scenes.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class StubEngine
    {
        // ---------------- contract ----------------

        /// <summary>Simulated seconds per Tick (before timeScale).</summary>
        public static float FixedStep = 1f / 30f;

        /// <summary>Raised once per Tick on the main thread (after Update, coroutines and Invoke timers, before LateUpdate).</summary>
        public static event Action FrameUpdate;

        /// <summary>Raised by Reset() before the objects are dropped, so plug-in stand-ins can clear their own state.</summary>
        public static event Action Resetting;

        /// <summary>Resources path → the script type the prefab's root carries.</summary>
        public static Dictionary<string, Type> Prefabs = new Dictionary<string, Type>();

        /// <summary>Resources folder → the asset names in it (for Resources.LoadAll; registered prefabs under the folder count too).</summary>
        public static Dictionary<string, string[]> ResourceFolders = new Dictionary<string, string[]>();

        /// <summary>Builds the named scene (called by SceneManager.LoadScene after the old scene's objects are destroyed).</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Exceptions thrown by scripts inside engine calls (messages, coroutines, Invoke), logged and kept as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>URLs handed to Application.OpenURL.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        /// <summary>Thread-safe: run the action on the main thread at the next Tick.</summary>
        public static void Post(Action a)
        {
            if (a != null) posted.Enqueue(a);
        }

        /// <summary>The live objects in the scene (not destroyed, not prefab templates), in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects { get { return LiveObjects(); } }

        /// <summary>The root objects in the scene, in order.</summary>
        public static IEnumerable<GameObject> RootObjects { get { return LiveObjects().Where(g => g.transform.parent == null); } }

        /// <summary>Mark an object (and its children) as built from an asset: the prefab rule of DESIGN.md applies to it.</summary>
        public static void MarkAsset(GameObject go)
        {
            if (go == null) return;
            MarkTree(go.transform, true);
        }

        public static bool IsAsset(GameObject go) { return go != null && go.fromAsset; }

        public static int FrameCount { get { return Time.frameCount; } }

        // ---------------- registries ----------------

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> timedDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static int creationCounter;
        static bool building; // Instantiate copies its hierarchy first, then runs Awake/OnEnable

        internal static void Register(GameObject go)
        {
            go.creationOrder = ++creationCounter;
            if (!go.isPrefabTemplate) objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(g => !g.isDestroyed && !g.isPrefabTemplate).ToList();
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (GameObject g in objects)
            {
                if (g.isDestroyed || g.isPrefabTemplate || g.transform.parent != null) continue;
                if (g.transform == t) return i;
                i++;
            }
            return -1;
        }

        static void MarkTree(Transform t, bool asset)
        {
            t.gameObjectRef.fromAsset = asset;
            foreach (Transform c in t.childList) MarkTree(c, asset);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject)) && type != typeof(Object)) { yield return g; continue; }
                foreach (Component c in g.components.ToList())
                    if (!c.isDestroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        static bool ActiveForSearch(GameObject g)
        {
            if (g.isDestroyed) return false;
            for (Transform t = g.transform; t != null; t = t.parentTransform)
                if (!t.gameObjectRef.activeSelf) return false;
            return true;
        }

        internal static IEnumerable<Component> SearchChildren(GameObject root, Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            Collect(root.transform, type, includeInactive, result);
            return result;
        }

        static void Collect(Transform t, Type type, bool includeInactive, List<Component> result)
        {
            GameObject g = t.gameObjectRef;
            if (g.isDestroyed) return;
            if (!includeInactive && !ActiveForSearch(g)) return;
            foreach (Component c in g.components)
                if (!c.isDestroyed && type.IsInstanceOfType(c)) result.Add(c);
            foreach (Transform child in t.childList.ToList()) Collect(child, type, includeInactive, result);
        }

        internal static bool CanBuild(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type)) return false;
            if (type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition) return false;
            if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || type == typeof(Transform)) return false;
            return true;
        }

        static readonly Dictionary<string, Type> typeByName = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type found;
            if (typeByName.TryGetValue(name, out found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                found = types.FirstOrDefault(t => (t.FullName == name || t.Name == name) && typeof(Component).IsAssignableFrom(t));
                if (found != null) break;
            }
            typeByName[name] = found;
            return found;
        }

        // UI components live on RectTransforms
        internal static bool IsUiComponentType(Type t)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
                if (t.Namespace == "UnityEngine.UI" || t.FullName == "UnityEngine.Canvas") return true;
            return false;
        }

        internal static bool IsUiType(GameObject go)
        {
            return go.components.Any(c => IsUiComponentType(c.GetType()));
        }

        // replaces a plain Transform by a RectTransform keeping its place, values and children
        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            RectTransform rt = go.transformComponent as RectTransform;
            if (rt != null) return rt;
            Transform old = go.transformComponent;
            rt = new RectTransform();
            rt.gameObjectRef = go;
            rt.parentTransform = old.parentTransform;
            rt.childList = old.childList;
            rt.localPos = old.localPos;
            rt.localRot = old.localRot;
            rt.localScl = old.localScl;
            if (old.parentTransform != null)
            {
                int i = old.parentTransform.childList.IndexOf(old);
                old.parentTransform.childList[i] = rt;
            }
            foreach (Transform c in rt.childList) c.parentTransform = rt;
            old.childList = new List<Transform>();
            old.parentTransform = null;
            old.isDestroyed = true;
            go.components[go.components.IndexOf(old)] = rt;
            go.transformComponent = rt;
            return rt;
        }

        // a child looked up by path on an asset object, built on that lookup (prefab rule)
        static Transform FindLaid(Transform parent, string childName)
        {
            foreach (Transform c in parent)
            {
                if (c.gameObjectRef.builtOnLookup) continue;
                if (c.gameObjectRef.name == childName) return c;
                Transform deeper = FindLaid(c, childName);
                if (deeper != null) return deeper;
            }
            return null;
        }

        internal static Transform BuildAssetChild(Transform parent, string childName)
        {
            // the asset's layout (what the host built) may hold the child deeper: a lookup by name means that one
            Transform laid = FindLaid(parent, childName);
            if (laid != null) return laid;
            GameObject child = new GameObject(childName, true, parent.gameObjectRef.isPrefabTemplate);
            child.builtOnLookup = true;
            child.transform.SetParent(parent, false);
            return child.transform;
        }

        // ---------------- components and lifecycle ----------------

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.gameObjectRef = go;
            if (IsUiComponentType(c.GetType())) EnsureRectTransform(go);
            go.components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            mb.creationOrder = ++creationCounter;
            behaviours.Add(mb);
            if (!building && go.activeInHierarchy) ActivateBehaviour(mb);
        }

        static void ActivateBehaviour(MonoBehaviour mb)
        {
            if (mb.isDestroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (!mb.isDestroyed && mb.enabled && !mb.onEnableCalled && mb.gameObjectRef.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        static void DeactivateBehaviour(MonoBehaviour mb)
        {
            if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                CallMessage(mb, "OnDisable", null);
            }
        }

        // the objects of the subtree whose activeInHierarchy follows the root's change
        static List<GameObject> AffectedSubtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject g = t.gameObjectRef;
                if (g.isDestroyed) continue;
                if (g != root && !g.activeSelf) continue;
                list.Add(g);
                for (int i = t.childList.Count - 1; i >= 0; i--) stack.Push(t.childList[i]);
            }
            return list;
        }

        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            foreach (GameObject g in AffectedSubtree(root))
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.isDestroyed || building && !mb.awoken) continue;
                    if (active)
                    {
                        if (g.activeInHierarchy) ActivateBehaviour(mb);
                    }
                    else
                    {
                        DeactivateBehaviour(mb);
                        // deactivating an object stops its coroutines (disabling a script does not)
                        StopCoroutines(mb, c => true);
                    }
                }
                if (!active) StubPhysics.ObjectDeactivated(g);
            }
        }

        internal static void BehaviourEnabledChanged(Behaviour b, bool enabled)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || b.gameObjectRef == null) return;
            if (!mb.gameObjectRef.activeInHierarchy || !mb.awoken) return;
            if (enabled) ActivateBehaviour(mb);
            else DeactivateBehaviour(mb);
        }

        /// <summary>Runs the build (a scene, a batch of objects) with Awake/OnEnable held back, then wakes what it made,
        /// as Unity loads a whole scene before the first Awake. SceneManager's loads go through it.</summary>
        public static void Build(Action build)
        {
            bool was = building;
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = was;
            }
            if (!building) WakePending();
        }

        // Awake / OnEnable for the scripts on active objects that have not woken yet, in the order they were added
        static void WakePending()
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.awoken || mb.isDestroyed || mb.gameObjectRef == null || mb.gameObjectRef.isPrefabTemplate) continue;
                if (mb.gameObjectRef.activeInHierarchy) ActivateBehaviour(mb);
            }
        }

        // ---------------- messages by name ----------------

        static readonly Dictionary<ValueTuple<Type, string, int>, MethodInfo> messageCache = new Dictionary<ValueTuple<Type, string, int>, MethodInfo>();

        // the instance method of that name (private ones and those of base classes too) with that many parameters (-1: any)
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = ValueTuple.Create(type, name, argCount);
            lock (messageCache)
            {
                MethodInfo m;
                if (messageCache.TryGetValue(key, out m)) return m;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(mi => mi.Name == name && !mi.IsGenericMethodDefinition && (argCount < 0 || mi.GetParameters().Length == argCount));
                    if (m != null) break;
                }
                messageCache[key] = m;
                return m;
            }
        }

        internal static bool HasMessage(MonoBehaviour mb, string name)
        {
            return FindMethod(mb.GetType(), name, 0) != null;
        }

        static readonly HashSet<string> frameMessages = new HashSet<string> { "Update", "LateUpdate", "FixedUpdate", "Awake", "OnEnable", "OnDisable", "OnDestroy", "OnGUI" };

        /// <summary>Calls the named method (private too) with no argument or with the one argument; false when there is none.
        /// Exceptions are logged and kept in Exceptions, as Unity logs and goes on.</summary>
        public static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            if (ReferenceEquals(mb, null) || mb.isDestroyed) return false;
            MethodInfo m = arg == null ? FindMethod(mb.GetType(), name, 0) : null;
            if (m == null) m = FindMethod(mb.GetType(), name, 1);
            if (m == null && arg != null) m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
            object result;
            try
            {
                result = m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return true;
            }
            catch (Exception e)
            {
                ReportException(e);
                return true;
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null && !frameMessages.Contains(name)) StartCoroutine(mb, routine, name);
            return true;
        }

        internal static void ReportException(Exception e)
        {
            lock (Exceptions) Exceptions.Add(e);
            // shown even when the game has switched its logger off (Debug.logger.logEnabled = false)
            Debug.Emit(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
        }

        internal static IEnumerator InvokeForEnumerator(MonoBehaviour mb, string methodName, object value)
        {
            MethodInfo m = value == null ? FindMethod(mb.GetType(), methodName, 0) : FindMethod(mb.GetType(), methodName, 1);
            if (m == null) m = FindMethod(mb.GetType(), methodName, -1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
            object[] args = m.GetParameters().Length == 1 ? new object[] { value } : m.GetParameters().Length == 0 ? null : null;
            if (m.GetParameters().Length > 1) return null;
            try
            {
                return (IEnumerator)m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every live script.</summary>
        public static void SendApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        /// <summary>Sends OnApplicationFocus(focus) to every live script.</summary>
        public static void SendApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

        internal static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.isDestroyed && !mb.gameObjectRef.isPrefabTemplate && mb.gameObjectRef.activeInHierarchy) CallMessage(mb, message, arg);
        }
    }
}
