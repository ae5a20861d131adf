/*
 * Shows the remaining move count in one text field and switches its animator between Warning and
 * Idle.
 */
using UnityEngine.UI;
using UnityEngine;

namespace Match3
{
    public class MoveLimitDigitView : MonoBehaviour
    {
        public Text text;
        public Animator animator;

        public void UpdateMoveLimitView()
        {
            text.text = LimitManager.Instance.GetRemainingMoves().ToString();

            // Warning plays at 5 or fewer moves, for example 5 or 0, unless the board state is
            // Complete. At 6 or more moves Idle plays.
            if (LimitManager.Instance.GetRemainingMoves() <= 5 && StateManager.Instance.state != BoardState.Complete)
            {
                animator.Play("Warning");
            }
            else
            {
                animator.Play("Idle");
            }
        }

        public void Shake()
        {
            animator.Play("Shake");
        }
    }
}
