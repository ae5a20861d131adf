namespace Match3
{
    /// <summary>
    /// What a level asks the player to collect or clear. The colours and pieces have the numbers of
    /// their drop types, so a drop type reads as its target.
    /// </summary>
    public enum TargetType
    {
        None = 0,
        Color1 = 2,
        Color2 = 3,
        Color3 = 4,
        Color4 = 5,
        Color5 = 6,
        Color6 = 7,
        CookieAnimal1 = 8,
        CookieAnimal2 = 9,
        CookieAnimal3 = 10,
        Bomb = 11,
        Firework = 12,
        Rainbow = 14,
        Plane = 15,
        Almond = 16,
        AnyPowerUp = 100,
        Box = 101,
        Biscuit = 102,
        Candle = 103,
        Carpet = 104,
        Cupcake = 105
    }
}
