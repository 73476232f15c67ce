// Stand-in for Unity's Physics2D (Unity is not available here): overlap/ray/line queries answered geometrically from the
// live colliders (layer mask, active and enabled only), and a small fixed step: Rigidbody2D velocity + gravity, landing
// on edge/box colliders (OnCollisionEnter2D once), trigger Enter/Stay/Exit messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Queries scan every active, enabled collider on each call, with no spatial index. The fixed
    /// step moves each simulated, non-static body by its velocity, adding gravity only for dynamic
    /// bodies. Its only collision response is landing from above on static or bodiless edge and box
    /// colliders, so bodies never push each other or stop at walls or ceilings, as they would in
    /// Unity. Contact and trigger pairs from the previous step are kept in static sets to tell
    /// Enter from Stay and Exit.
    /// </summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector2 gravity = new Vector2(0, -9.81f);

        // ---- queries ----

        static List<Collider2D> Live(int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Live(layerMask))
            {
                if (c.OverlapCircle(point, radius)) result.Add(c);
            }
            return result.ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            int n = 0;
            foreach (Collider2D c in Live(layerMask))
            {
                if (n >= results.Length) break;
                if (c.OverlapCircle(point, radius)) results[n++] = c;
            }
            return n;
        }

        /// <summary>Hits along a-b sorted by distance (a start inside a collider hits at distance 0).</summary>
        static List<RaycastHit2D> Cast(Vector2 a, Vector2 b, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            float length = (b - a).magnitude;
            foreach (Collider2D c in Live(layerMask))
            {
                float t;
                if (c.Segment(a, b, out t))
                {
                    RaycastHit2D hit = new RaycastHit2D();
                    hit.collider = c;
                    hit.fraction = t;
                    hit.distance = t * length;
                    hit.point = a + (b - a) * t;
                    hits.Add(hit);
                }
            }
            hits.Sort((x, y) => x.fraction.CompareTo(y.fraction));
            return hits;
        }

        static Vector2 RayEnd(Vector2 origin, Vector2 direction, float distance)
        {
            if (float.IsInfinity(distance) || distance > 1e6f) distance = 1e6f;
            return origin + direction.normalized * distance;
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Cast(origin, RayEnd(origin, direction, distance), layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Cast(start, end, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        // ---- geometry helpers ----

        internal static float PointSegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            float dx = b.x - a.x, dy = b.y - a.y;
            float len2 = dx * dx + dy * dy;
            float t = len2 > 0 ? Math.Clamp(((p.x - a.x) * dx + (p.y - a.y) * dy) / len2, 0f, 1f) : 0f;
            float ex = a.x + dx * t - p.x, ey = a.y + dy * t - p.y;
            return (float)Math.Sqrt(ex * ex + ey * ey);
        }

        /// <summary>Slab test; a start inside the box hits at t = 0.</summary>
        internal static bool SegmentBox(Vector2 a, Vector2 b, Vector2 min, Vector2 max, out float t)
        {
            float t0 = 0, t1 = 1;
            t = 0;
            if (!Slab(a.x, b.x - a.x, min.x, max.x, ref t0, ref t1)) return false;
            if (!Slab(a.y, b.y - a.y, min.y, max.y, ref t0, ref t1)) return false;
            t = t0;
            return true;
        }

        static bool Slab(float start, float d, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(d) < 1e-9f) return start >= min && start <= max;
            float u = (min - start) / d, v = (max - start) / d;
            if (u > v) { float s = u; u = v; v = s; }
            t0 = Math.Max(t0, u);
            t1 = Math.Min(t1, v);
            return t0 <= t1;
        }

        internal static bool SegmentCircle(Vector2 a, Vector2 b, Vector2 c, float r, out float t)
        {
            t = 0;
            float dx = b.x - a.x, dy = b.y - a.y, fx = a.x - c.x, fy = a.y - c.y;
            float cc = fx * fx + fy * fy - r * r;
            if (cc <= 0) return true;
            float aa = dx * dx + dy * dy, bb = 2 * (fx * dx + fy * dy);
            float disc = bb * bb - 4 * aa * cc;
            if (aa <= 0 || disc < 0) return false;
            t = (-bb - (float)Math.Sqrt(disc)) / (2 * aa);
            return t >= 0 && t <= 1;
        }

        internal static bool SegmentSegment(Vector2 a, Vector2 b, Vector2 p, Vector2 q, out float t)
        {
            t = 0;
            float rx = b.x - a.x, ry = b.y - a.y, sx = q.x - p.x, sy = q.y - p.y;
            float den = rx * sy - ry * sx;
            if (Math.Abs(den) < 1e-12f) return false;
            float qpx = p.x - a.x, qpy = p.y - a.y;
            t = (qpx * sy - qpy * sx) / den;
            float u = (qpx * ry - qpy * rx) / den;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1;
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return b.OverlapCircle(ca.WorldCenter, ca.WorldRadius);
            if (b is CircleCollider2D cb) return a.OverlapCircle(cb.WorldCenter, cb.WorldRadius);
            if (b is EdgeCollider2D) { Collider2D s = a; a = b; b = s; }
            if (a is EdgeCollider2D ea)
            {
                Vector2[] w = ea.WorldPoints();
                for (int i = 0; i + 1 < w.Length; i++)
                {
                    float t;
                    if (b.Segment(w[i], w[i + 1], out t)) return true;
                }
                return false;
            }
            Vector2 amin, amax, bmin, bmax;
            a.GetAabb(out amin, out amax);
            b.GetAabb(out bmin, out bmax);
            return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y;
        }

        // ---- the fixed step ----

        /// <summary>Unordered collider pair.</summary>
        struct Pair : IEquatable<Pair>
        {
            public Collider2D A, B;
            public Pair(Collider2D a, Collider2D b) { A = a; B = b; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(A, o.A) && ReferenceEquals(B, o.B)) || (ReferenceEquals(A, o.B) && ReferenceEquals(B, o.A));
            }
            public override bool Equals(object o) { return o is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B); }
        }

        static HashSet<Pair> s_Triggers = new HashSet<Pair>();
        static HashSet<Pair> s_Contacts = new HashSet<Pair>();

