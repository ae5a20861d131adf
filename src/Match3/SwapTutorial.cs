/*
 * Runs a tutorial step that teaches one swap. Prepare must come before Start, which uses the
 * controllers and callback it stores. Start either passes straight on or shows the fade, arrow,
 * bubble and swap hand from the model. While it runs, the only board action it allows is the swap
 * between the primary and secondary squares.
 */
using System;

namespace Match3
{
    /// <summary>
    /// Teaches a swap: only the swap between the primary and secondary squares is allowed, and the
    /// tutorial completes once that swap is made.
    /// </summary>
    public class SwapTutorial : ITutorial
    {
        private readonly TutorialModel model;
        private readonly TutorialManager tutorialManager;

        private TutorialFadeController fade;
        private TutorialArrowController arrow;
        private TutorialBubbleController bubble;
        private TutorialSwapHandController swapHand;
        private Action onComplete;

        public SwapTutorial(TutorialModel model, TutorialManager tutorialManager)
        {
            this.model = model;
            this.tutorialManager = tutorialManager;
        }

        /// <summary>
        /// The double-click hand is not kept, because this tutorial never shows one.
        /// </summary>
        public void Prepare(TutorialFadeController fade, TutorialArrowController arrow, TutorialBubbleController bubble,
            TutorialSwapHandController swapHand, TutorialDoubleClickHandController doubleClickHand, Action onComplete)
        {
            this.fade = fade;
            this.arrow = arrow;
            this.bubble = bubble;
            this.swapHand = swapHand;
            this.onComplete = onComplete;
        }

        public void Start()
        {
            // A tutorial type already recorded as complete shows nothing and hands control
            // straight back.
            if (tutorialManager.IsTutorialComplete(model.tutorialType))
            {
                onComplete();
                return;
            }

            fade.Show(model);
            arrow.Show(model.arrowPosition, model.arrowAngle);
            bubble.Show(model.bubbleTranslationKey, model.bubblePosition);
            swapHand.Show(model.primaryPosition, model.secondaryPosition);
        }

        public bool IsDoubleClickActionAllowed(SquarePosition position)
        {
            return false;
        }

        /// <summary>
        /// The pair is accepted in either order. For example, with primary (2,3) and secondary
        /// (2,4), swapping (2,4) with (2,3) also passes.
        /// </summary>
        public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
        {
            return positionA == model.primaryPosition && positionB == model.secondaryPosition
                || positionA == model.secondaryPosition && positionB == model.primaryPosition;
        }

        public bool IsBoosterSelectionAllowed()
        {
            return false;
        }

        public bool IsClickActionAllowed(SquarePosition position)
        {
            return false;
        }

        public void OnBoardSwapAction()
        {
            // Recording completion before calling back means a later Start of the same type skips
            // to onComplete.
            tutorialManager.CompleteTutorial(model.tutorialType);
            onComplete();
        }

        /// <summary>
        /// Clicks, double clicks and booster selection are refused above, so these hooks do
        /// nothing.
        /// </summary>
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
