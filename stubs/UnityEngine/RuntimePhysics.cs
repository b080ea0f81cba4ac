// Stand-in for UnityEngine (engine core): 2D physics queries (Physics2D.Raycast/OverlapArea over the scene's collider shapes), Collider2D family, RaycastHit2D, Collision2D, LayerMask. Nothing is simulated. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layers (src/R/Layer.cs): index by name.
        private static readonly string[] s_Names = BuildNames();

        private static string[] BuildNames()
        {
            string[] n = new string[32];
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            n[8] = "Ground";
            n[9] = "Car";
            n[10] = "Driver";
            n[11] = "Bullets";
            n[12] = "ScreenToWorld";
            n[13] = "Debris";
            n[14] = "LootChest";
            n[15] = "Obstacle";
            n[16] = "Collectable";
            n[17] = "CollectableTrigger";
            n[18] = "CameraRaycastBlock";
            n[19] = "Checkpoint";
            n[20] = "CombatTarget";
            n[21] = "CombatTargetCollider";
            n[22] = "DialogSpecial";
            n[23] = "TempRedirectDisabler";
            return n;
        }

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.m_Mask = intVal;
            return m;
        }

        /// <summary>The layer index of a name from the project's layer table, -1 if it has none.</summary>
        public static int NameToLayer(string layerName)
        {
            // This stub finds names only in the fixed table above. Unity reads them from the
            // project's tag and layer settings, so a layer defined only there gives -1 here.
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] != null && s_Names[i] == layerName)
                    return i;
            }
            return -1;
        }

        public override string ToString()
        {
            return m_Mask.ToString();
        }
    }

    public struct RaycastHit2D
    {
        internal Vector2 m_Point;
        internal Vector2 m_Normal;
        internal float m_Distance;
        internal Collider2D m_Collider;

        public Vector2 point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }

        public Vector2 normal
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        public float distance
        {
            get { return m_Distance; }
            set { m_Distance = value; }
        }

        public Collider2D collider
        {
            get { return m_Collider; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return !ReferenceEquals(hit.m_Collider, null);
        }
    }

    public struct ContactPoint2D
    {
        private Vector2 m_Point;
        private Vector2 m_Normal;

        /// <summary>Host API (Unity has no public constructor): a contact as the engine reports it in a collision.</summary>
        public ContactPoint2D(Vector2 point, Vector2 normal)
        {
            m_Point = point;
            m_Normal = normal;
        }

        public Vector2 point
        {
            get { return m_Point; }
        }

        public Vector2 normal
        {
            get { return m_Normal; }
        }
    }

    public class Collision2D
    {
        private readonly Collider2D m_Collider;
        private readonly ContactPoint2D[] m_Contacts;

        /// <summary>
        /// Host API (Unity has no public constructor): collider is the incoming collider (its object is
        /// gameObject/transform), otherCollider the receiving object's own.
        /// </summary>
        public Collision2D(Collider2D collider, Collider2D otherCollider, ContactPoint2D[] contacts, Vector2 relativeVelocity)
        {
            // The otherCollider and relativeVelocity arguments are dropped. Unity's Collision2D
            // has otherCollider, relativeVelocity, collider and rigidbody properties, but this
            // stub exposes only gameObject, transform, contacts and enabled.
            m_Collider = collider;
            m_Contacts = contacts ?? new ContactPoint2D[0];
            enabled = true;
        }

        public GameObject gameObject
        {
            get { return ReferenceEquals(m_Collider, null) ? null : m_Collider.gameObject; }
        }

        public Transform transform
        {
            get { return ReferenceEquals(m_Collider, null) ? null : m_Collider.transform; }
        }

        public ContactPoint2D[] contacts
        {
            get { return m_Contacts; }
        }

        public bool enabled { get; set; }
    }

    /// <summary>Base of the 2D colliders. Shapes are read in world space through the transform.</summary>
    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> s_Colliders = new List<Collider2D>();

        private Vector2 m_Offset;
        internal int m_ShapeVersion;

        // World-space cache, rebuilt when the transform or the shape changes.
        private Vector3 m_CachedPos;
        private Quaternion m_CachedRot;
        private Vector3 m_CachedScale;
        private int m_CachedVersion = -1;

        protected Collider2D()
        {
            s_Colliders.Add(this);
        }

        public bool isTrigger { get; set; }

        public Vector2 offset
        {
            get { return m_Offset; }
            set
            {
                m_Offset = value;
                m_ShapeVersion++;
            }
        }

        internal bool IsQueryable(int layerMask)
        {
            if (m_Destroyed || !m_Enabled || ReferenceEquals(m_GameObject, null))
                return false;
            if ((layerMask & (1 << m_GameObject.m_Layer)) == 0)
                return false;
            if (isTrigger && !Physics2D.queriesHitTriggers)
                return false;
            return m_GameObject.activeInHierarchy && m_GameObject.IsLive;
        }

        internal void EnsureWorld()
        {
            Transform t = transform;
            Vector3 p = t.position;
            Quaternion r = t.rotation;
            Vector3 s = t.lossyScale;
            if (m_CachedVersion == m_ShapeVersion && p.Equals(m_CachedPos) && r.Equals(m_CachedRot) && s.Equals(m_CachedScale))
                return;
            m_CachedPos = p;
            m_CachedRot = r;
            m_CachedScale = s;
            m_CachedVersion = m_ShapeVersion;
            RebuildWorld(t);
        }

        internal abstract void RebuildWorld(Transform t);
        internal abstract void GetWorldAabb(out Vector2 min, out Vector2 max);
        internal abstract bool ContainsPoint(Vector2 p);
        internal abstract bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal);
        internal abstract bool OverlapsBox(Vector2 min, Vector2 max);

        // ---- shared geometry ----

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.x * b.y - a.y * b.x;
        }

        internal static float Dot(Vector2 a, Vector2 b)
        {
            return a.x * b.x + a.y * b.y;
        }

        /// <summary>Ray (origin + t*dir, 0 &lt;= t &lt;= max) against segment a-b.</summary>
        internal static bool RaySegment(Vector2 o, Vector2 d, float max, Vector2 a, Vector2 b, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = default(Vector2);
            Vector2 e = b - a;
            float denom = Cross(d, e);
            if (Math.Abs(denom) < 1e-12f)
                return false;
            Vector2 ao = a - o;
            float tt = Cross(ao, e) / denom;
            float s = Cross(ao, d) / denom;
            if (tt < -1e-6f || tt > max || s < -1e-6f || s > 1f + 1e-6f)
                return false;
            t = Math.Max(0f, tt);
            Vector2 n = new Vector2(-e.y, e.x);
            float len = n.magnitude;
            if (len > 0f)
                n = n / len;
            if (Dot(n, d) > 0f)
                n = -n;
            normal = n;
            return true;
        }

        /// <summary>Segment a-b against the box min-max (Liang-Barsky clipping).</summary>
        internal static bool SegmentBox(Vector2 a, Vector2 b, Vector2 min, Vector2 max)
        {
            float t0 = 0f, t1 = 1f;
            float dx = b.x - a.x, dy = b.y - a.y;
            float[] p = { -dx, dx, -dy, dy };
            float[] q = { a.x - min.x, max.x - a.x, a.y - min.y, max.y - a.y };
            for (int i = 0; i < 4; i++)
            {
                if (Math.Abs(p[i]) < 1e-12f)
                {
                    if (q[i] < 0f)
                        return false;
                    continue;
                }
                float r = q[i] / p[i];
                if (p[i] < 0f)
                {
                    if (r > t1)
                        return false;
                    if (r > t0)
                        t0 = r;
                }
                else
                {
                    if (r < t0)
                        return false;
                    if (r < t1)
                        t1 = r;
                }
            }
            return true;
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        private Vector2[] m_World = new Vector2[0];
        private Vector2 m_Min, m_Max;

        /// <summary>Local-space points (a copy, as in Unity).</summary>
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set
            {
                m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone();
                m_ShapeVersion++;
            }
        }

        /// <summary>
        /// This is internal here, while Unity exposes edgeRadius publicly. In this stub it widens
        /// only ContainsPoint, not Raycast or OverlapsBox. In Unity, the edge radius thickens the
        /// edge for every query.
        /// </summary>
        internal float edgeRadius { get; set; }

        internal override void RebuildWorld(Transform t)
        {
            Vector2 off = offset;
            m_World = new Vector2[m_Points.Length];
            m_Min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
            m_Max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < m_Points.Length; i++)
            {
                Vector3 w = t.TransformPoint(new Vector3(m_Points[i].x + off.x, m_Points[i].y + off.y, 0f));
                Vector2 p = new Vector2(w.x, w.y);
                m_World[i] = p;
                m_Min = new Vector2(Math.Min(m_Min.x, p.x), Math.Min(m_Min.y, p.y));
                m_Max = new Vector2(Math.Max(m_Max.x, p.x), Math.Max(m_Max.y, p.y));
            }
        }

        internal override void GetWorldAabb(out Vector2 min, out Vector2 max)
        {
            if (m_World.Length == 0)
            {
                Vector3 p = transform.position;
                min = max = new Vector2(p.x, p.y);
                return;
            }
            min = m_Min;
            max = m_Max;
        }

        internal override bool ContainsPoint(Vector2 p)
        {
            for (int i = 0; i + 1 < m_World.Length; i++)
            {
                Vector2 a = m_World[i], b = m_World[i + 1];
                Vector2 e = b - a;
                float len2 = Dot(e, e);
                float s = len2 > 0f ? Math.Max(0f, Math.Min(1f, Dot(p - a, e) / len2)) : 0f;
                Vector2 c = a + e * s;
                if ((p - c).magnitude <= Math.Max(edgeRadius, 1e-4f))
                    return true;
            }
            return false;
        }

        internal override bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = float.PositiveInfinity;
            normal = default(Vector2);
            bool hit = false;
            for (int i = 0; i + 1 < m_World.Length; i++)
            {
                if (RaySegment(origin, dir, maxDistance, m_World[i], m_World[i + 1], out float t, out Vector2 n) && t < distance)
                {
                    distance = t;
                    normal = n;
                    hit = true;
                }
            }
            return hit;
        }

        internal override bool OverlapsBox(Vector2 min, Vector2 max)
        {
            if (m_World.Length == 0 || m_Max.x < min.x || m_Min.x > max.x || m_Max.y < min.y || m_Min.y > max.y)
                return false;
            if (m_World.Length == 1)
                return m_World[0].x >= min.x && m_World[0].x <= max.x && m_World[0].y >= min.y && m_World[0].y <= max.y;
            for (int i = 0; i + 1 < m_World.Length; i++)
            {
                if (SegmentBox(m_World[i], m_World[i + 1], min, max))
                    return true;
            }
            return false;
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        private Vector2 m_Size = new Vector2(1f, 1f);
        private readonly Vector2[] m_Corners = new Vector2[4];

        public Vector2 size
        {
            get { return m_Size; }
            set
            {
                m_Size = value;
                m_ShapeVersion++;
            }
        }

        internal override void RebuildWorld(Transform t)
        {
            Vector2 o = offset;
            float hx = m_Size.x * 0.5f, hy = m_Size.y * 0.5f;
            Vector2[] local =
            {
                new Vector2(o.x - hx, o.y - hy), new Vector2(o.x - hx, o.y + hy),
                new Vector2(o.x + hx, o.y + hy), new Vector2(o.x + hx, o.y - hy),
            };
            for (int i = 0; i < 4; i++)
            {
                Vector3 w = t.TransformPoint(new Vector3(local[i].x, local[i].y, 0f));
                m_Corners[i] = new Vector2(w.x, w.y);
            }
        }

        internal override void GetWorldAabb(out Vector2 min, out Vector2 max)
        {
            min = m_Corners[0];
            max = m_Corners[0];
            for (int i = 1; i < 4; i++)
            {
                min = new Vector2(Math.Min(min.x, m_Corners[i].x), Math.Min(min.y, m_Corners[i].y));
                max = new Vector2(Math.Max(max.x, m_Corners[i].x), Math.Max(max.y, m_Corners[i].y));
            }
        }

        internal override bool ContainsPoint(Vector2 p)
        {
            // Convex: p is inside when it is on the same side of every edge.
            bool pos = false, neg = false;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = m_Corners[i], b = m_Corners[(i + 1) % 4];
                float c = Cross(b - a, p - a);
                if (c > 1e-7f)
                    pos = true;
                else if (c < -1e-7f)
                    neg = true;
            }
            return !(pos && neg);
        }

        internal override bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = float.PositiveInfinity;
            normal = default(Vector2);
            if (ContainsPoint(origin))
            {
                if (!Physics2D.queriesStartInColliders)
                    return false;
                distance = 0f;
                normal = -dir;
                return true;
            }
            bool hit = false;
            for (int i = 0; i < 4; i++)
            {
                if (RaySegment(origin, dir, maxDistance, m_Corners[i], m_Corners[(i + 1) % 4], out float t, out Vector2 n) && t < distance)
                {
                    distance = t;
                    normal = n;
                    hit = true;
                }
            }
            return hit;
        }

        internal override bool OverlapsBox(Vector2 min, Vector2 max)
        {
            // Separating axes: the box's two axes and the area's two.
            GetWorldAabb(out Vector2 bmin, out Vector2 bmax);
            if (bmax.x < min.x || bmin.x > max.x || bmax.y < min.y || bmin.y > max.y)
                return false;
            Vector2[] area = { min, new Vector2(min.x, max.y), max, new Vector2(max.x, min.y) };
            for (int axis = 0; axis < 2; axis++)
            {
                Vector2 e = m_Corners[axis + 1] - m_Corners[axis];
                Vector2 n = new Vector2(-e.y, e.x);
                float aMin = float.PositiveInfinity, aMax = float.NegativeInfinity, cMin = float.PositiveInfinity, cMax = float.NegativeInfinity;
                for (int i = 0; i < 4; i++)
                {
                    float pa = Dot(area[i], n);
                    aMin = Math.Min(aMin, pa);
                    aMax = Math.Max(aMax, pa);
                    float pc = Dot(m_Corners[i], n);
                    cMin = Math.Min(cMin, pc);
                    cMax = Math.Max(cMax, pc);
                }
                if (aMax < cMin || cMax < aMin)
                    return false;
            }
            return true;
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        private float m_Radius = 0.5f;
        private Vector2 m_Center;
        private float m_WorldRadius;

        public float radius
        {
            get { return m_Radius; }
            set
            {
                m_Radius = value;
                m_ShapeVersion++;
            }
        }

        internal override void RebuildWorld(Transform t)
        {
            Vector2 o = offset;
            Vector3 c = t.TransformPoint(new Vector3(o.x, o.y, 0f));
            m_Center = new Vector2(c.x, c.y);
            Vector3 s = t.lossyScale;
            m_WorldRadius = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override void GetWorldAabb(out Vector2 min, out Vector2 max)
        {
            min = new Vector2(m_Center.x - m_WorldRadius, m_Center.y - m_WorldRadius);
            max = new Vector2(m_Center.x + m_WorldRadius, m_Center.y + m_WorldRadius);
        }

        internal override bool ContainsPoint(Vector2 p)
        {
            return (p - m_Center).magnitude <= m_WorldRadius;
        }

        internal override bool Raycast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0f;
            normal = default(Vector2);
            Vector2 m = origin - m_Center;
            float c = Dot(m, m) - m_WorldRadius * m_WorldRadius;
            if (c <= 0f)
            {
                if (!Physics2D.queriesStartInColliders)
                    return false;
                normal = -dir;
                return true;
            }
            float b = Dot(m, dir);
            float disc = b * b - c;
            if (disc < 0f)
                return false;
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f || t > maxDistance)
                return false;
            distance = t;
            Vector2 p = origin + dir * t;
            Vector2 n = p - m_Center;
            float len = n.magnitude;
            normal = len > 0f ? n / len : -dir;
            return true;
        }

        internal override bool OverlapsBox(Vector2 min, Vector2 max)
        {
            float cx = Math.Max(min.x, Math.Min(m_Center.x, max.x));
            float cy = Math.Max(min.y, Math.Min(m_Center.y, max.y));
            float dx = m_Center.x - cx, dy = m_Center.y - cy;
            return dx * dx + dy * dy <= m_WorldRadius * m_WorldRadius;
        }
    }

    public static class Physics2D
    {
        internal const int IgnoreRaycastLayer = 1 << 2;
        internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Both settings are internal in this stub, so game code cannot change them. In Unity they
        /// are public Physics2D properties.
        /// </summary>
        internal static bool queriesHitTriggers { get; set; } = true;
        internal static bool queriesStartInColliders { get; set; } = true;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        }

        /// <summary>The nearest hit among the active, enabled colliders of live objects on a layer in the mask; a miss has a null collider.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Cast(origin, direction, distance, layerMask, true);
            return hits.Count > 0 ? hits[0] : default(RaycastHit2D);
        }

        private static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, bool nearestOnly)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            float len = direction.magnitude;
            if (len <= 0f || float.IsNaN(len))
                return hits;
            Vector2 dir = direction / len;
            float max = distance < 0f || float.IsNaN(distance) ? float.PositiveInfinity : distance;
            Vector2 end = float.IsInfinity(max) ? origin : origin + dir * max;
            float best = float.PositiveInfinity;
            foreach (Collider2D c in Collider2D.s_Colliders)
            {
                if (!c.IsQueryable(layerMask))
                    continue;
                c.EnsureWorld();
                if (!float.IsInfinity(max))
                {
                    // Quick reject on the bounding boxes.
                    c.GetWorldAabb(out Vector2 cmin, out Vector2 cmax);
                    float pad = 1e-4f;
                    if (Math.Max(origin.x, end.x) < cmin.x - pad || Math.Min(origin.x, end.x) > cmax.x + pad
                        || Math.Max(origin.y, end.y) < cmin.y - pad || Math.Min(origin.y, end.y) > cmax.y + pad)
                        continue;
                }
                if (!c.Raycast(origin, dir, max, out float t, out Vector2 n))
                    continue;
                if (nearestOnly && t >= best)
                    continue;
                best = Math.Min(best, t);
                RaycastHit2D hit = new RaycastHit2D();
                hit.m_Collider = c;
                hit.m_Distance = t;
                hit.m_Point = origin + dir * t;
                hit.m_Normal = n;
                if (nearestOnly)
                {
                    hits.Clear();
                    hits.Add(hit);
                }
                else
                {
                    hits.Add(hit);
                }
            }
            if (!nearestOnly)
                hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits;
        }

        /// <summary>The first collider (creation order) whose shape overlaps the box with corners pointA and pointB.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            foreach (Collider2D c in Collider2D.s_Colliders)
            {
                if (!c.IsQueryable(layerMask))
                    continue;
                c.EnsureWorld();
                if (c.OverlapsBox(min, max))
                    return c;
            }
            return null;
        }

        /// <summary>No simulation runs, so there is nothing to ignore.</summary>
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
        }

        private static readonly Dictionary<GameObject, HashSet<(Collider2D, Collider2D)>> s_Touching = new Dictionary<GameObject, HashSet<(Collider2D, Collider2D)>>();

        static Physics2D()
        {
            Engine.Resetting += s_Touching.Clear;
        }

        /// <summary>
        /// Host API (not Unity's): the trigger messages of a body that the host moves. Where a collider
        /// under root begins or stops overlapping another object's trigger collider, OnTriggerEnter2D or
        /// OnTriggerExit2D goes to both sides. A pair whose collider is gone or switched off is dropped.
        /// </summary>
        public static void SendTriggers(GameObject root)
        {
            if (!s_Touching.TryGetValue(root, out HashSet<(Collider2D, Collider2D)> before))
                before = new HashSet<(Collider2D, Collider2D)>();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            Collider2D[] mine = root.GetComponentsInChildren<Collider2D>();
            foreach (Collider2D c in mine)
            {
                if (!c.IsQueryable(~0))
                    continue;
                c.EnsureWorld();
                // This collider's own shape is reduced to its world bounding box before each
                // trigger's shape is tested against it. A rotated box or a circle can therefore
                // report touching a trigger that only its box corner reaches. Unity compares the
                // true shapes.
                c.GetWorldAabb(out Vector2 min, out Vector2 max);
                foreach (Collider2D t in Collider2D.s_Colliders)
                {
                    if (!t.isTrigger || Array.IndexOf(mine, t) >= 0 || !t.IsQueryable(~0))
                        continue;
                    t.EnsureWorld();
                    if (t.OverlapsBox(min, max))
                        now.Add((c, t));
                }
            }
            s_Touching[root] = now;
            foreach ((Collider2D, Collider2D) pair in before)
            {
                if (!now.Contains(pair) && pair.Item1.IsQueryable(~0) && pair.Item2.IsQueryable(~0))
                    SendPair(pair, "OnTriggerExit2D");
            }
            foreach ((Collider2D, Collider2D) pair in now)
            {
                if (!before.Contains(pair) && pair.Item1.IsQueryable(~0) && pair.Item2.IsQueryable(~0))
                    SendPair(pair, "OnTriggerEnter2D");
            }
        }

        private static void SendPair((Collider2D, Collider2D) pair, string message)
        {
            Send(pair.Item2.gameObject, message, pair.Item1);
            Send(pair.Item1.gameObject, message, pair.Item2);
        }

        /// <summary>A physics message goes to every behaviour of the object that has it, enabled or not, as in Unity.</summary>
        private static void Send(GameObject go, string message, Collider2D other)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_Destroyed)
                    continue;
                System.Reflection.MethodInfo m = Engine.FindMethod(b.GetType(), message, 1);
                if (m == null)
                    continue;
                try
                {
                    m.Invoke(b, new object[] { other });
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }
    }
}
