// Stand-in for Unity's physics, not Unity itself: bodies, axis-aligned collider bounds, contact and
// trigger messages, and raycasts. No gravity and no contact response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag = 0, angularDrag = 0.05f, maxAngularVelocity = 7;

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void MoveRotation(Quaternion rot) => rotation = rot;
        /// <summary>
        /// Changes velocity at once; Unity accumulates forces and applies them during the next
        /// physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force / mass, force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, torque, mode);

        static Vector3 Change(Vector3 perMass, Vector3 whole, ForceMode mode) =>
            mode == ForceMode.Force ? perMass * Time.fixedDeltaTime
            : mode == ForceMode.Acceleration ? whole * Time.fixedDeltaTime
            : mode == ForceMode.Impulse ? perMass : whole;

        internal void Step(float dt)
        {
            velocity *= MathF.Max(0, 1 - drag * dt);
            angularVelocity *= MathF.Max(0, 1 - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            transform.position += velocity * dt;
            float w = angularVelocity.magnitude;
            if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }

        /// <summary>World bounds of a box at the transform's pose and scale.</summary>
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 e = Vector3.Scale(t.lossyScale, size) * 0.5f;
            Quaternion q = t.rotation;
            Vector3 half = Vector3.Abs(q * new Vector3(e.x, 0, 0)) + Vector3.Abs(q * new Vector3(0, e.y, 0)) + Vector3.Abs(q * new Vector3(0, 0, e.z));
            return new Bounds(t.TransformPoint(center), half * 2);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => Box(transform, center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Abs(transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * radius * MathF.Max(s.x, MathF.Max(s.y, s.z))));
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Empty, as bounds and raycasts here read transforms directly; Unity pushes pending
        /// transform changes into its physics scene.
        /// </summary>
        public static void SyncTransforms() { }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Engine.Scene<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                // Every collider is tested as its axis-aligned bounds, so a sphere or a rotated
                // box is hit as a box; Unity tests the collider's own shape.
                if (!c.bounds.IntersectRay(ray, out float d, out int axis) || d < 0 || d > maxDistance || found && d >= hitInfo.distance) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = -MathF.Sign(ray.direction[axis]);
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = normal };
                found = true;
            }
            return found;
        }

        internal static void Clear() => touching.Clear();

        internal static void Step(float dt)
        {
            foreach (Rigidbody r in Engine.Scene<Rigidbody>()) r.Step(dt);
            Collider[] all = Engine.Scene<Collider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    if (a.attachedRigidbody == b.attachedRigidbody || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    // Only Enter and Exit are sent; Unity also sends Stay messages each physics
                    // step while a pair keeps touching.
                    if (!touching.Contains((a, b))) Contact(a, b, "Enter");
                }
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a != null && b != null) Contact(a, b, "Exit");
            touching = now;
        }

        static void Contact(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Tell(a, "OnTrigger" + phase, b);
                Tell(b, "OnTrigger" + phase, a);
            }
            else
            {
                Tell(a, "OnCollision" + phase, Hit(a, b));
                Tell(b, "OnCollision" + phase, Hit(b, a));
            }
        }

        static void Tell(Collider to, string message, object arg)
        {
            // Messages go only to the collider's own object; Unity also sends them to the attached
            // Rigidbody's object when that differs.
            foreach (Component c in to.gameObject.components.ToArray()) Engine.Send(c, message, arg);
        }

        static Collision Hit(Collider self, Collider other)
        {
            Bounds s = self.bounds, o = other.bounds;
            Vector3 lo = Vector3.Max(s.min, o.min), hi = Vector3.Min(s.max, o.max), overlap = hi - lo;
            int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
            Vector3 normal = Vector3.zero;
            normal[axis] = s.center[axis] >= o.center[axis] ? 1 : -1;
            Rigidbody mine = self.attachedRigidbody, theirs = other.attachedRigidbody;
            return new Collision
            {
                collider = other,
                rigidbody = theirs,
                relativeVelocity = (mine == null ? Vector3.zero : mine.velocity) - (theirs == null ? Vector3.zero : theirs.velocity),
                contacts = new[] { new ContactPoint { normal = normal, point = (lo + hi) * 0.5f } },
            };
        }
    }
}
