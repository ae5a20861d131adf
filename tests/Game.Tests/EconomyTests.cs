/*
 * Checks inventory limits and the exchange path. Boot starts a host and hands back its
 * InventoryManager, and Score and Booster wrap an enum kind and an amount into ExchangeData.
 * Process is called with two zero arguments and returns whether the change was applied; a refused
 * change leaves the count as it was. The last test submits through ExchangeManager, restarts the
 * host, and resolves the inventory again to see that the counts were saved.
 */
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Host;
using Match3;
using Xunit;

public class EconomyTests
{
    public static GameHost Boot(out InventoryManager inventory)
    {
        var host = LoadingTests.StartHost();
        // One second after start lets the inventory load before it is resolved.
        host.Wait(1);
        inventory = host.Container.Resolve<InventoryManager>();
        return host;
    }

    static ExchangeData Score(ScoreType type, int value) => new ExchangeData(ExchangeType.Score, (int) type, value);

    static ExchangeData Booster(BoosterType type, int value) => new ExchangeData(ExchangeType.Booster, (int) type, value);

    [Fact]
    public void ScoreCountsNeverGoNegativeAndLivesStopAtFive()
    {
        Boot(out var inventory);

        Assert.Equal(5, inventory.GetValue(ExchangeType.Score, ScoreType.Life));
        // Adding 3 lives to 5 reports success, yet the count stays at 5.
        Assert.True(inventory.Process(Score(ScoreType.Life, 3), 0, 0));
        Assert.Equal(5, inventory.GetValue(ExchangeType.Score, ScoreType.Life));

        // Taking 1 coin from 0 is refused, and the count stays 0.
        Assert.False(inventory.Process(Score(ScoreType.Coin, -1), 0, 0));
        Assert.Equal(0, inventory.GetValue(ExchangeType.Score, ScoreType.Coin));
        inventory.Process(Score(ScoreType.Coin, 250), 0, 0);
        Assert.Equal(250, inventory.GetValue(ExchangeType.Score, ScoreType.Coin));
    }

    [Fact]
    public void BoosterCountsStopAt99ForCappedKindsAndNeverGoNegative()
    {
        Boot(out var inventory);

        // Rainbow is capped, so adding 120 leaves 99; Hammer is not, and keeps all 120.
        inventory.Process(Booster(BoosterType.Rainbow, 120), 0, 0);
        Assert.Equal(99, inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
        inventory.Process(Booster(BoosterType.Hammer, 120), 0, 0);
        Assert.Equal(120, inventory.GetValue(ExchangeType.Booster, BoosterType.Hammer));

        // Taking 100 from 99 would go below zero, so it is refused.
        Assert.False(inventory.Process(Booster(BoosterType.Rainbow, -100), 0, 0));
        Assert.Equal(99, inventory.GetValue(ExchangeType.Booster, BoosterType.Rainbow));
    }

    [Fact]
    public void ExchangesSubmittedToTheExchangeManagerReachTheInventoryAndKeepAcrossStarts()
    {
        var host = Boot(out var inventory);
        var exchange = host.Container.Resolve<ExchangeManager>();

        Assert.True(exchange.SubmitExchange(Booster(BoosterType.DoublePlanes, 2), 0));
        Assert.True(exchange.SubmitExchange(Score(ScoreType.Coin, 40), 0));
        // Taking 41 coins from 40 is refused.
        Assert.False(exchange.SubmitExchange(Score(ScoreType.Coin, -41), 0));

        host.Start();
        host.Wait(1);
        // The old reference belongs to the host from before the restart, so the inventory is
        // resolved again.
        inventory = host.Container.Resolve<InventoryManager>();
        Assert.Equal(2, inventory.GetValue(ExchangeType.Booster, BoosterType.DoublePlanes));
        Assert.Equal(40, inventory.GetValue(ExchangeType.Score, ScoreType.Coin));
    }
}
