namespace Match3
{
    /// <summary>
    /// The value doubles as the inventory subtype and the reason item id of a spend: Hammer is 4
    /// and RainbowHammer 5.
    /// </summary>
    public enum BoosterType
    {
        None = 0,
        BombAndFirework = 1,
        Rainbow = 2,
        DoublePlanes = 3,
        Hammer = 4,
        RainbowHammer = 5
    }
}
