// Stand-in for the Unity engine's physics: rigidbodies under gravity, box and sphere colliders (as
// world-space boxes and spheres), triggers and collisions delivered to both sides, and ray casts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
        public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
        /// <summary>
        /// Unlike Unity, this ignores the inertia tensor. Every mode other than Force adds the
        /// torque straight to angularVelocity, and that includes Acceleration, which Unity scales
        /// by the time step.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += mode == ForceMode.Force ? torque * Time.fixedDeltaTime : torque; }
        public void WakeUp() { } // the stand-in's bodies never sleep

        internal void Integrate(float dt)
        {
            // Unity honours each freeze flag on its own axis, but this stub reads only FreezeAll;
            // every other constraint value is ignored, and the body still moves and turns freely
            // on every axis.
            if (isKinematic || constraints == RigidbodyConstraints.FreezeAll)
            {
                return;
            }
            if (useGravity)
            {
                velocity += Physics.gravity * dt;
            }
            if (drag > 0f)
            {
                velocity *= Math.Max(0f, 1f - drag * dt);
            }
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }

    public class PhysicMaterial : Object { }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        public Vector3 ClosestPoint(Vector3 p) => Vector3.Min(Vector3.Max(p, min), max);
    }

    public class Collider : Component
    {
        bool mEnabled = true;
        public bool isTrigger;
        public PhysicMaterial material;
        public PhysicMaterial sharedMaterial;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);

        // Distance along the ray to this collider's surface, or null when the ray misses it.
        internal virtual float? Cast(Ray ray, float max)
        {
            // Ray casts test the world axis-aligned bounds, so a rotated box is hit as its
            // enclosing box, unlike Unity's oriented box. A ray that starts inside the bounds
            // gives distance 0 here, while Unity reports no hit.
            Bounds b = bounds;
            float tMin = 0f, tMax = max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax)
                {
                    return null;
                }
            }
            return tMin;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // The box's eight corners in world space, enclosed in an axis-aligned box.
                Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
                transform.World(out Vector3 position, out Quaternion rotation, out Vector3 scale);
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                    Vector3 w = position + rotation * Vector3.Scale(scale, corner);
                    lo = Vector3.Min(lo, w);
                    hi = Vector3.Max(hi, w);
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));

        internal override float? Cast(Ray ray, float max)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction);
            float c = oc.sqrMagnitude - WorldRadius * WorldRadius;
            float disc = b * b - c;
            if (disc < 0f)
            {
                return null;
            }
            float t = -b - (float)Math.Sqrt(disc);
            if (t < 0f)
            {
                // A ray starting inside the sphere counts as a hit at distance 0 here, where
                // Unity's ray casts report no hit.
                t = c <= 0f ? 0f : -b + (float)Math.Sqrt(disc);
            }
            return t >= 0f && t <= max ? t : (float?)null;
        }
    }

    public class Joint : Component { }

    public class CharacterJoint : Joint { }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;

        static HashSet<Tuple<Collider, Collider>> sContacts = new HashSet<Tuple<Collider, Collider>>();

        internal static void Reset()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            sContacts.Clear();
        }

        static List<Collider> Active() => Active(EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).ToList());

        static List<Collider> Active(List<GameObject> objects) =>
            objects.SelectMany(g => g.Components.OfType<Collider>()).Where(c => c.enabled && !c.mDestroyed).ToList();

        internal static void Step(float dt)
        {
            List<GameObject> objects = EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody body in objects.SelectMany(g => g.Components.OfType<Rigidbody>()).ToList())
            {
                if (!body.mDestroyed)
                {
                    body.Integrate(dt);
                }
            }

            List<Collider> colliders = Active(objects);
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !Overlap(a, boxes[i], b, boxes[j]))
                    {
                        continue;
                    }
                    Tuple<Collider, Collider> pair = Tuple.Create(a, b);
                    now.Add(pair);
                    // A pair that stays in contact gets no further message: this stub never sends
                    // OnCollisionStay or OnTriggerStay, which Unity sends on every step of
                    // contact.
                    if (sContacts.Contains(pair))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a, "OnTriggerEnter", b);
                        Send(b, "OnTriggerEnter", a);
                    }
                    else
                    {
                        // The normal is taken between the two bounds centres, not from the
                        // touching surfaces as in Unity.
                        Vector3 normal = (a.bounds.center - b.bounds.center).normalized;
                        Vector3 point = b.ClosestPointOnBounds(a.bounds.center);
                        Vector3 relative = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
                        Resolve(ra, normal);
                        Resolve(rb, -normal);
                        Send(a, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = relative,
                            contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = a, otherCollider = b } } });
                        Send(b, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = -relative,
                            contacts = new[] { new ContactPoint { point = point, normal = -normal, thisCollider = b, otherCollider = a } } });
                    }
                }
            }
            foreach (Tuple<Collider, Collider> gone in sContacts.Where(p => !now.Contains(p)).ToList())
            {
                Collider a = gone.Item1, b = gone.Item2;
                if (a.isTrigger || b.isTrigger)
                {
                    if (a != null && b != null)
                    {
                        Send(a, "OnTriggerExit", b);
                        Send(b, "OnTriggerExit", a);
                    }
                }
                else if (a != null && b != null)
                {
                    Send(a, "OnCollisionExit", new Collision { collider = b, contacts = new ContactPoint[0] });
                    Send(b, "OnCollisionExit", new Collision { collider = a, contacts = new ContactPoint[0] });
                }
            }
            sContacts = now;
        }

        // A body that hits something solid stops moving into it.
        static void Resolve(Rigidbody body, Vector3 normal)
        {
            // Unlike Unity, this stub never pushes overlapping bodies apart and applies no bounce
            // or friction. It only removes the velocity along the normal that points into the
            // contact, and only on the step when the contact begins.
            if (body == null || body.isKinematic)
            {
                return;
            }
            float into = Vector3.Dot(body.velocity, normal);
            if (into < 0f)
            {
                body.velocity -= normal * into;
            }
        }

        // A sphere's bounds hold its centre and, as extents, its radius.
        static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb)
        {
            if (a is SphereCollider && b is SphereCollider)
            {
                float r = ba.extents.x + bb.extents.x;
                return (ba.center - bb.center).sqrMagnitude <= r * r;
            }
            if (a is SphereCollider)
            {
                return (bb.ClosestPoint(ba.center) - ba.center).sqrMagnitude <= ba.extents.x * ba.extents.x;
            }
            if (b is SphereCollider)
            {
                return (ba.ClosestPoint(bb.center) - bb.center).sqrMagnitude <= bb.extents.x * bb.extents.x;
            }
            return ba.Intersects(bb);
        }

        // The message goes to the collider's object and, where its rigidbody sits on a parent, to that one too.
        static void Send(Collider to, string message, object arg)
        {
            if (to.mDestroyed)
            {
                return;
            }
            to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject)
            {
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }

        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Active())
            {
                // With DefaultRaycastLayers no layer filter is applied at all, so colliders on
                // Unity's Ignore Raycast layer are still hit. In Unity, that mask leaves them out.
                if (layerMask != DefaultRaycastLayers && (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float? d = c.Cast(ray, maxDistance);
                if (d.HasValue)
                {
                    Vector3 p = ray.GetPoint(d.Value);
                    // This normal runs from the bounds centre to the hit point, so on a box it is
                    // generally not the face normal that Unity returns.
                    hits.Add(new RaycastHit { collider = c, distance = d.Value, point = p, normal = (p - c.bounds.center).normalized });
                }
            }
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) =>
            RaycastAll(new Ray(origin, direction), maxDistance);

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray, out hit, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hit = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) =>
            RaycastAll(new Ray(origin, direction), maxDistance).Length > 0;
    }
}
