namespace Match3
{
    /// <summary>
    /// The obstacles a square can hold; the number after a name is its layer.
    /// </summary>
    public enum ObstacleType
    {
        None,
        Box1,
        Box2,
        Box3,
        Box4,
        Box5,
        Biscuit1,
        Biscuit2,
        Biscuit3,
        Chain1,
        Chain2,
        Stone1,
        Stone2,
        Stone3,
        Candle1,
        Candle2,
        Barrel1,
        Barrel2,
        Barrel3,
        Coconut1,
        Coconut2,
        Coconut3,
        IceCube1,
        IceCube2,
        IceCream1,
        Honey1,
        Honey2,
        Honey3,
        Honey4,
        Honey5,
        Honey6,
        Jam1,
        Carpet1,
        BreadsterSingle,
        BreadsterDouble1,
        BreadsterDouble2,
        WallUp,
        WallDown,
        WallLeft,
        WallRight
    }
}
