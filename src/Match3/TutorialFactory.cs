using System;

namespace Match3
{
    /// <summary>
    /// Makes the tutorial a level's data names. The booster claim kinds are not level tutorials:
    /// the main scene records them.
    /// </summary>
    public static class TutorialFactory
    {
        public static ITutorial Create(TutorialModel model, TutorialManager tutorialManager)
        {
            switch (model.tutorialType)
            {
                case TutorialDataType.SwapTutorial:
                    return new SwapTutorial(model, tutorialManager);
                case TutorialDataType.DoubleClickTutorial:
                    return new DoubleClickTutorial(model, tutorialManager);
                case TutorialDataType.HammerTutorial:
                    return new HammerTutorial(model, tutorialManager);
                case TutorialDataType.RainbowHammerTutorial:
                    return new RainbowHammerTutorial(model, tutorialManager);
                default:
                    throw new ArgumentException("No level tutorial of type " + model.tutorialType);
            }
        }
    }
}
