using System;

namespace Match3
{
    /// <summary>
    /// A tutorial of a level: which player actions it lets through, and what it does when one
    /// happens. It calls the completion callback given to Prepare once its action is done.
    /// </summary>
    public interface ITutorial
    {
        void Prepare(TutorialFadeController fade, TutorialArrowController arrow, TutorialBubbleController bubble,
            TutorialSwapHandController swapHand, TutorialDoubleClickHandController doubleClickHand, Action onComplete);
        void Start();

        bool IsDoubleClickActionAllowed(SquarePosition position);
        bool IsSwapActionAllowed(SquarePosition positionA, SquarePosition positionB);
        bool IsBoosterSelectionAllowed();
        bool IsClickActionAllowed(SquarePosition position);

        void OnBoardSwapAction();
        void OnBoardClickAction();
        void OnBoardDoubleClickAction();
        void OnHammerSelectionAction();
        void OnRainbowHammerSelectionAction();
    }
}
