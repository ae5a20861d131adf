/// <summary>
/// Kind of goods an ExchangeData changes; each kind has its own inventory and exchange handler.
/// </summary>
public enum ExchangeType
{
    Score = 1,
    Booster = 2,
    UnlimitedLife = 3,
    SpendBooster = 4,
    CURRENCY = 5
}
