namespace Match3
{
    /// <summary>
    /// The kinds of pieces on the board: the colours, the cookies, the power-ups and the special drops (almonds; the cookie animals are the teacups).
    /// </summary>
    public enum DropType
    {
        None,
        RandomColor,
        Color1,
        Color2,
        Color3,
        Color4,
        Color5,
        Color6,
        CookieAnimal1,
        CookieAnimal2,
        CookieAnimal3,
        Bomb,
        FireworkHorizontal,
        FireworkVertical,
        Rainbow,
        Plane,
        Almond
    }
}
