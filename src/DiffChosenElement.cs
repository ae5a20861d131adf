/// <summary>
/// The element an inventory change is logged under.
/// </summary>
public enum DiffChosenElement
{
    None = 0,
    Coin = 1,
    Gem = 2,
    Life = 3,
    Booster = 4
}
