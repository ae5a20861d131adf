using System;

namespace Match3
{
    /// <summary>
    /// Teaches the hammer: first only the booster selection is allowed, then only the hammer's click
    /// on the primary square, which completes the tutorial. Once complete it is not taught again:
    /// the main scene gives the free hammer only while this tutorial is not complete. A player holding
    /// none of the booster is not taught: it ends unrecorded. The rainbow hammer's tutorial is this
    /// one for its own booster.
    /// </summary>
    public class HammerTutorial : ITutorial
    {
        private readonly TutorialModel model;
        private readonly TutorialManager tutorialManager;

        private TutorialFadeController fade;
        private TutorialArrowController arrow;
        private TutorialBubbleController bubble;
        private Action onComplete;

        private bool isSelected;

        /// <summary>
        /// The booster this tutorial teaches.
        /// </summary>
        protected virtual BoosterType Booster
        {
            get { return BoosterType.Hammer; }
        }

        public HammerTutorial(TutorialModel model, TutorialManager tutorialManager)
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
            if (tutorialManager.IsTutorialComplete(model.tutorialType)
                || com.calnero.managers.inventoryManager.InventoryManager.Instance.GetValue(ExchangeType.Booster, (int) Booster) == 0)
            {
                onComplete();
                return;
            }

            fade.Show(model);
            arrow.Show(model.arrowPosition, model.arrowAngle);
            bubble.Show(model.bubbleTranslationKey, model.bubblePosition);
            if (Booster == BoosterType.Hammer)
            {
                BoosterManager.Instance.ShowHammerHint();
            }
            else
            {
                BoosterManager.Instance.ShowRainbowHammerHint();
            }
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
            isSelected = isSelected || Booster == BoosterType.Hammer;
        }

        public void OnRainbowHammerSelectionAction()
        {
            isSelected = isSelected || Booster == BoosterType.RainbowHammer;
        }
    }
}
