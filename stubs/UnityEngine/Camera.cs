// Engine stand-in: Unity's Camera (one plain pinhole projection, nothing rendered) and Screen (a fixed 1280x720 display).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    // Screen points are in pixels from the bottom left, as in Unity. A ray through the screen point of a
    // world point (WorldToScreenPoint) passes through that point, so a tap there hits what stands there.
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        static float Aspect => (float)Screen.width / Screen.height;

        // The enabled camera on an active object tagged MainCamera, else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in EngineHost.Live<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // 1 / tan(half the vertical field of view)
        float Focal => 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Viewport point (0..1 from the bottom left, z = distance along the view) to world space.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float f = Focal;
            var local = new Vector3((position.x * 2f - 1f) * Aspect / f * position.z, (position.y * 2f - 1f) / f * position.z, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = Focal;
            float z = Mathf.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
            float vx = l.x * f / (Aspect * z) * 0.5f + 0.5f, vy = l.y * f / z * 0.5f + 0.5f;
            return new Vector3(vx * Screen.width, vy * Screen.height, l.z);
        }

        // From the near plane through the point, as in Unity.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float vx = position.x / Screen.width, vy = position.y / Screen.height;
            Vector3 near = ViewportToWorldPoint(new Vector3(vx, vy, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(vx, vy, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }
}
