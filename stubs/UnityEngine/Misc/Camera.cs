// Stand-in for UnityEngine's Camera: renders nothing; Camera.main and simple pinhole screen/world math.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at Unity's default of 0.3 and private here, while in Unity nearClipPlane is a
        /// settable public property.
        /// </summary>
        const float nearClipPlane = 0.3f;

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        // The first enabled, active camera (GameObject has no tags here, so MainCamera is not checked).
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled)
                        return camera;
                }
                return null;
            }
        }

        Vector3 LocalPoint(Vector3 screen, float depth)
        {
            float width = Math.Max(1, Screen.width);
            float height = Math.Max(1, Screen.height);
            float nx = screen.x / width * 2f - 1f;
            float ny = screen.y / height * 2f - 1f;
            float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * depth;
            return new Vector3(nx * halfHeight * width / height, ny * halfHeight, depth);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * LocalPoint(position, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }
    }
}
