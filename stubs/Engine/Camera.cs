// Stand-in for Unity's Camera and ParticleSystem, written for this project. Nothing is rendered: a
// camera is a perspective projection from its transform, field of view and the screen size, used
// to turn screen points into rays; a particle system only keeps its duration.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f;

        /// <summary>Enabled cameras on active objects.</summary>
        public static Camera[] allCameras { get { return Host.s_components.OfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }

        public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        /// <summary>A ray from the near plane through a screen point (pixels, origin bottom left).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = (2f * position.x / Mathf.Max(1, Screen.width) - 1f) * tan * aspect;
            float y = (2f * position.y / Mathf.Max(1, Screen.height) - 1f) * tan;
            var local = new Vector3(x, y, 1f);
            Transform t = transform;
            return new Ray(t.position + t.rotation * (local * nearClipPlane), t.rotation * local);
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Seconds one cycle of the system lasts (5 unless set).</summary>
        public float duration = 5f;
    }
}
