using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The trail a swapped piece leaves: its object is turned toward the swap, and Rotate turns the
    /// particles back by as much, so they keep facing the camera's way. It goes after its lifetime.
    /// </summary>
    public class DropSwapParticleComponent : MonoBehaviour
    {
        public Transform particles;
        public float lifetime = 0.5f;

        private void Start()
        {
            Destroy(gameObject, lifetime);
        }

        public void Rotate(float angle)
        {
            particles.Rotate(0f, 0f, angle);
        }
    }
}
