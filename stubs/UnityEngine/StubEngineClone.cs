// Stand-in for Unity's Object.Instantiate (engine not available): copies a GameObject hierarchy with its components,
// field values copied as Unity's serializer would, references into the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class StubEngine
    {
        /// <summary>
        /// Copies a GameObject hierarchy for Instantiate: CloneTree builds the copy while wakeups
        /// are held back and maps each original object, component and transform to its copy,
        /// CopyFields then fills the copied components' fields through TryCopyValue, pointing
        /// references into the hierarchy at their copies, and the copy is then placed and, when
        /// active and not inside a build, woken.
        /// </summary>
        static readonly Assembly stubAssembly = typeof(StubEngine).Assembly;

        internal static Object CloneObject(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace)
        {
            if (ReferenceEquals(original, null) || original.isDestroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (sourceGo == null)
            {
                // an asset (sprite, material, ...): a copy of its values
                Object copy = (Object)CopyObjectShallow(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool wasBuilding = building;
            building = true;
            GameObject clone;
            try
            {
                clone = CloneTree(sourceGo.transform, map);
                foreach (KeyValuePair<object, object> kv in map.ToList())
                {
                    Component from = kv.Key as Component;
                    if (from != null && !(from is Transform)) CopyFields(from, (Component)kv.Value, map);
                }
            }
            finally
            {
                building = wasBuilding;
            }
            clone.name = sourceGo.name + "(Clone)";
            Transform ct = clone.transform;
            if (position.HasValue)
            {
                ct.localPos = position.Value;
                ct.localRot = rotation ?? Quaternion.identity;
                if (parent != null) ct.SetParent(parent, true);
            }
            else if (parent != null)
            {
                ct.SetParent(parent, worldSpace);
            }
            else
            {
                // a copy without a parent stands where the original stands in the world
                ct.localPos = sourceGo.transform.position;
                ct.localRot = sourceGo.transform.rotation;
            }
            // Awake / OnEnable for the whole copy, as Instantiate does before it returns
            if (!building && clone.activeInHierarchy) HierarchyActiveChanged(clone, true);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(Transform source, Dictionary<object, object> map)
        {
            GameObject sg = source.gameObjectRef;
            GameObject g = new GameObject(sg.name, sg.fromAsset, false);
            g.builtOnLookup = sg.builtOnLookup;
            if (source is RectTransform && !(g.transformComponent is RectTransform)) EnsureRectTransform(g);
            Transform t = g.transform;
            map[sg] = g;
            t.localPos = source.localPos;
            t.localRot = source.localRot;
            t.localScl = source.localScl;
            RectTransform srt = source as RectTransform, drt = t as RectTransform;
            if (srt != null && drt != null)
            {
                drt.anchorMin = srt.anchorMin;
                drt.anchorMax = srt.anchorMax;
                drt.pivot = srt.pivot;
                drt.sizeDelta = srt.sizeDelta;
            }
            g.tag = sg.tag;
            g.layer = sg.layer;
            g.isStatic = sg.isStatic;
            if (!sg.activeSelf) g.SetActive(false);
            foreach (Component c in sg.components)
            {
                if (c.isDestroyed || c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                AttachComponent(g, copy);
                map[c] = copy;
            }
            t = g.transform;
            map[source] = t;
            foreach (Transform child in source.childList)
            {
                if (child.isDestroyed) continue;
                GameObject cg = CloneTree(child, map);
                cg.transform.parentTransform = t;
                t.childList.Add(cg.transform);
            }
            return g;
        }

        // Unity copies what its serializer keeps: public fields and [SerializeField] ones of scripts; the stand-ins'
        // own components (engine and plug-ins) keep all their state but [NonSerialized] fields (runtime state).
        // UnityEvent fields keep the copy's own fresh event: runtime listeners are not copied, as in Unity.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Behaviour fb = from as Behaviour;
            if (fb != null) ((Behaviour)to).enabledFlagInternal = fb.enabledFlagInternal;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineSide = t.Assembly == stubAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !engineSide) continue;
                    if (!engineSide && !IsSerializedField(f)) continue;
                    if (IsUnityEventType(f.FieldType)) continue;
                    object value = f.GetValue(from);
                    object copied;
                    if (!TryCopyValue(value, map, !engineSide, 0, out copied)) continue;
                    f.SetValue(to, copied);
                }
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsStatic) return false;
            if (f.IsDefined(typeof(CompilerGeneratedAttribute), false)) return false;
            if (f.IsPublic) return true;
            return f.IsDefined(typeof(SerializeField), false);
        }

        static bool IsUnityEventType(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                if (t.Namespace == "UnityEngine.Events" && t.Name.StartsWith("UnityEvent")) return true;
            return false;
        }

        static bool TryCopyValue(object value, Dictionary<object, object> map, bool serializerRules, int depth, out object copied)
        {
            copied = value;
            // A null field stays null in the copy here, whereas Unity's serializer gives a null
            // field of a game's [Serializable] class a fresh instance in the copy.
            if (value == null) return true;
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal) return true;
            Object uo = value as Object;
            if (uo != null)
            {
                object mapped;
                if (map.TryGetValue(uo, out mapped)) copied = mapped;
                return true;
            }
            if (vt.IsValueType) return true;
            if (value is Delegate) return !serializerRules;
            if (depth > 8) return !serializerRules;
            Array arr = value as Array;
            if (arr != null)
            {
                // A multi-dimensional array is shared by reference with the original in this stub,
                // whereas Unity's serializer does not keep such arrays, so there the copy keeps
                // its own initial value.
                if (arr.Rank != 1) return true;
                Array na = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    object e;
                    if (TryCopyValue(arr.GetValue(i), map, serializerRules, depth + 1, out e)) na.SetValue(e, i);
                }
                copied = na;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)value)
                {
                    object e;
                    list.Add(TryCopyValue(item, map, serializerRules, depth + 1, out e) ? e : null);
                }
                copied = list;
                return true;
            }
            if (serializerRules)
            {
                // a [Serializable] class of the game's is copied field by field; anything else the serializer skips
                if (!vt.IsDefined(typeof(SerializableAttribute), false) || vt.Assembly == typeof(object).Assembly) return false;
                object inst;
                try { inst = Activator.CreateInstance(vt, true); }
                catch { return false; }
                foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!IsSerializedField(f)) continue;
                    object e;
                    if (TryCopyValue(f.GetValue(value), map, true, depth + 1, out e)) f.SetValue(inst, e);
                }
                copied = inst;
                return true;
            }
            if (value is IDictionary && vt.IsGenericType)
            {
                try
                {
                    IDictionary nd = (IDictionary)Activator.CreateInstance(vt);
                    foreach (DictionaryEntry de in (IDictionary)value) nd[de.Key] = de.Value;
                    copied = nd;
                }
                catch { }
                return true;
            }
            return true;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static object CopyObjectShallow(Object o)
        {
            Object copy = (Object)memberwiseClone.Invoke(o, null);
            copy.NewIdentity();
            return copy;
        }
    }
}
