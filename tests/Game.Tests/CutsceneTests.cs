/*
 * Drives cutscenes end to end through a game host. Each test builds or names a cutscene, plays it
 * through the CutsceneManager of the scene container, and advances frames or seconds on the host.
 * It then checks scene objects, UI text and saved data. Steps and Step build CutsceneData inline
 * from command names and parameter pairs. Play and Running reach the manager of whichever scene is
 * active through SceneContainer. All tests but the first start from HomeSceneTests.Home, and waits
 * are chosen around the durations given in the step parameters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.calnero.puzzlecafe;
using FluxCore.DataGenerator;
using Host;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static HomeSceneTests;

public class CutsceneTests
{
    /// <summary>A cutscene made of commands, each a name and its parameters as key, value, key, value...</summary>
    static CutsceneData Steps(params (string command, string[] parameters)[] commands)
    {
        var data = new CutsceneData { name = "test" };
        foreach (var (command, parameters) in commands)
        {
            var step = new CutsceneCommandData { commandName = command };
            // Parameters are read in pairs, so the array must have an even length; with an odd
            // count the last key reads i + 1 past the end and throws IndexOutOfRangeException.
            for (int i = 0; i < parameters.Length; i += 2) step.AddParam(parameters[i], parameters[i + 1]);
            data.data.Add(step);
        }
        return data;
    }

    /// <summary>
    /// Pairs a command name with its flat parameter list, so a call reads Step("CutsceneWait",
    /// "Duration", "0.5") inside Steps.
    /// </summary>
    static (string, string[]) Step(string command, params string[] parameters) => (command, parameters);

    /// <summary>
    /// The manager is resolved from the active scene's container at call time, so the cutscene
    /// plays in whichever scene is loaded when Play is called.
    /// </summary>
    static IPromise Play(CutsceneData data) => SceneContainer.Resolve<CutsceneManager>().PlayCutSceneByData(data);

    /// <summary>
    /// Evaluated fresh on each read, so WaitFor conditions see the manager of the current scene
    /// even after a scene change.
    /// </summary>
    static bool Running => SceneContainer.Resolve<CutsceneManager>().IsAnyCutsceneRunning();

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so a missing label throws
    /// NullReferenceException here instead of failing an assertion.
    /// </summary>
    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    [Fact]
    public void TheOpeningCutsceneRunsItsStepsAndEndsLoadingMatch3()
    {
        // Logs are captured before the host starts, so the CustomerManager pause and resume lines
        // written during the cutscene are kept for the final check.
        var logs = BootTests.CaptureLogs();
        var host = LoadingTests.StartHost();
        var signals = new List<bool>();
        Assert.True(WaitFor(host, () => SceneManager.GetActiveScene().name == "MainScene", 3));
        // The listener is added only once MainScene is active, because the signal is resolved from
        // that scene's container.
        SceneContainer.Resolve<CutsceneSignal>().Listen(signals.Add);
        Assert.True(WaitFor(host, () => Running, 3));
        // The HUD is expected to be absent while the opening cutscene runs.
        Assert.Null(GameObject.Find("HudCanvas"));

        var meg = GameObject.Find("MegFinal").transform;
        // Meg's position and first line are checked only after her balloon shows, which may take
        // up to ten seconds.
        Assert.True(WaitFor(host, () => meg.GetComponent<CharacterControl>().SpeechBalloon.gameObject.activeSelf, 10));
        Assert.Equal(new Vector3(2, 0, -1), meg.position);
        Assert.Equal("Hello, welcome in!", meg.GetComponent<CharacterControl>().SpeechBalloon.GetComponentInChildren<Text>().text);
        // Makes the blank-name attempt happen only at the first name popup; later popups get a
        // real name straight away.
        var blankRefused = false;
        // Advances one frame per pass for up to 60 seconds of game time until Match3Scene loads.
        // Each pass either fills a name popup or taps Next.
        for (var end = Time.time + 60; SceneManager.GetActiveScene().name != "Match3Scene" && Time.time < end; host.Frames(1))
        {
            if (GameObject.Find("NameField") != null)
            {
                if (!blankRefused)
                {
                    // The trailing spaces type a blank name, and after OK the popup is expected to
                    // still be open.
                    host.Execute("type NameField  ");
                    host.Execute("click OkButton");
                    host.Wait(0.5f);
                    Assert.NotNull(GameObject.Find("NameEnterPopup(Clone)"));
                    blankRefused = true;
                }
                // The player popup and the pet popup share the NameField and OkButton names. The
                // pet popup gets Rex and the other gets Alice, matching the saved data checked
                // after the loop.
                host.Execute("type NameField " + (GameObject.Find("PetNameEnterPopup(Clone)") ? "Rex" : "Alice"));
                host.Execute("click OkButton");
                host.Wait(0.5f);
            }
            else if (GameObject.Find("Next") != null) host.Execute("click Next");
        }

        // Exactly two signals are expected: true when the cutscene starts, then false when it
        // ends.
        Assert.Equal(new[] { true, false }, signals);
        Assert.Equal("Match3Scene", SceneManager.GetActiveScene().name);
        var common = host.Container.Resolve<DataManager>().GetFluxData<FluxCommonData>("Common");
        Assert.Equal(("Alice", "Rex"), (common.Name, common.PetName));
        // Only lines starting with CutsceneManager's customer prefix are compared, so other log
        // output does not affect the check.
        Assert.Equal(new[] { "CustomerManager Pause.", "CustomerManager Resume." }, logs.Where(l => l.StartsWith("CustomerManager")));
    }

    [Fact]
    public void ADialogShowsItsSpeechesInOrderWithTheirSpeakersAndItsLastTapEndsTheStep()
    {
        var host = Home();
        var meg = GameObject.Find("MegFinal").GetComponent<CharacterControl>();
        // A single StartDialog step is played. One frame later the window exists but its text has
        // not begun typing.
        var step = Play(Steps(Step("StartDialog", "DialogId", "A1_Task0")));
        host.Frames(1);
        Assert.Equal("", Text("Speech/Text"));
        // After one second the first speech has typed out in full. By then Meg shows on the left
        // with her emotion icon and the background image, and her map balloon shows an ellipsis.
        host.Wait(1);
        Assert.Equal("Welcome to my café!", Text("Speech/Text"));
        Assert.Equal("meg_image", GameObject.Find("SpeakerLeft/Image").GetComponent<Image>().sprite.name);
        Assert.Equal("Meg", Text("SpeakerLeft/Name/Text"));
        Assert.Equal("thinkMark_0", GameObject.Find("SpeakerLeft/Emotion").GetComponentInChildren<SpeakerEmotion>().Item.sprite.name);
        Assert.Equal("cafe_day", GameObject.Find("Background/Image").GetComponent<Image>().sprite.name);
        Assert.Equal("...", meg.SpeechBalloon.GetComponentInChildren<Text>().text);
        Assert.True(meg.SpeechBalloon.gameObject.activeSelf);

        // The first tap while the text types out only finishes it.
        host.Execute("click Next");
        host.Wait(0.3f);
        // Assert.StartsWith takes the expected prefix first, so this checks that the partly typed
        // text on screen is a prefix of the full line; the next assertion shows it is not yet
        // complete.
        Assert.StartsWith(Text("Speech/Text"), "What a lovely place. Who runs it?");
        Assert.NotEqual("What a lovely place. Who runs it?", Text("Speech/Text"));
        // The second tap completes the typing with no frame wait in between.
        host.Execute("click Next");
        Assert.Equal("What a lovely place. Who runs it?", Text("Speech/Text"));
        Assert.Equal("Janet", Text("SpeakerRight/Name/Text"));
        host.Wait(1);
        // Meg's map balloon hides once the speaker has switched to Janet on the right.
        Assert.False(meg.SpeechBalloon.gameObject.activeSelf);

        // The cutscene is still running after this tap. The tap after it is the last one: it
        // closes DialogWindow and ends the step.
        host.Execute("click Next");
        host.Wait(1.5f);
        Assert.True(Running);
        host.Execute("click Next");
        host.Wait(1);
        Assert.Null(GameObject.Find("DialogWindow(Clone)"));
        Assert.False(Running);
    }

    [Fact]
    public void ChosenSkinsChangeTheItemsAreKeptAndAVisitorsSeatFollowsTheChair()
    {
        var host = Home();
        var skins = host.Container.Resolve<SkinInfoManager>();
        // Item 8 is the sofa. Clicking a skin button shows that skin at once, and Confirm ends the
        // step and saves the choice.
        Play(Steps(Step("StartSkinSelection", "ItemId", "8")));
        host.Frames(1);
        host.Execute("click Sofa_Skin_3");
        Assert.True(GameObject.Find("Sofa/Visual/Sofa_Skin_3") != null);
        host.Execute("click Confirm");
        Assert.False(Running);
        // The Sofa_Skin_3 button is stored as selected skin 2 for item 8.
        Assert.Equal(2, skins.GetSelectedSkin(8));

        // A visitor seated on a chair of the set keeps a seat of that chair in its new skin.
        var characters = SceneContainer.Resolve<CharacterManager>();
        var seat = GameObject.Find("ChairA1").GetComponentInChildren<ItemSitMapLocator>();
        // The visitor is placed on the chair's sit locator with JanetIdle as its cutscene. Two
        // frames let the character spawn and take the seat.
        characters.AddVisitor("Janet", seat, 0, "JanetIdle");
        characters.CreateVisitorCharacters();
        host.Frames(2);
        var janet = GameObject.Find("Janet").GetComponent<CutsceneCharacterAI>();
        // The visitor holds the locator group that is the seat's parent, not the sit locator
        // itself.
        Assert.Equal(seat.transform.parent.GetComponent<MapLocatorGroupComponent>(), janet.GetCurrentLocator());
        // The skin controllers of items 3, 4, 6 and 7 are offered together as one set, with the
        // data of skin set 1.
        SceneContainer.Resolve<SkinSelectionUIHelper>().StartSkinSetSelection(
            new[] { 3, 4, 6, 7 }.Select(id => SceneContainer.Resolve<AreaLoader>().GetItem(SceneContainer.Resolve<ItemDataManager>().GetItemById(id)).VisualController.SkinController).ToList(),
            skins.GetSkinSetData(1));
        // Janet's renderer is hidden while the set is being chosen and comes back after Confirm.
        Assert.False(GameObject.Find("Janet/Renderer"));
        host.Execute("click Set 1.2");
        host.Execute("click Confirm");
        Assert.True(GameObject.Find("Janet/Renderer"));
        var newSeat = GameObject.Find("ChairA1/Visual/Chair_Skin_2").GetComponentInChildren<MapLocatorGroupComponent>();
        // After the chair changes skin, the held group is the one under Chair_Skin_2, so the
        // visitor moved with the new visual.
        Assert.Equal(newSeat, janet.GetCurrentLocator());
        Assert.Equal(1, skins.GetSelectedSkin(7));

        // Restarting loads from saved data, so both chosen skins are expected to still show five
        // seconds later.
        host.Start();
        host.Wait(5);
        Assert.NotNull(GameObject.Find("Sofa/Visual/Sofa_Skin_3"));
        Assert.NotNull(GameObject.Find("ChairB2/Visual/Chair_Skin_2"));
    }

    [Fact]
    public void VisualStatesSubCutscenesTransitionsTasksUnlocksAndCustomersRunAsSteps()
    {
        var host = Home();
        var sofa = GameObject.Find("Sofa/Visual").GetComponent<MapItemSkinController>();
        // The steps run one after another, and the waits below are timed against their durations:
        // the visual state first, then a 0.5 s wait, then the sub-cutscene.
        Play(Steps(
            Step("SetItemVisualState", "AreaId", "1", "ItemId", "8", "CommandType", "SetSkin", "index", "1"),
            Step("CutsceneWait", "Duration", "0.5"),
            Step("SubCutscene", "TaskGroupId", "quest1_done"),
            Step("SomeTimeLaterTransition", "IsHideMode", "true", "TransitionDuration", "0.2", "TextDuration", "0.4"),
            Step("SomeTimeLaterTransition", "IsHideMode", "false", "TransitionDuration", "0.2", "TextDuration", "0.4"),
            Step("NewTaskIntroduce"),
            Step("FoodUnlock", "FoodId", "3"),
            Step("CharacterUnlock", "CharacterId", "2"),
            Step("CharacterKeepAfterCutscene", "CharacterName", "Janet", "LocatorAreaId", "1", "LocatorName", "Window", "RotationY", "90", "CutsceneName", "JanetIdle"),
            Step("SpawnCustomer"),
            Step("PlayCustomMapAnimation", "PrefabName", "Confetti", "Duration", "0.5"),
            Step("StartFoodUnlockProcess", "FoodId", "4")));
        host.Frames(2);
        // Two frames in, SetItemVisualState shows skin 1 on the sofa.
        Assert.Equal(1, sofa.CurrentSkin);
        Assert.NotNull(GameObject.Find("Sofa_Skin_1"));
        host.Wait(1);
        Assert.NotNull(GameObject.Find("Sofa/Visual/Sofa_Skin_2"));
        host.Wait(1);
        // By two seconds the sofa is back to skin 0, and the saved selection for item 8 is still
        // 0, so the visual-state step did not change the chosen skin.
        Assert.Equal(0, sofa.CurrentSkin);
        Assert.Equal(0, host.Container.Resolve<SkinInfoManager>().GetSelectedSkin(8));
        // The hide transition leaves SomeTimeLaterCanvas up; the show transition has removed it by
        // the time the task popup appears.
        Assert.NotNull(GameObject.Find("SomeTimeLaterCanvas"));

        Assert.True(WaitFor(host, () => GameObject.Find("TaskIntroducePopup(Clone)") != null, 3));
        Assert.Equal("Open the café (1 stars)", Text("TaskIntroducePopup(Clone)/Tasks"));
        Assert.Null(GameObject.Find("SomeTimeLaterCanvas"));
        // Closing the popup lets the unlock, keep, customer and animation steps run. The last step
        // then waits for the locked food entry to be tapped.
        host.Execute("click OkButton");
        Assert.True(WaitFor(host, () => GameObject.Find("Hot cocoa (locked)") != null, 2));
        var foods = host.Container.Resolve<FoodManager>();
        Assert.True(foods.IsUnlocked(3));
        Assert.True(host.Container.Resolve<CharacterInfoManager>().IsUnlocked("2"));
        Assert.True(SceneContainer.Resolve<CharacterManager>().IsCharacterVisiting("Janet"));
        Assert.NotEmpty(Object.FindObjectsOfType<CustomerAI>());
        // The confetti prefab is gone once its 0.5 s duration has passed.
        Assert.Null(GameObject.Find("Confetti(Clone)"));
        // Tapping the locked entry unlocks food 4, which finishes the last step and ends the
        // cutscene.
        host.Execute("click Hot cocoa (locked)");
        host.Frames(1);
        Assert.True(foods.IsUnlocked(4));
        Assert.False(Running);
    }

    [Fact]
    public void WhenTheDeviceAndTheCloudDataDifferThePlayerChoosesWhichToKeep()
    {
        var host = Home();
        var uid = host.Container.Resolve<FluxCore.FluxManager>().GetFluxAppUID();
        // The backend is stopped so the device-side name change cannot reach the cloud. The cloud
        // copy is then changed directly, so the two differ at the next start.
        host.Backend.Stop();
        var data = host.Container.Resolve<DataManager>();
        var common = data.GetFluxData<FluxCommonData>("Common");
        common.Name = "Device";
        data.SyncFluxData("Common", common, false);
        host.Backend.Change(s => s["users"][uid]["data"]["Common"]["Name"] = "Cloud");

        host.Start();
        // The popup may take up to eight seconds. One more frame fills its labels, and the local
        // side shows Level 2 from Home's default level.
        Assert.True(WaitFor(host, () => GameObject.Find("LoadDataSelectionPopup(Clone)") != null, 8));
        host.Frames(1);
        Assert.Equal("Level 2", Text("Local"));
        // Choosing the cloud copy updates the data manager at once. One second later the cloud
        // still holds Cloud, so the device copy did not overwrite it.
        host.Execute("click CloudButton");
        Assert.Equal("Cloud", host.Container.Resolve<DataManager>().GetFluxData<FluxCommonData>("Common").Name);
        host.Wait(1);
        Assert.Equal("Cloud", (string) host.Backend.Read(s => s["users"][uid]["data"]["Common"]["Name"]));
    }

    [Fact]
    public void CommandsRunOneAfterAnotherAndAPausedCutsceneStartsNoFurtherOne()
    {
        var host = Home();
        var manager = SceneContainer.Resolve<CutsceneManager>();
        // GetCutscene builds the cutscene without playing it through the manager, so this test
        // drives Start, Pause and Resume itself.
        var cutscene = manager.GetCutscene(Steps(Step("CutsceneWait", "Duration", "1"), Step("CutsceneWait", "Duration", "1")));
        var done = false;
        cutscene.Start().Then(() => done = true);
        // Start begins the first command at once; the second stays Idle until the first completes.
        Assert.Equal(CutsceneCommand.State.Started, cutscene.commandList[0].CurrentState);
        Assert.Equal(CutsceneCommand.State.Idle, cutscene.commandList[1].CurrentState);
        host.Wait(0.5f);
        // Pausing at 0.5 s lets the running wait finish but starts no next command. One second
        // later the first is Completed and the second is still Idle.
        cutscene.Pause();
        host.Wait(1);
        Assert.Equal(CutsceneCommand.State.Completed, cutscene.commandList[0].CurrentState);
        Assert.Equal(CutsceneCommand.State.Idle, cutscene.commandList[1].CurrentState);
        // Resume starts the next command synchronously. Waiting 1.1 s covers its one-second wait
        // with a margin.
        cutscene.Resume();
        Assert.Equal(CutsceneCommand.State.Started, cutscene.commandList[1].CurrentState);
        host.Wait(1.1f);
        Assert.True(done);
        Assert.Equal(Cutscene.State.Completed, cutscene.CurrentState);
    }

    [Fact]
    public void DecimalParametersReadTheSameWhereTheDeviceUsesADecimalComma()
    {
        var host = Home();
        var culture = CultureInfo.CurrentCulture;
        // de-DE uses a comma for decimals and reads a dot as a group separator. A
        // culture-dependent parse of "0.5" would therefore give a different duration, but the step
        // must still end within a second.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Play(Steps(Step("CutsceneWait", "Duration", "0.5")));
            host.Wait(1);
            Assert.False(Running);
        }
        finally
        {
            // Restored in finally so that later tests on this thread run under the original
            // culture even when an assertion fails.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ASecondCutsceneIsRefusedWhileOneRunsAndAMissingOneEndsAtOnce()
    {
        var host = Home();
        var manager = SceneContainer.Resolve<CutsceneManager>();
        var missing = false;
        // An unknown name resolves its promise synchronously and leaves nothing running.
        manager.PlayCutsceneByName("nothing").Then(() => missing = true);
        Assert.True(missing);
        Assert.False(manager.IsAnyCutsceneRunning());

        manager.PlayCutsceneByName("KyleIdle");
        Assert.Equal("KyleIdle", manager.currentCutscene.CutSceneId);
        var refused = false;
        // A second play while KyleIdle runs rejects its promise and leaves the current cutscene in
        // place.
        manager.PlayCutsceneByName("DuckIdle").Catch(e => refused = true);
        Assert.True(refused);
        Assert.Equal("KyleIdle", manager.currentCutscene.CutSceneId);
        // ResumeCutscene returns false when nothing is paused. PauseCutscene returns true and
        // turns item interaction off, and interaction is on again once the resumed cutscene ends.
        Assert.False(manager.ResumeCutscene());
        Assert.True(manager.PauseCutscene());
        Assert.False(SceneContainer.Resolve<ItemInteractionManager>().IsEnabled);
        Assert.True(manager.ResumeCutscene());
        Assert.True(WaitFor(host, () => !manager.IsAnyCutsceneRunning(), 6));
        Assert.True(SceneContainer.Resolve<ItemInteractionManager>().IsEnabled);
    }
}
