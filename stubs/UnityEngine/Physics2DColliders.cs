// Stand-in for Unity's 2D physics components (Unity is not available here): collider shapes in world space
// (transform position + scale, z rotation only for edge points), Rigidbody2D values, hit/collision records.
using System;

namespace UnityEngine
{
    /// <summary>Base collider: world bounds and the shape tests the queries and the step use.</summary>
    public abstract class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }
        [field: SerializeField] public Vector2 offset { get; set; }

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>World-space box, z from the transform, size.z 0.</summary>
        public Bounds bounds
        {
            get
            {
                Vector2 min, max;
                GetAabb(out min, out max);
                return new Bounds(new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, transform.position.z),
                                  new Vector3(max.x - min.x, max.y - min.y, 0));
            }
        }

        internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }

        internal Vector2 AbsScale
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal abstract void GetAabb(out Vector2 min, out Vector2 max);

        /// <summary>The world box of a collider of this local size around its center.</summary>
        internal void GetBoxAabb(Vector2 size, out Vector2 min, out Vector2 max)
        {
            Vector2 c = WorldCenter, s = AbsScale;
            float hx = size.x * s.x / 2, hy = size.y * s.y / 2;
            min = new Vector2(c.x - hx, c.y - hy);
            max = new Vector2(c.x + hx, c.y + hy);
        }

        /// <summary>Default (box-like) shapes: the AABB against a circle.</summary>
        internal virtual bool OverlapCircle(Vector2 c, float r)
        {
            Vector2 min, max;
            GetAabb(out min, out max);
            float dx = c.x - Math.Clamp(c.x, min.x, max.x);
            float dy = c.y - Math.Clamp(c.y, min.y, max.y);
            return dx * dx + dy * dy <= r * r;
        }

        /// <summary>Default (box-like) shapes: the segment a-b against the AABB; t is the fraction of the first contact.</summary>
        internal virtual bool Segment(Vector2 a, Vector2 b, out float t)
        {
            Vector2 min, max;
            GetAabb(out min, out max);
            return Physics2D.SegmentBox(a, b, min, max, out t);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            // The box stays aligned with the world axes however the transform is rotated, and so
            // does the capsule below. Unity's BoxCollider2D turns with the z rotation.
            GetBoxAabb(size, out min, out max);
        }
    }

    /// <summary>Treated as its bounding box.</summary>
    public class CapsuleCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(0.5f, 1);

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            GetBoxAabb(size, out min, out max);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [field: SerializeField] public float radius { get; set; } = 0.5f;

        internal float WorldRadius { get { Vector2 s = AbsScale; return radius * Math.Max(s.x, s.y); } }

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            Vector2 c = WorldCenter;
            float r = WorldRadius;
            min = new Vector2(c.x - r, c.y - r);
            max = new Vector2(c.x + r, c.y + r);
        }

        internal override bool OverlapCircle(Vector2 c, float r)
        {
            Vector2 m = WorldCenter;
            float dx = c.x - m.x, dy = c.y - m.y, rr = r + WorldRadius;
            return dx * dx + dy * dy <= rr * rr;
        }

        internal override bool Segment(Vector2 a, Vector2 b, out float t)
        {
            return Physics2D.SegmentCircle(a, b, WorldCenter, WorldRadius, out t);
        }
    }

    /// <summary>A polyline in local space (the game's grounds).</summary>
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        /// <summary>Local points; get returns a copy, set copies.</summary>
        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public int pointCount { get { return m_Points.Length; } }

        internal Vector2[] WorldPoints()
        {
            Vector2[] w = new Vector2[m_Points.Length];
            for (int i = 0; i < w.Length; i++) w[i] = transform.TransformPoint(m_Points[i] + offset);
            return w;
        }

        internal override void GetAabb(out Vector2 min, out Vector2 max)
        {
            Vector2[] w = WorldPoints();
            if (w.Length == 0)
            {
                min = max = (Vector2)transform.position;
                return;
            }
            min = max = w[0];
            foreach (Vector2 p in w)
            {
                min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
            }
        }

        internal override bool OverlapCircle(Vector2 c, float r)
        {
            Vector2[] w = WorldPoints();
            for (int i = 0; i + 1 < w.Length; i++)
            {
                if (Physics2D.PointSegmentDistance(c, w[i], w[i + 1]) <= r) return true;
            }
            return w.Length == 1 && Physics2D.PointSegmentDistance(c, w[0], w[0]) <= r;
        }

        internal override bool Segment(Vector2 a, Vector2 b, out float t)
        {
            Vector2[] w = WorldPoints();
            bool hit = false;
            t = 1;
            for (int i = 0; i + 1 < w.Length; i++)
            {
                float s;
                if (Physics2D.SegmentSegment(a, b, w[i], w[i + 1], out s) && s <= t)
                {
                    t = s;
                    hit = true;
                }
            }
            return hit;
        }

        /// <summary>Highest y of the polyline at world x, or false when x is outside it.</summary>
        internal bool HeightAt(float x, out float y)
        {
            Vector2[] w = WorldPoints();
            bool found = false;
            y = float.MinValue;
            for (int i = 0; i + 1 < w.Length; i++)
            {
                Vector2 p = w[i], q = w[i + 1];
                if (x < Math.Min(p.x, q.x) || x > Math.Max(p.x, q.x)) continue;
                float h = p.x == q.x ? Math.Max(p.y, q.y) : p.y + (q.y - p.y) * (x - p.x) / (q.x - p.x);
                if (h > y) y = h;
                found = true;
            }
            return found;
        }
    }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    /// <summary>Moved by Physics2D's step: velocity and gravity; lands on ground colliders.</summary>
    public class Rigidbody2D : Component
    {
        /// <summary>
        /// The step only reads and writes velocity here. There is no mass, AddForce or MovePosition
        /// as on Unity's Rigidbody2D.
        /// </summary>
        public Vector2 velocity { get; set; }
        [field: SerializeField] public float gravityScale { get; set; } = 1;
        [field: SerializeField] public RigidbodyType2D bodyType { get; set; } = RigidbodyType2D.Dynamic;
        [field: SerializeField] public bool simulated { get; set; } = true;
        [field: SerializeField] public RigidbodyConstraints2D constraints { get; set; }
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this has no conversion to bool and no normal, so a miss shows
    /// only as a null collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
    }

    /// <summary>
    /// Unity's Collision2D also gives contacts, contactCount and GetContact, none of which exist
    /// here.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
