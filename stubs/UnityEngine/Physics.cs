// Stand-in for the Unity engine's physics without simulation: colliders hold their values, Raycast hits box colliders by their oriented world boxes, OverlapSphere tests object positions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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

    public class SphereCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        /// <summary>
        /// Only shifts the position: unlike Unity's Move, no collision, slope or step checks are
        /// made and no CollisionFlags are returned.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private const int AllLayers = ~0;
        private static readonly HashSet<(int, int)> ignoredLayerPairs = new HashSet<(int, int)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayerPairs.Add(pair);
            else ignoredLayerPairs.Remove(pair);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = float.PositiveInfinity;
            // Only enabled BoxColliders on live objects can be hit; sphere, capsule and character
            // controller shapes, which Unity would test, are skipped.
            foreach (Component component in PlayerLoop.Components)
            {
                if (!(component is BoxCollider box) || !box.enabled || box.destroyed || !box.gameObject.IsLive) continue;
                if ((layerMask & (1 << box.gameObject.layer)) == 0) continue;
                float distance = HitDistance(box, origin, dir);
                if (distance <= maxDistance && distance < best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { point = origin + dir * distance, distance = distance, collider = box };
                }
            }
            return best < float.PositiveInfinity;
        }

        private static float HitDistance(BoxCollider box, Vector3 origin, Vector3 direction)
        {
            Transform t = box.transform;
            Vector3 localOrigin = t.InverseTransformPoint(origin);
            Vector3 localDirection = t.InverseTransformPoint(origin + direction) - localOrigin;
            Vector3 min = box.center - box.size / 2f, max = box.center + box.size / 2f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = localOrigin[axis], d = localDirection[axis], lo = Math.Min(min[axis], max[axis]), hi = Math.Max(min[axis], max[axis]);
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi) return float.PositiveInfinity;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (far < Math.Max(near, 0f)) return float.PositiveInfinity;
            // An origin inside the box gives a hit at distance 0, whereas Unity's Raycast does not
            // detect colliders that contain its origin.
            return Math.Max(near, 0f);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var found = new List<Collider>();
            foreach (Component component in PlayerLoop.Components)
            {
                if (!(component is Collider collider) || !collider.enabled || collider.destroyed || !collider.gameObject.IsLive) continue;
                // Tests only the object's position against the radius, not the collider's shape as
                // Unity does.
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && (collider.transform.position - position).sqrMagnitude <= radius * radius)
                    found.Add(collider);
            }
            return found.ToArray();
        }

        internal static void Reset()
        {
            ignoredLayerPairs.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
