/*
 * Each check returns true whatever its arguments, and each hook has an empty body, so while this
 * is the tutorial the board blocks no click, double click, swap or booster choice.
 */
using System;

namespace Match3
{
    /// <summary>
    /// No tutorial running: every action is allowed and nothing is shown.
    /// </summary>
    public class NullTutorial : ITutorial
    {
        /// <summary>
        /// The controllers and onComplete are ignored, and onComplete is never called, so code that
        /// waits on it never hears back.
        /// </summary>
        public void Prepare(TutorialFadeController fade, TutorialArrowController arrow, TutorialBubbleController bubble,
            TutorialSwapHandController swapHand, TutorialDoubleClickHandController doubleClickHand, Action onComplete)
        {
        }

        public void Start()
        {
        }

        public bool IsDoubleClickActionAllowed(SquarePosition position)
        {
            return true;
        }

        /// <summary>
        /// Neither position is looked at, so any pair of squares may swap.
        /// </summary>
        public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
        {
            return true;
        }

        public bool IsBoosterSelectionAllowed()
        {
            return true;
        }

        public bool IsClickActionAllowed(SquarePosition position)
        {
            return true;
        }

        public void OnBoardSwapAction()
        {
        }

        public void OnBoardClickAction()
        {
        }

        public void OnBoardDoubleClickAction()
        {
        }

        public void OnHammerSelectionAction()
        {
        }

        public void OnRainbowHammerSelectionAction()
        {
        }
    }
}
