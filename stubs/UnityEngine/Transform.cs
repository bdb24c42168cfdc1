// Stand-in for the Unity engine's Transform: the parent/child hierarchy with local position,
// rotation and scale, and the world pose derived through the parents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform() { }

        // Hierarchy ------------------------------------------------------------------------------

        /// <summary>The parent; setting it keeps the world pose, as in Unity.</summary>
        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>Moves this transform under newParent (null or destroyed = the scene root).
        /// With worldPositionStays the world pose is kept, otherwise the local values are.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (!newParent) newParent = null; // a destroyed transform counts as no parent
            for (Transform t = newParent; !ReferenceEquals(t, null); t = t.parentTransform)
                if (ReferenceEquals(t, this))
                    throw new InvalidOperationException("Cannot parent '" + name + "' to '" + newParent.name
                        + "': it would become its own ancestor.");
            if (ReferenceEquals(newParent, parentTransform)) return;

            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;

            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);

            if (worldPositionStays)
            {
                rotation = worldRotation;
                localScale = newParent == null ? worldScale : Vector3.Unscale(worldScale, newParent.lossyScale);
                position = worldPosition;
            }
        }

        // Local pose -----------------------------------------------------------------------------

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        // World pose -----------------------------------------------------------------------------

        public Vector3 position
        {
            get
            {
                if (parentTransform == null) return localPosition;
                return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            }
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                Vector3 rotated = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPosition = Vector3.Unscale(rotated, parentTransform.lossyScale);
            }
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : Quaternion.Normalized(parentTransform.rotation * localRotation);
            set
            {
                Quaternion world = Quaternion.Normalized(value);
                localRotation = parentTransform == null ? world
                    : Quaternion.Normalized(Quaternion.Inverse(parentTransform.rotation) * world);
            }
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
        }

        /// <summary>The world scale: the product of the local scales up the hierarchy (no skew).</summary>
        public Vector3 lossyScale =>
            parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 forward => rotation * Vector3.forward;

        // Movement -------------------------------------------------------------------------------

        /// <summary>World: adds the translation to the position. Self: moves along the own axes.</summary>
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position = relativeTo == Space.World ? position + translation : position + TransformDirection(translation);
        }

        /// <summary>Rotates by Euler angles in degrees about the own (local) axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = Quaternion.Normalized(localRotation * Quaternion.Euler(xAngle, yAngle, zAngle));
        }

        /// <summary>Turns forward toward the target's position, keeping world up; nothing happens
        /// when the target sits on this position.</summary>
        public void LookAt(Transform target)
        {
            Vector3 direction = target.position - position;
            if (direction.sqrMagnitude < 1e-12f) return;
            rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);
    }
}
