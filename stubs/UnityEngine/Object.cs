// Stand-in for Unity's UnityEngine.Object (engine not available): names, fake-null after Destroy, Instantiate copies, finds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId = 1;
        int instanceId = nextId++;
        string objName = "";

        // true once destroyed (end of frame after Destroy, or at once for DestroyImmediate): compares equal to null then, as in Unity
        internal bool isDestroyed;

        public virtual string name
        {
            get { return objName; }
            set { objName = value ?? ""; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return instanceId; }

        internal void NewIdentity() { instanceId = nextId++; isDestroyed = false; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.isDestroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---------------- Instantiate ----------------

        public static Object Instantiate(Object original) { return StubEngine.CloneObject(original, null, null, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return StubEngine.CloneObject(original, parent, null, null, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return StubEngine.CloneObject(original, parent, null, null, instantiateInWorldSpace); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return StubEngine.CloneObject(original, null, position, rotation, true); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return StubEngine.CloneObject(original, parent, position, rotation, true); }
        public static T Instantiate<T>(T original) where T : Object { return (T)StubEngine.CloneObject(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)StubEngine.CloneObject(original, parent, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)StubEngine.CloneObject(original, parent, null, null, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)StubEngine.CloneObject(original, null, position, rotation, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)StubEngine.CloneObject(original, parent, position, rotation, true); }

        // ---------------- Destroy ----------------

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { StubEngine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { StubEngine.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored and the object is always destroyed, whereas
        /// Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { StubEngine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { StubEngine.MarkDontDestroy(target); }

        // ---------------- Find ----------------

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return StubEngine.FindObjects(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return StubEngine.FindObjects(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return StubEngine.FindObjects(type).ToArray(); }
    }
}
