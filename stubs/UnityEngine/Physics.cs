// A plain stand-in for the Unity engine: sphere and box colliders, ray and overlap queries, and the
// enter and exit messages of colliders that start or stop touching.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        public abstract Vector3 ClosestPoint(Vector3 position);

        /// <summary>The distance along the ray to where it enters this collider, or -1.</summary>
        internal abstract float Hit(Ray ray);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        /// <summary>
        /// The sphere is centred on the transform's position and ignores its scale, unlike Unity,
        /// which applies the collider's center and the transform's scale.
        /// </summary>
        public override Vector3 ClosestPoint(Vector3 position)
        {
            var d = position - transform.position;
            return d.magnitude <= radius ? position : transform.position + d.normalized * radius;
        }

        internal override float Hit(Ray ray)
        {
            var o = ray.origin - transform.position;
            float b = Vector3.Dot(o, ray.direction), d = b * b - Vector3.Dot(o, o) + radius * radius;
            return d < 0 ? -1 : -b - (float)Math.Sqrt(d);
        }
    }

    public class BoxCollider : Collider
    {
        /// <summary>
        /// ClosestPoint and Hit treat the box as axis-aligned around the transform's position,
        /// ignoring rotation, scale and any center offset, unlike Unity's BoxCollider, which
        /// follows all three.
        /// </summary>
        public Vector3 size = Vector3.one;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 lo = transform.position - size * 0.5f, hi = transform.position + size * 0.5f;
            return new Vector3(Math.Clamp(position.x, lo.x, hi.x), Math.Clamp(position.y, lo.y, hi.y), Math.Clamp(position.z, lo.z, hi.z));
        }

        internal override float Hit(Ray ray)
        {
            float near = float.MinValue, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float a = (transform.position[i] - size[i] / 2 - ray.origin[i]) / ray.direction[i];
                float b = (transform.position[i] + size[i] / 2 - ray.origin[i]) / ray.direction[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far ? near : -1;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>The nearest collider on a layer in the mask that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                var t = c.Hit(ray);
                if (t >= 0 && t <= hitInfo.distance)
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, distance = t, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();

        /// <summary>Exact for spheres and boxes: a point of one that the other holds.</summary>
        static bool Touch(Collider a, Collider b)
        {
            if (b is SphereCollider)
                (a, b) = (b, a);
            var p = b.ClosestPoint(a.transform.position);
            return Vector3.Distance(a.ClosestPoint(p), p) == 0;
        }

        /// <summary>
        /// Enter and trigger-exit messages go out here without any Rigidbody, unlike Unity, which
        /// needs one on either object; no OnCollisionExit or Stay messages are ever sent, while
        /// Unity sends them.
        /// </summary>
        internal static void Simulate()
        {
            var all = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (Touch(all[i], all[j]) && now.Add((all[i], all[j])) && !touching.Contains((all[i], all[j])))
                    {
                        Enter(all[i], all[j]);
                        Enter(all[j], all[i]);
                    }
            // A destroyed collider just leaves, with no exit message.
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1 != null && p.Item2 != null && (p.Item1.isTrigger || p.Item2.isTrigger)))
            {
                a.gameObject.SendMessage("OnTriggerExit", b);
                b.gameObject.SendMessage("OnTriggerExit", a);
            }
            touching = now;
        }

        static void Enter(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
                a.gameObject.SendMessage("OnTriggerEnter", b);
            else
                a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject });
        }
    }
}
