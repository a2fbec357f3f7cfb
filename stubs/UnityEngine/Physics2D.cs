// Stands in for the Unity engine's 2D physics: colliders with world bounds, ray and line casts,
// trigger messages and a Rigidbody2D that moves by its velocity. There is no collision response
// and no rotation: shapes follow the transform's position and scale only.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of the 2D colliders. The shape queries are internal; the base shape is a point at the
    /// object's position that no ray hits.
    /// </summary>
    public class Collider2D : Behaviour
    {
        [SerializeField] private bool _isTrigger;

        public bool isTrigger
        {
            get { return _isTrigger; }
            set { _isTrigger = value; }
        }

        /// <summary>World axis-aligned bounds; z is the object's z with no depth.</summary>
        public Bounds bounds
        {
            get
            {
                float minX, minY, maxX, maxY;
                GetAabb(out minX, out minY, out maxX, out maxY);
                float z = transform.position.z;
                return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, z),
                                  new Vector3(maxX - minX, maxY - minY, 0));
            }
        }

        internal virtual void GetAabb(out float minX, out float minY, out float maxX, out float maxY)
        {
            Vector3 p = transform.position;
            minX = maxX = p.x;
            minY = maxY = p.y;
        }

        /// <summary>
        /// Distance along the unit direction (dx, dy) to where the ray enters this shape; false on
        /// a miss or when the origin starts inside the shape.
        /// </summary>
        internal virtual bool RayHit(float ox, float oy, float dx, float dy, out float t)
        {
            t = 0;
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _size = new Vector2(1, 1);
        [SerializeField] private Vector2 _center = new Vector2(0, 0);

        public Vector2 size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>Offset from the transform in local units (Unity 4's name for offset).</summary>
        public Vector2 center
        {
            get { return _center; }
            set { _center = value; }
        }

        internal override void GetAabb(out float minX, out float minY, out float maxX, out float maxY)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 p = transform.position;
            float cx = p.x + _center.x * scale.x;
            float cy = p.y + _center.y * scale.y;
            float hx = Math.Abs(_size.x * scale.x) * 0.5f;
            float hy = Math.Abs(_size.y * scale.y) * 0.5f;
            minX = cx - hx;
            maxX = cx + hx;
            minY = cy - hy;
            maxY = cy + hy;
        }

        internal override bool RayHit(float ox, float oy, float dx, float dy, out float t)
        {
            float minX, minY, maxX, maxY;
            GetAabb(out minX, out minY, out maxX, out maxY);
            return Physics2D.RayBox(ox, oy, dx, dy, minX, minY, maxX, maxY, out t);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float _radius = 0.5f;
        [SerializeField] private Vector2 _center = new Vector2(0, 0);

        public float radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        public Vector2 center
        {
            get { return _center; }
            set { _center = value; }
        }

        internal void GetCircle(out float cx, out float cy, out float r)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 p = transform.position;
            cx = p.x + _center.x * scale.x;
            cy = p.y + _center.y * scale.y;
            r = Math.Abs(_radius) * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
        }

        internal override void GetAabb(out float minX, out float minY, out float maxX, out float maxY)
        {
            float cx, cy, r;
            GetCircle(out cx, out cy, out r);
            minX = cx - r;
            maxX = cx + r;
            minY = cy - r;
            maxY = cy + r;
        }

        internal override bool RayHit(float ox, float oy, float dx, float dy, out float t)
        {
            t = 0;
            float cx, cy, r;
            GetCircle(out cx, out cy, out r);
            float mx = ox - cx;
            float my = oy - cy;
            float b = mx * dx + my * dy;
            float c = mx * mx + my * my - r * r;
            if (c > 0 && b > 0)
                return false;
            float disc = b * b - c;
            if (disc < 0)
                return false;
            float hit = -b - (float)Math.Sqrt(disc);
            if (hit < 0)
                return false; // the origin is inside the circle
            t = hit;
            return true;
        }
    }

    /// <summary>A chain of segments through its points (local units); an AABB for overlaps.</summary>
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] _points = new Vector2[] { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        private void WorldPoint(int i, Vector3 scale, Vector3 p, out float x, out float y)
        {
            x = p.x + _points[i].x * scale.x;
            y = p.y + _points[i].y * scale.y;
        }

        internal override void GetAabb(out float minX, out float minY, out float maxX, out float maxY)
        {
            if (_points == null || _points.Length == 0)
            {
                base.GetAabb(out minX, out minY, out maxX, out maxY);
                return;
            }
            Vector3 scale = transform.lossyScale;
            Vector3 p = transform.position;
            minX = minY = float.PositiveInfinity;
            maxX = maxY = float.NegativeInfinity;
            for (int i = 0; i < _points.Length; i++)
            {
                float x, y;
                WorldPoint(i, scale, p, out x, out y);
                minX = Math.Min(minX, x);
                maxX = Math.Max(maxX, x);
                minY = Math.Min(minY, y);
                maxY = Math.Max(maxY, y);
            }
        }

        internal override bool RayHit(float ox, float oy, float dx, float dy, out float t)
        {
            t = 0;
            if (_points == null || _points.Length < 2)
                return false;
            Vector3 scale = transform.lossyScale;
            Vector3 p = transform.position;
            bool found = false;
            for (int i = 0; i + 1 < _points.Length; i++)
            {
                float ax, ay, bx, by;
                WorldPoint(i, scale, p, out ax, out ay);
                WorldPoint(i + 1, scale, p, out bx, out by);
                float ex = bx - ax;
                float ey = by - ay;
                float denom = dx * ey - dy * ex;
                if (Math.Abs(denom) < 1e-9f)
                    continue; // parallel to the segment
                float wx = ax - ox;
                float wy = ay - oy;
                float along = (wx * ey - wy * ex) / denom;
                float s = (wx * dy - wy * dx) / denom;
                if (along < 0 || s < 0 || s > 1)
                    continue;
                if (!found || along < t)
                {
                    t = along;
                    found = true;
                }
            }
            return found;
        }
    }

    public struct RaycastHit2D
    {
        private Collider2D _collider;
        private Vector2 _point;
        private float _distance;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            _collider = collider;
            _point = point;
            _distance = distance;
        }

        public Collider2D collider { get { return _collider; } }
        public Transform transform { get { return _collider != null ? _collider.transform : null; } }
        public Vector2 point { get { return _point; } }
        public float distance { get { return _distance; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit._collider != null;
        }
    }

    /// <summary>
    /// A body the scripts move by velocity or MovePosition. No gravity and no collision response:
    /// nothing in the scripts relies on either (CharacterPhysicsRaycast makes its own gravity and
    /// the enemies move themselves), and without collision response gravity would only sink bodies
    /// through the floors.
    /// </summary>
    public class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 _velocity = new Vector2(0, 0);

        /// <summary>Units per second; Physics2D.Simulate moves the body by it each frame.</summary>
        public Vector2 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        /// <summary>Moves the body there at once (z kept).</summary>
        public void MovePosition(Vector2 position)
        {
            Vector3 p = transform.position;
            transform.position = new Vector3(position.x, position.y, p.z);
        }
    }

    public class Physics2D
    {
        // Unity's default query mask: every layer but 2 ("Ignore Raycast").
        private const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>
        /// The nearest hit among enabled colliders (triggers included, as Unity's default) on
        /// active scene objects whose layer is in the mask. A collider the origin starts inside is
        /// not hit; one the origin lies on the surface of, facing in, is hit at distance 0.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity,
                                           int layerMask = DefaultRaycastLayers)
        {
            float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
            if (len == 0 || distance < 0)
                return new RaycastHit2D();
            float dx = direction.x / len;
            float dy = direction.y / len;

            Collider2D best = null;
            float bestT = 0;
            foreach (Collider2D c in Host.Live<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                float t;
                if (!c.RayHit(origin.x, origin.y, dx, dy, out t) || t > distance)
                    continue;
                if (best == null || t < bestT)
                {
                    best = c;
                    bestT = t;
                }
            }
            if (best == null)
                return new RaycastHit2D();
            return new RaycastHit2D(best, new Vector2(origin.x + dx * bestT, origin.y + dy * bestT), bestT);
        }

        // The layer collision matrix (Project Settings): pairs of layers whose colliders never touch.
        private static readonly HashSet<int> s_IgnoredLayers = new HashSet<int>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) s_IgnoredLayers.Add(key);
            else s_IgnoredLayers.Remove(key);
        }

        /// <summary>A ray from start toward end, no longer than the line.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = new Vector2(end.x - start.x, end.y - start.y);
            float len = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
            if (len == 0)
                return new RaycastHit2D();
            return Raycast(start, d, len, layerMask);
        }

        internal static bool RayBox(float ox, float oy, float dx, float dy,
                                    float minX, float minY, float maxX, float maxY, out float t)
        {
            t = 0;
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            if (!Slab(ox, dx, minX, maxX, ref tmin, ref tmax) || !Slab(oy, dy, minY, maxY, ref tmin, ref tmax))
                return false;
            if (tmax < tmin || tmin < 0)
                return false; // missed, behind, or the origin is inside
            t = tmin > 0 ? tmin : 0; // no -0 on the entry face
            return true;
        }

        private static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (d == 0)
                return o > min && o < max; // a ray running exactly along an edge does not hit it
            float t1 = (min - o) / d;
            float t2 = (max - o) / d;
            if (t1 > t2)
            {
                float tmp = t1;
                t1 = t2;
                t2 = tmp;
            }
            if (t1 > tmin)
                tmin = t1;
            if (t2 < tmax)
                tmax = t2;
            return true;
        }

        // ---- Simulation (called by the Host once a frame after FixedUpdate) ----

        private sealed class Pair
        {
            public readonly Collider2D A;
            public readonly Collider2D B;
            // Whether the pair overlapped at the last Simulate too (Stay rather than Enter).
            public bool Continues;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }
        }

        /// <summary>Pairs compare by the identity of their two colliders, in either order.</summary>
        private sealed class PairComparer : IEqualityComparer<Pair>
        {
            public bool Equals(Pair x, Pair y)
            {
                return (ReferenceEquals(x.A, y.A) && ReferenceEquals(x.B, y.B))
                    || (ReferenceEquals(x.A, y.B) && ReferenceEquals(x.B, y.A));
            }

            public int GetHashCode(Pair p)
            {
                return RuntimeHelpers.GetHashCode(p.A) ^ RuntimeHelpers.GetHashCode(p.B);
            }
        }

        // The pairs that overlapped at the last Simulate, in the order their messages went out.
        private static List<Pair> s_Pairs = new List<Pair>();

        /// <summary>
        /// Moves the bodies by their velocities, then sends the trigger messages. Unlike Unity, a
        /// trigger pair does not need a Rigidbody2D on either side: the host builds scenes in code
        /// and does not always add one. Messages go to the collider's own object only.
        /// </summary>
        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D body in Host.Live<Rigidbody2D>())
            {
                Vector2 v = body.velocity;
                if (v.x == 0 && v.y == 0)
                    continue;
                Vector3 p = body.transform.position;
                body.transform.position = new Vector3(p.x + v.x * dt, p.y + v.y * dt, p.z);
            }

            List<Collider2D> colliders = new List<Collider2D>();
            foreach (Collider2D c in Host.Live<Collider2D>())
            {
                if (c.enabled)
                    colliders.Add(c);
            }

            List<Pair> overlapping = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger)
                        continue;
                    if (ReferenceEquals(a.gameObject, b.gameObject))
                        continue;
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if (s_IgnoredLayers.Contains(Math.Min(la, lb) * 32 + Math.Max(la, lb)))
                        continue;
                    if (Overlap(a, b))
                        overlapping.Add(new Pair(a, b));
                }
            }

            // What is left of the last frame's pairs once the overlapping ones are taken out has ended.
            HashSet<Pair> ended = new HashSet<Pair>(s_Pairs, new PairComparer());
            foreach (Pair p in overlapping)
                p.Continues = ended.Remove(p);

            // Ended pairs: Exit to each side while both objects are still active and not destroyed
            // (a disabled collider or separation ends a pair with Exit); a side that was destroyed or
            // deactivated drops the pair silently, as in Unity 5.
            foreach (Pair p in s_Pairs)
            {
                if (!ended.Contains(p))
                    continue;
                if (ObjectLive(p.A) && ObjectLive(p.B))
                    Host.SendToScripts(p.A.gameObject, "OnTriggerExit2D", p.B);
                if (ObjectLive(p.A) && ObjectLive(p.B))
                    Host.SendToScripts(p.B.gameObject, "OnTriggerExit2D", p.A);
            }

            // Started pairs get Enter, continuing ones Stay. A message may change the scene, so each
            // pair is checked again just before it is sent; one that is no longer live is dropped.
            List<Pair> kept = new List<Pair>();
            foreach (Pair p in overlapping)
            {
                if (!PairLive(p))
                    continue;
                string message = p.Continues ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                kept.Add(p);
                Host.SendToScripts(p.A.gameObject, message, p.B);
                if (PairLive(p))
                    Host.SendToScripts(p.B.gameObject, message, p.A);
            }

            s_Pairs = kept;
        }

        private static bool ObjectLive(Collider2D c)
        {
            return c != null && c.gameObject != null && c.gameObject.activeInHierarchy;
        }

        private static bool PairLive(Pair p)
        {
            return ObjectLive(p.A) && ObjectLive(p.B) && p.A.enabled && p.B.enabled;
        }

        /// <summary>Circles exactly against circles and boxes; everything else by AABB.</summary>
        private static bool Overlap(Collider2D a, Collider2D b)
        {
            CircleCollider2D ca = a as CircleCollider2D;
            CircleCollider2D cb = b as CircleCollider2D;
            if (ca != null && cb != null)
            {
                float ax, ay, ar, bx, by, br;
                ca.GetCircle(out ax, out ay, out ar);
                cb.GetCircle(out bx, out by, out br);
                float dx = ax - bx;
                float dy = ay - by;
                return dx * dx + dy * dy < (ar + br) * (ar + br);
            }
            if (ca != null || cb != null)
            {
                CircleCollider2D circle = ca != null ? ca : cb;
                Collider2D other = ca != null ? b : a;
                float cx, cy, r;
                circle.GetCircle(out cx, out cy, out r);
                float minX, minY, maxX, maxY;
                other.GetAabb(out minX, out minY, out maxX, out maxY);
                float nx = Math.Max(minX, Math.Min(cx, maxX));
                float ny = Math.Max(minY, Math.Min(cy, maxY));
                float dx = cx - nx;
                float dy = cy - ny;
                return dx * dx + dy * dy < r * r;
            }
            float aMinX, aMinY, aMaxX, aMaxY, bMinX, bMinY, bMaxX, bMaxY;
            a.GetAabb(out aMinX, out aMinY, out aMaxX, out aMaxY);
            b.GetAabb(out bMinX, out bMinY, out bMaxX, out bMaxY);
            return aMinX < bMaxX && bMinX < aMaxX && aMinY < bMaxY && bMinY < aMaxY;
        }
    }
}
