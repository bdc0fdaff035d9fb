// Stand-in for the Unity engine: colliders, raycasts, rigidbodies, the configurable joint,
// triggers and the nav mesh agent. Shapes are world-axis boxes and spheres; there is no
// collision response beyond lifting a body onto the static collider it sinks into.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collision
    {
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        protected Vector3 Center(Vector3 center) => transform.position + transform.rotation * center;
        internal virtual Vector3 Min => transform.position;
        internal virtual Vector3 Max => transform.position;
        internal virtual bool Contains(Vector3 p) => false;
        /// <summary>Distance along the ray where it enters the shape, or null.</summary>
        internal virtual float? Enter(Ray ray) => null;
        internal virtual bool Overlaps(Collider other) =>
            Min.x <= other.Max.x && Max.x >= other.Min.x && Min.y <= other.Max.y && Max.y >= other.Min.y && Min.z <= other.Max.z && Max.z >= other.Min.z;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// The extent ignores the transform's scale, as does a sphere's radius; Unity scales both
        /// by the object's lossy scale.
        /// </summary>
        internal override Vector3 Min => Center(center) - size * 0.5f;
        internal override Vector3 Max => Center(center) + size * 0.5f;
        internal override bool Contains(Vector3 p) =>
            p.x > Min.x && p.x < Max.x && p.y > Min.y && p.y < Max.y && p.z > Min.z && p.z < Max.z;
        internal override float? Enter(Ray ray)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 min = Min, max = Max;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) return null; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : (float?)null;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Min => Center(center) - Vector3.one * radius;
        internal override Vector3 Max => Center(center) + Vector3.one * radius;
        internal override bool Contains(Vector3 p) => (p - Center(center)).magnitude < radius;
        internal override float? Enter(Ray ray)
        {
            Vector3 oc = ray.origin - Center(center);
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - radius * radius, disc = b * b - c;
            if (disc < 0) return null;
            float t = -b - (float)Math.Sqrt(disc);
            return t >= 0 ? t : (float?)null;
        }
        internal override bool Overlaps(Collider other)
        {
            Vector3 p = Center(center), q = new Vector3(Mathf.Clamp(p.x, other.Min.x, other.Max.x), Mathf.Clamp(p.y, other.Min.y, other.Max.y), Mathf.Clamp(p.z, other.Min.z, other.Max.z));
            return other is SphereCollider s ? (p - s.Center(s.center)).magnitude <= radius + s.radius : (p - q).magnitude <= radius;
        }
    }

    /// <summary>Its world pose is its own transform's; rays and triggers ignore it.</summary>
    public class WheelCollider : Collider
    {
        /// <summary>
        /// Unity's wheel pose also includes suspension travel and wheel spin. Nothing is simulated
        /// here, so the pose never moves relative to the transform.
        /// </summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
    }

    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool useGravity = true, isKinematic;
        public Vector3 velocity, angularVelocity;
        public RigidbodyConstraints constraints;
        internal Vector3 force;
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) =>
            force += mode == ForceMode.Force ? f / mass : mode == ForceMode.Impulse ? f / mass / Time.fixedDeltaTime : mode == ForceMode.VelocityChange ? f / Time.fixedDeltaTime : f;

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                if (useGravity) velocity += Physics.gravity * dt;
                velocity = (velocity + force * dt) * Math.Max(0, 1 - drag * dt);
                if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
                if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
                if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
                if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
                if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
                if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
                transform.position += velocity * dt;
                if (angularVelocity != Vector3.zero)
                    transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
            force = Vector3.zero;
        }
    }

    /// <summary>While connectedBody is set, its body keeps the offset it had when connected.</summary>
    public class ConfigurableJoint : Component
    {
        Rigidbody _connected;
        Vector3 offset;
        Quaternion turn;
        public Rigidbody connectedBody
        {
            get => _connected;
            set
            {
                _connected = value;
                if (value == null) return;
                offset = Quaternion.Inverse(value.transform.rotation) * (transform.position - value.transform.position);
                turn = Quaternion.Inverse(value.transform.rotation) * transform.rotation;
            }
        }
        /// <summary>
        /// Pins position, rotation and velocity to the connected body whatever the motion settings.
        /// A Unity ConfigurableJoint restricts only the axes its motions lock, and a new one leaves
        /// them all free.
        /// </summary>
        internal void Hold()
        {
            if (_connected == null) return;
            transform.position = _connected.transform.position + _connected.transform.rotation * offset;
            transform.rotation = _connected.transform.rotation * turn;
            var body = GetComponent<Rigidbody>();
            if (body != null) body.velocity = _connected.velocity;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !(c is WheelCollider)).ToList();

        /// <summary>The nearest collider in the mask that the ray enters within max; one that holds the
        /// ray's origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            float best = float.PositiveInfinity;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || c.Contains(ray.origin)) continue;
                float? t = c.Enter(ray);
                if (t.HasValue && t.Value <= maxDistance && t.Value < best)
                {
                    best = t.Value;
                    hit = new RaycastHit { collider = c, distance = t.Value, point = ray.GetPoint(t.Value) };
                }
            }
            return hit.collider != null;
        }

        /// <summary>One physics step: bodies move, joints hold, bodies sunk into static colliders are
        /// lifted onto them, then trigger enter and exit are sent.</summary>
        internal static void Step(float dt)
        {
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (var b in bodies) b.Integrate(dt);
            foreach (var j in Object.FindObjectsOfType<ConfigurableJoint>()) j.Hold();
            var all = Colliders();
            var statics = all.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
            foreach (var b in bodies.Where(b => !b.isKinematic))
                foreach (var c in all.Where(c => !c.isTrigger && c.attachedRigidbody == b))
                    foreach (var s in statics.Where(s => c.Overlaps(s)))
                    {
                        float lift = s.Max.y - c.Min.y;
                        if (lift <= 0) continue;
                        b.transform.position += Vector3.up * lift;
                        if (b.velocity.y < 0) b.velocity = new Vector3(b.velocity.x, 0, b.velocity.z);
                    }

            // No OnTriggerStay or OnCollisionEnter, Stay or Exit message is ever sent. Unity sends
            // OnTriggerStay each step a pair keeps overlapping, and collision messages for solid
            // contacts.
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int k = i + 1; k < all.Count; k++)
                {
                    Collider a = all[i], b = all[k];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Notify(p, "OnTriggerEnter");
            foreach (var p in touching.Where(p => !now.Contains(p)).ToList())
                if (p.Item1 && p.Item2) Notify(p, "OnTriggerExit");
            touching = now;
        }

        static void Notify((Collider a, Collider b) p, string message)
        {
            Tell(p.a, p.b, message);
            Tell(p.b, p.a, message);
        }

        static void Tell(Collider self, Collider other, string message)
        {
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var g in targets) Engine.SendToObject(g, message, other);
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves its transform toward the destination in a straight line at speed, stopping once
    /// within stoppingDistance, its height that of the destination plus baseOffset.</summary>
    public class NavMeshAgent : Behaviour, IEngineTicked
    {
        public float speed = 3.5f, stoppingDistance, baseOffset;
        public bool autoBraking = true, hasDestination;
        public Vector3 desiredVelocity;
        Vector3 _destination;
        public Vector3 destination { get => _destination; set { _destination = value; hasDestination = true; } }
        /// <summary>
        /// Always succeeds and needs no nav mesh; Unity returns false when the path request cannot
        /// be made, such as when the agent is off the nav mesh.
        /// </summary>
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        /// <summary>
        /// Always false; in Unity it is true while a requested path is still being calculated.
        /// </summary>
        public bool pathPending => false;
        /// <summary>
        /// Straight-line horizontal distance; Unity measures along the path's corners and gives
        /// Infinity when that length is unknown.
        /// </summary>
        public float remainingDistance => hasDestination ? Flat(_destination - transform.position).magnitude : 0;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        /// <summary>
        /// Moves at full speed with no acceleration or braking, ignores autoBraking and passes
        /// through obstacles. Unity's agent follows a nav mesh path with acceleration.
        /// </summary>
        void IEngineTicked.Tick(float deltaTime)
        {
            desiredVelocity = Vector3.zero;
            if (!hasDestination) return;
            Vector3 to = Flat(_destination - transform.position);
            float dist = to.magnitude;
            Vector3 pos = transform.position;
            if (dist > stoppingDistance)
            {
                desiredVelocity = to / dist * speed;
                pos += to / dist * Math.Min(speed * deltaTime, dist);
            }
            pos.y = _destination.y + baseOffset;
            transform.position = pos;
        }
    }
}
