using System;

namespace Match3
{
    /// <summary>
    /// Teaches the rainbow hammer: first only the booster selection is allowed, then only its click
    /// on the primary square, which completes the tutorial. Once complete it is not taught again:
    /// the main scene gives the free rainbow hammer only while this tutorial is not complete.
    /// </summary>
    public class RainbowHammerTutorial : ITutorial
    {
        private readonly TutorialModel model;
        private readonly TutorialManager tutorialManager;

        private TutorialFadeController fade;
        private TutorialArrowController arrow;
        private TutorialBubbleController bubble;
        private Action onComplete;

        private bool isSelected;

        public RainbowHammerTutorial(TutorialModel model, TutorialManager tutorialManager)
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
            this.onComplete = onComplete;
        }

        public void Start()
        {
            if (tutorialManager.IsTutorialComplete(model.tutorialType))
            {
                onComplete();
                return;
            }

            fade.Show(model);
            arrow.Show(model.arrowPosition, model.arrowAngle);
            bubble.Show(model.bubbleTranslationKey, model.bubblePosition);
            BoosterManager.Instance.ShowRainbowHammerHint();
        }

        public bool IsDoubleClickActionAllowed(SquarePosition position)
        {
            return false;
        }

        public bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB)
        {
            return false;
        }

        public bool IsBoosterSelectionAllowed()
        {
            return !isSelected;
        }

        public bool IsClickActionAllowed(SquarePosition position)
        {
            return isSelected && position == model.primaryPosition;
        }

        public void OnBoardSwapAction()
        {
        }

        public void OnBoardClickAction()
        {
            if (isSelected)
            {
                tutorialManager.CompleteTutorial(model.tutorialType);
                onComplete();
            }
        }

        public void OnBoardDoubleClickAction()
        {
        }

        public void OnHammerSelectionAction()
        {
        }

        public void OnRainbowHammerSelectionAction()
        {
            isSelected = true;
        }
    }
}
