// Stand-in for Unity's UnityEngine.Transform / RectTransform (engine not available): hierarchy, sibling order,
// local and world position/rotation/scale, Find by path (with the prefab rule), RectTransform layout values as state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> childList = new List<Transform>();
        internal Vector3 localPos = Vector3.zero;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;

        public bool hasChanged { get; set; }

        // ---------------- hierarchy ----------------

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount { get { return childList.Count; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            if (ReferenceEquals(p, null) || p.isDestroyed) p = null;
            if (p != null && p.IsChildOf(this))
            {
                Debug.LogError("SetParent: cannot make a transform a child of its own child");
                return;
            }
            GameObject go = gameObjectRef;
            bool wasActive = go.activeInHierarchy;
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            if (parentTransform != null) parentTransform.childList.Remove(this);
            parentTransform = p;
            if (p != null)
            {
                p.childList.Add(this);
                // children of asset objects are asset objects too (prefab rule)
                if (p.gameObjectRef.fromAsset) MarkAssetTree(this);
                if (p.gameObjectRef.isPrefabTemplate != go.isPrefabTemplate) SetTemplate(this, p.gameObjectRef.isPrefabTemplate);
            }
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            hasChanged = true;
            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive) StubEngine.HierarchyActiveChanged(go, nowActive);
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        static void MarkAssetTree(Transform t)
        {
            t.gameObjectRef.fromAsset = true;
            foreach (Transform c in t.childList) MarkAssetTree(c);
        }

        static void SetTemplate(Transform t, bool template)
        {
            t.gameObjectRef.isPrefabTemplate = template;
            foreach (Transform c in t.childList) SetTemplate(c, template);
        }

        // on an asset object a missing child by index is built too (blank children up to it), like a path lookup
        public Transform GetChild(int index)
        {
            if (index >= childList.Count && index < 1000 && gameObjectRef.fromAsset && !isDestroyed)
                while (childList.Count <= index) StubEngine.BuildAssetChild(this, "Child" + childList.Count);
            if (index < 0 || index >= childList.Count) throw new UnityException("Transform child out of bounds");
            return childList[index];
        }

        public IEnumerator GetEnumerator() { return childList.ToList().GetEnumerator(); }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform) if (t == parent) return true;
            return false;
        }

        public void DetachChildren()
        {
            foreach (Transform c in childList.ToList()) c.SetParent(null, true);
        }

        public int GetSiblingIndex() { return parentTransform == null ? StubEngine.RootIndex(this) : parentTransform.childList.IndexOf(this); }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, whereas Unity reorders root objects within
            // their scene.
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.childList;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        // child by name without building (GameObject.Find, host paths)
        internal Transform FindExisting(string childName)
        {
            foreach (Transform c in childList) if (!c.isDestroyed && c.gameObjectRef.name == childName) return c;
            return null;
        }

        // Find by name or path 'a/b'; on an asset object a missing child on the path is built (prefab rule)
        public Transform Find(string name)
        {
            if (name == null) return null;
            if (name.Length == 0) return this;
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = part == ".." ? t.parentTransform : t.FindExisting(part);
                if (next == null)
                {
                    if (!t.gameObjectRef.fromAsset || t.isDestroyed) return null;
                    next = StubEngine.BuildAssetChild(t, part);
                }
                t = next;
            }
            return t;
        }

        [Obsolete("FindChild has been deprecated. Use Find instead")]
        public Transform FindChild(string name) { return Find(name); }

        // ---------------- local values ----------------

        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); hasChanged = true; } }

        // ---------------- world values ----------------

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRot : parentTransform.rotation * localRot; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (Transform t = parentTransform; t != null; t = t.parentTransform) s = Vector3.Scale(s, t.localScl);
                return s;
            }
        }

        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRot * Vector3.Scale(p, localScl) + localPos;
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }

        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            v = Quaternion.Inverse(localRot) * (v - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo == null ? translation : relativeTo.TransformDirection(translation);
        }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position); }
        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 sizeValue = new Vector2(100f, 100f);

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        // the position of the pivot relative to the anchors: kept as the local x/y
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPosition = new Vector3(value.x, value.y, localPos.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPos; }
            set { localPosition = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeValue; }
            set { sizeValue = value; hasChanged = true; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeValue, pivot); }
            set
            {
                Vector2 max = offsetMax;
                sizeValue = max - value;
                anchoredPosition = value + Vector2.Scale(sizeValue, pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeValue, Vector2.one - pivot); }
            set
            {
                Vector2 min = offsetMin;
                sizeValue = value - min;
                anchoredPosition = min + Vector2.Scale(sizeValue, pivot);
            }
        }

        // the rectangle in local space: the size (sizeDelta, anchors taken as together) around the pivot
        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeValue.x, -pivot.y * sizeValue.y, sizeValue.x, sizeValue.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeValue.x = size; else sizeValue.y = size;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            // Only the size along the edge's axis changes in this stub; the inset is ignored and
            // anchors and position stay as they were, while Unity anchors the rect to that edge
            // and offsets it by the inset.
            if (edge == Edge.Left || edge == Edge.Right) sizeValue.x = size; else sizeValue.y = size;
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
        }

        /// <summary>
        /// Empty here, since the rect values are stored state with no layout to recompute, unlike
        /// Unity, which recalculates the rect transforms.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
