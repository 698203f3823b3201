// Stand-in for the Unity engine's 2D physics (UnityEngine): bodies move under gravity and turn by
// their torque; boxes (rotation ignored) that start to overlap send OnTriggerEnter2D or
// OnCollisionEnter2D. Joints are not simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each Simulate step first moves the simulated bodies, then compares pairs of live boxes and
    /// messages both sides of a pair that overlaps now but did not in the previous step; RaycastAll
    /// tests the same live boxes.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        // Turn rate, in degrees a second, that a unit of torque gives.
        const float TurnPerTorque = 0.02f;
        public Vector2 velocity;
        public float gravityScale = 1;
        public bool simulated = true;
        internal float torque;
        /// <summary>
        /// The mode is ignored here, unlike Unity, where Impulse and Force apply torque
        /// differently. Torque also turns the body only in the next step and is then dropped, with
        /// no lasting spin.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) => this.torque += torque;

        internal void Move(float dt)
        {
            velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, torque * TurnPerTorque * dt) * transform.rotation;
            torque = 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal Rect Box()
        {
            Vector2 c = transform.TransformPoint(offset), s = Vector3.Scale(size, transform.lossyScale);
            s = new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return new Rect(c.x - s.x / 2, c.y - s.y / 2, s.x, s.y);
        }
    }

    public struct ContactPoint2D { public Vector2 point; }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public float breakForce = float.PositiveInfinity, breakTorque = float.PositiveInfinity;
        public bool autoConfigureConnectedAnchor = true;
        public Vector2 anchor, connectedAnchor;
    }

    public class FixedJoint2D : Joint2D
    {
        public float frequency, dampingRatio;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            gravity = new Vector2(0, -9.81f);
            ignored.Clear();
            touching.Clear();
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        static List<BoxCollider2D> Live() => Host.objects.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.GetComponents<BoxCollider2D>())
            .Where(c => c.enabled && (c.attachedRigidbody is null || c.attachedRigidbody.simulated)).ToList();

        internal static void Simulate(float dt)
        {
            foreach (var body in Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).Where(b => b.simulated).ToList())
                body.Move(dt);
            var colliders = Live();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra is null && rb is null) || ra == rb || ignored.Contains((a, b))) continue;
                    Rect ba = a.Box(), bb = b.Box();
                    if (ba.x >= bb.x + bb.width || bb.x >= ba.x + ba.width || ba.y >= bb.y + bb.height || bb.y >= ba.y + ba.height) continue;
                    // Overlapping non-trigger boxes are never pushed apart and keep their
                    // velocities, unlike Unity, which resolves the contact.
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    var point = new ContactPoint2D
                    {
                        point = new Vector2((Mathf.Max(ba.x, bb.x) + Mathf.Min(ba.max.x, bb.max.x)) / 2, (Mathf.Max(ba.y, bb.y) + Mathf.Min(ba.max.y, bb.max.y)) / 2)
                    };
                    Vector2 va = ra?.velocity ?? Vector2.zero, vb = rb?.velocity ?? Vector2.zero;
                    bool trigger = a.isTrigger || b.isTrigger;
                    Send(a, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b : new Collision2D { collider = b, rigidbody = rb, contacts = new[] { point }, relativeVelocity = va - vb });
                    Send(b, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a : new Collision2D { collider = a, rigidbody = ra, contacts = new[] { point }, relativeVelocity = vb - va });
                }
            touching = now;
        }

        // To the collider's object and, when another, its body's object.
        static void Send(Collider2D to, string message, object arg)
        {
            if (!to) return;
            var targets = new List<GameObject> { to.gameObject };
            if (to.attachedRigidbody is Rigidbody2D body && body.gameObject != to.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
                foreach (var mb in g.GetComponents<MonoBehaviour>())
                    if (mb) mb.Message(message, arg);
        }

        /// <summary>The colliders that the segment from origin meets, nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Live())
            {
                Rect r = c.Box();
                float near = 0, far = distance;
                if (Slab(origin.x, d.x, r.x, r.max.x, ref near, ref far) && Slab(origin.y, d.y, r.y, r.max.y, ref near, ref far))
                    hits.Add(new RaycastHit2D { collider = c, point = origin + d * near, distance = near });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }
    }
}
