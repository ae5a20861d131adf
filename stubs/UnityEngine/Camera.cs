// Stand-in for Unity's engine (UnityEngine): cameras doing screen/world maths (orthographic and perspective); nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;
        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; } = -1;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float HalfHeightAt(float depth) => orthographic ? orthographicSize : depth * Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var half = HalfHeightAt(p.z);
            var nx = (p.x / pixelWidth * 2 - 1) * half * aspect;
            var ny = (p.y / pixelHeight * 2 - 1) * half;
            var t = transform;
            return t.position + t.right * nx + t.up * ny + t.forward * p.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (w - t.position);
            var half = HalfHeightAt(local.z);
            if (half == 0) return new Vector3(pixelWidth / 2f, pixelHeight / 2f, local.z);
            return new Vector3((local.x / (half * aspect) + 1) / 2 * pixelWidth, (local.y / half + 1) / 2 * pixelHeight, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);

        public Ray ScreenPointToRay(Vector3 p)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
            var far = ScreenToWorldPoint(new Vector3(p.x, p.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }
}
