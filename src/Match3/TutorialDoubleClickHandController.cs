/*
 * Loops a double-press animation on the hand over one board square until it is cleared. Show
 * places the hand and starts the loop, and Clear stops it and resets the hand. Show clears first,
 * so only one loop runs at a time.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The hand that shows the double tap: on its square it presses twice, pauses and starts again
    /// until cleared.
    /// </summary>
    public class TutorialDoubleClickHandController : MonoBehaviour
    {
        public GameObject hand;
        public float pressScale = 0.8f;
        public float pressDuration = 0.15f;
        public float pauseDuration = 0.7f;

        public void Show(SquarePosition position)
        {
            // Without this, a second Show would start a second coroutine that scales the same
            // hand.
            Clear();
            hand.transform.position = BoardManager.Instance.SquarePositionToRealGlobalPosition(position);
            hand.SetActive(true);
            StartCoroutine(Tap());
        }

        private IEnumerator Tap()
        {
            while (true)
            {
                for (int i = 0; i < 2; i++)
                {
                    // Each press takes twice pressDuration. With the defaults a cycle lasts 2 × 2
                    // × 0.15 + 0.7 = 1.3 seconds.
                    hand.transform.DOScale(pressScale, pressDuration);
                    yield return new WaitForSeconds(pressDuration);
                    hand.transform.DOScale(1f, pressDuration);
                    yield return new WaitForSeconds(pressDuration);
                }

                yield return new WaitForSeconds(pauseDuration);
            }
        }

        public void Clear()
        {
            StopAllCoroutines();
            // Killing the tweens and restoring the scale keeps a half-done press from leaving the
            // hand shrunk.
            hand.transform.DOKill();
            hand.transform.localScale = Vector3.one;
            hand.SetActive(false);
        }
    }
}
