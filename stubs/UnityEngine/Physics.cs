// Stand-in for the Unity engine: Rigidbody integration and trigger contacts from axis-aligned boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Physics
    {
        private static readonly HashSet<(Component, Component)> _contacts = new HashSet<(Component, Component)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        internal static void ResetState()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            _contacts.Clear();
        }

        internal static void Simulate(float dt)
        {
            var colliders = new List<Component>();
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go._components)
                {
                    if (c is Rigidbody body && !body.isKinematic)
                    {
                        if (body.useGravity)
                        {
                            body.velocity += gravity * dt;
                        }
                        body.transform.position += body.velocity * dt;
                    }
                    else if ((c is Collider col && col.enabled) || (c is Collider2D col2 && col2.enabled))
                    {
                        colliders.Add(c);
                    }
                }
            }
            var current = new HashSet<(Component, Component)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (Touching(colliders[i], colliders[j]))
                    {
                        current.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach (var pair in current)
            {
                Notify(pair, _contacts.Contains(pair) ? "Stay" : "Enter");
            }
            foreach (var pair in _contacts.Where(p => !current.Contains(p) && Valid(p.Item1) && Valid(p.Item2)).ToList())
            {
                Notify(pair, "Exit");
            }
            _contacts.Clear();
            _contacts.UnionWith(current);
        }

        private static bool Valid(Component c)
        {
            return c && c.gameObject.activeInHierarchy && (c is Collider col ? col.enabled : ((Collider2D)c).enabled);
        }

        private static bool Touching(Component a, Component b)
        {
            if (a.gameObject == b.gameObject || (a is Collider) != (b is Collider))
            {
                return false;
            }
            bool is3D = a is Collider;
            bool anyTrigger = is3D ? ((Collider)a).isTrigger || ((Collider)b).isTrigger : ((Collider2D)a).isTrigger || ((Collider2D)b).isTrigger;
            Rigidbody bodyA = a.gameObject.GetComponentInParent<Rigidbody>();
            if (!anyTrigger || (bodyA != null && bodyA == b.gameObject.GetComponentInParent<Rigidbody>()))
            {
                return false;
            }
            Box(a, out Vector3 minA, out Vector3 maxA);
            Box(b, out Vector3 minB, out Vector3 maxB);
            return minA.x <= maxB.x && minB.x <= maxA.x && minA.y <= maxB.y && minB.y <= maxA.y
                && (!is3D || (minA.z <= maxB.z && minB.z <= maxA.z));
        }

        private static void Box(Component c, out Vector3 min, out Vector3 max)
        {
            Vector3 scale = c.transform.lossyScale;
            Vector3 center;
            Vector3 size;
            switch (c)
            {
                case BoxCollider box:
                    center = box.center;
                    size = box.size;
                    break;
                case MeshCollider mesh:
                    center = Vector3.zero;
                    size = mesh.size;
                    break;
                case BoxCollider2D box2:
                    center = box2.offset;
                    size = box2.size;
                    break;
                default:
                    center = Vector3.zero;
                    size = Vector3.one;
                    break;
            }
            Vector3 world = c.transform.position + Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            half = new Vector3(System.Math.Abs(half.x), System.Math.Abs(half.y), System.Math.Abs(half.z));
            min = world - half;
            max = world + half;
        }

        private static void Notify((Component a, Component b) pair, string phase)
        {
            string message = "OnTrigger" + phase + (pair.a is Collider ? "" : "2D");
            SendTo(pair.a, pair.b, message);
            SendTo(pair.b, pair.a, message);
        }

        // Trigger messages reach the collider's object and its Rigidbody's object, disabled scripts included (as in Unity).
        private static void SendTo(Component self, Component other, string message)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.gameObject.GetComponentInParent<Rigidbody>();
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in go._components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb && go.activeInHierarchy && other)
                    {
                        EngineHost.Send(mb, message, other);
                    }
                }
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;

        // ForceMode.Force: applied over one fixed step.
        public void AddForce(Vector3 force)
        {
            if (!isKinematic)
            {
                velocity += force * (Time.fixedDeltaTime / mass);
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance <= explosionRadius)
            {
                AddForce(away.normalized * (explosionForce * (1f - distance / explosionRadius)));
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    // No mesh here: size stands for the mesh's bounds (host-set).
    public class MeshCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }
}