#pragma warning disable CA2255 // the stand-in hooks itself into the frame driver when the assembly loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Hook()
        {
            StandIn.FixedStep += Step;
        }

        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider2D> live = Live(AllLayers);
            Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (Collider2D c in live) bodyOf[c] = c.attachedRigidbody;
            MoveBodies(live, bodyOf, dt);
            Triggers(live, bodyOf);
        }

        static bool IsGround(Collider2D c, Rigidbody2D rb)
        {
            if (c.isTrigger || !(c is EdgeCollider2D || c is BoxCollider2D)) return false;
            return rb == null || rb.bodyType == RigidbodyType2D.Static;
        }

        static void MoveBodies(List<Collider2D> live, Dictionary<Collider2D, Rigidbody2D> bodyOf, float dt)
        {
            HashSet<Pair> contacts = new HashSet<Pair>();
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!rb.simulated || rb.bodyType == RigidbodyType2D.Static) continue;
                Vector2 v = rb.velocity;
                if (rb.bodyType == RigidbodyType2D.Dynamic) v += gravity * (rb.gravityScale * dt);
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
                if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;

                List<Collider2D> own = new List<Collider2D>();
                foreach (Collider2D c in live)
                {
                    if (!c.isTrigger && bodyOf[c] == rb) own.Add(c);
                }
                float before = Bottom(own);
                Vector3 pos = rb.transform.position;
                rb.transform.position = new Vector3(pos.x + v.x * dt, pos.y + v.y * dt, pos.z);

                if (rb.bodyType == RigidbodyType2D.Dynamic && v.y <= 0 && own.Count > 0)
                {
                    float lift = 0;
                    bool landed = false;
                    foreach (Collider2D body in own)
                    {
                        Vector2 bmin, bmax;
                        body.GetAabb(out bmin, out bmax);
                        foreach (Collider2D g in live)
                        {
                            if (g.gameObject == rb.gameObject || !IsGround(g, bodyOf[g])) continue;
                            float top;
                            if (!GroundTop(g, bmin, bmax, out top)) continue;
                            if (before >= top - 0.05f && bmin.y <= top)
                            {
                                lift = Math.Max(lift, top - bmin.y);
                                contacts.Add(new Pair(body, g));
                                landed = true;
                            }
                        }
                    }
                    if (lift > 0)
                    {
                        Vector3 p = rb.transform.position;
                        rb.transform.position = new Vector3(p.x, p.y + lift, p.z);
                    }
                    if (landed) v.y = 0;
                }
                rb.velocity = v;
            }

            // Only OnCollisionEnter2D is sent, once per pair until that pair stops touching. Unity
            // also sends OnCollisionStay2D and OnCollisionExit2D, which never arrive here.
            foreach (Pair c in contacts)
            {
                if (s_Contacts.Contains(c)) continue;
                Rigidbody2D rb;
                bodyOf.TryGetValue(c.A, out rb);
                Collision2D toBody = new Collision2D { collider = c.B, otherCollider = c.A, otherRigidbody = rb, relativeVelocity = rb != null ? -rb.velocity : Vector2.zero };
                Collision2D toGround = new Collision2D { collider = c.A, otherCollider = c.B, rigidbody = rb, relativeVelocity = rb != null ? rb.velocity : Vector2.zero };
                c.A.gameObject.SendMessage("OnCollisionEnter2D", toBody);
                if (c.B) c.B.gameObject.SendMessage("OnCollisionEnter2D", toGround);
            }
            s_Contacts = contacts;
        }

        static float Bottom(List<Collider2D> own)
        {
            float y = float.MaxValue;
            foreach (Collider2D c in own)
            {
                Vector2 min, max;
                c.GetAabb(out min, out max);
                y = Math.Min(y, min.y);
            }
            return y;
        }

        /// <summary>Top of a ground under the body's box: the polyline height at the body's centre x, or the box top.</summary>
        static bool GroundTop(Collider2D g, Vector2 bmin, Vector2 bmax, out float top)
        {
            if (g is EdgeCollider2D edge) return edge.HeightAt((bmin.x + bmax.x) / 2, out top);
            Vector2 gmin, gmax;
            g.GetAabb(out gmin, out gmax);
            top = gmax.y;
            return bmin.x <= gmax.x && gmin.x <= bmax.x;
        }

        static void Triggers(List<Collider2D> live, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            HashSet<Pair> old = s_Triggers;
            HashSet<Pair> now = new HashSet<Pair>();
            List<Pair> order = new List<Pair>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider2D a = live[i];
                Rigidbody2D ra = bodyOf[a];
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D b = live[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    Rigidbody2D rbb = bodyOf[b];
                    if ((ra == null || !ra.simulated) && (rbb == null || !rbb.simulated)) continue;
                    if (ra != null && ra == rbb) continue;
                    if (!Overlap(a, b)) continue;
                    Pair p = new Pair(a, b);
                    if (now.Add(p)) order.Add(p);
                }
            }
            s_Triggers = now;

            foreach (Pair p in order) Send(p, old.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            // An exit is still sent when a collider is disabled, because it leaves the live list
            // but can still be read. Unity, with Physics2D.callbacksOnDisable at its default, also
            // sends an exit for a destroyed collider.
            foreach (Pair p in old)
            {
                // A destroyed partner gives no exit: its collider can no longer be read.
                if (!now.Contains(p) && p.A && p.B) Send(p, "OnTriggerExit2D");
            }
        }

        static void Send(Pair p, string message)
        {
            if (p.A && p.B) p.A.gameObject.SendMessage(message, p.B);
            if (p.A && p.B) p.B.gameObject.SendMessage(message, p.A);
        }
    }
}
