/*
 * Drives the match-3 scene through text commands on a host (swap, click, square, choose, type) and
 * checks the results through manager singletons and UI objects found by name. Each test builds its
 * own host with the imported Level helper, sometimes passing a home callback that puts hammer
 * boosters into the inventory first. The tests cover tutorial gating, the bot agents, the debug
 * panel and the level picker. Calls to host.Wait sit between commands so that animations and board
 * refills settle before the asserts run.
 */
using System.Linq;
using com.calnero.managers.inventoryManager;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Match3Tests;

public class Match3ToolsTests
{
    /// <summary>
    /// Reads the completion record from the host's container instead of asking the in-scene
    /// tutorial, so it checks what was actually stored.
    /// </summary>
    static bool Complete(GameHost host, TutorialDataType type) => host.Container.Resolve<TutorialManager>().IsTutorialComplete(type);

    [Fact]
    public void ALevelsTutorialAcceptsOnlyItsOwnSwapWithHintsOffThenIsRecordedAndHintsComeBack()
    {
        var host = Level(3);
        Assert.Equal("Swap these two to make a row of three!", GameObject.Find("Bubble/Text").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("SwapHand/Hand"));
        // While the swap tutorial runs, an unrelated swap, a double click and booster selection
        // are all refused.
        Assert.False(Match3TutorialManager.Instance.IsSwapActionAllowed(SquarePosition.New(0, 0), SquarePosition.New(1, 0)));
        Assert.False(Match3TutorialManager.Instance.IsDoubleClickActionAllowed(SquarePosition.New(3, 3)));
        Assert.False(Match3TutorialManager.Instance.IsBoosterSelectionAllowed());

        // The hint swap is a legal move but not the taught one, so it is rejected: the move count
        // stays at 25 and the tutorial stays incomplete.
        var hint = HintManager.Instance.FindSwapHint();
        host.Execute($"swap {hint.primaryPosition.col} {hint.primaryPosition.row} {hint.targetPosition.col} {hint.targetPosition.row}");
        host.Wait(6);
        // Hint highlights stay off while the tutorial is active.
        Assert.Null(GameObject.Find("SquareHighlightAnimation"));
        Assert.Equal(25, LimitManager.Instance.GetRemainingMoves());
        Assert.False(Complete(host, TutorialDataType.SwapTutorial));

        // This is the tutorial's own swap, so it spends one move (25 to 24) and records the
        // tutorial as complete.
        host.Execute("swap 3 2 3 3");
        host.Wait(2);
        Assert.Equal(24, LimitManager.Instance.GetRemainingMoves());
        Assert.True(Complete(host, TutorialDataType.SwapTutorial));
        Assert.Null(GameObject.Find("Bubble/Text"));
        // Once the tutorial is finished and time passes, the hint highlight shows again.
        host.Wait(6);
        Assert.NotNull(GameObject.Find("SquareHighlightAnimation"));
    }

    [Fact]
    public void TheHammerTutorialAcceptsTheBoosterThenOnlyItsSquareAndIsNotTaughtTwice()
    {
        // The home callback grants two hammers before level 7 opens, so the hammer tutorial has a
        // booster to teach.
        var host = Level(7, home: h => h.Container.Resolve<InventoryManager>().Process(
            new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Booster, (int) BoosterType.Hammer, 2), 100015, 4));
        var tutorial = Match3TutorialManager.Instance;
        // The target square can't be clicked before the booster is picked.
        Assert.False(tutorial.IsClickActionAllowed(SquarePosition.New(5, 3)));
        host.Execute("click HammerButton");
        Assert.False(tutorial.IsBoosterSelectionAllowed());
        Assert.False(tutorial.IsClickActionAllowed(SquarePosition.New(1, 3)));
        // Because (1,3) is not the taught square, clicking it leaves the hammer selected; only
        // (5,3) uses the hammer and ends the tutorial.
        host.Execute("square 1 3");
        Assert.True(BoosterManager.Instance.IsHammerSelected());
        host.Execute("square 5 3");
        Assert.False(BoosterManager.Instance.IsHammerSelected());
        Assert.True(Complete(host, TutorialDataType.HammerTutorial));
        host.Wait(3);

