/*
 * Chooses one of four digit views by how many digits the remaining move count has, shows only that
 * view, and forwards updates and shakes to it.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Match3
{
    public class MoveLimitView : MonoBehaviour
    {
        public MoveLimitDigitView oneDigitView;
        public MoveLimitDigitView twoDigitView;
        public MoveLimitDigitView threeDigitView;
        public MoveLimitDigitView fourDigitView;

        public void UpdateMoveLimitView()
        {
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();

            // All four views are hidden first, so exactly one stays active after each update. A
            // count of 42 activates only twoDigitView, and any count of 1000 or more goes to
            // fourDigitView.
            oneDigitView.gameObject.SetActive(false);
            twoDigitView.gameObject.SetActive(false);
            threeDigitView.gameObject.SetActive(false);
            fourDigitView.gameObject.SetActive(false);

            // A negative count is also below 10 and lands in the one-digit view.
            if (remainingMoves < 10)
            {
                oneDigitView.gameObject.SetActive(true);
                oneDigitView.UpdateMoveLimitView();
            }
            else if (remainingMoves < 100)
            {
                twoDigitView.gameObject.SetActive(true);
                twoDigitView.UpdateMoveLimitView();
            }
            else if (remainingMoves < 1000)
            {
                threeDigitView.gameObject.SetActive(true);
                threeDigitView.UpdateMoveLimitView();
            }
            else
            {
                fourDigitView.gameObject.SetActive(true);
                fourDigitView.UpdateMoveLimitView();
            }
        }

        public void Shake()
        {
            // Uses the same thresholds as UpdateMoveLimitView, so the view that shakes is the one
            // that update would show for the current count.
            int remainingMoves = LimitManager.Instance.GetRemainingMoves();

            if (remainingMoves < 10)
            {
                oneDigitView.Shake();
            }
            else if (remainingMoves < 100)
            {
                twoDigitView.Shake();
            }
            else if (remainingMoves < 1000)
            {
                threeDigitView.Shake();
            }
            else
            {
                fourDigitView.Shake();
            }
        }
    }
}
