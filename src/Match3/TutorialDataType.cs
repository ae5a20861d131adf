namespace Match3
{
    /// <summary>
    /// The tutorials the game records as done, the booster claims among them.
    /// </summary>
    public enum TutorialDataType
    {
        None,
        HammerTutorial,
        RainbowHammerTutorial,
        BoosterHammerClaim,
        BoosterRainbowClaim,
        BoosterRainbowHammerClaim,
        BoosterBombFireworkClaim,
        BoosterDoublePlaneClaim,
        SwapTutorial,
        DoubleClickTutorial
    }
}