        // Reloading the same level and restarting tutorials leaves (1,3) clickable, which shows
        // the finished hammer tutorial does not start again.
        host.Container.Resolve<LevelManager>().LoadLevel(7, LevelType.Master);
        Match3TutorialManager.Instance.StartTutorials();
        Assert.True(Match3TutorialManager.Instance.IsClickActionAllowed(SquarePosition.New(1, 3)));
    }

    [Fact]
    public void EachAgentPlaysTheLevelToItsEndAndStoppingOneStopsItsMoves()
    {
        foreach (var agent in new[] { "Aggressive", "Professional", "Whale" })
        {
            // Every agent gets a fresh host with nine hammers, and Whale plays level 4 instead of
            // level 2.
            var host = Level(agent == "Whale" ? 4 : 2, home: h => h.Container.Resolve<InventoryManager>().Process(
                new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Booster, (int) BoosterType.Hammer, 9), 100015, 4));
            host.Execute($"click {agent}Button");
            Assert.NotNull(GameObject.Find("TerminateButton"));
            // Leaving the Play state marks the end of the level; the agent name is the failure
            // message.
            Assert.True(HomeSceneTests.WaitFor(host, () => StateManager.Instance.state != BoardState.Play, 300), agent);
            Assert.True(HomeSceneTests.WaitFor(host, () => GameObject.Find("AggressiveButton") != null, 5), agent);
            // Whale is the only agent that must have spent at least one hammer.
            if (agent == "Whale") Assert.True(host.Container.Resolve<InventoryManager>().GetValue(ExchangeType.Booster, (int) BoosterType.Hammer) < 9);
        }

        // After Professional is stopped, the remaining moves don't change over five more waits and
        // the board stays in Play.
        var player = Level(2);
        player.Execute("click ProfessionalButton");
        player.Wait(3);
        player.Execute("click TerminateButton");
        player.Wait(3);
        var moves = LimitManager.Instance.GetRemainingMoves();
        player.Wait(5);
        Assert.Equal(moves, LimitManager.Instance.GetRemainingMoves());
        Assert.Equal(BoardState.Play, StateManager.Instance.state);
    }

    [Fact]
    public void TheDebugPanelShowsTheLevelSwitchesArtSetsTogglesDebugViewsAndPrintsLocksAndAnimations()
    {
        var host = Level(2);
        host.Execute("click DebugButton");
        Assert.Equal("2", GameObject.Find("DebugUI/LevelName/Text").GetComponent<Text>().text);
        // Switching the drop art set to B renames the Color1 drop sprite to drop1B.
        host.Execute("choose DropSet Drops B");
        var colour = Board(c => c.HasDrop() && c.container.drop.type == DropType.Color1);
        Assert.Equal("drop1B", ContainerManager.Instance.GetContainerController(colour).dropController.GetComponent<ColorDropView>().dropSpriteRenderer.sprite.name);
        host.Execute("click ToggleSquareDebug");
        Assert.All(Object.FindObjectsOfType<SquareView>(), v => Assert.True(v.squareDebugView.enabled));
        // The plane-target toggle leaves the square debug views enabled but clears DebugManager's
        // square debug flag.
        host.Execute("click TogglePlaneTargetDebug");
        Assert.True(Object.FindObjectOfType<SquareView>().squareDebugView.enabled);
        Assert.False(Object.FindObjectOfType<DebugManager>().enableSquareDebug);

        var hint = HintManager.Instance.FindSwapHint();
        host.Execute($"swap {hint.primaryPosition.col} {hint.primaryPosition.row} {hint.targetPosition.col} {hint.targetPosition.row}");
        // Both print buttons write to the same Locks text; right after the swap it holds animation
        // output, and after the board settles PrintLocks finds nothing.
        host.Execute("click PrintAnimations");
        Assert.NotEqual("", GameObject.Find("DebugUI/Locks").GetComponent<Text>().text);
        host.Wait(5);
        host.Execute("click PrintLocks");
        Assert.Equal("", GameObject.Find("DebugUI/Locks").GetComponent<Text>().text);
        // The debug button toggles the panel, so a second click removes it.
        host.Execute("click DebugButton");
        Assert.Null(GameObject.Find("DebugUI"));
    }

    /// <summary>
    /// First throws if no square matches, so a missing drop colour fails the test here.
    /// </summary>
    static SquareModel Board(System.Func<SquareModel, bool> where) => BoardManager.Instance.Cast<SquareModel>().First(where);

    [Fact]
    public void ATestLevelIsGeneratedInItsBoundsAndPlayedAndTheLevelPickerLoadsByButtonOrPositiveNumber()
    {
        var host = Level(2);
        host.Execute("click DebugButton");
        host.Execute("click LoadTestLevel");
        host.Wait(2);
        var level = LevelManager.Instance.currentLevelData;
        // The generated test level is 10 by 10 with a 9999 move limit, which one swap lowers to
        // 9998.
        Assert.Equal((10, 10, 9999), (level.width, level.height, level.moveLimit));
        Assert.All(level.squares.Where(s => s.squareType != SquareType.None && s.y == 9), s => Assert.True(s.spawn));
        // Columns mirror across the centre, for example x=2 pairs with x=7, and Single also
        // requires exactly one square at each mirrored cell.
        Assert.All(level.squares, s => Assert.Equal(s.squareType, level.squares.Single(m => m.x == 9 - s.x && m.y == s.y).squareType));
        var hint = HintManager.Instance.FindSwapHint();
        host.Execute($"swap {hint.primaryPosition.col} {hint.primaryPosition.row} {hint.targetPosition.col} {hint.targetPosition.row}");
        host.Wait(5);
        Assert.Equal(9998, LimitManager.Instance.GetRemainingMoves());
        // After the refill, every base square in the top row holds something.
        Assert.All(BoardManager.Instance.Cast<SquareModel>().Where(s => s.type == SquareType.Base && s.pos.row == 9), s => Assert.False(s.IsEmpty()));

        host.Execute("click OpenLevelSelectionPopup");
        var items = GameObject.Find("LevelSelectionPopup(Clone)/Levels").GetComponentsInChildren<LevelSelectionItem>();
        // Items whose normal root is hidden read as an empty string, so the second item is hidden.
        Assert.Equal(new[] { "-1", "", "1", "2", "3" }, items.Take(5).Select(i => i.normalRoot.activeSelf ? i.text.text : ""));
        host.Execute("click TypeButton");
        Assert.Equal("Test", GameObject.Find("LevelSelectionPopup(Clone)/Type").GetComponent<Text>().text);
        // A level number of 0 is not loaded and the popup stays open; LevelButton loads level 1
        // (width 7) and closes it.
        host.Execute("type LevelNoField 0");
        host.Execute("click LevelNoButton");
        Assert.NotNull(GameObject.Find("LevelSelectionPopup(Clone)"));
        host.Execute("click LevelButton");
        host.Wait(1);
        Assert.Null(GameObject.Find("LevelSelectionPopup(Clone)"));
        Assert.Equal(7, LevelManager.Instance.currentLevelData.width);
        Assert.Equal(1, LevelManager.Instance.currentLevelNo);
    }
}
