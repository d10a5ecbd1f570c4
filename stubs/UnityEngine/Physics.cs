// Stand-in for the Unity engine (plain): 2D physics with axis-aligned boxes and circles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
    }

    public struct JointMotor2D { public float motorSpeed, maxMotorTorque; }
    public class WheelJoint2D : Component { public JointMotor2D motor; }

    public struct RaycastHit2D { public Collider2D collider; public float distance; public Vector2 point; }
    public class Collision2D { public Collider2D collider; public GameObject gameObject => collider.gameObject; }

    public class Rigidbody2D : Component
    {
        internal float rot; bool frozen;
        public Vector2 velocity, centerOfMass;
        public float angularVelocity, mass = 1, gravityScale = 1;
        public bool freezeRotation { get => frozen; set { frozen = value; if (value) angularVelocity = 0; } }
        public float rotation { get => rot; set { rot = value; transform.Rot(Quaternion.Euler(0, 0, value)); } }
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
        /// <summary>
        /// Divides by mass where Unity uses the body's rotational inertia.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque / mass * Time.fixedDeltaTime * Mathf.Rad2Deg;
        /// <summary>
        /// Sets the rotation at once, where Unity applies it during the next physics step.
        /// </summary>
        public void MoveRotation(float angle) => rotation = angle;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract Vector2 Half { get; }
        internal Vector2 Center => transform.position;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half { get { var s = transform.lossyScale; return new Vector2(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y)) / 2; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// Circles are handled as their bounding square in every overlap, contact and ray test
        /// here, unlike Unity.
        /// </summary>
        internal override Vector2 Half { get { var s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); return new Vector2(r, r); } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new();

        static Collider2D[] Live() => PlayerLoop.comps.OfType<Collider2D>().Where(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy).ToArray();
        static bool Touch(Collider2D a, Vector2 c, Vector2 h)
        {
            Vector2 d = a.Center - c, s = a.Half + h;
            return Math.Abs(d.x) <= s.x + 0.01f && Math.Abs(d.y) <= s.y + 0.01f;
        }

        /// <summary>
        /// Only pushes bodies out of colliders that have no rigidbody, where Unity also resolves
        /// one body against another. Rotation never turns a shape here.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime; var cols = Live();
            var statics = cols.Where(s => !s.isTrigger && s.attachedRigidbody is null).ToArray();
            foreach (var rb in PlayerLoop.comps.OfType<Rigidbody2D>().Where(r => !r.destroyed && r.gameObject.activeInHierarchy).ToArray())
            {
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                if (rb.freezeRotation) rb.angularVelocity = 0; else rb.rotation += rb.angularVelocity * dt;
                foreach (var c in cols) if (!c.isTrigger && c.attachedRigidbody == rb) foreach (var s in statics) Push(rb, c, s);
            }
            cols = Live();
            var bodies = cols.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Length; i++)
                for (int j = i + 1; j < cols.Length; j++)
                    if ((bodies[i] is object || bodies[j] is object) && bodies[i] != bodies[j] && Touch(cols[i], cols[j].Center, cols[j].Half)) now.Add((cols[i], cols[j]));
            var old = contacts; contacts = now;
            foreach (var p in now) if (!old.Contains(p)) Tell(p, "Enter");
            foreach (var p in old) if (!now.Contains(p)) Tell(p, "Exit");
        }

        static void Push(Rigidbody2D rb, Collider2D c, Collider2D s)
        {
            Vector2 d = c.Center - s.Center, o = c.Half + s.Half - new Vector2(Math.Abs(d.x), Math.Abs(d.y));
            if (o.x <= 0 || o.y <= 0) return;
            var m = (o.y < 0.5f && d.y > 0) || o.y <= o.x ? new Vector2(0, d.y > 0 ? o.y : -o.y) : new Vector2(d.x > 0 ? o.x : -o.x, 0);
            rb.transform.position += (Vector3)m;
            if (m.x * rb.velocity.x < 0) rb.velocity.x = 0; if (m.y * rb.velocity.y < 0) rb.velocity.y = 0;
        }

        static void Tell((Collider2D a, Collider2D b) p, string kind) { bool t = p.a.isTrigger || p.b.isTrigger; Send(p.a, p.b, t, kind); Send(p.b, p.a, t, kind); }
        static void Send(Collider2D me, Collider2D other, bool trigger, string kind)
        {
            if (me && me.gameObject.activeInHierarchy)
                me.gameObject.Send((trigger ? "OnTrigger" : "OnCollision") + kind + "2D",
                    trigger ? other : new Collision2D { collider = other }, SendMessageOptions.DontRequireReceiver, false);
        }

        static Collider2D First(int mask, Func<Collider2D, bool> hit) => Live().FirstOrDefault(c => ((1 << c.gameObject.layer) & mask) != 0 && hit(c));
        /// <summary>
        /// The angle argument is ignored, where Unity rotates the box by it.
        /// </summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) => First(layerMask, c => Touch(c, point, size / 2));
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => First(layerMask, c =>
        {
            Vector2 d = c.Center - point, h = c.Half;
            float dx = Math.Max(Math.Abs(d.x) - h.x, 0), dy = Math.Max(Math.Abs(d.y) - h.y, 0), r = radius + 0.01f;
            return dx * dx + dy * dy <= r * r;
        });

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D(); var d = direction.normalized;
            foreach (var c in Live())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Vector2 lo = c.Center - c.Half, hi = c.Center + c.Half;
                float t0 = 0, t1 = distance;
                if (Slab(origin.x, d.x, lo.x, hi.x, ref t0, ref t1) && Slab(origin.y, d.y, lo.y, hi.y, ref t0, ref t1) && (hit.collider is null || t0 < hit.distance))
                    hit = new RaycastHit2D { collider = c, distance = t0, point = origin + d * t0 };
            }
            return hit;
        }
        static bool Slab(float o, float d, float lo, float hi, ref float t0, ref float t1)
        {
            if (d == 0) return o >= lo && o <= hi;
            float a = (lo - o) / d, b = (hi - o) / d;
            t0 = Math.Max(t0, Math.Min(a, b)); t1 = Math.Min(t1, Math.Max(a, b)); return t0 <= t1;
        }
    }
}
