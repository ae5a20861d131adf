/// <summary>
/// Subtypes of ExchangeType.Score. Coin, Gem and Life are matched by number in
/// ScoreInventoryHandler.GetDiffType.
/// </summary>
public enum ScoreType
{
    Coin = 1,
    Gem = 2,
    Life = 3,
    Star = 4
}
