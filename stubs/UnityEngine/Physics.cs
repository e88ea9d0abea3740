// A plain stand-in for the Unity engine's physics: axis-aligned boxes, bodies moved by gravity and
// velocity and pushed out of what they overlap, collision messages and Raycast.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        internal Vector3 force;

        // Applied at the next step as force / mass x step time.
        public void AddForce(Vector3 f) => force += f;
    }

    public class Collider : Component { }

    // An axis-aligned box around the object's world position.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and scale in this stub, unlike Unity's
        /// BoxCollider, whose box turns and scales with its transform.
        /// </summary>
        internal Vector3 min => transform.position + center - size / 2;
        internal Vector3 max => transform.position + center + size / 2;
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        const float Skin = 0.01f;
        /// <summary>
        /// Gravity is a fixed read-only value in this stub, unlike Unity's Physics.gravity, which
        /// scripts can read and set.
        /// </summary>
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<T> Active<T>() where T : Component
            => Engine.components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToList();

        static float Overlap(BoxCollider a, BoxCollider b, int axis) => Math.Min(a.max[axis], b.max[axis]) - Math.Max(a.min[axis], b.min[axis]);

        internal static void Step()
        {
            List<BoxCollider> colliders = Active<BoxCollider>();
            foreach (Rigidbody body in Active<Rigidbody>())
            {
                body.velocity += body.force / body.mass * Time.deltaTime + (body.useGravity ? gravity * Time.deltaTime : Vector3.zero);
                body.force = Vector3.zero;
                body.transform.position += body.velocity * Time.deltaTime;
                BoxCollider box = body.GetComponent<BoxCollider>();
                if (box is null) continue;
                foreach (BoxCollider other in colliders)
                {
                    if (other.gameObject == body.gameObject) continue;
                    if (Overlap(box, other, 0) <= 0 || Overlap(box, other, 1) <= 0 || Overlap(box, other, 2) <= 0) continue;
                    // Out along the axis of least overlap, stopping the body on that axis.
                    int axis = Enumerable.Range(0, 3).OrderBy(i => Overlap(box, other, i)).First();
                    float depth = Overlap(box, other, axis);
                    Vector3 push = Vector3.zero, velocity = body.velocity;
                    push[axis] = box.min[axis] + box.max[axis] < other.min[axis] + other.max[axis] ? -depth : depth;
                    velocity[axis] = 0;
                    body.transform.position += push;
                    body.velocity = velocity;
                }
            }

            // Pairs touching within the skin, where one of the two has a body.
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider a = colliders[i], b = colliders[j];
                    if (a.GetComponent<Rigidbody>() is null && b.GetComponent<Rigidbody>() is null) continue;
                    if (Overlap(a, b, 0) >= -Skin && Overlap(a, b, 1) >= -Skin && Overlap(a, b, 2) >= -Skin) touching.Add((a, b));
                }
            foreach ((Collider, Collider) pair in touching) Tell(pair, contacts.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter");
            foreach ((Collider, Collider) pair in contacts.Where(p => !touching.Contains(p)).ToList()) Tell(pair, "OnCollisionExit");
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (!self.destroyed)
                    foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Engine.Send(script, message, new Collision { collider = other });
        }

        // The nearest collider on a layer in the mask that the ray enters within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            direction = direction.normalized;
            float nearest = float.MaxValue;
            foreach (BoxCollider box in Active<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float enter = float.MinValue, exit = float.MaxValue;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (Math.Abs(direction[axis]) < 1e-6f)
                    {
                        if (origin[axis] < box.min[axis] || origin[axis] > box.max[axis]) exit = float.MinValue;
                        continue;
                    }
                    float t1 = (box.min[axis] - origin[axis]) / direction[axis], t2 = (box.max[axis] - origin[axis]) / direction[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > exit || enter < 0 || enter > maxDistance || enter >= nearest) continue;
                nearest = enter;
                hit = new RaycastHit { transform = box.transform, collider = box, point = origin + direction * enter, distance = enter };
            }
            return hit.collider != null;
        }
    }
}
