// Stand-in for Unity's 2D physics (UnityEngine): colliders as axis-aligned boxes or circles, overlap
// casts with layer masks, and Rigidbody2D gravity with landing, OnCollisionEnter2D, OnTriggerStay2D
// and one-way platforms. Rotation and scale are ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public bool usedByEffector;
        public Vector2 offset;
        internal virtual Vector2 Extents => Vector2.zero;
        internal virtual Vector2 Center => (Vector2)transform.position + offset;
        public Bounds bounds => new Bounds(Center, (Vector3)(Extents * 2));
        internal bool Active => enabled && gameObject.Live;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Extents => size * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Extents => new Vector2(radius, radius);
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] pts = new Vector2[0];
        Vector2 mid, half;
        public Vector2[] points
        {
            get => pts;
            set
            {
                pts = value ?? new Vector2[0];
                if (pts.Length == 0) { mid = half = Vector2.zero; return; }
                Vector2 lo = new Vector2(pts.Min(p => p.x), pts.Min(p => p.y));
                Vector2 hi = new Vector2(pts.Max(p => p.x), pts.Max(p => p.y));
                mid = (lo + hi) * 0.5f;
                half = (hi - lo) * 0.5f;
            }
        }
        internal override Vector2 Extents => half;
        internal override Vector2 Center => base.Center + mid;
    }

    public class PlatformEffector2D : Behaviour
    {
        public float surfaceArc = 180;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        /// <summary>
        /// Mass is not modelled. In Unity, Force adds force × step divided by mass, and Impulse
        /// adds force divided by mass, so this matches Unity only at mass 1.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        static readonly Dictionary<Rigidbody2D, HashSet<Collider2D>> contacts = new Dictionary<Rigidbody2D, HashSet<Collider2D>>();
        internal static void Clear() => contacts.Clear();

        static IEnumerable<Collider2D> Colliders() =>
            Host.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled);

        // Each cast here has direction zero, so it is an overlap test at the origin.
        static RaycastHit2D[] Overlap(Vector2 origin, Vector2 half, float radius, int layerMask) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Touches(c, origin, half, radius))
                .Select(c => new RaycastHit2D { collider = c }).ToArray();

        static bool Touches(Collider2D c, Vector2 origin, Vector2 half, float radius)
        {
            Vector2 cc = c.Center, ce = c.Extents;
            if (radius > 0 && !(c is CircleCollider2D))
            {
                float dx = Math.Max(Math.Abs(origin.x - cc.x) - ce.x, 0), dy = Math.Max(Math.Abs(origin.y - cc.y) - ce.y, 0);
                return dx * dx + dy * dy <= radius * radius;
            }
            if (radius > 0) return (origin - cc).magnitude <= radius + ce.x;
            return Math.Abs(origin.x - cc.x) <= half.x + ce.x && Math.Abs(origin.y - cc.y) <= half.y + ce.y;
        }

        /// <summary>
        /// These four casts ignore angle, direction and distance and return colliders in object
        /// order. Unity sweeps the shape along the direction up to distance and returns the nearest
        /// hit.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Overlap(origin, size * 0.5f, 0, layerMask).FirstOrDefault();
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) =>
            Overlap(origin, size * 0.5f, 0, layerMask);
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Overlap(origin, Vector2.zero, radius, layerMask).FirstOrDefault();
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) =>
            Overlap(origin, Vector2.zero, radius, layerMask);

        /// <summary>
        /// Circles and polygons count here as their axis-aligned boxes; Unity tests the true
        /// shapes.
        /// </summary>
        static bool Overlaps(Collider2D a, Collider2D b)
        {
            Vector2 ac = a.Center, bc = b.Center;
            return Math.Abs(ac.x - bc.x) < a.Extents.x + b.Extents.x && Math.Abs(ac.y - bc.y) < a.Extents.y + b.Extents.y;
        }

        internal static void Simulate(float dt)
        {
            var all = Colliders().ToList();
            foreach (var body in Host.objects.Where(o => o.Live).SelectMany(o => o.components.OfType<Rigidbody2D>()).ToList())
            {
                var go = body.gameObject;
                body.velocity += new Vector2(0, -9.81f * body.gravityScale * dt);
                Vector2 move = body.velocity * dt;
                var own = go.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled && !c.isTrigger);
                var touching = new HashSet<Collider2D>();
                // Only downward movement is stopped, and only by collider tops; Unity also stops
                // sideways and upward movement.
                if (own != null && move.y < 0)
                {
                    float bottom = own.Center.y - own.Extents.y, newBottom = bottom + move.y;
                    Collider2D floor = null;
                    float top = float.NegativeInfinity;
                    foreach (var c in all)
                    {
                        if (c.isTrigger || c.gameObject == go || !c.Active) continue;
                        float ct = c.Center.y + c.Extents.y;
                        bool across = Math.Abs(own.Center.x + move.x - c.Center.x) < own.Extents.x + c.Extents.x;
                        bool oneWay = c.usedByEffector && c.GetComponent<PlatformEffector2D>() != null;
                        // A solid collider stops a body whose feet would sink into it; a one-way platform only
                        // one that was above its top before this step.
                        bool lands = newBottom <= ct && (oneWay ? bottom >= ct - 0.02f : bottom >= c.Center.y - c.Extents.y);
                        if (across && lands && ct > top) { top = ct; floor = c; }
                    }
                    if (floor != null)
                    {
                        move.y = top - bottom;
                        body.velocity = new Vector2(body.velocity.x, 0);
                        touching.Add(floor);
                    }
                }
                go.transform.position += (Vector3)move;
                contacts.TryGetValue(body, out var before);
                contacts[body] = touching;
                // OnCollisionEnter2D, and OnTriggerStay2D below, go only to the body's own object;
                // Unity also sends them to the other collider's object.
                foreach (var c in touching)
                    if (before == null || !before.Contains(c))
                        foreach (var mb in go.components.ToList()) Host.Send(mb, "OnCollisionEnter2D", new Collision2D { gameObject = c.gameObject });
                if (own == null) own = go.components.OfType<Collider2D>().FirstOrDefault(c => c.enabled);
                if (own == null) continue;
                foreach (var c in all)
                    if (c.isTrigger && c.gameObject != go && c.Active && go.Live && Overlaps(own, c))
                        foreach (var mb in go.components.ToList()) Host.Send(mb, "OnTriggerStay2D", c);
            }
        }
    }
}
