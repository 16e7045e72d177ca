// Stand-in for Unity's UnityEngine.GameObject (engine not available): active state, tag/layer, components, Find, the prefab rule.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        bool activeSelfFlag = true;
        string tagValue = "Untagged";

        // prefab rule (DESIGN.md): objects of an asset (Resources.Load, their copies, scene objects the host marks)
        // build a child looked up by path and a concrete component fetched with GetComponent on that lookup/fetch
        internal bool fromAsset;
        internal bool builtOnLookup; // made by the prefab rule, not by the asset's own layout
        // true for the template objects Resources.Load hands out (never in a scene, no messages)
        internal bool isPrefabTemplate;
        internal bool dontDestroyOnLoad;
        internal int creationOrder;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, false, false)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool asset, bool template)
        {
            this.name = name;
            fromAsset = asset;
            isPrefabTemplate = template;
            transformComponent = asset ? new RectTransform() : new Transform();
            transformComponent.gameObjectRef = this;
            components.Add(transformComponent);
            StubEngine.Register(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return transformComponent; } }

        public string tag
        {
            get { return tagValue; }
            // Any string is taken as a tag and null becomes "Untagged"; Unity rejects a tag that
            // is not defined in the project's tag list.
            set { tagValue = value ?? "Untagged"; }
        }

        public bool CompareTag(string tag) { return tagValue == tag; }

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf { get { return activeSelfFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                if (isDestroyed || isPrefabTemplate) return false;
                Transform t = transformComponent;
                while (t != null)
                {
                    if (!t.gameObjectRef.activeSelfFlag) return false;
                    t = t.parentTransform;
                }
                return true;
            }
        }

        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        /// <summary>
        /// Always the active scene; Unity gives the scene the object belongs to, which can differ
        /// when several scenes are loaded.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || isDestroyed) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            bool after = activeInHierarchy;
            if (before != after) StubEngine.HierarchyActiveChanged(this, after);
        }

        [Obsolete] public void SetActiveRecursively(bool state) { SetActive(state); }

        // ---------------- components ----------------

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transformComponent;
            if (componentType == typeof(RectTransform)) return StubEngine.EnsureRectTransform(this);
            if (componentType.IsAbstract || componentType.IsInterface || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add " + componentType);
                return null;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            StubEngine.AttachComponent(this, c);
            return c;
        }

        public Component AddComponent(string className)
        {
            Type t = StubEngine.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.isDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        // the prefab rule: on an asset object a missing concrete component is added on its fetch
        internal Component FetchComponent(Type type, bool allowBuild)
        {
            Component c = FindComponent(type);
            if (c != null) return c;
            if (type == typeof(RectTransform) && (fromAsset || StubEngine.IsUiType(this))) return StubEngine.EnsureRectTransform(this);
            // The prefab rule: on an asset object a missing buildable component is added by the
            // fetch, and a RectTransform is made for asset or UI objects; Unity's GetComponent
            // never adds a component and returns null.
            if (allowBuild && fromAsset && !isDestroyed && StubEngine.CanBuild(type)) return AddComponent(type);
            return null;
        }

        public T GetComponent<T>() { return (T)(object)FetchComponent(typeof(T), true); }
        public Component GetComponent(Type type) { return FetchComponent(type, true); }
        public Component GetComponent(string type)
        {
            Type t = StubEngine.FindType(type);
            return t == null ? null : FetchComponent(t, true);
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component found = StubEngine.SearchChildren(this, type, includeInactive).FirstOrDefault();
            if (found != null) return found;
            // Also the prefab rule: with nothing found below, an asset object gets the component
            // added to itself, where Unity would return null.
            if (fromAsset && StubEngine.CanBuild(type)) return AddComponent(type);
            return null;
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        /// <summary>
        /// Matches components on inactive objects too; Unity's GetComponentInParent without
        /// includeInactive skips objects that are not active.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
            {
                Component c = t.gameObjectRef.FindComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() { return components.Where(c => !c.isDestroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return StubEngine.SearchChildren(this, typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return StubEngine.SearchChildren(this, type, includeInactive).ToArray(); }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = transformComponent; t != null; t = t.parentTransform)
                if (includeInactive || t.gameObjectRef.activeInHierarchy) list.AddRange(t.gameObjectRef.GetComponents<T>());
            return list.ToArray();
        }

        // ---------------- messages ----------------

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                any |= StubEngine.CallMessage(mb, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored, so no error is logged when nothing receives the
            // message; Unity logs one under RequireReceiver.
            foreach (MonoBehaviour mb in StubEngine.SearchChildren(this, typeof(MonoBehaviour), false).Cast<MonoBehaviour>().ToList())
                StubEngine.CallMessage(mb, methodName, parameter);
        }

        // ---------------- finds ----------------

        // Finds an active object by name, or by path ("A/B") from a root object; only objects that exist
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in StubEngine.LiveObjects().Where(g => g.transform.parent == null && g.name == parts[0]).ToList())
                {
                    Transform t = root.transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindExisting(parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                if (rooted) return null;
                // a relative path may start anywhere
                foreach (GameObject g in StubEngine.LiveObjects().Where(g => g.name == parts[0]).ToList())
                {
                    Transform t = g.transform;
                    for (int i = 1; i < parts.Length && t != null; i++) t = t.FindExisting(parts[i]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return StubEngine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An undefined tag just finds nothing here, while Unity throws a UnityException for it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) { return StubEngine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return StubEngine.LiveObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

        /// <summary>
        /// Only a bare object named after the type; Unity's primitive also gets a mesh filter, a
        /// mesh renderer and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) { return new GameObject(type.ToString()); }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
