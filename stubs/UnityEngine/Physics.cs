// Stand-in for Unity's 2D/3D physics classes (engine not available): Collider2D / BoxCollider2D / CircleCollider2D /
// EdgeCollider2D / PolygonCollider2D / Rigidbody2D / Collider / BoxCollider / SphereCollider / Rigidbody, Physics and
// Physics2D queries on the colliders' world bounds, and the trigger messages (OnTriggerEnter2D / Stay2D / Exit2D) each frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        int mask;
        /// <summary>
        /// Only these six built-in layer names are known, so NameToLayer gives -1 and GetMask drops
        /// any layer named in the project settings, where Unity returns that layer's index.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : ""; }
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;
        public float bounciness { get; set; }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
        public float rotation { get { return transform.eulerAngles.z; } set { transform.eulerAngles = new Vector3(0, 0, value); } }
        public void MovePosition(Vector2 p) { position = p; }
        public void MoveRotation(float angle) { rotation = angle; }
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        /// <summary>
        /// The velocity changes at once here, while Unity applies a Force-mode force during the
        /// next physics step.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force / Math.Max(mass, 1e-4f) : force * Time.fixedDeltaTime / Math.Max(mass, 1e-4f); }
        public void Sleep() { velocity = Vector2.zero; }
        /// <summary>
        /// WakeUp does nothing and IsAwake is always true, whereas in Unity IsAwake is false after
        /// Sleep until the body is woken.
        /// </summary>
        public void WakeUp() { }
        public bool IsSleeping() { return velocity == Vector2.zero; }
        public bool IsAwake() { return true; }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // world-space shape: an axis-aligned box, or a circle when radius >= 0
        internal abstract void WorldShape(out Vector2 center, out Vector2 half, out float radius);

        public Bounds bounds
        {
            get
            {
                Vector2 c, h;
                float r;
                WorldShape(out c, out h, out r);
                if (r >= 0f) h = new Vector2(r, r);
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(h.x * 2f, h.y * 2f, 0f));
            }
        }

        internal Vector2 WorldCenter()
        {
            Vector3 p = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
            return new Vector2(p.x, p.y);
        }

        internal Vector2 AbsScale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
        }

        public bool OverlapPoint(Vector2 point) { return StubPhysics.Contains(this, point); }
        public bool IsTouching(Collider2D collider) { return collider != null && StubPhysics.Overlap(this, collider); }
        public bool IsTouchingLayers() { return StubPhysics.All2D().Any(o => o != this && StubPhysics.Overlap(this, o)); }
        public bool IsTouchingLayers(int layerMask) { return StubPhysics.All2D().Any(o => o != this && (layerMask & (1 << o.gameObject.layer)) != 0 && StubPhysics.Overlap(this, o)); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }

        internal override void WorldShape(out Vector2 center, out Vector2 half, out float radius)
        {
            center = WorldCenter();
            Vector2 s = AbsScale();
            // The transform's rotation is ignored, so the box stays axis-aligned in world space,
            // where Unity's box turns with the object.
            half = new Vector2(size.x * s.x / 2f + edgeRadius, size.y * s.y / 2f + edgeRadius);
            radius = -1f;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override void WorldShape(out Vector2 center, out Vector2 half, out float r)
        {
            center = WorldCenter();
            Vector2 s = AbsScale();
            r = radius * Math.Max(s.x, s.y);
            half = new Vector2(r, r);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public float edgeRadius { get; set; }
        public int pointCount { get { return points == null ? 0 : points.Length; } }
        public int edgeCount { get { return Math.Max(0, pointCount - 1); } }
        public void Reset() { points = new[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) }; }

        internal override void WorldShape(out Vector2 center, out Vector2 half, out float radius)
        {
            // The edge chain is tested as the axis-aligned box around its world points, grown by
            // edgeRadius, not as line segments as in Unity.
            StubPhysics.PointsShape(this, points, edgeRadius, out center, out half);
            radius = -1f;
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public int pathCount { get; set; } = 1;
        /// <summary>
        /// GetPath returns and SetPath replaces the one points array whatever the index, so
        /// pathCount does not give separate paths as it does in Unity.
        /// </summary>
        public Vector2[] GetPath(int index) { return points; }
        public void SetPath(int index, Vector2[] points) { this.points = points; }

        internal override void WorldShape(out Vector2 center, out Vector2 half, out float radius)
        {
            // The polygon is tested as the axis-aligned box around its world points, so concave or
            // rotated shapes cover more area than in Unity.
            StubPhysics.PointsShape(this, points, 0f, out center, out half);
            radius = -1f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Vector2 centroid { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool callbacksOnDisable { get; set; } = true;

        static IEnumerable<Collider2D> Query(int layerMask)
        {
            return StubPhysics.All2D().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return OverlapPointAll(point, layerMask).FirstOrDefault(); }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { return Query(layerMask).Where(c => StubPhysics.Contains(c, point)).ToArray(); }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return OverlapCircleAll(point, radius, layerMask).FirstOrDefault(); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) { return Query(layerMask).Where(c => StubPhysics.OverlapCircle(c, point, radius)).ToArray(); }
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return OverlapBoxAll(point, size, angle, layerMask).FirstOrDefault(); }
        /// <summary>
        /// The angle argument is ignored and the query box stays axis-aligned, unlike Unity, which
        /// rotates it.
        /// </summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) { return Query(layerMask).Where(c => StubPhysics.OverlapBox(c, point, size / 2f)).ToArray(); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Ray ray = new Ray(new Vector3(origin.x, origin.y, 0f), new Vector3(direction.x, direction.y, 0f));
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Query(layerMask))
            {
                Bounds b = c.bounds;
                b.center = new Vector3(b.center.x, b.center.y, 0f);
                b.size = new Vector3(b.size.x, b.size.y, 1f);
                float d;
                if (b.IntersectRay(ray, out d) && d <= distance)
                {
                    if (!queriesStartInColliders && d == 0f) continue;
                    Vector3 p = ray.GetPoint(d);
                    // Hits are taken against each collider's bounding box and the normal is left
                    // zero, where Unity returns the surface normal of the actual shape.
                    hits.Add(new RaycastHit2D { collider = c, point = new Vector2(p.x, p.y), distance = d, fraction = float.IsInfinity(distance) ? 0f : d / distance, centroid = new Vector2(p.x, p.y) });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(start, end - start, (end - start).magnitude, layerMask);
        }

        /// <summary>
        /// Both calls do nothing here, so ignored pairs still get trigger messages from the frame
        /// pass, unlike in Unity.
        /// </summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }

    // ---------------- 3D ----------------

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        internal abstract Bounds WorldBounds();
        public Bounds bounds { get { return WorldBounds(); } }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float d;
            hitInfo = default(RaycastHit);
            if (!bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
            // The hit is tested against the bounding box, and the normal is the reversed ray
            // direction rather than the surface normal Unity gives.
            hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            // The size is scaled but not rotated, so a turned box gets bounds of its unrotated
            // size, unlike Unity.
            return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds WorldBounds()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return new Bounds(transform.TransformPoint(center), new Vector3(r * 2f, r * 2f, r * 2f));
        }
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void MovePosition(Vector3 p) { position = p; }
        public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime / Math.Max(mass, 1e-4f); }
        /// <summary>
        /// The mode is ignored and every force is applied as Force mode, scaled by fixedDeltaTime
        /// and mass, whereas Unity handles Impulse, Acceleration and VelocityChange differently.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { AddForce(force); }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static IEnumerable<Collider> Query(int layerMask)
        {
            return StubEngine.AllObjects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled && (queriesHitTriggers || !c.isTrigger));
        }

        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit h;
            return Raycast(new Ray(origin, direction), out h, maxDistance, layerMask);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Query(layerMask))
            {
                RaycastHit h;
                if (c.Raycast(ray, out h, maxDistance)) hits.Add(h);
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return Query(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 closest = Vector3.Max(b.min, Vector3.Min(position, b.max));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
        }
    }

    // the frame's 2D trigger pass and the shape tests
    static class StubPhysics
    {
        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        internal static IEnumerable<Collider2D> All2D()
        {
            foreach (GameObject g in StubEngine.LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    Collider2D col = c as Collider2D;
                    if (col != null && !col.isDestroyed && col.enabled) yield return col;
                }
            }
        }

        internal static void PointsShape(Collider2D c, Vector2[] pts, float pad, out Vector2 center, out Vector2 half)
        {
            if (pts == null || pts.Length == 0)
            {
                center = c.WorldCenter();
                half = new Vector2(pad, pad);
                return;
            }
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Vector2 p in pts)
            {
                Vector3 w = c.transform.TransformPoint(new Vector3(p.x + c.offset.x, p.y + c.offset.y, 0f));
                minX = Math.Min(minX, w.x); maxX = Math.Max(maxX, w.x);
                minY = Math.Min(minY, w.y); maxY = Math.Max(maxY, w.y);
            }
            center = new Vector2((minX + maxX) / 2f, (minY + maxY) / 2f);
            half = new Vector2((maxX - minX) / 2f + pad, (maxY - minY) / 2f + pad);
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 ca, ha, cb, hb;
            float ra, rb;
            a.WorldShape(out ca, out ha, out ra);
            b.WorldShape(out cb, out hb, out rb);
            if (ra >= 0f && rb >= 0f) return (ca - cb).sqrMagnitude < (ra + rb) * (ra + rb);
            if (ra >= 0f) return CircleBox(ca, ra, cb, hb);
            if (rb >= 0f) return CircleBox(cb, rb, ca, ha);
            return Math.Abs(ca.x - cb.x) < ha.x + hb.x && Math.Abs(ca.y - cb.y) < ha.y + hb.y;
        }

        static bool CircleBox(Vector2 cc, float r, Vector2 bc, Vector2 bh)
        {
            float dx = Math.Max(Math.Abs(cc.x - bc.x) - bh.x, 0f);
            float dy = Math.Max(Math.Abs(cc.y - bc.y) - bh.y, 0f);
            return dx * dx + dy * dy < r * r;
        }

        internal static bool Contains(Collider2D c, Vector2 p)
        {
            Vector2 center, half;
            float r;
            c.WorldShape(out center, out half, out r);
            if (r >= 0f) return (p - center).sqrMagnitude <= r * r;
            return Math.Abs(p.x - center.x) <= half.x && Math.Abs(p.y - center.y) <= half.y;
        }

        internal static bool OverlapCircle(Collider2D c, Vector2 p, float radius)
        {
            Vector2 center, half;
            float r;
            c.WorldShape(out center, out half, out r);
            if (r >= 0f) return (p - center).sqrMagnitude <= (r + radius) * (r + radius);
            return CircleBox(p, radius, center, half) || Contains(c, p);
        }

        internal static bool OverlapBox(Collider2D c, Vector2 p, Vector2 h)
        {
            Vector2 center, half;
            float r;
            c.WorldShape(out center, out half, out r);
            if (r >= 0f) return CircleBox(center, r, p, h);
            return Math.Abs(p.x - center.x) <= half.x + h.x && Math.Abs(p.y - center.y) <= half.y + h.y;
        }

        static long Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            if (x > y) { int t = x; x = y; y = t; }
            return ((long)x << 32) | (uint)y;
        }

        static void Send(Collider2D to, Collider2D other, string message)
        {
            if (to.isDestroyed || to.gameObject == null || to.gameObject.isDestroyed || !to.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                StubEngine.CallMessage(mb, message, other);
        }

        struct Shape
        {
            public Collider2D Col;
            public GameObject Go;
            public Vector2 Center, Half;
            public float Radius;
            public bool Trigger;
            public float MinX, MaxX, MinY, MaxY;
        }

        // the body on the collider's own object (read without building one)
        static Rigidbody2D Body(GameObject g) { return g.components.OfType<Rigidbody2D>().FirstOrDefault(); }

        static bool Overlap(ref Shape a, ref Shape b)
        {
            if (a.Radius >= 0f && b.Radius >= 0f) return (a.Center - b.Center).sqrMagnitude < (a.Radius + b.Radius) * (a.Radius + b.Radius);
            if (a.Radius >= 0f) return CircleBox(a.Center, a.Radius, b.Center, b.Half);
            if (b.Radius >= 0f) return CircleBox(b.Center, b.Radius, a.Center, a.Half);
            return Math.Abs(a.Center.x - b.Center.x) < a.Half.x + b.Half.x && Math.Abs(a.Center.y - b.Center.y) < a.Half.y + b.Half.y;
        }

        // one pass a frame: overlapping pairs where one is a trigger get Enter (new), Stay (kept), Exit (gone);
        // the shapes are taken once and swept along x
        internal static void Step()
        {
            List<Shape> shapes = new List<Shape>();
            foreach (Collider2D col in All2D())
            {
                Shape sh = new Shape { Col = col, Go = col.gameObject, Trigger = col.isTrigger };
                col.WorldShape(out sh.Center, out sh.Half, out sh.Radius);
                Vector2 ext = sh.Radius >= 0f ? new Vector2(sh.Radius, sh.Radius) : sh.Half;
                sh.MinX = sh.Center.x - ext.x; sh.MaxX = sh.Center.x + ext.x;
                sh.MinY = sh.Center.y - ext.y; sh.MaxY = sh.Center.y + ext.y;
                shapes.Add(sh);
            }
            // solid contacts: a collider on a dynamic Rigidbody2D (a trigger too: the other players' bodies) is pushed out of
            // the solid colliders that have no body (walls), along the shorter overlap
            foreach (Shape mover in shapes.Where(x => Body(x.Go) != null && !Body(x.Go).isKinematic))
            {
                Shape m = mover;
                foreach (Shape w in shapes.Where(x => !x.Trigger && Body(x.Go) == null))
                {
                    float ox = Math.Min(m.MaxX, w.MaxX) - Math.Max(m.MinX, w.MinX), oy = Math.Min(m.MaxY, w.MaxY) - Math.Max(m.MinY, w.MinY);
                    if (ox <= 0f || oy <= 0f) continue;
                    // Unlike Unity's solver, the wall push moves only the transform position along
                    // one axis and leaves the body's velocity unchanged.
                    float dx = ox < oy ? (m.Center.x < w.Center.x ? -ox : ox) : 0f, dy = ox < oy ? 0f : (m.Center.y < w.Center.y ? -oy : oy);
                    m.Center += new Vector2(dx, dy); m.MinX += dx; m.MaxX += dx; m.MinY += dy; m.MaxY += dy;
                    m.Go.transform.position += new Vector3(dx, dy, 0f);
                }
            }
            Shape[] arr = shapes.OrderBy(x => x.MinX).ToArray();
            Dictionary<long, KeyValuePair<Collider2D, Collider2D>> now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < arr.Length; i++)
            {
                for (int j = i + 1; j < arr.Length && arr[j].MinX <= arr[i].MaxX; j++)
                {
                    // Pairs are reported whether or not either side has a Rigidbody2D, while Unity
                    // sends trigger messages only when a Rigidbody2D is involved.
                    if (!arr[i].Trigger && !arr[j].Trigger) continue;
                    if (ReferenceEquals(arr[i].Go, arr[j].Go)) continue;
                    if (arr[j].MinY > arr[i].MaxY || arr[j].MaxY < arr[i].MinY) continue;
                    if (!Overlap(ref arr[i], ref arr[j])) continue;
                    Collider2D a = arr[i].Col, b = arr[j].Col;
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider2D t = a; a = b; b = t; }
                    now[Key(a, b)] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                }
            }
            foreach (var kv in contacts.ToList())
            {
                if (now.ContainsKey(kv.Key)) continue;
                contacts.Remove(kv.Key);
                Send(kv.Value.Key, kv.Value.Value, "OnTriggerExit2D");
                Send(kv.Value.Value, kv.Value.Key, "OnTriggerExit2D");
            }
            foreach (var kv in now.OrderBy(kv => kv.Key))
            {
                bool known = contacts.ContainsKey(kv.Key);
                contacts[kv.Key] = kv.Value;
                string message = known ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(kv.Value.Key, kv.Value.Value, message);
                Send(kv.Value.Value, kv.Value.Key, message);
            }
        }

        /// <summary>
        /// Deactivation does nothing here, so the pair only drops out at the next Step, whereas
        /// Unity with callbacksOnDisable set sends the exits on deactivation.
        /// </summary>
        internal static void ObjectDeactivated(GameObject g) { }

        internal static void ComponentDestroyed(Component c)
        {
            Collider2D col = c as Collider2D;
            if (col == null) return;
            foreach (var kv in contacts.Where(kv => kv.Value.Key == (object)col || kv.Value.Value == (object)col).ToList())
            {
                contacts.Remove(kv.Key);
                Collider2D other = kv.Value.Key == (object)col ? kv.Value.Value : kv.Value.Key;
                Send(other, col, "OnTriggerExit2D");
            }
        }

        internal static void Clear() { contacts.Clear(); }
    }
}
