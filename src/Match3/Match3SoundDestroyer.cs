using System.Collections;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Gives a pooled audio source back to the pool once its clip has played.
    /// </summary>
    public class Match3SoundDestroyer : MonoBehaviour
    {
        public void Init()
        {
            StopAllCoroutines();
            StartCoroutine(DespawnAfterClip());
        }

        private IEnumerator DespawnAfterClip()
        {
            var clip = GetComponent<AudioSource>().clip;
            yield return new WaitForSeconds(clip != null ? clip.length : 0f);
            TrashMan.despawn(gameObject);
        }
    }
}
