// Stand-in for Unity's engine (UnityEngine): orthographic cameras doing screen/world maths; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;

        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float nearClipPlane { get; set; } = 0.3f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>
        /// This treats every camera as orthographic and maps over the whole screen, whereas Unity
        /// also handles perspective cameras and honours the camera's viewport rect.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var half = orthographicSize;
            var nx = (p.x / pixelWidth * 2 - 1) * half * aspect;
            var ny = (p.y / pixelHeight * 2 - 1) * half;
            var t = transform;
            return t.position + t.right * nx + t.up * ny + t.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (w - t.position);
            var half = orthographicSize;
            return new Vector3((local.x / (half * aspect) + 1) / 2 * pixelWidth, (local.y / half + 1) / 2 * pixelHeight, local.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
    }
}
