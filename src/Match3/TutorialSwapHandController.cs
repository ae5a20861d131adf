/*
 * Loops a hand sliding between two squares: Show starts a coroutine that puts the hand on the
 * first square and tweens it to the second, and Clear stops both the coroutine and the tween.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// The hand that shows the swap: it slides from one square to the other, pauses and starts
    /// again until cleared.
    /// </summary>
    public class TutorialSwapHandController : MonoBehaviour
    {
        public GameObject hand;
        public float moveDuration = 1f;
        public float pauseDuration = 0.5f;

        public void Show(SquarePosition from, SquarePosition to)
        {
            // Ends any earlier loop, so two coroutines never move the hand at once.
            Clear();
            hand.SetActive(true);
            StartCoroutine(Swipe(BoardManager.Instance.SquarePositionToRealGlobalPosition(from),
                BoardManager.Instance.SquarePositionToRealGlobalPosition(to)));
        }

        private IEnumerator Swipe(Vector3 from, Vector3 to)
        {
            while (true)
            {
                hand.transform.position = from;
                hand.transform.DOMove(to, moveDuration);
                // With the defaults each cycle lasts 1 + 0.5 = 1.5 s, so the hand rests half a
                // second on the target square.
                yield return new WaitForSeconds(moveDuration + pauseDuration);
            }
        }

        public void Clear()
        {
            StopAllCoroutines();
            // Stopping the coroutine alone would leave a move still running.
            hand.transform.DOKill();
            hand.SetActive(false);
        }
    }
}
