// Stand-in for UnityEngine's physics queries and step (Unity engine): plain box overlap and ray tests.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    /// <summary>
    /// This stub carries only the collider and what follows from it, and lacks Unity's contact
    /// points, impulse and relative velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
    }

    public struct LayerMask
    {
        // The layers the project names, at fixed numbers (Unity keeps them in its tag settings).
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Player", "SecretOkkie" };

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        // Solid colliders this close count as touching (Unity's default contact offset).
        internal const float ContactOffset = 0.01f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        private static HashSet<Pair> touching = new HashSet<Pair>();

        static Physics()
        {
            EngineHost.Resetting += () =>
            {
                gravity = new Vector3(0f, -9.81f, 0f);
                touching = new HashSet<Pair>();
            };
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>Nearest collider box (triggers too, as Unity's default) the ray enters; boxes holding the origin are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            bool found = false;
            foreach (Collider c in Live())
            {
                float distance;
                Vector3 normal;
                // Each collider is tested as its axis-aligned bounds box, so a rotated box or a
                // capsule is hit wherever its box is, not on Unity's exact shape.
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Slab(c.bounds, origin, dir, out distance, out normal)
                    && distance <= maxDistance && (!found || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = origin + dir * distance, normal = normal, distance = distance, collider = c };
                    found = true;
                }
            }
            return found;
        }

        /// <summary>One fixed step: moves the bodies, then sends trigger and collision messages for the pairs whose boxes overlap.</summary>
        public static void Simulate(float step)
        {
            List<Collider> colliders = Live();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic && body.gameObject.activeInHierarchy)
                {
                    body.Integrate(step, colliders);
                }
            }
            Contacts(colliders);
        }

        internal static List<Collider> Live()
        {
            List<Collider> list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && c.gameObject.activeInHierarchy)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        internal static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        internal static Vector3 Unit(int axis)
        {
            return axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
        }

        /// <summary>True when the boxes overlap by more than -margin on every axis (a positive margin counts near boxes too).</summary>
        internal static bool Overlap(Bounds a, Bounds b, float margin)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Axis(a.min, i) >= Axis(b.max, i) + margin || Axis(b.min, i) >= Axis(a.max, i) + margin)
                {
                    return false;
                }
            }
            return true;
        }

        private static bool Slab(Bounds box, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i);
                float d = Axis(dir, i);
                float lo = Axis(box.min, i);
                float hi = Axis(box.max, i);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = Unit(i) * (d > 0f ? -1f : 1f);
                }
                far = Math.Min(far, t2);
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return near >= 0f;
        }

        private static void Contacts(List<Collider> colliders)
        {
            HashSet<Pair> now = new HashSet<Pair>();
            List<Pair> entered = new List<Pair>();
            List<Pair> stayed = new List<Pair>();
            foreach (Collider a in colliders)
            {
                // Unity reports contacts only for pairs where one side moves: a rigidbody or a character controller.
                Rigidbody bodyA = a.attachedRigidbody;
                if ((bodyA == null || !bodyA.detectCollisions) && !(a is CharacterController))
                {
                    continue;
                }
                foreach (Collider b in colliders)
                {
                    Rigidbody bodyB = b.attachedRigidbody;
                    Pair pair = new Pair(a, b, a.isTrigger || b.isTrigger);
                    if (b == a || (bodyA != null && bodyB == bodyA) || (bodyB != null && !bodyB.detectCollisions) || now.Contains(pair))
                    {
                        continue;
                    }
                    if ((pair.trigger || bodyA != null || bodyB != null) && Overlap(a.bounds, b.bounds, pair.trigger ? 0f : ContactOffset))
                    {
                        now.Add(pair);
                        (touching.Contains(pair) ? stayed : entered).Add(pair);
                    }
                }
            }
            // Only trigger pairs get stay and exit messages here, and solid pairs get
            // OnCollisionEnter alone, whereas Unity also sends OnCollisionStay and
            // OnCollisionExit.
            List<Pair> exited = new List<Pair>();
            foreach (Pair pair in touching)
            {
                if (!now.Contains(pair) && pair.trigger)
                {
                    exited.Add(pair);
                }
            }
            touching = now;

            foreach (Pair pair in entered)
            {
                if (pair.trigger)
                {
                    SendBoth("OnTriggerEnter", pair);
                }
                else
                {
                    Send("OnCollisionEnter", pair.a, new Collision { collider = pair.b });
                    Send("OnCollisionEnter", pair.b, new Collision { collider = pair.a });
                }
            }
            foreach (Pair pair in stayed)
            {
                if (pair.trigger)
                {
                    SendBoth("OnTriggerStay", pair);
                }
            }
            foreach (Pair pair in exited)
            {
                SendBoth("OnTriggerExit", pair);
            }
        }

        private static void SendBoth(string message, Pair pair)
        {
            Send(message, pair.a, pair.b);
            Send(message, pair.b, pair.a);
        }

        // To the collider's object and, as Unity does, to its rigidbody's object when that is another one.
        private static void Send(string message, Collider self, object argument)
        {
            Collider other = argument as Collider;
            if (self == null || (argument is Collider && other == null))
            {
                return;
            }
            GameObject target = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != target)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }

        private struct Pair : IEquatable<Pair>
        {
            public readonly Collider a;
            public readonly Collider b;
            public readonly bool trigger;

            public Pair(Collider a, Collider b, bool trigger)
            {
                this.a = a;
                this.b = b;
                this.trigger = trigger;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b)) || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair && Equals((Pair)obj);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
