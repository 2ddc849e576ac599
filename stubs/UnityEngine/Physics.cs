// Stand-in for the Unity engine: plain physics. Colliders are axis-aligned boxes that ignore rotation and scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Half { get; }

        internal bool Overlaps(Collider other, Vector3 offset = default)
        {
            Vector3 d = Center + offset - other.Center, reach = Half + other.Half;
            return Math.Abs(d.x) < reach.x - 1e-4f && Math.Abs(d.y) < reach.y - 1e-4f && Math.Abs(d.z) < reach.z - 1e-4f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 Center => transform.position + transform.rotation * center;
        internal override Vector3 Half => size * 0.5f;
    }

    public class CharacterController : Collider
    {
        public Vector3 center = new Vector3(0, 1, 0);
        public float radius = 0.5f;
        public float height = 2;

        internal override Vector3 Center => transform.position + center;
        internal override Vector3 Half => new Vector3(radius, height / 2, radius);

        /// <summary>Moves one axis at a time, stopping at the face of any solid box in the way.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity, this Move returns no CollisionFlags and has no step offset, slope
            // limit or skin width.
            Collider[] solids = Physics.Colliders().Where(c => !c.isTrigger && c != this).ToArray();
            Vector3 moved = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                foreach (Collider other in solids)
                {
                    Vector3 step = moved;
                    step[axis] = d;
                    if (d == 0 || !Overlaps(other, step) || Overlaps(other, moved)) continue;
                    float gap = Math.Abs(other.Center[axis] - (Center[axis] + moved[axis])) - other.Half[axis] - Half[axis];
                    d = Math.Sign(d) * Math.Max(0, gap);
                }
                moved[axis] = d;
            }
            transform.position += moved;
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// Unity lets scripts set gravity; here it is read-only and always (0, -9.81, 0).
        /// </summary>
        public static Vector3 gravity => new Vector3(0, -9.81f, 0);

        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal static List<Collider> Colliders() =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>().ToList();

        /// <summary>Hits the nearest solid box on the mask's layers, leaving out any box that holds the origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            // Triggers are always skipped here, while Unity's Raycast hits triggers by default
            // because queriesHitTriggers starts true.
            foreach (Collider c in Colliders().Where(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Vector3 min = c.Center - c.Half, max = c.Center + c.Half;
                float near = 0, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (dir[i] == 0)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i]) near = float.MaxValue;
                        continue;
                    }
                    float a = (min[i] - origin[i]) / dir[i], b = (max[i] - origin[i]) / dir[i];
                    near = Math.Max(near, Math.Min(a, b));
                    far = Math.Min(far, Math.Max(a, b));
                }
                if (near > 0 && near <= far && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { distance = near, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Sends OnTriggerEnter and OnTriggerExit to both objects as a trigger starts or stops overlapping another collider.</summary>
        internal static void Triggers()
        {
            List<Collider> all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Unity sends trigger messages only when one of the two objects has a
                    // Rigidbody; this stub needs none, so two static colliders also trigger.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b))
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p))) Tell(a, b, "OnTriggerEnter");
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && p.Item1.Alive && p.Item2.Alive)) Tell(a, b, "OnTriggerExit");
            contacts.Clear();
            contacts.UnionWith(now);
        }

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, message, b);
            foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, message, a);
        }
    }
}
