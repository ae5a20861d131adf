/*
 * Xunit tests play match-3 levels through the host's text commands ("click", "swap", "square") and
 * through the game's singleton managers, then check pieces, targets, the moves label, the
 * inventory and lives. Level opens a level from the home scene and waits until its board accepts
 * input. The helpers read and overwrite squares by column and row, and lay a colour pattern free
 * of matches so a test can build exactly the match or power-up it needs. The managers are static
 * Instance objects, so every helper acts on the level opened last, whichever host variable a test
 * holds.
 */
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
    public static GameHost Level(int level, Action<GameHost> home = null, Action<GameHost> enter = null)
    {
        var host = HomeSceneTests.Home(level);
        // The home callback runs before Play, so boosters can be given and unlocked while still on
        // the home scene.
        home?.Invoke(host);
        host.Execute("click PlayButton");
        // The enter callback runs while the level's enter popup is open, before its play button,
        // so booster toggles can be set there.
        enter?.Invoke(host);
        host.Execute("click LevelPlayButton");
        // Level waits for all four conditions together, because the scene turns active before the
        // level data, the StateManager and the unlocked input are all ready.
        Assert.True(HomeSceneTests.WaitFor(host, () => SceneManager.GetActiveScene().name == "Match3Scene" && LevelManager.Instance.currentLevel != null
            && StateManager.Instance != null && !StateManager.Instance.IsUserActionsLocked(), 10));
        return host;
    }

    public static SquareModel Square(int col, int row) => SquarePosition.New(col, row).squareModel;

    /// <summary>
    /// Null stands for an empty square, so tests can tell "no piece" apart from any DropType.
    /// </summary>
    static DropType? Drop(int col, int row) => Square(col, row).HasDrop() ? Square(col, row).container.drop.type : (DropType?)null;

    /// <summary>The board's pieces, row by row.</summary>
    static string Pieces() => string.Join("|", Enumerable.Range(0, LevelManager.Instance.currentLevel.height)
        .Select(r => string.Join(",", Enumerable.Range(0, LevelManager.Instance.currentLevel.width).Select(c => Drop(c, r)))));

    /// <summary>
    /// Only Base squares count as board; on level 2 that is 48 squares.
    /// </summary>
    static IEnumerable<SquareModel> Board() => BoardManager.Instance.Cast<SquareModel>().Where(s => s.type == SquareType.Base);

    /// <summary>Puts a piece on a square, in place of what is there, as the debug panel's power-ups do.</summary>
    public static void Put(int col, int row, DropType type)
    {
        var square = Square(col, row);
        // The old container is removed and destroyed before the new piece is made, so the square
        // never holds two pieces.
        ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
        DropManager.Instance.CreateDrop(square.pos, type, true);
    }

    /// <summary>Colours 2 to 5 so that no three stand in a row, no 2x2 square forms, and no swap makes one.</summary>
    static void NoMatches(int rows)
    {
        // Worked example: square (1,2) gets Color2 + (1 + 4) % 4, which is Color3. Each row
        // repeats every 4 columns, and a column alternates between two colours, because moving
        // down one row adds 2 to the index. Color1 and Color6 are never laid, so Shape can use
        // them as colours that stand out.
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < LevelManager.Instance.currentLevel.width; c++)
                Put(c, r, DropType.Color2 + (c + 2 * r) % 4);
    }

    /// <summary>
    /// Single throws unless the Moves object has exactly one Text, which keeps the label read
    /// unambiguous.
    /// </summary>
    static string Moves() => GameObject.Find("Moves").GetComponentsInChildren<Text>().Single().text;

    static TargetModel Target(TargetType type) => TargetManager.Instance.currentTargets.Single(t => t.targetType == type);

    /// <summary>Goals out of reach, so that the level goes on while a test plays.</summary>
    static void FarGoals() => TargetManager.Instance.currentTargets.ForEach(t => t.goal = 1000);

    /// <summary>
    /// Held reads the inventory count of a booster, the same store that Give adds to.
    /// </summary>
    static int Held(GameHost host, BoosterType booster) => host.Container.Resolve<InventoryManager>().GetValue(ExchangeType.Booster, (int) booster);

    static void Give(GameHost host, BoosterType booster, int count)
    {
        // Give adds the count to the inventory and then unlocks that booster type, so both are in
        // place before the level opens.
        host.Container.Resolve<InventoryManager>().Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Booster, (int) booster, count), 100015, (int) booster);
        host.Container.Resolve<UnlockManager>().Unlock(UnlockType.Booster, (int) booster);
    }

    /// <summary>
    /// The command takes column, row, column, row; for example a swap of (2,4) and (3,4) sends
    /// "swap 2 4 3 4".
    /// </summary>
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
        // The targets read in the order the UI lists them, as sprite name and count text.
        Assert.Equal(new[] { "Bomb 1", "Firework 2", "Plane 1" }, targets.Select(t => t.icon.sprite.name + " " + t.count.text));
        Assert.Equal(5, host.Container.Resolve<LifeManager>().GetLife());
        Assert.Equal(BoardState.Play, StateManager.Instance.state);
    }

    [Fact]
    public void ASwapThatMatchesClearsRefillsAndUsesAMoveAndALifeWhileOneThatMatchesNothingSwapsBack()
    {
        var host = Level(2);
        // Starting from the hint means the first swap surely makes a match.
        var hint = HintManager.Instance.FindSwapHint();
        var before = Pieces();

        Swap(host, hint.primaryPosition, hint.targetPosition);
        host.Wait(5);

        Assert.NotEqual(before, Pieces());
        Assert.All(Board(), s => Assert.True(s.HasDrop()));
        Assert.Equal("24", Moves());
        // The first move of the level costs a life, so 5 drops to 4.
        Assert.Equal(4, host.Container.Resolve<LifeManager>().GetLife());

        // With only rows 0 and 1 re-laid, swapping (0,0) and (1,0) gives row 0 colours 1,0,2,3…,
        // which match nothing, so the pieces swap back and no move is used.
        NoMatches(2);
        before = Pieces();
        Swap(host, SquarePosition.New(0, 0), SquarePosition.New(1, 0));
        host.Wait(2);
        Assert.Equal(before, Pieces());
        Assert.Equal("24", Moves());

        Shape(host, new[] { (0, 0), (1, 0) }, (2, 0), (2, 1));
        host.Wait(3);
        // After a three-match built by Shape has settled, every Base square has exactly one
        // ContainerController, so no piece object is left behind.
        Assert.Equal(Board().Count(), UnityEngine.Object.FindObjectsOfType<ContainerController>().Length);

        ContainerManager.Instance.RemoveContainerAt(Square(0, 7));
        var calls = 0;
        // (0,7) has just been emptied, so one listed square holds no piece; calls reaching 2 shows
        // that the two callbacks together ran twice all the same.
        DropManager.Instance.RemoveDrops(new List<SquarePosition> { SquarePosition.New(1, 7), SquarePosition.New(0, 7) }, () => calls++, () => calls++);
        host.Wait(1);
        Assert.Equal(2, calls);
    }

    /// <summary>The square holding a piece of that type, or null.</summary>
    static SquarePosition Find(DropType type) => Board().FirstOrDefault(s => s.HasDrop() && s.container.drop.type == type)?.pos;

    /// <summary>
    /// Tapping the same square twice is how these tests fire a power-up in place.
    /// </summary>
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
            // Find runs again on each pass, because earlier blasts and refills move or remove
            // power-ups, and the loop stops acting once the level leaves Play.
            if (StateManager.Instance.state != BoardState.Play || Find(type) == null) continue;
            DoubleTap(host, Find(type));
            host.Wait(5);
        }

        Assert.True(HomeSceneTests.WaitFor(host, () => GameObject.Find("LevelSuccessPopup(Clone)") != null, 30));
        Assert.Equal(BoardState.Complete, StateManager.Instance.state);
        Assert.Null(GameObject.Find("LeftPanel"));
        var extra = TargetManager.Instance.collectedCoins;
        // The Gold label shows 20 plus the coins collected in play; with 3 collected it reads
        // "23".
        Assert.Equal((20 + extra).ToString(), GameObject.Find("Gold").GetComponent<Text>().text);

        host.Execute("click LevelSuccessPopup(Clone)");
        // The popup is clicked twice, and then the test waits for MainScene.
        host.Execute("click LevelSuccessPopup(Clone)");
        Assert.True(HomeSceneTests.WaitFor(host, () => SceneManager.GetActiveScene().name == "MainScene", 10));
        Assert.Equal(3, host.Container.Resolve<MockScoreManager>().GetLevel());
        Assert.Equal(coins + 20 + extra, host.Container.Resolve<InventoryManager>().GetValue(ExchangeType.Score, (int) ScoreType.Coin));
        // After a win the lives read 5 again, although the first move had cost one.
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

        // 24 moves of 25 are used up here, so the hinted swap spends the last one and the level
        // fails.
        for (int i = 0; i < 24; i++) LimitManager.Instance.TriggerMove();
        var hint = HintManager.Instance.FindSwapHint();
        Swap(host, hint.primaryPosition, hint.targetPosition);
        Assert.True(HomeSceneTests.WaitFor(host, () => GameObject.Find("LevelQuitPopup(Clone)") != null, 10));
        Assert.Equal(BoardState.Fail, StateManager.Instance.state);
        Assert.Equal(3, GameObject.Find("LevelQuitPopup(Clone)").GetComponentsInChildren<LevelQuitPopupTargetItem>().Length);
        Assert.Equal(4, host.Container.Resolve<LifeManager>().GetLife());

        host.Execute("click QuitButton");
        host.Wait(1);
        // Quitting after the failure leaves lives at 4; the life was already taken by the first
        // move.
        Assert.Equal(4, host.Container.Resolve<LifeManager>().GetLife());
        Assert.Equal(1, host.Container.Resolve<Match3ResultTracker>().GetSessionResults().Count(r => !r.isWin));
        Assert.NotNull(GameObject.Find("LevelEnterPopup(Clone)"));
        host.Execute("click CloseButton");
        Assert.True(HomeSceneTests.WaitFor(host, () => SceneManager.GetActiveScene().name == "MainScene", 10));
        // The lost level is not passed, so the player's level stays at 2.
        Assert.Equal(2, host.Container.Resolve<MockScoreManager>().GetLevel());
    }

    /// <summary>Lays the no-match colours over the board, then a shape of colour 1 whose last piece a swap brings in (colour 6 goes out).</summary>
    static void Shape(GameHost host, (int, int)[] shape, (int col, int row) missing, (int col, int row) from)
    {
        // The whole board height is re-laid, so no leftover colour can join the shape.
        NoMatches(LevelManager.Instance.currentLevel.height);
        foreach (var (col, row) in shape) Put(col, row, DropType.Color1);
        // Color6 sits on the gap, so it does not finish the shape before the swap does.
        Put(missing.col, missing.row, DropType.Color6);
        Put(from.col, from.row, DropType.Color1);
        // The swap moves the Color1 piece from `from` into `missing`, and that completes the shape
        // with one move.
        Swap(host, SquarePosition.New(from.col, from.row), SquarePosition.New(missing.col, missing.row));
        host.Wait(0.5f);
    }

    static int Count(DropType type) => Board().Count(s => s.HasDrop() && s.container.drop.type == type);

    [Fact]
    public void FourFiveLAndSquareMatchesMakeAFireworkARainbowABombAndAPlane()
    {
        var host = Level(2);
        FarGoals();

        // Four in a row across columns 0 to 3 on row 0 gives one FireworkVertical; the waits
        // between shapes let the board settle first.
        Shape(host, new[] { (0, 0), (1, 0), (3, 0) }, (2, 0), (2, 1));
        Assert.Equal(1, Count(DropType.FireworkVertical));
        host.Wait(4);
        Shape(host, new[] { (0, 0), (1, 0), (3, 0), (4, 0) }, (2, 0), (2, 1));
        Assert.Equal(1, Count(DropType.Rainbow));
        host.Wait(4);
        // Column 0 over rows 1 to 3, plus (1,1) and then (2,1), form an L that gives a Bomb.
        Shape(host, new[] { (0, 1), (0, 2), (0, 3), (1, 1) }, (2, 1), (3, 1));
        Assert.Equal(1, Count(DropType.Bomb));
        host.Wait(4);
        // (0,0), (1,0), (0,1) and the swapped-in (1,1) form a 2x2 square, which gives a Plane.
        Shape(host, new[] { (0, 0), (1, 0), (0, 1) }, (1, 1), (2, 1));
        Assert.Equal(1, Count(DropType.Plane));
        Assert.Equal(0, Count(DropType.Color1));
    }

    [Fact]
    public void ADoubleTapFiresABombARainbowSwappedTakesItsColourAndTwoPowerUpsSwappedGoOffTogether()
    {
        var host = Level(2);
        FarGoals();
        NoMatches(8);
        Put(2, 4, DropType.Bomb);
        DoubleTap(host, SquarePosition.New(2, 4));
        host.Wait(0.5f);
        Assert.Equal(0, Count(DropType.Bomb));
        Assert.Equal(1, Target(TargetType.Bomb).current);
        // Half a second after the tap, the listed squares above and beside the bomb at (2,4) are
        // still empty; they have not refilled yet.
        Assert.All(new[] { (1, 3), (2, 3), (3, 3), (1, 5), (3, 5) }, p => Assert.Null(Drop(p.Item1, p.Item2)));
        host.Wait(5);

        NoMatches(8);
        Put(2, 4, DropType.Rainbow);
        // The colour is read before the swap, because the piece at (3,4) is gone afterwards.
        var colour = Drop(3, 4).Value;
        Swap(host, SquarePosition.New(2, 4), SquarePosition.New(3, 4));
        Assert.True(HomeSceneTests.WaitFor(host, () => Count(colour) == 0, 3));
        Assert.Equal(0, Count(DropType.Rainbow));
        host.Wait(5);

        NoMatches(8);
        Put(2, 4, DropType.Bomb);
        Put(3, 4, DropType.FireworkHorizontal);
        Swap(host, SquarePosition.New(2, 4), SquarePosition.New(3, 4));
        host.Wait(0.5f);
        // Swapping a Bomb with a FireworkHorizontal sets off both, and the Firework target counts
        // 1.
        Assert.Equal(0, Count(DropType.Bomb) + Count(DropType.FireworkHorizontal));
        Assert.Equal(1, Target(TargetType.Firework).current);
        host.Wait(5);
        Assert.All(Board(), s => Assert.True(s.HasDrop()));
    }

    [Fact]
    public void EachPlaneThatGoesOffShakesTheBoardAgain()
    {
        var host = Level(2);
        FarGoals();
        foreach (var col in new[] { 0, 2 })
        {
            // The piece is looked up anew on each pass, since the first plane's blast may have
            // changed the board.
            var piece = ContainerManager.Instance.GetContainerController(Square(5, 0)).transform;
            var home = piece.position;
            var shaken = false;
            Put(col, 7, DropType.Plane);
            DoubleTap(host, SquarePosition.New(col, 7));
            // The |= keeps shaken true even if the piece moves for a moment and is back home
            // before the wait ends; the flag is asserted, not WaitFor's result.
            HomeSceneTests.WaitFor(host, () => shaken |= piece.position != home, 2);
            Assert.True(shaken);
            host.Wait(4);
        }
    }

    [Fact]
    public void TwoPlanesSwappedWithNoFreeSquareLeftGoOffAndUnlockTheirRing()
    {
        var logs = BootTests.CaptureLogs();
        var host = Level(2, home: h => Give(h, BoosterType.DoublePlanes, 1), enter: h => h.Execute("click DoublePlanesToggle"));
        FarGoals();
        Put(2, 4, DropType.Plane);
        Put(3, 4, DropType.Plane);
        var others = Board().Where(s => s.pos.row != 4 || s.pos.col < 2 || s.pos.col > 3).ToList();
        // All squares but the two planes' are locked under "Test", so the planes have no free
        // square to fly to.
        others.ForEach(s => BoardManager.Instance.LockSquare(s.pos, "Test"));
        Swap(host, SquarePosition.New(2, 4), SquarePosition.New(3, 4));
        host.Wait(5);
        // Afterwards only the test's own locks remain, so the planes released every lock they
        // took, and no exception was logged.
        Assert.Equal(others.Count, Board().Count(s => BoardManager.Instance.IsLocked(s.pos)));
        Assert.DoesNotContain(logs, l => l.Contains("Exception"));
    }

    [Fact]
    public void AHammerChosenOnItsButtonHitsASquareAndIsTakenFromTheInventoryButNotWhereItCannotHit()
    {
        var host = Level(2);
        FarGoals();
        Give(host, BoosterType.Hammer, 1);
        Give(host, BoosterType.RainbowHammer, 1);
        host.Execute("click HammerButton");
        Assert.True(BoosterManager.Instance.IsHammerSelected());

        Put(0, 0, DropType.CookieAnimal1);
        // A hammer hit on a CookieAnimal1 has no effect: the hammer stays selected and none is
        // taken from the inventory.
        host.Execute("square 0 0");
        host.Wait(1);
        Assert.True(BoosterManager.Instance.IsHammerSelected());
        Assert.Equal(DropType.CookieAnimal1, Drop(0, 0));
        Assert.Equal(1, Held(host, BoosterType.Hammer));

        NoMatches(8);
        host.Execute("square 3 3");
        Assert.False(BoosterManager.Instance.IsHammerSelected());
        Assert.Equal(0, Held(host, BoosterType.Hammer));
        Assert.True(HomeSceneTests.WaitFor(host, () => Drop(3, 3) == null, 2));
        host.Wait(3);
        Assert.Equal("0", GameObject.Find("HammerButton").GetComponentInChildren<Text>().text);
        // A hammer hit uses no move, so the label still reads 25.
        Assert.Equal("25", Moves());

        host.Execute("click RainbowHammerButton");
        Put(2, 2, DropType.Bomb);
        // A rainbow hammer tapped on a Bomb only shows RainbowNotUsable and stays selected.
        host.Execute("square 2 2");
        Assert.True(BoosterManager.Instance.IsRainbowHammerSelected());
        Assert.NotNull(GameObject.Find("RainbowNotUsable(Clone)"));
        // The colour at (4,4) is read before the rainbow hammer hits it; the wait below then
        // checks that every piece of that colour is cleared.
        var colour = Drop(4, 4).Value;
        host.Execute("square 4 4");
        Assert.True(StateManager.Instance.IsUserActionsLocked());
        Assert.Equal(0, Held(host, BoosterType.RainbowHammer));
        Assert.True(HomeSceneTests.WaitFor(host, () => Count(colour) == 0, 4));
    }

    [Fact]
    public void BoostersTakenIntoALevelPlaceTheirPowerUpsAndArePaidForOnTheFirstMove()
    {
        var host = Level(2, home: h =>
        {
            Give(h, BoosterType.BombAndFirework, 1);
            Give(h, BoosterType.DoublePlanes, 1);
        }, enter: h =>
        {
            h.Execute("click BombAndFireworkToggle");
            h.Execute("click DoublePlanesToggle");
            // RainbowToggle is clicked without any Rainbow booster given, and the selected list
            // below holds just the two boosters given.
            h.Execute("click RainbowToggle");
        });

        // Sorting by enum value lets the selected boosters be compared in a fixed order.
        Assert.Equal(new[] { BoosterType.BombAndFirework, BoosterType.DoublePlanes }, BoosterManager.Instance.GetSelectedBoosters().OrderBy(b => b));
        Assert.Equal(2, Count(DropType.Bomb));
        Assert.Equal(2, Count(DropType.FireworkHorizontal));
        Assert.Equal(2, Count(DropType.FireworkVertical));
        Assert.True(BoosterManager.Instance.IsDoublePlaneActive());
        // The boosters are paid for on the first move, not at placement, so the count is still 1
        // here.
        Assert.Equal(1, Held(host, BoosterType.BombAndFirework));

        var hint = HintManager.Instance.FindSwapHint();
        Swap(host, hint.primaryPosition, hint.targetPosition);
        host.Wait(1);
        Assert.Equal(0, Held(host, BoosterType.BombAndFirework));
        Assert.Equal(0, Held(host, BoosterType.DoublePlanes));
    }

    [Fact]
    public void AfterIdleTimeAHintShowsAndABoardWithNoMoveLeftIsShuffled()
    {
        var host = Level(2);
        host.Wait(6);
        Assert.NotNull(GameObject.Find("SquareHighlightAnimation"));

        NoMatches(8);
        HintManager.Instance.Reset();
        // With the whole board laid as NoMatches and the hint state reset, no swap is left.
        Assert.Null(HintManager.Instance.FindSwapHint());
        Assert.True(HomeSceneTests.WaitFor(host, () => GameObject.Find("ShuffleBanner") != null, 5));
        host.Wait(2);
        Assert.NotNull(HintManager.Instance.FindSwapHint());
        // On level 2's 48 squares the pattern lays 12 of each of Color2 to Color5, and the shuffle
        // keeps that mix.
        Assert.Equal(Enumerable.Range(0, 4).Select(i => 12), Enumerable.Range(0, 4).Select(i => Count(DropType.Color2 + i)));
    }

    /// <summary>
    /// This gives the type of the square's prior obstacle from ObstacleManager, or null when there
    /// is none.
    /// </summary>
    static ObstacleType? Obstacle(int col, int row) => ObstacleManager.Instance.GetPriorObstacle(SquarePosition.New(col, row))?.type;

    /// <summary>Takes the piece off a square, and lets the board fall into it.</summary>
    static void Clear(GameHost host, int col, int row)
    {
        var square = Square(col, row);
        ContainerManager.Instance.DestroyContainerOf(ContainerManager.Instance.RemoveContainerAt(square));
        // Removing the piece alone leaves a hole; CheckSquareGravity lets the pieces above or
        // beside fall into it.
        GravityManager.Instance.CheckSquareGravity(square.pos);
        host.Wait(2);
    }

    [Fact]
    public void ObstaclesTakeTheirHitsLayerByLayerAndCountWhenClearedAndABlockGivesAnItemPerHit()
    {
        var host = Level(4);
        Assert.Equal(ObstacleType.Box2, Obstacle(3, 0));
        TriggerRouter.Trigger(SquarePosition.New(3, 1), TriggerSource.Match);
        // A Match hit on (3,1) leaves a Box3 there.
        Assert.Equal(ObstacleType.Box3, Obstacle(3, 1));
        TriggerRouter.Trigger(SquarePosition.New(3, 0), TriggerSource.Neighbor);
        Assert.Equal(ObstacleType.Box1, Obstacle(3, 0));
        Assert.Equal(0, Target(TargetType.Box).current);
        // The second Neighbor hit takes the last layer, and only then does the Box target count.
        TriggerRouter.Trigger(SquarePosition.New(3, 0), TriggerSource.Neighbor);
        host.Wait(2);
        Assert.Null(Obstacle(3, 0));
        Assert.Equal(1, Target(TargetType.Box).current);

        // Level's return value is dropped, because the managers already point at level 9.
        Level(9);
        var block = SquarePosition.New(1, 1);
        TriggerRouter.Trigger(block, TriggerSource.Neighbor);
        Assert.Equal(2, BlockManager.Instance.GetBlock(block).durability);
        TriggerRouter.Trigger(block, TriggerSource.Match);
        // A Match trigger leaves the block's durability at 2.
        Assert.Equal(2, BlockManager.Instance.GetBlock(block).durability);
        TriggerRouter.Trigger(SquarePosition.New(2, 0), TriggerSource.PowerUp);
        TriggerRouter.Trigger(block, TriggerSource.Hammer);
        Assert.Null(BlockManager.Instance.GetBlock(block));
        // The Cupcake target reads 3 once the Hammer hit has removed the block.
        Assert.Equal(3, Target(TargetType.Cupcake).current);
    }

    [Fact]
    public void AWallRefusesASwapAcrossItAndBreaksFromAMatchBesideItWhileCarpetSpreadsOverAMatch()
    {
        var host = Level(8);
        FarGoals();
        NoMatches(4);
        var left = SquarePosition.New(1, 3);
        var right = SquarePosition.New(2, 3);
        Assert.True(WallManager.Instance.IsWallBlockingBetween(left, right));
        var before = Pieces();
        Swap(host, left, right);
        host.Wait(1);
        Assert.Equal(before, Pieces());
        // The refused swap across the wall uses no move; level 8 still shows 30.
        Assert.Equal("30", Moves());
        // A Neighbor trigger around the square on the right breaks the wall, so the swap would no
        // longer be blocked.
        TriggerRouter.TriggerAround(right, TriggerSource.Neighbor);
        Assert.False(WallManager.Instance.IsWallBlockingBetween(left, right));

        Assert.True(CarpetManager.Instance.HasCarpet(SquarePosition.New(3, 1)));
        Put(3, 2, DropType.Color1);
        Put(3, 3, DropType.Color6);
        Put(4, 3, DropType.Color1);
        Put(3, 1, DropType.Color1);
        // The swap puts Color1 at (3,3) under (3,1) and (3,2), so the column match starts on
        // carpet and spreads it down two squares.
        Swap(host, SquarePosition.New(4, 3), SquarePosition.New(3, 3));
        host.Wait(2);
        Assert.True(CarpetManager.Instance.HasCarpet(SquarePosition.New(3, 2)));
        Assert.True(CarpetManager.Instance.HasCarpet(SquarePosition.New(3, 3)));
        Assert.Equal(2, Target(TargetType.Carpet).current);
    }

    [Fact]
    public void AGnomeGoesFreeOnceItsBiscuitsBreakAGeneratorMakesItsPatternAndAPortalPassesPiecesThrough()
    {
        var host = Level(7);
        Assert.True(GnomeManager.Instance.ContainsGnome(SquarePosition.New(6, 1)));
        foreach (var col in new[] { 5, 6 }) TriggerRouter.Trigger(SquarePosition.New(col, 1), TriggerSource.Match);
        host.Wait(2);
        Assert.False(GnomeManager.Instance.ContainsGnome(SquarePosition.New(6, 1)));
        Assert.Equal(2, Target(TargetType.Biscuit).current);

        host = Level(11);
        Assert.Single(GameObject.Find("Generators").GetComponentsInChildren<GeneratorController>());
        var coconuts = Board().Count(s => Obstacle(s.pos.col, s.pos.row) == ObstacleType.Coconut1);
        Clear(host, 3, 6);
        // Two clears below the generator add exactly one Coconut1 to the board.
        Clear(host, 3, 6);
        Assert.Equal(coconuts + 1, Board().Count(s => Obstacle(s.pos.col, s.pos.row) == ObstacleType.Coconut1));

        host = Level(12);
        Assert.Equal(SquareType.None, Square(0, 4).type);
        Put(0, 5, DropType.Color6);
        // (0,4) is a None square, yet the Color6 piece placed at (0,5) ends at (0,3) once that
        // square is cleared.
        Clear(host, 0, 3);
        Assert.Equal(DropType.Color6, Drop(0, 3));
    }

    [Fact]
    public void TeacupsAndAlmondsLeaveAtAnExitPointAtTheBottomForTheirTargets()
    {
        var host = Level(10);
        Put(3, 1, DropType.CookieAnimal2);
        Clear(host, 3, 0);
        Assert.Equal(1, Target(TargetType.CookieAnimal2).current);
        // Exactly one CookieAnimal2 remains on the board after the one placed here has left.
        Assert.Equal(0, Count(DropType.CookieAnimal2) - 1);

        host = Level(12);
        Put(1, 1, DropType.Almond);
        Clear(host, 1, 0);
        Assert.Equal(1, Target(TargetType.Almond).current);
        // The almond has left, so the bottom square now holds something else.
        Assert.NotEqual(DropType.Almond, Drop(1, 0));
    }

    [Fact]
    public void LimitsCountPiecesOnTheBoardAndInTheLevelAndALimitedPieceLeavingComesBackAtTheNextSpawn()
    {
        var host = Level(10);
        var limits = LimitManager.Instance;
        Assert.False(limits.CheckBoardLimit(DropType.CookieAnimal1));
        // On level 10, CookieAnimal1 is at its board limit but still has room in its level limit,
        // while Color1 has no limit reached.
        Assert.True(limits.CheckLevelLimit(DropType.CookieAnimal1));
        Assert.True(limits.CheckBoardLimit(DropType.Color1));
        Assert.Equal(DropType.None, limits.GetImmediateDropType());

        limits.DeleteFromCounter(DropType.CookieAnimal1);
        Assert.True(limits.CheckBoardLimit(DropType.CookieAnimal1));
        // A piece leaving frees a board slot, and the next immediate drop is CookieAnimal1, given
        // only once; the next call gives None.
        Assert.Equal(DropType.CookieAnimal1, limits.GetImmediateDropType());
        Assert.Equal(DropType.None, limits.GetImmediateDropType());

        Put(1, 1, DropType.CookieAnimal1);
        Put(3, 1, DropType.CookieAnimal1);
        Assert.False(limits.CheckLevelLimit(DropType.CookieAnimal1));
        limits.DeleteFromCounter(DropType.CookieAnimal1);
        limits.DeleteFromCounter(DropType.CookieAnimal1);
        // With two more placed, the level limit is reached, so pieces leaving no longer bring one
        // back.
        Assert.Equal(DropType.None, limits.GetImmediateDropType());
    }

    [Fact]
    public void APieceDoesNotFallThroughAWallButAColumnUnderAWallFillsFromTheSide()
    {
        var host = Level(8);
        FarGoals();
        NoMatches(7);
        Assert.True(WallManager.Instance.IsWallBlockingBetween(SquarePosition.New(6, 6), SquarePosition.New(6, 5)));
        var held = Drop(6, 6);
        Clear(host, 6, 5);
        // The wall under (6,6) keeps its piece in place; (6,5) is filled all the same, from the
        // side.
        Assert.Equal(held, Drop(6, 6));
        Assert.True(Square(6, 5).HasDrop());
    }

    [Fact]
    public void ALevelOfTwoAreasOpensOnTheFirstAndMovesOnToTheNextOnceItsBoxesAreCleared()
    {
        var host = Level(13);
        Assert.Equal(1, BoardManager.Instance.activeBoardAreaIndex);
        // (6,3) is in the second area, which does not accept input while area 1 is open.
        Assert.False(BoardManager.Instance.ValidatePosition(SquarePosition.New(6, 3)));
        var roots = GameObject.Find("Match3Roots").transform.position;

        foreach (var col in new[] { 1, 3 }) TriggerRouter.Trigger(SquarePosition.New(col, 0), TriggerSource.Neighbor);
        Assert.True(HomeSceneTests.WaitFor(host, () => BoardManager.Instance.activeBoardAreaIndex == 2 && !StateManager.Instance.IsUserActionsLocked(), 10));
        Assert.True(BoardManager.Instance.ValidatePosition(SquarePosition.New(6, 3)));
        // The roots move 5 units left when area 2 opens, checked to 2 decimal places.
        Assert.Equal(roots.x - 5, GameObject.Find("Match3Roots").transform.position.x, 2);
        Assert.Equal(2, Target(TargetType.Box).current);

        var oneArea = LevelManager.Instance.GetLevelData(13, LevelType.Master);
        // With the second area removed, the multiple-board animation still calls back and the
        // board stays on area 1.
        oneArea.boardAreas.RemoveAt(1);
        LevelManager.Instance.editorLevelData = oneArea;
        LevelManager.Instance.LoadFromEditor();
        var opened = false;
        BoardManager.Instance.StartMultipleBoardAnimation(() => opened = true);
        Assert.True(HomeSceneTests.WaitFor(host, () => opened, 5));
        Assert.Equal(1, BoardManager.Instance.activeBoardAreaIndex);
    }

    [Fact]
    public void ASwapOnTheFirstAreaOfALevelOfTwoAreasIsMade()
    {
        var host = Level(13);
        var hint = HintManager.Instance.FindSwapHint();
        // The hinted swap lies in area 1, and it is made and uses a move.
        Assert.Equal(1, hint.primaryPosition.boardIndex);

        Swap(host, hint.primaryPosition, hint.targetPosition);
        host.Wait(3);
        Assert.Equal("24", Moves());
    }
}
