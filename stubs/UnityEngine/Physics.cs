// Stand-in for Unity's physics: box colliders as world-aligned boxes, trigger messages, linecasts and rigidbody integration (no collision response).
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
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1));
                    var p = transform.TransformPoint(corner);
                    min = Vector3.Min(min, p);
                    max = Vector3.Max(max, p);
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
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
            var colliders = Live<Collider>().Where(c => c.enabled).Select(c => (c, c.bounds)).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var (a, boundsA) = colliders[i];
                    var (b, boundsB) = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && boundsA.Intersects(boundsB)) now.Add((a, b));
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

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1)
        {
            hitInfo = default;
            float best = float.MaxValue;
            Vector3 dir = end - start;
            foreach (var c in Live<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds box = c.bounds;
                if (box.Contains(start)) continue;
                float enter = 0f, exit = 1f;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float s = axis == 0 ? start.x : axis == 1 ? start.y : start.z;
                    float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                    float lo = axis == 0 ? box.min.x : axis == 1 ? box.min.y : box.min.z;
                    float hi = axis == 0 ? box.max.x : axis == 1 ? box.max.y : box.max.z;
                    if (Mathf.Abs(d) < 1e-9f)
                    {
                        miss = s < lo || s > hi;
                        continue;
                    }
                    float t1 = (lo - s) / d, t2 = (hi - s) / d;
                    enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                    exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                    miss = enter > exit;
                }
                if (miss || enter >= best) continue;
                best = enter;
                hitInfo = new RaycastHit { point = start + dir * enter, distance = dir.magnitude * enter, collider = c };
            }
            return hitInfo.collider != null;
        }
    }
}
