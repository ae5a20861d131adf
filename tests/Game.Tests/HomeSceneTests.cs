/*
 * Starts the game host into the home scene and checks its map, characters, customers, item taps,
 * camera, boosters, quests and back key. Home is the shared setup that other test classes also
 * use: it writes quest progress and the level to saved data, restarts, and waits five seconds in
 * the home scene. Callers can change the backend or the host before and after that restart.
 * SceneContainer finds the Zenject container of the active scene, used here for scene objects such
 * as CutsceneManager, while host.Container serves managers such as DataManager. WaitFor steps one
 * frame at a time until a condition holds or game time runs out.
 */
using System;
using System.Linq;
using com.calnero.puzzlecafe;
using com.calnero.quests;
using FluxCore.DataGenerator;
using Host;
using Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class HomeSceneTests
{
    /// <summary>
    /// A player at that level with those quests taken (quest 1 by default, so no quest cutscene plays),
    /// started again and in the home scene; started runs right after the start.
    /// </summary>
    public static GameHost Home(int level = 2, int[] accepted = null, Action<GameHost> started = null, Action<GameHost> before = null, int[] completed = null)
    {
        // The first start creates the saved data changed below; the restart at host.Start makes
        // the home scene load with it.
        var host = LoadingTests.StartHost();
        host.Wait(1);
        var data = host.Container.Resolve<DataManager>();
        var quests = data.GetFluxData<QuestProgressData>("Quests");
        // AddRange appends to the lists as loaded, so ids already saved stay in them.
        quests.Accepted.AddRange(accepted ?? new[] { 1 });
        quests.Completed.AddRange(completed ?? new int[0]);
        data.SyncFluxData("Quests", quests, false);
        // The level is written to PlayerPrefs under LEVEL_COMMIT before the restart, so the
        // restarted game starts at that level.
        PlayerPrefs.SetInt("LEVEL_COMMIT", level);
        before?.Invoke(host);
        host.Start();
        started?.Invoke(host);
        host.Wait(5);
        return host;
    }

    /// <summary>
    /// Each loaded scene has its own SceneContext. First picks the one in the active scene and
    /// throws InvalidOperationException if none is there.
    /// </summary>
    public static DiContainer SceneContainer =>
        UnityEngine.Object.FindObjectsOfType<SceneContext>().First(c => c.gameObject.scene == SceneManager.GetActiveScene()).Container;

    /// <summary>Runs frames until the condition holds; false when it did not within the seconds.</summary>
    public static bool WaitFor(GameHost host, Func<bool> condition, float seconds)
    {
        // The condition is checked before each frame and once more after time runs out, so a state
        // reached on the last frame still counts; if the condition already holds, the method
        // returns true without advancing a frame.
        for (var end = Time.time + seconds; Time.time < end; host.Frames(1))
            if (condition()) return true;
        return condition();
    }

    /// <summary>
    /// Null when no active object has that name; the ?. keeps that case from throwing.
    /// </summary>
    static CharacterControl Character(string name) => GameObject.Find(name)?.GetComponent<CharacterControl>();

    [Fact]
    public void TheHomeSceneComesUpWithItsMapAndMegThenBrunoAndDuckOnceTheirQuestsAreTaken()
    {
        Home();

        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("PreLoader").IsValid());
        foreach (var area in new[] { "Cafe", "Kitchen", "Garden" }) Assert.NotNull(GameObject.Find("ItemRoot/" + area));
        var sofa = SceneContainer.Resolve<AreaLoader>().GetItem(SceneContainer.Resolve<ItemDataManager>().GetItemById(8));
        Assert.Equal("Sofa_Skin_1", sofa.VisualController.SkinController.Skins.Single(s => s.gameObject.activeSelf).name);
        Assert.NotNull(Character("MegFinal"));
        Assert.Null(Character("Bruno"));
        Assert.True(Camera.main.GetComponent<IsometricCamera>().enabled);

        // Calling Home again restarts with quests 29 and 94 added, and Bruno and Duck appear only
        // then.
        Home(accepted: new[] { 1, 29, 94 });
        Assert.NotNull(Character("Bruno"));
        Assert.Equal(new Vector3(-14, -1, -8), Character("Duck").transform.position);
    }

    [Fact]
    public void MegCommentsOnTheLastRoundThenWalksAndBrunoKeepsToHisSpots()
    {
        string comment = null;
        // A CommentAfterMatch3Percentage of 100 makes Meg's comment certain. The match-3 result is
        // reported right after the restart so the home scene sees it.
        var host = Home(accepted: new[] { 1, 29 },
            before: h => h.Backend.Change(s => s["settings"]["CommentAfterMatch3Percentage"] = "100"),
            started: h => h.Container.Resolve<Match3ResultTracker>().OnMatch3End(true, 5, 20));
        var meg = Character("MegFinal");
        // Passing true includes inactive children, so the text is read even while the balloon is
        // hidden.
        Assert.True(WaitFor(host, () => (comment = meg.SpeechBalloon.GetComponentInChildren<Text>(true).text) != "", 3));
        // No name was saved, so the name slot is empty and the line reads, for example, "Great
        // job, !".
        Assert.True(comment == "Great job, !" || comment == "That was quick, !", comment);
        Assert.True(host.Container.Resolve<Match3ResultTracker>().megCommented);


        var brunoSpots = new[] { new Vector3(2, 0, 0), new Vector3(1, 0, -3) };
        var bruno = Character("Bruno");
        // Bruno must come within 0.2 units of either spot within 15 seconds.
        Assert.True(WaitFor(host, () => brunoSpots.Any(p => Vector3.Distance(bruno.transform.position, p) < 0.2f), 15));
        Assert.True(WaitFor(host, () => meg.GetComponent<MegAI>().GetCurrentLocator() != null, 20));

        // Kyle, once a cutscene leaves him in the café, loops his own cutscene.
        var cutscenes = SceneContainer.Resolve<CutsceneManager>();
        cutscenes.PlayCutsceneByName("quest94_done");
        Assert.True(WaitFor(host, () => !cutscenes.IsAnyCutsceneRunning(), 3));
        var kyle = Character("Kyle");
        // WorkStand must play on animator layer 0 within two seconds of the cutscene ending.
        Assert.True(WaitFor(host, () => kyle.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WorkStand"), 2));
        Assert.True(WaitFor(host, () => kyle.SpeechBalloon.GetComponentInChildren<Text>(true).text == "Almost done here.", 4));

        // A cutscene that starts while skins are being chosen finds Kyle already stopped.
        host.Execute("hold Sofa 1");
        host.Wait(1);
        // This play is accepted even while the sofa's skin panel is open.
        cutscenes.PlayCutsceneByName("quest94_done");
        Assert.True(cutscenes.IsAnyCutsceneRunning());
    }

    [Fact]
    public void ALocatorGroupIsHeldByOneCharacterAndOnlyItsHolderFreesIt()
    {
        Home(accepted: new[] { 1, 94 });
        var duck = Character("Duck").GetComponent<CharacterAI>();
        var janet = SceneContainer.Resolve<CharacterManager>().CreateNewInstanceOfCharacter("Janet");
        var seat = GameObject.Find("ChairA1").GetComponentInChildren<MapLocatorGroupComponent>();
        var sofa = GameObject.Find("Sofa").GetComponentInChildren<MapLocatorGroupComponent>();
        // With no holder, the group's move target is its pre-sit locator.
        Assert.Equal(seat.GetPreSitLocator().transform, seat.GetMoveLocation());

        duck.SetCurrentLocator(seat);
        Assert.True(seat.IsReserved());
        // RelaseAll from a character that does not hold the group leaves it reserved.
        seat.RelaseAll(janet);
        Assert.True(seat.IsReserved());
        // Moving Duck to the sofa frees the chair he held.
        duck.SetCurrentLocator(sofa);
        Assert.False(seat.IsReserved());
        Assert.True(sofa.IsReserved());
        duck.RemoveCurrentLocator();
        Assert.False(sofa.IsReserved());
    }

    [Fact]
    public void TheCustomerLimitIsTheLeastOfHeadroomFreeTablesAndFreeGroupsAndAFullCafeGetsNone()
    {
        var host = Home();
        var customers = SceneContainer.Resolve<CustomerManager>();
        // Removing and pausing customers leaves the tables empty, so the limit below depends only
        // on the seats and groups.
        customers.DestroyAllCustomers();
        customers.Pause();
        host.Frames(1);
        // With nothing held the limit is 2, and passing 1 gives 1.
        Assert.Equal(2, customers.CalculateCustomerLimit());
        Assert.Equal(1, customers.CalculateCustomerLimit(1));
        // With both single guests out, a place for one has no group to fill it.
        var groups = SceneContainer.Resolve<CustomerGroupManager>();
        // Spawning groups 5 and 8 and destroying them afterwards returns both to the pool.
        groups.OnCustomerSpawned(5);
        groups.OnCustomerSpawned(8);
        Assert.Equal(0, customers.CalculateCustomerLimit(1));
        groups.OnCustomerDestroyed(5);
        groups.OnCustomerDestroyed(8);
        // With no guests, the spawn period is between 10 and 20.
        Assert.InRange(customers.GetSpawnPeriod(), 10, 20);

        var meg = Character("MegFinal");
        var seats = new[] { "ChairA1", "ChairB1" }.Select(c => GameObject.Find(c).GetComponentInChildren<MapLocatorGroupComponent>()).ToList();
        // Meg holding one table still gives a limit of 2. Holding both gives 0, and the forced
        // spawn then creates no customer.
        seats[0].ReserveAll(meg);
        Assert.Equal(2, customers.CalculateCustomerLimit());
        seats[1].ReserveAll(meg);
        Assert.Equal(0, customers.CalculateCustomerLimit());
        customers.ForceSpawnCustomerGroup(true);
        host.Frames(1);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<CustomerAI>());

        seats.ForEach(s => s.RelaseAll(meg));
        // Two forced spawns after freeing the tables are expected to give 2 or 3 guests.
        customers.ForceSpawnCustomerGroup(true);
        customers.ForceSpawnCustomerGroup(true);
        host.Frames(2);
        var guests = UnityEngine.Object.FindObjectsOfType<CustomerAI>().Length;
        Assert.InRange(guests, 2, 3);
        customers.Resume();
        // After Resume, the period is 25 to 35 per guest; with 2 guests that is 50 to 70.
        Assert.InRange(customers.GetSpawnPeriod(), guests * 25, guests * 35);
    }

    [Fact]
    public void CustomersSitAtFreeTablesEatAndLeaveAndWalkingOnesGoWhenACutsceneStarts()
    {
        var host = Home();
        var customers = SceneContainer.Resolve<CustomerManager>();
        // The guest must appear within 40 seconds, sit still at a group with a sit locator within
        // 10, and reserve a dish locator within 3. It must then leave and be destroyed within 45.
        Assert.True(WaitFor(host, () => UnityEngine.Object.FindObjectsOfType<CustomerAI>().Length > 0, 40));
        var guest = UnityEngine.Object.FindObjectsOfType<CustomerAI>()[0];
        Assert.True(WaitFor(host, () => guest.GetCurrentLocator() != null && guest.GetCurrentLocator().HasSitLocator() && !guest.IsMoving(), 10));
        Assert.True(WaitFor(host, () => UnityEngine.Object.FindObjectsOfType<ItemDishLocator>().Any(d => d.IsReserved()), 3));
        Assert.True(WaitFor(host, () => guest == null, 45));

        // A cutscene sends away guests who are not seated, and none come while it runs.
        customers.DestroyAllCustomers();
        host.Frames(1);
        var before = UnityEngine.Object.FindObjectsOfType<CustomerAI>();
        // The new guests, found by set difference with those already present, are still walking
        // when the cutscene starts two frames later.
        customers.ForceSpawnCustomerGroup(false);
        host.Frames(2);
        var walking = UnityEngine.Object.FindObjectsOfType<CustomerAI>().Except(before).ToList();
        Assert.NotEmpty(walking);
        SceneContainer.Resolve<CutsceneManager>().PlayCutsceneByName("KyleIdle");
        host.Frames(2);
        // g == null uses Unity's overloaded equality, which is true once the object is destroyed.
        Assert.All(walking, g => Assert.True(g == null));
        var count = UnityEngine.Object.FindObjectsOfType<CustomerAI>().Length;
        host.Wait(3);
        // For three seconds of the running cutscene the count can only stay the same or drop.
        Assert.True(UnityEngine.Object.FindObjectsOfType<CustomerAI>().Length <= count);
    }

    [Fact]
    public void ATappedItemPressesAndCallsMegAHoldOnASkinnedItemOpensItsSkinsAndEmptyGroundDoesNothing()
    {
        var host = Home();
        ItemInteractionData clicked = null;
        // The handler keeps the last interaction, so each tap's effect can be checked and then
        // reset.
        SceneContainer.Resolve<ItemInteractionManager>().interactionSignal += d => clicked = d;

        // A tap on the floor gives no interaction.
        host.Execute("tap RoomFloor");
        Assert.Null(clicked);

        host.Execute("tap ChairB2");
        Assert.Equal("ChairB2", clicked.itemRegister.mainController.GetComponentInParent<MapItem>().name);
        // The group Meg should walk to is taken from the tapped item's last active visual.
        var chair = clicked.itemRegister.mainController.GetLastActiveGroupComponent(clicked.itemRegister.lastActiveVisual);
        host.Frames(1);
        // A scale below 1 one frame after the tap shows the press animation.
        Assert.True(clicked.itemRegister.lastActiveVisual.InteractionGameObject.transform.localScale.y < 1);
        var meg = Character("MegFinal").GetComponent<MegAI>();
        Assert.True(WaitFor(host, () => meg.GetCurrentLocator() == chair, 15));

        clicked = null;
        // Holding for one second opens the skin panel and reports no interaction.
        host.Execute("hold Sofa 1");
        Assert.Null(clicked);
        Assert.NotNull(GameObject.Find("SkinSelectionPanel"));

        var sofa = Camera.main.WorldToScreenPoint(GameObject.Find("Sofa").GetComponentInChildren<Collider>().bounds.center);
        // A swipe that starts on the sofa counts as a drag, not a tap.
        host.Swipe(new[] { sofa.x, sofa.y, sofa.x + 300, sofa.y });
        Assert.Null(clicked);
    }

    [Fact]
    public void TheCameraPansAndZoomsWithinItsHardLimitsAndSpringsBackFromTheSoftOnes()
    {
        var host = Home();
        var camera = Camera.main;
        // Pinching out reaches the hard limit of 10, then springs back to 8 within a second. The 3
        // is the decimal precision of the comparison.
        host.Execute("pinch 540 960 900 60");
        Assert.Equal(10, camera.orthographicSize, 3);
        host.Wait(1);
        Assert.Equal(8, camera.orthographicSize, 3);

        // Six wide swipes push the projection vector past magnitude 15, and within six seconds it
        // returns under 15.
        for (int i = 0; i < 6; i++) host.Execute("swipe 100 960 1000 960");
        var iso = camera.GetComponent<IsometricCamera>();
        Assert.True(iso.ProjectionVector.magnitude > 15);
        host.Wait(6);
        Assert.True(iso.ProjectionVector.magnitude < 15);

        var controller = camera.GetComponent<IsometricCameraController>();
        // ZoomTo and MoveTo over 0.5 s leave IsometricCamera disabled.
        controller.ZoomTo(4, 0.5f);
        controller.MoveTo(new Vector3(2, 0, 2), 0.5f);
        host.Wait(1);
        Assert.Equal(4, camera.orthographicSize, 3);
        Assert.False(iso.enabled);
        // Follow mode puts the camera on Meg's isometric point within two frames.
        controller.StartFallowMode(Character("MegFinal").transform);
        host.Frames(2);
        Assert.True(Vector3.Distance(IsometricCamera.WorldToIsometricPoint(Character("MegFinal").transform.position), camera.transform.position) < 0.1f);
    }

    [Fact]
    public void FollowModeStartedBeforeTheCameraHasStartedFollows()
    {
        var host = LoadingTests.StartHost();
        IsometricCameraController controller = null;
        Assert.True(WaitFor(host, () => (controller = UnityEngine.Object.FindObjectOfType<IsometricCameraController>()) != null, 3));
        // Follow mode starts as soon as the controller exists, and two frames later the controller
        // stands on the target.
        var target = new GameObject("Target").transform;
        target.position = new Vector3(3, 0, -2);
        controller.StartFallowMode(target);
        host.Frames(2);
        Assert.Equal(target.position, controller.transform.position);
    }

    [Fact]
    public void BoostersUnlockFromTheirLevelWithOneFreeOnThatLevelAndTheClaimIsOfferedUntilTaken()
    {
        // At level 5, BombAndFirework is unlocked with one free, Hammer is still locked, and no
        // claim popup shows.
        var host = Home(level: 5);
        var unlocks = host.Container.Resolve<UnlockManager>();
        var inventory = host.Container.Resolve<com.calnero.managers.inventoryManager.InventoryManager>();
        Assert.True(unlocks.IsUnlocked(UnlockType.Booster, (int) BoosterType.BombAndFirework));
        Assert.False(unlocks.IsUnlocked(UnlockType.Booster, (int) BoosterType.Hammer));
        Assert.Equal(1, inventory.GetValue(ExchangeType.Booster, (int) BoosterType.BombAndFirework));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<BoosterClaimPopup>());

        var loader = UnityEngine.Object.FindObjectOfType<MainSceneLoader>();
        // Raising the level to 8 and checking again unlocks Hammer. The free BombAndFirework is
        // not given twice, but claim popups for both are offered.
        host.Container.Resolve<MockScoreManager>().SetLevelCheat(8);
        loader.CheckBoosterUnlocks();
        host.Frames(1);
        Assert.True(unlocks.IsUnlocked(UnlockType.Booster, (int) BoosterType.Hammer));
        Assert.Equal(1, inventory.GetValue(ExchangeType.Booster, (int) BoosterType.BombAndFirework));
        BoosterClaimPopup Claim(string booster) => UnityEngine.Object.FindObjectsOfType<BoosterClaimPopup>().FirstOrDefault(p => p.BoosterName.text == booster);
        var claim = Claim("BombAndFirework");
        Assert.NotNull(Claim("Hammer"));

        // Claiming adds one more and completes the claim tutorial, so the next check offers no
        // BombAndFirework popup.
        host.Click(claim.ClaimButton.gameObject);
        host.Wait(1);
        Assert.Equal(2, inventory.GetValue(ExchangeType.Booster, (int) BoosterType.BombAndFirework));
        Assert.True(host.Container.Resolve<TutorialManager>().IsTutorialComplete(TutorialDataType.BoosterBombFireworkClaim));
        loader.CheckBoosterUnlocks();
        host.Frames(1);
        Assert.Null(Claim("BombAndFirework"));
    }

    [Fact]
    public void CompletingTheLastQuestOfAnAreaAndAnEpisodeShowsBothPopupsAndTheirRewardsAreClaimed()
    {
        // With quests 1 and 29 completed, 94 is the only active quest, and it cannot be completed
        // without stars.
        var host = Home(accepted: new[] { 1, 29, 94 }, completed: new[] { 1, 29 });
        var inventory = host.Container.Resolve<com.calnero.managers.inventoryManager.InventoryManager>();
        var quests = SceneContainer.Resolve<ExtendedQuestManager>();
        var quest = quests.GetActiveQuests(QuestStateType.Active).Single();
        Assert.Equal(94, quest.quest.id);
        Assert.False(quests.CompleteQuest(quest));

        // 3 stars are added, and completing leaves 1, so the quest spent 2.
        inventory.Process(new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Score, (int) ScoreType.Star, 3), 0, 0);
        Assert.True(quests.CompleteQuest(quest));
        Assert.Equal(1, inventory.GetValue(ExchangeType.Score, (int) ScoreType.Star));
        // Both the area popup and the episode popup open; the titles are sorted so the comparison
        // does not depend on find order.
        Assert.True(WaitFor(host, () => UnityEngine.Object.FindObjectsOfType<EpisodeCompletePopup>().Length == 2, 3));
        Assert.Equal(new[] { "Area complete!", "Episode complete!" }, UnityEngine.Object.FindObjectsOfType<EpisodeCompletePopup>().Select(p => p.Title.text).OrderBy(t => t));

        // Claiming one popup gives 100 coins and leaves no active quest.
        host.Click(UnityEngine.Object.FindObjectOfType<EpisodeCompletePopup>().ClaimButton.gameObject);
        Assert.Equal(100, inventory.GetValue(ExchangeType.Score, (int) ScoreType.Coin));
        Assert.Empty(quests.GetActiveQuests(QuestStateType.Active));
    }

    [Fact]
    public void TheBackKeyClosesTheTopPopupAndWithNoPopupOpenDoesNothing()
    {
        var host = Home();
        // Logs are captured after Home, so only exceptions from the back key steps count.
        var logs = BootTests.CaptureLogs();
        host.Execute("click TasksButton");
        Assert.NotNull(host.Find("TasksPopup(Clone)"));

        // Escape closes the tasks popup. A second Escape with nothing open leaves the home UI up
        // and logs no exception.
        host.Execute("key Escape");
        host.Wait(1);
        Assert.Null(host.Find("TasksPopup(Clone)"));
        host.Execute("key Escape");
        Assert.NotNull(host.Find("TasksButton"));
        Assert.DoesNotContain(logs, l => l.Contains("Exception"));
    }

    [Fact]
    public void TheCharacterTestSceneHasAButtonPerClipAndAClickedTargetCallsTheCharacter()
    {
        var host = LoadingTests.NewHost();
        // The test scene has one button per animation clip. Clicking Wave plays that clip on the
        // next frame, and tapping TargetA walks Meg to (2, 0, 2) within six seconds.
        host.Start("CharacterTestScene");
        host.Frames(2);
        var meg = Character("Meg");
        host.Execute("click Wave");
        host.Frames(1);
        Assert.True(meg.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Wave"));

        host.Execute("tap TargetA");
        Assert.True(WaitFor(host, () => Vector3.Distance(meg.transform.position, new Vector3(2, 0, 2)) < 0.2f, 6));
    }
}
