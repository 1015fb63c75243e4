// Stand-in for the Unity engine's physics, not Unity itself: bodies are integrated, colliders are
// taken as axis-aligned boxes, and contacts give trigger and collision messages. There is no
// collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
                return null;
            }
        }

        internal virtual Vector3 half => Vector3.zero;
        internal Vector3 mid => transform.position + center;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 half => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 half => new Vector3(radius, radius, radius);
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// angularVelocity is stored but Step never applies it, so bodies never turn, unlike Unity.
        /// </summary>
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public float mass = 1;
        internal Vector3 force, moved;

        public void AddForce(Vector3 force) => this.force += force;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        /// <summary>The nearest non-trigger collider; one that the ray starts inside is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            bool found = false;
            // Trigger colliders are always passed over here, while Unity's Raycast hits them by
            // default because Physics.queriesHitTriggers starts true.
            foreach (Collider c in Colliders())
                if (!c.isTrigger && Meets(ray.origin, ray.direction, c.mid - c.half, c.mid + c.half, maxDistance, out float t, out Vector3 normal)
                    && t > 0 && (!found || t < hit.distance))
                {
                    hit = new RaycastHit { point = ray.origin + ray.direction * t, normal = normal, distance = t, collider = c };
                    found = true;
                }
            return found;
        }

        static Collider[] Colliders() => Engine.all.OfType<Collider>().Where(c => c.gameObject.activeInHierarchy).ToArray();

        /// <summary>Where a path from p along d (t from 0 to max) first meets a box; a start inside gives t at most 0.</summary>
        static bool Meets(Vector3 p, Vector3 d, Vector3 min, Vector3 max, float maxT, out float t, out Vector3 normal)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            normal = Vector3.zero;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (p[i] < min[i] || p[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - p[i]) / d[i], t2 = (max[i] - p[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; normal = Vector3.zero; normal[i] = -Math.Sign(d[i]); }
                exit = Math.Min(exit, t2);
            }
            t = enter;
            return enter <= exit && exit >= 0 && enter <= maxT;
        }

        /// <summary>Moves the bodies, then tests each pair along the path it moved in the step.</summary>
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody body in Engine.all.OfType<Rigidbody>().Where(b => b.gameObject.activeInHierarchy).ToArray())
            {
                // Gravity is a fixed value equal to Unity's default, with no Physics.gravity
                // setting to change it.
                if (body.useGravity) body.velocity += new Vector3(0, -9.81f, 0) * dt;
                body.velocity += body.force / body.mass * dt;
                body.force = Vector3.zero;
                body.moved = body.velocity * dt;
                body.transform.position += body.moved;
            }
            Collider[] cs = Colliders();
            Rigidbody[] bodies = cs.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cs.Length; i++)
                for (int j = i + 1; j < cs.Length; j++)
                {
                    Collider a = cs[i], b = cs[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == rb || ignored.Contains((a, b))) continue;
                    Vector3 move = (ra?.moved ?? Vector3.zero) - (rb?.moved ?? Vector3.zero);
                    if (Meets(a.mid - move, move, b.mid - b.half - a.half, b.mid + b.half + a.half, 1, out _, out _)) now.Add((a, b));
                }
            foreach (var pair in now) Contact(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null) Contact(pair, "Exit");
            touching = now;
        }

        static void Contact((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Tell(pair.a, pair.b, trigger, phase);
            Tell(pair.b, pair.a, trigger, phase);
        }

        static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = trigger ? other : new Collision { gameObject = other.gameObject };
            // Disabled scripts get no trigger or collision message here, while Unity sends those
            // messages to disabled MonoBehaviours too.
            foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (m.live) Engine.Call(m, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
        }
    }
}
