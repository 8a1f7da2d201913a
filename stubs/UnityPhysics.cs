// Stand-in for Unity's physics (UnityEngine): box colliders, layers, and queries over the enabled boxes, taken as axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal Vector3 WorldCenter => transform.TransformPoint(center);

        /// <summary>
        /// Only scale reaches these extents, not rotation, so a turned box is tested as
        /// world-aligned, where Unity uses the oriented box.
        /// </summary>
        internal Vector3 WorldHalfExtents
        {
            get
            {
                Vector3 halfExtents = Vector3.Scale(size * 0.5f, transform.lossyScale);
                return new Vector3(MathF.Abs(halfExtents.x), MathF.Abs(halfExtents.y), MathF.Abs(halfExtents.z));
            }
        }
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5
        };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => _layers.GetValueOrDefault(layerName, -1);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(layer => layer >= 0).Aggregate(0, (mask, layer) => mask | 1 << layer);

        /// <summary>
        /// The host's call: names a user layer, as the project's settings would.
        /// </summary>
        public static void DefineLayer(int layer, string layerName) => _layers[layerName] = layer;
    }

    public static class Physics
    {
        private const int IgnoreRaycastLayer = 2;

        /// <summary>
        /// Orientation and the trigger setting are ignored here, though Unity turns the query box
        /// by its orientation.
        /// </summary>
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            int count = 0;
            foreach (BoxCollider box in EnabledBoxes(layerMask))
            {
                Vector3 gap = box.WorldCenter - center;
                Vector3 reach = box.WorldHalfExtents + halfExtents;
                if (count < results.Length && MathF.Abs(gap.x) <= reach.x && MathF.Abs(gap.y) <= reach.y && MathF.Abs(gap.z) <= reach.z)
                    results[count++] = box;
            }
            return count;
        }

        /// <summary>
        /// Nearest box that the ray enters, on every layer but Ignore Raycast.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.PositiveInfinity;
            foreach (BoxCollider box in EnabledBoxes(~(1 << IgnoreRaycastLayer)))
            {
                Vector3 boxMin = box.WorldCenter - box.WorldHalfExtents, boxMax = box.WorldCenter + box.WorldHalfExtents;
                float enter = 0f, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    float origin = Axis(ray.origin, axis), direction = Axis(ray.direction, axis);
                    float min = Axis(boxMin, axis), max = Axis(boxMax, axis);
                    if (MathF.Abs(direction) < 1e-8f)
                    {
                        if (origin < min || origin > max) exit = -1f;
                        continue;
                    }
                    float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
                    enter = MathF.Max(enter, MathF.Min(t1, t2));
                    exit = MathF.Min(exit, MathF.Max(t1, t2));
                }
                // A ray starting inside a box leaves enter at 0 and hits at its origin here,
                // whereas Unity reports no collider that contains the ray's origin.
                if (enter > exit || enter >= nearest) continue;
                nearest = enter;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, collider = box };
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Transforms are always current here, so a step has nothing left to move or sync.
        /// </summary>
        public static void Simulate(float step) { }

        public static void SyncTransforms() { }

        private static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        private static IEnumerable<BoxCollider> EnabledBoxes(int layerMask) =>
            Object.FindObjectsOfType<BoxCollider>().Where(box => box.enabled && (layerMask & 1 << box.gameObject.layer) != 0);
    }
}
