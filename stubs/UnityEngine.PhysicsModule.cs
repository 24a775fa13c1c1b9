// Stand-in for Unity's UnityEngine.PhysicsModule: Rigidbody, Collider, SphereCollider, RaycastHit,
// QueryTriggerInteraction and Physics. Plain physics: a step moves each non-kinematic Rigidbody by
// its velocity and reports trigger enter/stay/exit between overlapping sphere colliders;
// Physics.SphereCast sweeps a sphere against the sphere colliders. No gravity, forces or
// collision response.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Collide = 2
    }

    /// <summary>A body whose pose is its transform's; velocity moves it in each physics step.</summary>
    public sealed class Rigidbody : Component
    {
        [SerializeField]
        private bool m_IsKinematic;

        private Vector3 m_Velocity;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        /// <summary>A kinematic body is not moved by its velocity.</summary>
        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        [SerializeField]
        private bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }
    }

    public sealed class SphereCollider : Collider
    {
        [SerializeField]
        private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal Vector3 WorldCenter
        {
            get { return transform.position; }
        }

        /// <summary>Radius times the largest absolute lossy scale component.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float m = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return m_Radius * m;
            }
        }
    }

    public struct RaycastHit
    {
        private Collider m_Collider;

        internal RaycastHit(Collider collider)
        {
            m_Collider = collider;
        }

        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Trigger pairs overlapping after the last step, in the order they began.</summary>
        private static readonly List<Pair> s_Overlaps = new List<Pair>();

        /// <summary>
        /// Sweeps a sphere of the given radius from origin along direction for up to maxDistance
        /// against the enabled sphere colliders of active objects on the mask's layers, and gives
        /// the nearest hit. A collider the sphere already overlaps at the start is ignored.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0f || maxDistance < 0f)
            {
                return false;
            }
            bool found = false;
            float best = float.PositiveInfinity;
            foreach (SphereCollider col in LiveSphereColliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 c = col.WorldCenter;
                float r = col.WorldRadius;
                float sum = radius + r;
                // |origin + t*dir - c| = sum, solved for the first t >= 0.
                Vector3 m = origin - c;
                float b = Vector3.Dot(m, dir);
                float cc = Vector3.Dot(m, m) - sum * sum;
                if (cc <= 0f)
                {
                    // Overlapping at the start: ignored, as in Unity.
                    continue;
                }
                if (b > 0f)
                {
                    // Moving away from it.
                    continue;
                }
                float disc = b * b - cc;
                if (disc < 0f)
                {
                    continue;
                }
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > maxDistance || t >= best)
                {
                    continue;
                }
                best = t;
                hitInfo = new RaycastHit(col);
                found = true;
            }
            return found;
        }

        /// <summary>
        /// One physics step: non-kinematic Rigidbodies on active objects move by velocity * dt, then
        /// OnTriggerEnter/Stay/Exit(Collider other) go to both objects of each pair of enabled sphere
        /// colliders that overlap (where either is a trigger). Exit is also sent when one side has
        /// been disabled, deactivated or destroyed.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!rb.isKinematic && dt != 0f)
                {
                    rb.position = rb.position + rb.velocity * dt;
                }
            }

            List<SphereCollider> cols = LiveSphereColliders();
            List<Pair> now = new List<Pair>();
            HashSet<Pair> nowSet = new HashSet<Pair>();
            for (int i = 0; i < cols.Count; i++)
            {
                SphereCollider a = cols[i];
                Vector3 ca = a.WorldCenter;
                float ra = a.WorldRadius;
                for (int j = i + 1; j < cols.Count; j++)
                {
                    SphereCollider b = cols[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }
                    if (ReferenceEquals(a.gameObject, b.gameObject))
                    {
                        continue;
                    }
                    float rs = ra + b.WorldRadius;
                    if ((b.WorldCenter - ca).sqrMagnitude < rs * rs)
                    {
                        Pair p = new Pair(a, b);
                        if (nowSet.Add(p))
                        {
                            now.Add(p);
                        }
                    }
                }
            }

            HashSet<Pair> prevSet = new HashSet<Pair>(s_Overlaps);
            List<KeyValuePair<string, Pair>> events = new List<KeyValuePair<string, Pair>>();
            foreach (Pair p in s_Overlaps)
            {
                if (!nowSet.Contains(p))
                {
                    events.Add(new KeyValuePair<string, Pair>("OnTriggerExit", p));
                }
            }
            foreach (Pair p in now)
            {
                events.Add(new KeyValuePair<string, Pair>(prevSet.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", p));
            }

            // Pairs still overlapping keep their place; new ones follow.
            List<Pair> next = new List<Pair>();
            foreach (Pair p in s_Overlaps)
            {
                if (nowSet.Contains(p))
                {
                    next.Add(p);
                }
            }
            foreach (Pair p in now)
            {
                if (!prevSet.Contains(p))
                {
                    next.Add(p);
                }
            }
            s_Overlaps.Clear();
            s_Overlaps.AddRange(next);

            foreach (KeyValuePair<string, Pair> e in events)
            {
                Send(e.Value.A, e.Key, e.Value.B);
                Send(e.Value.B, e.Key, e.Value.A);
            }
        }

        internal static void ResetAll()
        {
            s_Overlaps.Clear();
        }

        private static void Send(Collider receiver, string method, Collider other)
        {
            if (receiver == null)
            {
                return;
            }
            GameObject go = receiver.gameObject;
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            go.SendMessageToBehaviours(method, other);
        }

        /// <summary>Enabled sphere colliders on active objects.</summary>
        private static List<SphereCollider> LiveSphereColliders()
        {
            return Object.FindObjectsOfType<SphereCollider>().Where(c => c.enabled).ToList();
        }

        /// <summary>An unordered pair of colliders compared by reference.</summary>
        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider A;
            public readonly Collider B;

            public Pair(Collider a, Collider b)
            {
                if (RuntimeHelpers.GetHashCode(a) <= RuntimeHelpers.GetHashCode(b))
                {
                    A = a;
                    B = b;
                }
                else
                {
                    A = b;
                    B = a;
                }
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B))
                    || (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }
    }
}
