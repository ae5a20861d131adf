using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Plays the clip of the AudioSource on its object, e.g. a drop's "FallAudio" child.
    /// </summary>
    public class Match3SoundComponent : MonoBehaviour
    {
        public void PlayAudio()
        {
            GetComponent<AudioSource>().Play();
        }
    }
}
