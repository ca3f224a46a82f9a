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

        private class Shape
        {
            public Component Collider;
            public int Index;
            public bool Is3D;
            public bool IsTrigger;
            public Rigidbody Body;
            public Vector3 Min;
            public Vector3 Max;
        }

        /// <summary>
        /// Bodies move freely and pass through each other; only trigger messages come out of this
        /// step, while Unity also resolves solid contacts and sends OnCollision messages.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var active = new List<GameObject>();
            foreach (GameObject go in EngineHost.Objects)
            {
                if (go.activeInHierarchy)
                {
                    active.Add(go);
                }
            }
            foreach (GameObject go in active)
            {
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
                }
            }
            var shapes = new List<Shape>();
            foreach (GameObject go in active)
            {
                foreach (Component c in go._components)
                {
                    if ((c is Collider col && col.enabled) || (c is Collider2D col2 && col2.enabled))
                    {
                        shapes.Add(MakeShape(c, shapes.Count));
                    }
                }
            }
            // Sweep along x; a pair keeps the order of the object list so it is the same key every step.
            var sorted = shapes.OrderBy(sh => sh.Min.x).ToList();
            var current = new HashSet<(Component, Component)>();
            for (int i = 0; i < sorted.Count; i++)
            {
                for (int j = i + 1; j < sorted.Count && sorted[j].Min.x <= sorted[i].Max.x; j++)
                {
                    Shape a = sorted[i].Index < sorted[j].Index ? sorted[i] : sorted[j];
                    Shape b = a == sorted[i] ? sorted[j] : sorted[i];
                    if (Touching(a, b))
                    {
                        current.Add((a.Collider, b.Collider));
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
            return (c is Collider col && col && col.enabled && col.gameObject.activeInHierarchy)
                || (c is Collider2D col2 && col2 && col2.enabled && col2.gameObject.activeInHierarchy);
        }

        // A Rigidbody is not required for contacts here; colliders sharing one do not touch each other.
        private static bool Touching(Shape a, Shape b)
        {
            return a.Min.y <= b.Max.y && b.Min.y <= a.Max.y && a.Is3D == b.Is3D && (!a.Is3D || (a.Min.z <= b.Max.z && b.Min.z <= a.Max.z))
                && (a.IsTrigger || b.IsTrigger) && !ReferenceEquals(a.Collider.gameObject, b.Collider.gameObject)
                && (a.Body == null || !ReferenceEquals(a.Body, b.Body));
        }

        /// <summary>
        /// Every collider becomes an axis-aligned box that ignores rotation, and types other than
        /// the three below become a unit cube; Unity uses each shape as rotated.
        /// </summary>
        private static Shape MakeShape(Component c, int index)
        {
            Vector3 center = Vector3.zero;
            Vector3 size = Vector3.one;
            switch (c)
            {
                case BoxCollider box:
                    center = box.center;
                    size = box.size;
                    break;
                case MeshCollider mesh:
                    size = mesh.size;
                    break;
                case BoxCollider2D box2:
                    center = box2.offset;
                    size = box2.size;
                    break;
            }
            Vector3 scale = c.transform.lossyScale;
            Vector3 world = c.transform.position + Vector3.Scale(center, scale);
            Vector3 half = Vector3.Scale(size, scale) * 0.5f;
            half = new Vector3(System.Math.Abs(half.x), System.Math.Abs(half.y), System.Math.Abs(half.z));
            bool is3D = c is Collider;
            return new Shape
            {
                Collider = c,
                Index = index,
                Is3D = is3D,
                IsTrigger = is3D ? ((Collider)c).isTrigger : ((Collider2D)c).isTrigger,
                Body = c.gameObject.GetComponentInParent<Rigidbody>(),
                Min = world - half,
                Max = world + half
            };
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
        /// <summary>
        /// Stored only: nothing here turns a body by it, unlike Unity.
        /// </summary>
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

        /// <summary>
        /// Unity measures from the explosion to the nearest point of the body's colliders and
        /// applies full force at any distance when the radius is 0; here the distance is to the
        /// transform's position.
        /// </summary>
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
