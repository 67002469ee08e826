// Stand-in for the engine's physics: box and capsule colliders, queries, rigidbody integration,
// spring joints, contact messages, the plainest collision response and the navigation agent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    /// <summary>
    /// Unlike Unity's Collider, this has no enabled property, so a collider here stops taking part
    /// in queries and contacts only when its object is deactivated or destroyed.
    /// </summary>
    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The nearest point of the solid shape; a point inside is its own nearest point.
        internal abstract Vector3 ClosestPoint(Vector3 p);
        internal abstract Vector3 Normal(Vector3 surfacePoint);
        internal float Distance(Vector3 p) => (p - ClosestPoint(p)).magnitude;
        // The centre and half size of the world axis-aligned bounds.
        internal abstract (Vector3 centre, Vector3 extents) Bounds { get; }
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        // The nearest point of the surface for a point outside; for one inside, where the normal
        // there leads out.
        internal Vector3 SurfacePoint(Vector3 p)
        {
            Vector3 q = ClosestPoint(p);
            return q != p ? q : ClosestPoint(p + Normal(p) * 100000f);
        }
        internal Vector3 Center(Vector3 center) => transform.TransformPoint(center);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 Half
        {
            get { var s = Vector3.Scale(size, transform.lossyScale) / 2; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Quaternion r = transform.rotation;
            Vector3 c = Center(center), h = Half, l = Quaternion.Inverse(r) * (p - c);
            return c + r * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
        }

        internal override (Vector3 centre, Vector3 extents) Bounds
        {
            get
            {
                Quaternion r = transform.rotation;
                Vector3 h = Half;
                return (Center(center), Abs(r * Vector3.right) * h.x + Abs(r * Vector3.up) * h.y + Abs(r * Vector3.forward) * h.z);
            }
        }

        internal override Vector3 Normal(Vector3 p)
        {
            Vector3 h = Half, l = Quaternion.Inverse(transform.rotation) * (p - Center(center));
            float ax = Math.Abs(l.x) / Math.Max(h.x, 1e-6f), ay = Math.Abs(l.y) / Math.Max(h.y, 1e-6f), az = Math.Abs(l.z) / Math.Max(h.z, 1e-6f);
            Vector3 n = ax >= ay && ax >= az ? new Vector3(Mathf.Sign(l.x), 0, 0) : ay >= az ? new Vector3(0, Mathf.Sign(l.y), 0) : new Vector3(0, 0, Mathf.Sign(l.z));
            return transform.rotation * n;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)); } }

        internal (Vector3 a, Vector3 b) Segment
        {
            get
            {
                float half = Math.Max(0, height * Math.Abs(transform.lossyScale.y) / 2 - Radius);
                Vector3 c = Center(center), axis = transform.up * half;
                return (c - axis, c + axis);
            }
        }

        internal Vector3 OnSegment(Vector3 p)
        {
            var (a, b) = Segment;
            Vector3 ab = b - a;
            float len2 = Vector3.Dot(ab, ab);
            return len2 < 1e-9f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
        }

        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 s = OnSegment(p), d = p - s;
            return d.magnitude <= Radius ? p : s + d.normalized * Radius;
        }

        internal override Vector3 Normal(Vector3 p) => (p - OnSegment(p)).normalized;

        internal override (Vector3 centre, Vector3 extents) Bounds
        {
            get { var (a, b) = Segment; return ((a + b) / 2, Abs(b - a) / 2 + Vector3.one * Radius); }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public GameObject gameObject => collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public float drag;
        public float mass = 1f;
        /// <summary>
        /// Stored only: Simulate never reads it, and the stub has no rotation dynamics at all,
        /// unlike Unity, where FreezeRotation stops the body turning under physics.
        /// </summary>
        public RigidbodyConstraints constraints;
        internal Vector3 force;
        internal Vector3? moveTo;

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (mode == ForceMode.Impulse) velocity += f / mass;
            else force += f;
        }

        // Pushes away from the centre, less with distance, lifted by upwardsModifier.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = transform.position - from;
            float dist = Vector3.Distance(transform.position, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
            AddForce((d.magnitude > 1e-5f ? d.normalized : Vector3.up) * explosionForce * falloff, mode);
        }

        public void MovePosition(Vector3 position) => moveTo = position;
    }

    public class SpringJoint : Component
    {
        /// <summary>
        /// Never read, so the anchor is not configured automatically. connectedAnchor stays where
        /// it is set, zero by default, and is used as a world point, whereas Unity fills it in from
        /// the joint's anchor when this flag is true.
        /// </summary>
        public bool autoConfigureConnectedAnchor = true;
        public Vector3 connectedAnchor;
        public float maxDistance;
        public float minDistance;
        public float spring = 10f;
        public float damper = 0.2f;

        // Pulls the body back inside [minDistance, maxDistance] of the connected anchor.
        internal Vector3 Force(Rigidbody rb)
        {
            Vector3 d = connectedAnchor - transform.position;
            float dist = d.magnitude;
            if (dist < 1e-5f) return Vector3.zero;
            Vector3 dir = d / dist;
            float stretch = dist > maxDistance ? dist - maxDistance : dist < minDistance ? dist - minDistance : 0;
            if (stretch == 0) return Vector3.zero;
            return dir * (spring * stretch - damper * Vector3.Dot(rb.velocity, dir));
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders(int mask) => Host.LiveObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
            .SelectMany(g => g.components.OfType<Collider>()).Where(c => !c.destroyed).ToList();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // The nearest hit; a collider that the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (var c in Colliders(layerMask))
            {
                if (c.Distance(origin) <= 1e-5f) continue;
                if (Sweep(c, origin, direction.normalized, maxDistance, 0, out var hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        // Every collider the sphere touches along the way; one it starts in reports distance 0.
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
                if (Sweep(c, origin, direction.normalized, maxDistance, radius, out var hit)) hits.Add(hit);
            return hits.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0) =>
            Colliders(layerMask).Where(c => c.Distance(position) <= radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
            OverlapSphere(position, radius, layerMask).Length > 0;

        // The distance to a convex shape along a line is convex, so a ternary search finds the
        // closest approach and a bisection finds the first touch.
        static bool Sweep(Collider c, Vector3 origin, Vector3 dir, float maxDistance, float radius, out RaycastHit hit)
        {
            hit = default;
            double lo = 0, hi = Math.Min(maxDistance, 100000f);
            float F(double t) => c.Distance(origin + dir * (float)t);
            double t0 = 0;
            if (F(0) > radius + 1e-5f)
            {
                for (int i = 0; i < 100; i++)
                {
                    double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                    if (F(m1) <= F(m2)) hi = m2; else lo = m1;
                }
                double tMin = (lo + hi) / 2;
                if (F(tMin) > radius + 1e-4f) return false;
                lo = 0; hi = tMin;
                for (int i = 0; i < 60; i++)
                {
                    double m = (lo + hi) / 2;
                    if (F(m) <= radius + 1e-5f) hi = m; else lo = m;
                }
                t0 = hi;
            }
            Vector3 at = origin + dir * (float)t0;
            Vector3 point = c.ClosestPoint(at);
            // A collider the sphere starts in gets its closest point and a computed normal here.
            // Unity instead reports the zero vector as the point and a normal opposite the sweep
            // direction for such hits.
            hit = new RaycastHit { collider = c, distance = (float)t0, point = point, normal = radius > 0 && (at - point).magnitude > 1e-5f ? (at - point).normalized : c.Normal(point) };
            return true;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is BoxCollider ba && b is BoxCollider bb) return BoxesOverlap(ba, bb);
            var cap = a as CapsuleCollider ?? (CapsuleCollider)b;
            var other = ReferenceEquals(cap, a) ? b : a;
            var (s0, s1) = cap.Segment;
            float F(double t) => other.Distance(s0 + (s1 - s0) * (float)t);
            double lo = 0, hi = 1;
            for (int i = 0; i < 50; i++)
            {
                double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (F(m1) <= F(m2)) hi = m2; else lo = m1;
            }
            return F((lo + hi) / 2) <= cap.Radius;
        }

        // Separating axis test of two oriented boxes.
        static bool BoxesOverlap(BoxCollider a, BoxCollider b)
        {
            Quaternion ra = a.transform.rotation, rb = b.transform.rotation;
            Vector3[] ua = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward };
            Vector3[] ub = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
            Vector3 ha = a.Half, hb = b.Half, d = b.Center(b.center) - a.Center(a.center);
            var axes = new List<Vector3>(ua.Concat(ub));
            foreach (var x in ua) foreach (var y in ub) { var c = Vector3.Cross(x, y); if (c.magnitude > 1e-5f) axes.Add(c.normalized); }
            foreach (var ax in axes)
            {
                float pa = 0, pb = 0;
                for (int i = 0; i < 3; i++) { pa += ha[i] * Math.Abs(Vector3.Dot(ua[i], ax)); pb += hb[i] * Math.Abs(Vector3.Dot(ub[i], ax)); }
                if (Math.Abs(Vector3.Dot(d, ax)) > pa + pb) return false;
            }
            return true;
        }

        // One fixed step: forces, gravity, springs, drag and velocity move the bodies, the
        // overlapping pairs are collected, the bodies are pushed out of what holds still, then
        // those pairs get their Enter and Exit messages.
        internal static void Simulate(float dt)
        {
            foreach (var rb in Host.LiveObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null).ToList())
            {
                Vector3 f = rb.force;
                foreach (var joint in rb.gameObject.components.OfType<SpringJoint>().Where(j => !j.destroyed)) f += joint.Force(rb);
                rb.velocity += (rb.useGravity ? gravity : Vector3.zero) * dt + f / rb.mass * dt;
                rb.velocity *= 1f / (1f + rb.drag * dt);
                rb.force = Vector3.zero;
                if (rb.moveTo.HasValue) { rb.transform.position = rb.moveTo.Value; rb.moveTo = null; }
                rb.transform.position += rb.velocity * dt;
            }
            var all = Colliders(~0);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            Separate(all);
            // Only Enter and Exit are sent, with no Stay phase, unlike Unity, which sends
            // OnCollisionStay and OnTriggerStay while a pair keeps touching.
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList()) Message(pair, "Enter");
            foreach (var pair in contacts.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null).ToList()) Message(pair, "Exit");
            contacts = now;
        }

        // How far a pushed body is left inside, so that one resting on a surface keeps touching it.
        const float Skin = 0.001f;

        // Pushes each body's solid colliders out of the solid colliders that belong to no body,
        // the shortest way along the axes of their bounds, and removes the velocity into that
        // surface. Two bodies pass through each other.
        static void Separate(List<Collider> all)
        {
            var still = all.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var a in all.Where(c => !c.isTrigger && c.attachedRigidbody != null))
                foreach (var b in still)
                {
                    if (!Overlap(a, b)) continue;
                    var (ca, ea) = a.Bounds;
                    var (cb, eb) = b.Bounds;
                    Vector3 d = ca - cb, depth = ea + eb - Collider.Abs(d);
                    Vector3 n = depth.x <= depth.y && depth.x <= depth.z ? new Vector3(Mathf.Sign(d.x), 0, 0)
                        : depth.y <= depth.z ? new Vector3(0, Mathf.Sign(d.y), 0) : new Vector3(0, 0, Mathf.Sign(d.z));
                    float push = Vector3.Dot(depth, Collider.Abs(n)) - Skin;
                    if (push <= 0) continue;
                    var rb = a.attachedRigidbody;
                    rb.transform.position += n * push;
                    float into = Vector3.Dot(rb.velocity, n);
                    if (into < 0) rb.velocity -= n * into;
                }
        }

        static void Message((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        // To the scripts of the collider's object and, if another, of its rigidbody's object.
        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            if (self.destroyed || other.destroyed) return;
            object arg = other;
            if (!trigger)
            {
                Vector3 p = other.SurfacePoint(self.transform.position);
                arg = new Collision { collider = other, contacts = new[] { new ContactPoint { point = p, normal = other.Normal(p) } } };
            }
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets)
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                    if (b.awoken && !b.destroyed && g.activeInHierarchy) b.Send((trigger ? "OnTrigger" : "OnCollision") + phase, arg);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        /// <summary>
        /// Assigning this field only stores it. The agent moves only after SetDestination has been
        /// called, unlike Unity, where setting destination itself requests a path.
        /// </summary>
        public Vector3 destination;
        bool hasPath;

        /// <summary>
        /// Always returns true and plans no path. Unity returns false when the destination cannot
        /// be requested, and its agent follows the navigation mesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        // Walks straight toward the destination at its speed, facing the way it goes.
        internal void Move(float dt)
        {
            // Moves at full speed at once, turns instantly and never stops short of the
            // destination. Unity's agent accelerates, turns at its angularSpeed and halts at its
            // stoppingDistance.
            if (!hasPath || !enabled) return;
            Vector3 from = transform.position, to = Vector3.MoveTowards(from, destination, speed * dt);
            Vector3 flat = new Vector3(to.x - from.x, 0, to.z - from.z);
            if (flat.magnitude > 1e-4f) transform.rotation = Quaternion.LookRotation(flat);
            transform.position = to;
        }
    }
}
