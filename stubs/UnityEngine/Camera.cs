// Stand-in for the Unity engine's Camera: a perspective camera (vertical field of view over the
// Screen size) that turns screen points into rays and world points into screen points.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float nearClipPlane = 0.3f;
        /// <summary>Vertical field of view in degrees.</summary>
        public float fieldOfView = 60f;

        float TanHalfFov => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
        float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        /// <summary>The ray from the camera's position through the screen point (pixels, origin
        /// bottom-left; z is ignored). The screen centre gives the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 screenPoint)
        {
            float nx = Screen.width > 0 ? screenPoint.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? screenPoint.y / Screen.height * 2f - 1f : 0f;
            float tan = TanHalfFov;
            var local = new Vector3(nx * tan * Aspect, ny * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        /// <summary>Screen pixels (origin bottom-left) of a world point; z is its depth along the
        /// camera's forward, negative behind the camera (where x and y come out mirrored).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float depth = local.z;
            float w = Math.Abs(depth) < 1e-7f ? (depth < 0f ? -1e-7f : 1e-7f) : depth;
            float tan = TanHalfFov;
            float nx = local.x / (w * tan * Aspect), ny = local.y / (w * tan);
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, depth);
        }
    }
}
