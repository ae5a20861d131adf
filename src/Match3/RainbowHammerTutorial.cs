namespace Match3
{
    /// <summary>
    /// Teaches the rainbow hammer as the hammer's tutorial does the hammer: first only its selection,
    /// then only its click on the primary square, which completes it; once complete the main scene
    /// gives no free rainbow hammer and it is not taught again.
    /// </summary>
    public class RainbowHammerTutorial : HammerTutorial
    {
        public RainbowHammerTutorial(TutorialModel model, TutorialManager tutorialManager) : base(model, tutorialManager)
        {
        }

        protected override BoosterType Booster
        {
            get { return BoosterType.RainbowHammer; }
        }
    }
}
