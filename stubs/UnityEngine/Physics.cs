// Stand-in for the Unity engine's physics: axis-aligned box colliders, a character controller that
// walks, falls and stands on box tops, raycasts against the boxes, and trigger-enter detection.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>An axis-aligned box in world space.</summary>
        internal struct Box
        {
            internal Vector3 min, max;

            internal Box(Vector3 centre, Vector3 halfExtents) { min = centre - halfExtents; max = centre + halfExtents; }

            internal bool Overlaps(Box o) =>
                min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;

            internal bool ContainsXZ(float x, float z) => x >= min.x && x <= max.x && z >= min.z && z <= max.z;
        }

        /// <summary>The collider's box in world space.</summary>
        internal abstract Box WorldBox();

        /// <summary>Alive, enabled and on an active object.</summary>
        internal bool IsActive => this && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>Box of size at the transform's position + center, both scaled by the absolute lossy
        /// scale; the rotation is ignored (the box stays axis-aligned).</summary>
        internal override Box WorldBox()
        {
            Vector3 scale = transform.lossyScale;
            return new Box(transform.position + Vector3.Scale(center, scale), Vector3.Abs(Vector3.Scale(size, scale)) / 2f);
        }
    }

    public class CharacterController : Collider
    {
        internal const float StepOffset = 0.3f;
        internal const float Skin = 0.05f;
        internal const float Gravity = -9.81f;

        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center = Vector3.zero;
        float verticalSpeed;

        public bool isGrounded { get; private set; }

        /// <summary>A box 2·radius × height × 2·radius around position + center.</summary>
        internal override Box WorldBox() =>
            new Box(transform.position + center, new Vector3(radius, height / 2f, radius));

        float Feet => transform.position.y + center.y - height / 2f;

        /// <summary>Moves the transform by motion, then stands it on the box it reached, if any.</summary>
        public void Move(Vector3 motion)
        {
            float feetBefore = Feet;
            transform.position = transform.position + motion;
            Ground(feetBefore);
        }

        /// <summary>Moves horizontally at speed (units a second; speed.y is ignored) with gravity
        /// pulling while not grounded. Returns whether it stands on something afterwards.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            verticalSpeed += Gravity * dt;
            Move(new Vector3(speed.x * dt, verticalSpeed * dt, speed.z * dt));
            return isGrounded;
        }

        /// <summary>Puts the feet on the highest top of a solid box under the centre that the feet
        /// crossed on the way down, lie just above (skin) or can step up onto (step offset).</summary>
        void Ground(float feetBefore)
        {
            Vector3 pos = transform.position;
            float feet = Feet;
            float cx = pos.x + center.x, cz = pos.z + center.z;
            float lowest = feet - Skin, highest = Math.Max(feetBefore, feet + StepOffset);
            float best = float.NegativeInfinity;
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy || IsInOwnHierarchy(go)) continue;
                foreach (var box in go.GetComponents<BoxCollider>())
                {
                    if (!box.enabled || box.isTrigger) continue;
                    Box b = box.WorldBox();
                    float top = b.max.y;
                    if (b.ContainsXZ(cx, cz) && top >= lowest && top <= highest && top > best) best = top;
                }
            }
            isGrounded = !float.IsNegativeInfinity(best);
            if (isGrounded)
            {
                transform.position = pos + new Vector3(0f, best - feet, 0f);
                verticalSpeed = 0f;
            }
        }

        /// <summary>The controller's own object or one of its children (the body it carries).</summary>
        bool IsInOwnHierarchy(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                if (ReferenceEquals(t, transform)) return true;
            return false;
        }
    }

    public static class Physics
    {
        /// <summary>Controller–trigger pairs that overlapped at the last check.</summary>
        static readonly HashSet<(CharacterController, BoxCollider)> overlapping =
            new HashSet<(CharacterController, BoxCollider)>(new PairComparer());

        /// <summary>The nearest hit of the ray, within maxDistance, on an active, enabled, non-trigger
        /// collider whose object's layer is in layerMask. A ray starting inside a box hits it at 0.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            Collider nearest = null;
            float nearestDistance = float.PositiveInfinity;
            foreach (var go in Engine.objects)
            {
                if (!go || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go.GetComponents<Collider>())
                {
                    if (!c.enabled || c.isTrigger) continue;
                    if (Intersect(ray, c.WorldBox(), out float d) && d <= maxDistance && d < nearestDistance)
                    {
                        nearest = c;
                        nearestDistance = d;
                    }
                }
            }
            if (nearest == null) return false;
            hit.collider = nearest;
            hit.distance = nearestDistance;
            hit.point = ray.GetPoint(nearestDistance);
            return true;
        }

        /// <summary>Slab test: the distance along the ray where it enters the box (0 when it starts inside).</summary>
        static bool Intersect(Ray ray, Collider.Box box, out float distance)
        {
            distance = 0f;
            Vector3 o = ray.origin, d = ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
                float dir = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float min = axis == 0 ? box.min.x : axis == 1 ? box.min.y : box.min.z;
                float max = axis == 0 ? box.max.x : axis == 1 ? box.max.y : box.max.z;
                if (Math.Abs(dir) < 1e-9f)
                {
                    if (origin < min || origin > max) return false;
                    continue;
                }
                float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (far < Math.Max(near, 0f)) return false;
            distance = Math.Max(near, 0f);
            return true;
        }

        /// <summary>Once a frame: every controller that has started to overlap a trigger box since the
        /// last check sends OnTriggerEnter(controller) to the trigger's object.</summary>
        internal static void CheckTriggers()
        {
            var controllers = new List<CharacterController>();
            var triggers = new List<BoxCollider>();
            foreach (var go in Engine.objects)
            {
                if (!go || !go.activeInHierarchy) continue;
                foreach (var c in go.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    if (c is CharacterController cc) controllers.Add(cc);
                    else if (c is BoxCollider box && box.isTrigger) triggers.Add(box);
                }
            }

            var now = new List<(CharacterController, BoxCollider)>();
            foreach (var cc in controllers)
            {
                Collider.Box body = cc.WorldBox();
                foreach (var trigger in triggers)
                    if (trigger.gameObject != cc.gameObject && body.Overlaps(trigger.WorldBox())) now.Add((cc, trigger));
            }

            var entered = new List<(CharacterController, BoxCollider)>();
            foreach (var pair in now) if (!overlapping.Contains(pair)) entered.Add(pair);
            overlapping.Clear();
            foreach (var pair in now) overlapping.Add(pair);

            foreach (var (cc, trigger) in entered)
                if (cc.IsActive && trigger.IsActive) Engine.SendTriggerEnter(trigger.gameObject, cc);
        }

        sealed class PairComparer : IEqualityComparer<(CharacterController, BoxCollider)>
        {
            public bool Equals((CharacterController, BoxCollider) a, (CharacterController, BoxCollider) b) =>
                ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);

            public int GetHashCode((CharacterController, BoxCollider) p) =>
                HashCode.Combine(RuntimeHelpers.GetHashCode(p.Item1), RuntimeHelpers.GetHashCode(p.Item2));
        }
    }
}
