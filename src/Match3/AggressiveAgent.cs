/*
 * Runs one coroutine that, every moveDelay seconds, checks that the board is idle and a move is
 * allowed, then asks HintManager for a move in a fixed priority and sends it through
 * PlayerControlManager. StartPlay stops any earlier run first, so only one coroutine plays at a
 * time. Terminate stops the run without calling onFinish. Subclasses can override MakeMove and
 * reuse the three helpers, each of which returns false when HintManager finds nothing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// Plays by itself through the calls a player's taps and swipes make, a move whenever the board
    /// is at rest, until the level is won or lost: it fires any power-up at once, else swaps two
    /// power-ups together, else makes the best match it finds.
    /// </summary>
    public class AggressiveAgent : MonoBehaviour, IAutoPlayAgent
    {
        /// <summary>
        /// Seconds waited before each check; a skipped check waits the full delay again.
        /// </summary>
        public float moveDelay = 0.5f;

        private Coroutine play;

        public void StartPlay(Action onFinish)
        {
            Terminate();
            play = StartCoroutine(Play(onFinish));
        }

        public void Terminate()
        {
            if (play != null)
            {
                StopCoroutine(play);
                play = null;
            }
        }

        private IEnumerator Play(Action onFinish)
        {
            // Checked only after each wait, so play ends within one delay of the board reaching
            // Complete or Fail.
            while (StateManager.Instance.state != BoardState.Complete && StateManager.Instance.state != BoardState.Fail)
            {
                yield return new WaitForSeconds(moveDelay);
                // Moves only while user actions are unlocked, no animation is registered and
                // LimitManager still allows a move.
                if (!StateManager.Instance.IsUserActionsLocked() && AnimationTracker.Instance.GetRegisteredAnimaitonCount() == 0
                    && LimitManager.Instance.CanMove())
                {
                    MakeMove();
                }
            }

            // Cleared before onFinish runs, so a StartPlay called from onFinish does not try to
            // stop this ended coroutine.
            play = null;
            onFinish();
        }

        protected virtual void MakeMove()
        {
            if (!FirePowerUp() && !SwapCombo())
            {
                SwapMatch();
            }
        }

        protected bool FirePowerUp()
        {
            SquarePosition powerUp = HintManager.Instance.FindPowerUpHint();
            // A negative column is how the hint marks that no power-up was found.
            if (powerUp.col < 0)
            {
                return false;
            }

            PlayerControlManager.Instance.OnDoubleClick(powerUp);
            return true;
        }

        protected bool SwapCombo()
        {
            HintManager.ComboHint combo = HintManager.Instance.FindComboHint();
            if (combo == null)
            {
                return false;
            }

            // OnSwap takes a start and an offset, so the offset is the second position minus the
            // first.
            PlayerControlManager.Instance.OnSwap(combo.primary, combo.secondary - combo.primary);
            return true;
        }

        protected bool SwapMatch()
        {
            HintManager.HintPositions hint = HintManager.Instance.FindSwapHint();
            if (hint == null)
            {
                return false;
            }

            PlayerControlManager.Instance.OnSwap(hint.primaryPosition, hint.targetPosition - hint.primaryPosition);
            return true;
        }
    }
}
