// Stand-in for the Unity engine's physics, plain: colliders are axis-aligned boxes of their bounds, a
// body is integrated each fixed step and only set back on top of a solid it sinks into from above
// (with friction); raycasts, triggers and 2D screen colliders. Only what the project's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get { return extents * 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public bool Contains(Vector3 p)
        {
            return Mathf.Abs(p.x - center.x) <= extents.x && Mathf.Abs(p.y - center.y) <= extents.y && Mathf.Abs(p.z - center.z) <= extents.z;
        }

        public bool Intersects(Bounds b)
        {
            // Every test is strict, so boxes whose faces only touch do not intersect here; Unity's
            // Bounds.Intersects uses <= and >=, so touching boxes count there.
            return min.x < b.max.x && max.x > b.min.x && min.y < b.max.y && max.y > b.min.y && min.z < b.max.z && max.z > b.min.z;
        }

        // Slab test: the distance along a unit direction to the first face hit, and that face's normal.
        internal bool IntersectRay(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = Vector3.zero;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > near)
                {
                    near = Mathf.Min(t1, t2);
                    float[] n = new float[3];
                    n[i] = d[i] > 0 ? -1 : 1;
                    normal = new Vector3(n[0], n[1], n[2]);
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        /// <summary>
        /// Has no effect in this stub, which never rotates a body; in Unity it keeps the physics
        /// from turning the body.
        /// </summary>
        public bool freezeRotation;
        Vector3 force;

        public void AddForce(Vector3 f) { force += f; }

        internal void Step(float dt, List<Collider> colliders)
        {
            velocity += force * (dt / mass);
            force = Vector3.zero;
            if (useGravity) velocity += new Vector3(0, -9.81f, 0) * dt;
            Collider own = GetComponent<Collider>();
            float bottomBefore = own ? own.bounds.min.y : 0;
            transform.position += velocity * dt;
            if (!own || own.isTrigger) return;
            foreach (Collider solid in colliders)
            {
                if (solid.isTrigger || solid.body) continue;
                Bounds b = own.bounds, s = solid.bounds;
                if (b.Intersects(s) && bottomBefore >= s.max.y - 0.05f)
                {
                    transform.position += new Vector3(0, s.max.y - b.min.y, 0);
                    if (velocity.y >= 0) continue;
                    // Friction (0.6, as a default material) takes off horizontal speed in proportion to
                    // the downward speed the solid stops.
                    Vector3 slide = new Vector3(velocity.x, 0, velocity.z);
                    float slow = Mathf.Min(slide.magnitude, -0.6f * velocity.y);
                    velocity = slide.magnitude > 0 ? slide - slide.normalized * slow : slide;
                }
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        internal Rigidbody body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb) return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The size is used as given, not scaled or rotated by the transform; Unity gives
        /// world-space bounds that include the object's scale and rotation.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), size); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius)); } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        public static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                if (NameToLayer(n) >= 0) mask |= 1 << NameToLayer(n);
            }
            return mask;
        }
    }

    public static class Physics
    {
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        internal static List<Collider> Colliders() { return Engine.Live<Collider>(); }
        internal static void Clear() { touching.Clear(); }

        /// <summary>
        /// These overloads test every layer (mask -1); Unity's default mask leaves out the Ignore
        /// Raycast layer, so colliders on that layer are hit here but not in Unity.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, -1);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, -1); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, -1); }

        // The nearest collider hit, triggers included; one that holds the origin is skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                float distance;
                Vector3 normal;
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || b.Contains(origin)) continue;
                if (b.IntersectRay(origin, d, out distance, out normal) && distance <= maxDistance)
                {
                    maxDistance = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + d * distance, normal = normal, distance = distance, collider = c };
                }
            }
            return found;
        }

        // After each fixed step: integrates the bodies, then sends the trigger messages to each side.
        internal static void Step(float dt)
        {
            List<Collider> all = Colliders();
            foreach (Rigidbody rb in Engine.Live<Rigidbody>()) rb.Step(dt, all);
            Bounds[] bounds = all.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = all.Select(c => c.body).ToArray();
            var now = new HashSet<Tuple<Collider, Collider>>();
            var order = new List<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    if (!all[i].isTrigger && !all[j].isTrigger) continue;
                    if (bodies[i] == null && bodies[j] == null || bodies[i] == bodies[j]) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    var pair = Tuple.Create(all[i], all[j]);
                    now.Add(pair);
                    order.Add(pair);
                }
            }
            foreach (var pair in order)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                pair.Item1.gameObject.SendMessage(message, pair.Item2);
                pair.Item2.gameObject.SendMessage(message, pair.Item1);
            }
            foreach (var pair in touching)
            {
                if (now.Contains(pair) || !Engine.Live(pair.Item1) || !Engine.Live(pair.Item2)) continue;
                pair.Item1.gameObject.SendMessage("OnTriggerExit", pair.Item2);
                pair.Item2.gameObject.SendMessage("OnTriggerExit", pair.Item1);
            }
            touching = now;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    // A screen rectangle centred on its transform's x, y.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>
        /// Ignores the direction and only checks whether the origin lies inside a box, returning
        /// the first such box in the list; Unity casts along the direction and reports the nearest
        /// hit.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (BoxCollider2D c in Engine.Live<BoxCollider2D>())
            {
                Vector2 d = origin - (Vector2)c.transform.position;
                if (Mathf.Abs(d.x) <= c.size.x / 2 && Mathf.Abs(d.y) <= c.size.y / 2) return new RaycastHit2D { collider = c };
            }
            return new RaycastHit2D();
        }
    }
}
