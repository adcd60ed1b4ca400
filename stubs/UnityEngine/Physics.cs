// Stand-in for Unity's physics: box colliders as oriented boxes, trigger messages, linecasts and rigidbody integration (no collision response).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal virtual Vector3 boxCenter => Vector3.zero;
        internal virtual Vector3 boxSize => Vector3.zero;

        internal OrientedBox box
        {
            get
            {
                var box = new OrientedBox { center = transform.TransformPoint(boxCenter), axes = new Vector3[3], extents = new float[3] };
                for (int i = 0; i < 3; i++)
                {
                    var unit = i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
                    box.axes[i] = transform.rotation * unit;
                    box.extents[i] = transform.TransformVector(Vector3.Scale(boxSize, unit) * 0.5f).magnitude;
                }
                return box;
            }
        }
    }

    // A box in the world as it stands: centre, unit axes and half-lengths along them.
    internal struct OrientedBox
    {
        public Vector3 center;
        public Vector3[] axes;
        public float[] extents;

        public bool Contains(Vector3 point)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(Vector3.Dot(point - center, axes[i])) > extents[i] + 1e-5f)
                    return false;
            }
            return true;
        }

        // Separating axis test: the boxes overlap unless some face or edge axis parts them.
        public bool Overlaps(OrientedBox other)
        {
            Vector3 offset = other.center - center;
            if (offset.magnitude > Reach + other.Reach)
                return false;
            for (int i = 0; i < 3; i++)
            {
                if (Parted(other, offset, axes[i]) || Parted(other, offset, other.axes[i]))
                    return false;
                for (int j = 0; j < 3; j++)
                {
                    var cross = Vector3.Cross(axes[i], other.axes[j]);
                    if (cross.sqrMagnitude > 1e-8f && Parted(other, offset, cross.normalized))
                        return false;
                }
            }
            return true;
        }

        float Reach => extents[0] + extents[1] + extents[2];

        bool Parted(OrientedBox other, Vector3 offset, Vector3 axis) =>
            Mathf.Abs(Vector3.Dot(offset, axis)) > Radius(axis) + other.Radius(axis) + 1e-5f;

        float Radius(Vector3 axis) =>
            extents[0] * Mathf.Abs(Vector3.Dot(axes[0], axis)) + extents[1] * Mathf.Abs(Vector3.Dot(axes[1], axis)) + extents[2] * Mathf.Abs(Vector3.Dot(axes[2], axis));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 boxCenter => center;
        internal override Vector3 boxSize => size;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        Vector3? move;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            velocity += mode switch
            {
                ForceMode.Force => force * dt / mass,
                ForceMode.Acceleration => force * dt,
                ForceMode.Impulse => force / mass,
                _ => force
            };
        }

        public void MovePosition(Vector3 position) => move = position;

        internal void Simulate(float dt)
        {
            if (!isKinematic && useGravity) velocity += Physics.gravity * dt;
            if (move.HasValue) transform.position = move.Value;
            move = null;
            if (isKinematic) return;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            touching.Clear();
        }

        static List<T> Live<T>() where T : Component =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();

        static bool Alive(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.InScene;

        internal static void Simulate(float dt)
        {
            foreach (var body in Live<Rigidbody>()) body.Simulate(dt);
            var colliders = Live<Collider>().Where(c => c.enabled).Select(c => (c, c.box)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, boxA) = colliders[i];
                    var (b, boxB) = colliders[j];
                    // This stub pairs trigger colliders even when neither has a Rigidbody. Unity
                    // sends trigger messages only when at least one of the two has a Rigidbody.
                    // This stub also never sends OnTriggerStay, which Unity sends every physics
                    // step while a pair keeps overlapping.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && boxA.Overlaps(boxB)) now.Add((a, b));
                }
            var before = touching;
            touching = now;
            foreach (var (a, b) in now.Where(p => !before.Contains(p)))
            {
                Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
                Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && Alive(p.Item1) && Alive(p.Item2)))
            {
                Engine.SendAll(a.gameObject, "OnTriggerExit", b);
                Engine.SendAll(b.gameObject, "OnTriggerExit", a);
            }
        }

        /// <summary>
        /// The default layerMask of -1 tests every layer. Unity's default,
        /// Physics.DefaultRaycastLayers, leaves out the Ignore Raycast layer.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1)
        {
            hitInfo = default;
            float best = float.MaxValue;
            Vector3 dir = end - start;
            foreach (var c in Live<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var box = c.box;
                if (box.Contains(start)) continue;
                float enter = 0f, exit = 1f;
                Vector3 normal = Vector3.zero;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float s = Vector3.Dot(start - box.center, box.axes[axis]);
                    float d = Vector3.Dot(dir, box.axes[axis]);
                    float hi = box.extents[axis], lo = -hi;
                    if (Mathf.Abs(d) < 1e-9f)
                    {
                        miss = s < lo || s > hi;
                        continue;
                    }
                    float t1 = (lo - s) / d, t2 = (hi - s) / d;
                    if (Mathf.Min(t1, t2) > enter)
                    {
                        enter = Mathf.Min(t1, t2);
                        normal = box.axes[axis] * -Mathf.Sign(d);
                    }
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                    miss = enter > exit;
                }
                if (miss || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { point = start + dir * enter, normal = normal, distance = dir.magnitude * enter, collider = c };
            }
            return hitInfo.collider != null;
        }
    }
}
