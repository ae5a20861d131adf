/*
 * Prepare stores the shared fade, arrow, bubble and double-tap hand controllers; the swap hand it
 * is given is not kept. Start needs them, so Prepare must come first. While the tutorial runs,
 * swaps, single clicks and booster selection are all refused, so the player's only allowed move is
 * the double tap on the primary square.
 */
using System;

namespace Match3
{
    /// <summary>
    /// Teaches the double tap of a power-up: only the double tap on the primary square is allowed,
    /// and the tutorial completes once the power-up fires.
    /// </summary>
    public class DoubleClickTutorial : ITutorial
    {
        private readonly TutorialModel model;
        private readonly TutorialManager tutorialManager;

        private TutorialFadeController fade;
        private TutorialArrowController arrow;
        private TutorialBubbleController bubble;
        private TutorialDoubleClickHandController doubleClickHand;
        private Action onComplete;

        public DoubleClickTutorial(TutorialModel model, TutorialManager tutorialManager)
        {
            this.model = model;
            this.tutorialManager = tutorialManager;
        }

        public void Prepare(TutorialFadeController fade, TutorialArrowController arrow, TutorialBubbleController bubble,
            TutorialSwapHandController swapHand, TutorialDoubleClickHandController doubleClickHand, Action onComplete)
        {
            this.fade = fade;
            this.arrow = arrow;
            this.bubble = bubble;
            this.doubleClickHand = doubleClickHand;
            this.onComplete = onComplete;
        }

        public void Start()
        {
            // A tutorial already recorded as complete shows nothing and hands control straight
            // back through onComplete.
            if (tutorialManager.IsTutorialComplete(model.tutorialType))
            {
                onComplete();
                return;
            }

            fade.Show(model);
            arrow.Show(model.arrowPosition, model.arrowAngle);
            bubble.Show(model.bubbleTranslationKey, model.bubblePosition);
            doubleClickHand.Show(model.primaryPosition);
        }

        public bool IsDoubleClickActionAllowed(SquarePosition position)
        {
            return position == model.primaryPosition;
        }

        public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
        {
            return false;
        }

        public bool IsBoosterSelectionAllowed()
        {
            return false;
        }

        public bool IsClickActionAllowed(SquarePosition position)
        {
            return false;
        }

        /// <summary>
        /// Swap and click notifications need no handling because those actions are refused while
        /// this tutorial runs.
        /// </summary>
        public void OnBoardSwapAction()
        {
        }

        public void OnBoardClickAction()
        {
        }

        /// <summary>
        /// The position is not checked here; only double taps that IsDoubleClickActionAllowed let
        /// through on the primary square arrive. Completion is recorded before onComplete runs, so
        /// whatever onComplete starts already sees the tutorial as complete.
        /// </summary>
        public void OnBoardDoubleClickAction()
        {
            tutorialManager.CompleteTutorial(model.tutorialType);
            onComplete();
        }

        public void OnHammerSelectionAction()
        {
        }

        public void OnRainbowHammerSelectionAction()
        {
        }
    }
}
