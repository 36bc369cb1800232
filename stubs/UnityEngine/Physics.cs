// Stand-in for the Unity engine: plain physics. Rule: every collider is the axis-aligned box
// around its rotated shape; a body moves by its velocity each frame and its box covers the way it
// moved; a character controller stands on the top of the highest solid collider under its feet.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse,
        VelocityChange
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 ShapeCenter => Vector3.zero;
        internal virtual Vector3 ShapeSize => Vector3.one;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal void GetBox(out Vector3 min, out Vector3 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 half = Vector3.Scale(ShapeSize * 0.5f, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 r = t.right, u = t.up, f = t.forward;
            var extent = new Vector3(
                Math.Abs(r.x) * half.x + Math.Abs(u.x) * half.y + Math.Abs(f.x) * half.z,
                Math.Abs(r.y) * half.x + Math.Abs(u.y) * half.y + Math.Abs(f.y) * half.z,
                Math.Abs(r.z) * half.x + Math.Abs(u.z) * half.y + Math.Abs(f.z) * half.z);
            Vector3 center = t.TransformPoint(ShapeCenter);
            min = center - extent;
            max = center + extent;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 ShapeCenter => center;
        internal override Vector3 ShapeSize => size;
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }

        internal override Vector3 ShapeCenter => center;
        internal override Vector3 ShapeSize => new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f);

        /// <summary>
        /// Moves freely, then stands on the top of the highest solid collider under its feet that
        /// it was above before the move (0.3 of a step allowed); grounded when it stands on one.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 before = transform.position;
            GetBox(out Vector3 min, out _);
            float oldBottom = min.y;
            transform.position = before + motion;
            GetBox(out min, out _);
            Vector3 p = transform.position;
            float floor = float.MinValue;
            foreach (Collider c in Physics.Colliders().Where(c => !c.isTrigger && c.transform.root != transform.root))
            {
                c.GetBox(out Vector3 cMin, out Vector3 cMax);
                if (p.x >= cMin.x && p.x <= cMax.x && p.z >= cMin.z && p.z <= cMax.z && cMax.y <= oldBottom + 0.3f)
                {
                    floor = Math.Max(floor, cMax.y);
                }
            }
            isGrounded = motion.y <= 0f && min.y <= floor;
            if (isGrounded)
            {
                transform.position += Vector3.up * (floor - min.y);
            }
            velocity = Time.deltaTime > 0f ? (transform.position - before) / Time.deltaTime : Vector3.zero;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        internal Vector3 lastMove;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Force ? force * Time.deltaTime / mass
                : mode == ForceMode.Impulse ? force / mass
                : force;
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += torque / mass;

        /// <summary>
        /// Pushes away from the centre, lifted by the upwards modifier, weaker with distance and
        /// nothing beyond the radius.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (distance <= explosionRadius)
            {
                AddForce(away.normalized * explosionForce * (1f - distance / explosionRadius), mode);
            }
        }

        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 torque;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct LayerMask
    {
        static string[] _names;
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// From the project's layer names (ProjectSettings/Layers.txt, one per line, the line
        /// number being the layer); -1 when there is no such layer.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            _names ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt"));
            return Array.IndexOf(_names, layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        internal static IEnumerable<Collider> Colliders() =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled);

        /// <summary>
        /// The nearest collider on a layer of the mask along the ray, triggers included; a collider
        /// that holds the origin is not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (Collider c in Colliders().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0))
            {
                c.GetBox(out Vector3 min, out Vector3 max);
                if (Inside(origin, min, max))
                {
                    continue;
                }
                float near = 0f, far = maxDistance;
                bool hit = Slab(origin.x, d.x, min.x, max.x, ref near, ref far)
                    && Slab(origin.y, d.y, min.y, max.y, ref near, ref far)
                    && Slab(origin.z, d.z, min.z, max.z, ref near, ref far);
                if (hit && near < best)
                {
                    best = near;
                    Rigidbody rb = c.attachedRigidbody;
                    hitInfo = new RaycastHit { collider = c, transform = rb != null ? rb.transform : c.transform, point = origin + d * near, distance = near };
                }
            }
            return best < float.PositiveInfinity;
        }

        static bool Inside(Vector3 p, Vector3 min, Vector3 max) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f)
            {
                return o >= min && o <= max;
            }
            float t1 = (min - o) / d, t2 = (max - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c =>
            {
                c.GetBox(out Vector3 min, out Vector3 max);
                return (Vector3.Max(min, Vector3.Min(position, max)) - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter (first frame) and OnTriggerStay (after) to
        /// both objects of each overlapping pair with a trigger, and OnCollisionEnter to pairs of
        /// solid colliders where one has a body. A collider's body hears its messages too.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>())
            {
                rb.lastMove = rb.isKinematic ? Vector3.zero : rb.velocity * Time.deltaTime;
                rb.transform.position += rb.lastMove;
            }
            List<Collider> colliders = Colliders().ToList();
            var boxes = colliders.Select(c =>
            {
                c.GetBox(out Vector3 min, out Vector3 max);
                Vector3 moved = c.attachedRigidbody?.lastMove ?? Vector3.zero;
                return (min: Vector3.Min(min, min - moved), max: Vector3.Max(max, max - moved));
            }).ToList();
            var now = new HashSet<(int, int)>();
            var messages = new List<(Collider self, Collider other, string message)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    var (aMin, aMax) = boxes[i];
                    var (bMin, bMax) = boxes[j];
                    if (a.gameObject == b.gameObject || aMin.x > bMax.x || bMin.x > aMax.x || aMin.y > bMax.y || bMin.y > aMax.y || aMin.z > bMax.z || bMin.z > aMax.z)
                    {
                        continue;
                    }
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    bool known = contacts.Contains(key);
                    now.Add(key);
                    string message = a.isTrigger || b.isTrigger ? (known ? "OnTriggerStay" : "OnTriggerEnter")
                        : !known && (a.attachedRigidbody != null || b.attachedRigidbody != null) ? "OnCollisionEnter" : null;
                    if (message != null)
                    {
                        messages.Add((a, b, message));
                        messages.Add((b, a, message));
                    }
                }
            }
            contacts = now;
            foreach (var (self, other, message) in messages)
            {
                object argument = message == "OnCollisionEnter" ? new Collision { collider = other } : other;
                var targets = new List<GameObject> { self.gameObject };
                Rigidbody rb = self.attachedRigidbody;
                if (rb != null && rb.gameObject != self.gameObject)
                {
                    targets.Add(rb.gameObject);
                }
                foreach (GameObject target in targets.Where(t => !t.destroyed))
                {
                    foreach (MonoBehaviour mb in target.components.OfType<MonoBehaviour>().ToList())
                    {
                        Engine.Send(mb, message, argument);
                    }
                }
            }
        }
    }
}
