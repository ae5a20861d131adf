using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.inventoryManager;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class Match3Tests
{
    /// <summary>
    /// A player at that level, in the level from the home scene's Play button and the level's enter
    /// popup, once its board is up and open to the player.
    /// </summary>
    public static GameHost Level(int level, Action<GameHost> home = null)
    {
        var host = HomeSceneTests.Home(level);
        home?.Invoke(host);
        host.Execute("click PlayButton");
        host.Execute("click LevelPlayButton");
        Assert.True(HomeSceneTests.WaitFor(host, () => SceneManager.GetActiveScene().name == "Match3Scene" && LevelManager.Instance.currentLevel != null
            && StateManager.Instance != null && !StateManager.Instance.IsUserActionsLocked(), 10));
        return host;
    }

    public static SquareModel Square(int col, int row) => SquarePosition.New(col, row).squareModel;

    static DropType? Drop(int col, int row) => Square(col, row).HasDrop() ? Square(col, row).container.drop.type : (DropType?)null;

    /// <summary>The board's pieces, row by row.</summary>
    static string Pieces() => string.Join("|", Enumerable.Range(0, LevelManager.Instance.currentLevel.height)
        .Select(r => string.Join(",", Enumerable.Range(0, LevelManager.Instance.currentLevel.width).Select(c => Drop(c, r)))));

    static IEnumerable<SquareModel> Board() => BoardManager.Instance.Cast<SquareModel>().Where(s => s.type == SquareType.Base);

    /// <summary>Puts a piece on a square, in place of what is there, as the debug panel's power-ups do.</summary>
    public static void Put(int col, int row, DropType type)
    {
        var square = Square(col, row);
        ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
        DropManager.Instance.CreateDrop(square.pos, type, true);
    }

    /// <summary>Colours 2 to 5 so that no three stand in a row, no 2x2 square forms, and no swap makes one.</summary>
    static void NoMatches(int rows)
    {
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < LevelManager.Instance.currentLevel.width; c++)
                Put(c, r, DropType.Color2 + (c + 2 * r) % 4);
    }

    static string Moves() => GameObject.Find("Moves").GetComponentsInChildren<Text>().Single().text;

    static int Goal(TargetType type) => TargetManager.Instance.currentTargets.Single(t => t.targetType == type).goal - TargetManager.Instance.currentTargets.Single(t => t.targetType == type).current;

    static int Held<T>(GameHost host, BoosterType booster) => host.Container.Resolve<InventoryManager>().GetValue(ExchangeType.Booster, (int) booster);

    static void Give(GameHost host, BoosterType booster, int count)
    {
        host.Container.Resolve<InventoryManager>().Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Booster, (int) booster, count), 100015, (int) booster);
        host.Container.Resolve<UnlockManager>().Unlock(UnlockType.Booster, (int) booster);
    }

    static void Swap(GameHost host, SquarePosition a, SquarePosition b) => host.Execute($"swap {a.col} {a.row} {b.col} {b.row}");

    [Fact]
    public void ALevelStartsFromTheHomeSceneWithItsBoardMovesAndTargets()
    {
        var host = Level(2);

        Assert.Equal(2, LevelManager.Instance.currentLevelNo);
        Assert.Equal(48, Board().Count());
        Assert.All(Board(), s => Assert.True(s.HasDrop()));
        Assert.Equal(DropType.Bomb, Drop(1, 5));
        Assert.Equal("25", Moves());
        var targets = GameObject.Find("Targets").GetComponentsInChildren<TargetItemViewUI>();
        Assert.Equal(new[] { "Bomb 1", "Firework 2", "Plane 1" }, targets.Select(t => t.icon.sprite.name + " " + t.count.text));
        Assert.Equal(5, host.Container.Resolve<LifeManager>().GetLife());
        Assert.Equal(BoardState.Play, StateManager.Instance.state);
    }

    [Fact]
    public void ASwapThatMatchesClearsRefillsAndUsesAMoveAndALifeWhileOneThatMatchesNothingSwapsBack()
    {
        var host = Level(2);
        var hint = HintManager.Instance.FindSwapHint();
        var before = Pieces();

        Swap(host, hint.primaryPosition, hint.targetPosition);
        host.Wait(5);

        Assert.NotEqual(before, Pieces());
        Assert.All(Board(), s => Assert.True(s.HasDrop()));
        Assert.Equal("24", Moves());
        Assert.Equal(4, host.Container.Resolve<LifeManager>().GetLife());

        NoMatches(2);
        before = Pieces();
        Swap(host, SquarePosition.New(0, 0), SquarePosition.New(1, 0));
        host.Wait(2);
        Assert.Equal(before, Pieces());
        Assert.Equal("24", Moves());
    }

    /// <summary>The square holding a piece of that type, or null.</summary>
    static SquarePosition Find(DropType type) => Board().FirstOrDefault(s => s.HasDrop() && s.container.drop.type == type)?.pos;

    static void DoubleTap(GameHost host, SquarePosition pos)
    {
        host.Execute($"square {pos.col} {pos.row}");
        host.Execute($"square {pos.col} {pos.row}");
    }

    [Fact]
    public void MeetingTheTargetsWinsTheLevelAndATapOnTheWinPopupPaysAndGoesHomeALevelHigher()
    {
        var host = Level(2);
        var coins = host.Container.Resolve<InventoryManager>().GetValue(ExchangeType.Score, (int) ScoreType.Coin);

        foreach (var type in new[] { DropType.Bomb, DropType.FireworkHorizontal, DropType.FireworkVertical, DropType.Plane })
        {
            if (StateManager.Instance.state != BoardState.Play || Find(type) == null) continue;
            DoubleTap(host, Find(type));
            host.Wait(5);
        }

        Assert.True(HomeSceneTests.WaitFor(host, () => GameObject.Find("LevelSuccessPopup(Clone)") != null, 30));
        Assert.Equal(BoardState.Complete, StateManager.Instance.state);
        Assert.Null(GameObject.Find("LeftPanel"));
        var extra = TargetManager.Instance.collectedCoins;
        Assert.Equal((20 + extra).ToString(), GameObject.Find("Gold").GetComponent<Text>().text);

        host.Execute("click LevelSuccessPopup(Clone)");
        host.Execute("click LevelSuccessPopup(Clone)");
        Assert.True(HomeSceneTests.WaitFor(host, () => SceneManager.GetActiveScene().name == "MainScene", 10));
        Assert.Equal(3, host.Container.Resolve<MockScoreManager>().GetLevel());
        Assert.Equal(coins + 20 + extra, host.Container.Resolve<InventoryManager>().GetValue(ExchangeType.Score, (int) ScoreType.Coin));
        Assert.Equal(5, host.Container.Resolve<LifeManager>().GetLife());
    }

    [Fact]
    public void OutOfMovesTheQuitPopupListsTheTargetsAndQuittingCostsTheLifeAndGoesHome()
    {
        var host = Level(2);
        host.Execute("click BackButton");
        Assert.NotNull(GameObject.Find("LevelQuitPopup(Clone)"));
        host.Execute("click ContinueButton");
        host.Wait(1);
        Assert.Null(GameObject.Find("LevelQuitPopup(Clone)"));

        for (int i = 0; i < 24; i++) LimitManager.Instance.TriggerMove();
        var hint = HintManager.Instance.FindSwapHint();
        Swap(host, hint.primaryPosition, hint.targetPosition);
        Assert.True(HomeSceneTests.WaitFor(host, () => GameObject.Find("LevelQuitPopup(Clone)") != null, 10));
        Assert.Equal(BoardState.Fail, StateManager.Instance.state);
        Assert.Equal(3, GameObject.Find("LevelQuitPopup(Clone)").GetComponentsInChildren<LevelQuitPopupTargetItem>().Length);
        Assert.Equal(4, host.Container.Resolve<LifeManager>().GetLife());

        host.Execute("click QuitButton");
        host.Wait(1);
        Assert.Equal(4, host.Container.Resolve<LifeManager>().GetLife());
        Assert.Equal(1, host.Container.Resolve<Match3ResultTracker>().GetSessionResults().Count(r => !r.isWin));
        Assert.NotNull(GameObject.Find("LevelEnterPopup(Clone)"));
        host.Execute("click CloseButton");
        Assert.True(HomeSceneTests.WaitFor(host, () => SceneManager.GetActiveScene().name == "MainScene", 10));
        Assert.Equal(2, host.Container.Resolve<MockScoreManager>().GetLevel());
    }
}
