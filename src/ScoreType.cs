/// <summary>
/// Subtypes of ExchangeType.Score.
/// </summary>
public enum ScoreType
{
    Coin = 1,
    Gem = 2,
    Life = 3,
    Star = 4
}
