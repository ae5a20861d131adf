namespace Match3
{
    /// <summary>
    /// Makes the model of a piece by its kind: colours, power-ups, almonds and the teacup cookies, which a
    /// rainbow cannot pick.
    /// </summary>
    public static class DropModelFactory
    {
        public static DropModel Create(DropType dropType)
        {
            switch (dropType)
            {
                case DropType.Bomb:
                case DropType.FireworkHorizontal:
                case DropType.FireworkVertical:
                case DropType.Rainbow:
                case DropType.Plane:
                    return new PowerUpDropModel(dropType);
                case DropType.Almond:
                    return new AlmondDropModel(dropType) { allowRainbowSelection = false };
                case DropType.CookieAnimal1:
                case DropType.CookieAnimal2:
                case DropType.CookieAnimal3:
                    return new TeacupDropModel(dropType) { allowRainbowSelection = false };
                default:
                    return new ColorDropModel(dropType);
            }
        }
    }
}
