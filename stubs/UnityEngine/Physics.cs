// Stand-in for Unity's engine (UnityEngine): colliders tested by their bounds, no simulation.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size));
    }

    public class Collider2D : Behaviour { }
    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static Collider[] Active() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>
        /// Tests the axis-aligned bounds of every enabled collider, so a rotated box is hit as its
        /// enclosing box; Unity tests the collider's real shape.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            var best = float.PositiveInfinity;
            foreach (var c in Active())
                if (c.bounds.IntersectRay(ray, out var d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c };
                }
            return hit.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Active().Where(c =>
            {
                var b = c.bounds;
                var closest = Vector3.Max(b.min, Vector3.Min(position, b.max));
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();
    }
}
