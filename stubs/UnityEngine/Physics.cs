// Stand-in for the Unity engine: plain physics.
// Rule: a collider is the axis-aligned box around its rotated shape; a body moves by its velocity each frame, and two colliders touch when their boxes met on the way; a character controller stands on the highest solid collider top below its middle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Acceleration; this stub has only these three.
    /// </summary>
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
            Quaternion rotation = t.rotation;
            Vector3 r = rotation * Vector3.right, u = rotation * Vector3.up, f = rotation * Vector3.forward;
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
        /// Moves freely, then stands on the highest solid collider top below its middle before the
        /// move, pushed up out of it if it went below; grounded when it stands on one.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 before = transform.position;
            GetBox(out Vector3 min, out Vector3 max);
            float oldMiddle = (min.y + max.y) * 0.5f;
            transform.position = before + motion;
            GetBox(out min, out _);
            Vector3 p = transform.position;
            float floor = float.MinValue;
            foreach (Collider c in Physics.Colliders().Where(c => !c.isTrigger && c.transform.root != transform.root))
            {
                c.GetBox(out Vector3 cMin, out Vector3 cMax);
                if (p.x >= cMin.x && p.x <= cMax.x && p.z >= cMin.z && p.z <= cMax.z && cMax.y <= oldMiddle)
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
        public float mass = 1f;
        public bool isKinematic;
        internal Vector3 lastMove;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            // Force mode changes the velocity at once by force times Time.deltaTime over mass,
            // unlike Unity, which applies it during the next physics step over the fixed time
            // step.
            velocity += mode == ForceMode.Force ? force * Time.deltaTime / mass
                : mode == ForceMode.Impulse ? force / mass
                : force;
        }

        /// <summary>
        /// Spin is not kept: boxes stay axis-aligned.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
        }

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

        /// <summary>
        /// Unity's OverlapSphere also takes an optional layer mask; this stub has none and returns
        /// every enabled collider whose box is within the radius, triggers included.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c =>
            {
                c.GetBox(out Vector3 min, out Vector3 max);
                return (Vector3.Max(min, Vector3.Min(position, max)) - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter (first frame) and OnTriggerStay (after) to
        /// both objects of each pair that touched during the frame where one is a trigger, and
        /// OnCollisionEnter to pairs of solid colliders where one has a body. A collider's body
        /// hears its messages too.
        /// </summary>
        internal static void Step()
        {
            // Bodies move only by their own velocity here, with no gravity, drag or spin, unlike
            // Unity, where a body uses gravity by default.
            foreach (Rigidbody rb in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Rigidbody>())
            {
                rb.lastMove = rb.isKinematic ? Vector3.zero : rb.velocity * Time.deltaTime;
                rb.transform.position += rb.lastMove;
            }
            var shapes = Colliders().Select(c =>
            {
                c.GetBox(out Vector3 min, out Vector3 max);
                Rigidbody rb = c.attachedRigidbody;
                return (collider: c, body: rb, min, max, moved: rb?.lastMove ?? Vector3.zero);
            }).ToList();
            var now = new HashSet<(int, int)>();
            var messages = new List<(Collider self, Rigidbody body, Collider other, string message)>();
            // Touching pairs only produce messages here; solid colliders are never pushed apart
            // and pass through each other, unlike Unity, which separates them.
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    var a = shapes[i];
                    var b = shapes[j];
                    if (a.collider.gameObject == b.collider.gameObject || !Touched(a.min, a.max, a.moved, b.min, b.max, b.moved))
                    {
                        continue;
                    }
                    var key = a.collider.id < b.collider.id ? (a.collider.id, b.collider.id) : (b.collider.id, a.collider.id);
                    bool known = contacts.Contains(key);
                    now.Add(key);
                    // Trigger messages go out here even when neither collider has a body, unlike
                    // Unity, which needs a Rigidbody or CharacterController on one of them. No
                    // OnTriggerExit, OnCollisionStay or OnCollisionExit is ever sent.
                    string message = a.collider.isTrigger || b.collider.isTrigger ? (known ? "OnTriggerStay" : "OnTriggerEnter")
                        : !known && (a.body != null || b.body != null) ? "OnCollisionEnter" : null;
                    if (message != null)
                    {
                        messages.Add((a.collider, a.body, b.collider, message));
                        messages.Add((b.collider, b.body, a.collider, message));
                    }
                }
            }
            contacts = now;
            foreach (var (self, body, other, message) in messages)
            {
                object argument = message == "OnCollisionEnter" ? new Collision { collider = other } : other;
                var targets = new List<GameObject> { self.gameObject };
                if (body != null && body.gameObject != self.gameObject)
                {
                    targets.Add(body.gameObject);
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

        /// <summary>
        /// Whether two boxes that moved in straight lines this frame met on the way: box b's
        /// centre, moving relative to a, against a grown by b's half size.
        /// </summary>
        static bool Touched(Vector3 aMin, Vector3 aMax, Vector3 aMoved, Vector3 bMin, Vector3 bMax, Vector3 bMoved)
        {
            Vector3 half = (bMax - bMin) * 0.5f;
            Vector3 end = (bMin + bMax) * 0.5f;
            Vector3 path = bMoved - aMoved;
            float near = 0f, far = 1f;
            return Slab(end.x - path.x, path.x, aMin.x - half.x, aMax.x + half.x, ref near, ref far)
                && Slab(end.y - path.y, path.y, aMin.y - half.y, aMax.y + half.y, ref near, ref far)
                && Slab(end.z - path.z, path.z, aMin.z - half.z, aMax.z + half.z, ref near, ref far);
        }
    }
}
