// Stand-in for UnityEngine's colliders, Rigidbody and CharacterController (Unity engine): axis-aligned boxes, plainly integrated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world box: by default the transform's position and scale.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // The box of the eight transformed corners, so rotation and scale count.
                Transform t = transform;
                Bounds box = new Bounds(t.TransformPoint(center), Vector3.zero);
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 offset = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
                    box.Encapsulate(t.TransformPoint(center + Vector3.Scale(offset, size)));
                }
                return box;
            }
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 moveDirection { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public class CharacterController : Collider
    {
        // Penetration below this is taken as touching, so a controller resting on a floor can still slide along it.
        private const float Skin = 0.001f;

        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
                float h = Math.Max(height * Math.Abs(scale.y), 2f * r);
                return new Bounds(transform.TransformPoint(center), new Vector3(2f * r, h, 2f * r));
            }
        }

        /// <summary>Moves along y, then x, then z, stopping at the face of each solid collider met.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return CollisionFlags.None;
            }
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in Physics.Live())
            {
                if (!c.isTrigger && !Own(c))
                {
                    solids.Add(c);
                }
            }
            Vector3 start = transform.position;
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> hits = new List<Collider>();
            // Unlike Unity's capsule sweep, this stub moves a box one axis at a time, with no
            // slope limit and no step offset, so a ledge of any height stops sideways motion.
            foreach (int axis in new[] { 1, 0, 2 })
            {
                float delta = Physics.Axis(motion, axis);
                if (delta == 0f)
                {
                    continue;
                }
                Bounds before = bounds;
                transform.position += Physics.Unit(axis) * delta;
                foreach (Collider c in solids)
                {
                    Bounds after = bounds;
                    Bounds other = c.bounds;
                    if (Physics.Overlap(before, other, -Skin) || !Physics.Overlap(after, other, -Skin))
                    {
                        continue;
                    }
                    float back = delta > 0f ? Physics.Axis(other.min, axis) - Physics.Axis(after.max, axis) : Physics.Axis(other.max, axis) - Physics.Axis(after.min, axis);
                    transform.position += Physics.Unit(axis) * back;
                    flags |= axis != 1 ? CollisionFlags.Sides : delta < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                    hits.Add(c);
                }
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (Collider c in hits)
            {
                ControllerColliderHit hit = new ControllerColliderHit { controller = this, collider = c, moveDirection = motion.normalized };
                gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }

        // Colliders of this object and its children move with it and do not block it.
        private bool Own(Collider c)
        {
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                if (t == transform)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class Rigidbody : Component
    {
        private Vector3 acceleration;
        private Vector3 velocityChange;
        private Vector3 angularAcceleration;
        private Vector3 angularVelocityChange;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Add(force, mode, ref acceleration, ref velocityChange);
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.TransformDirection(force), mode);
        }

        /// <summary>Torque, with the mass standing in for the inertia.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Add(transform.TransformDirection(torque), mode, ref angularAcceleration, ref angularVelocityChange);
        }

        private void Add(Vector3 amount, ForceMode mode, ref Vector3 perSecond, ref Vector3 once)
        {
            switch (mode)
            {
                case ForceMode.Force: perSecond += amount / mass; break;
                case ForceMode.Acceleration: perSecond += amount; break;
                case ForceMode.Impulse: once += amount / mass; break;
                default: once += amount; break;
            }
        }

        internal void Integrate(float dt, List<Collider> colliders)
        {
            Vector3 v = velocity + acceleration * dt + velocityChange;
            if (useGravity)
            {
                v += Physics.gravity * dt;
            }
            v *= Math.Max(0f, 1f - drag * dt);
            Vector3 w = (angularVelocity + angularAcceleration * dt + angularVelocityChange) * Math.Max(0f, 1f - angularDrag * dt);
            acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;
            velocity = Freeze(v, RigidbodyConstraints.FreezePositionX);
            angularVelocity = Freeze(w, RigidbodyConstraints.FreezeRotationX);
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity.normalized) * transform.rotation;
            }
            if (detectCollisions)
            {
                PushOut(colliders);
            }
        }

        private Vector3 Freeze(Vector3 v, RigidbodyConstraints xFlag)
        {
            int x = (int)xFlag;
            RigidbodyConstraints c = constraints;
            return new Vector3(((int)c & x) != 0 ? 0f : v.x, ((int)c & (x << 1)) != 0 ? 0f : v.y, ((int)c & (x << 2)) != 0 ? 0f : v.z);
        }

        // Each solid collider of this body leaves the solid boxes it entered the shortest way out, losing the speed into them.
        private void PushOut(List<Collider> colliders)
        {
            // Two moving bodies do not trade momentum here as they do in Unity: each only leaves
            // the other's box and loses its own speed into it, and there is no bounce or friction.
            foreach (Collider own in colliders)
            {
                if (own.isTrigger || own.attachedRigidbody != this)
                {
                    continue;
                }
                foreach (Collider other in colliders)
                {
                    if (other.isTrigger || other.attachedRigidbody == this || !Physics.Overlap(own.bounds, other.bounds, 0f))
                    {
                        continue;
                    }
                    Bounds a = own.bounds;
                    Bounds b = other.bounds;
                    Vector3 push = Vector3.zero;
                    float best = float.PositiveInfinity;
                    for (int i = 0; i < 3; i++)
                    {
                        float up = Physics.Axis(b.max, i) - Physics.Axis(a.min, i);
                        float down = Physics.Axis(a.max, i) - Physics.Axis(b.min, i);
                        float step = up < down ? up : -down;
                        if (Math.Abs(step) < best)
                        {
                            best = Math.Abs(step);
                            push = Physics.Unit(i) * step;
                        }
                    }
                    transform.position += push;
                    if (Vector3.Dot(velocity, push) < 0f)
                    {
                        velocity -= push.normalized * Vector3.Dot(velocity, push.normalized);
                    }
                }
            }
        }
    }
}
