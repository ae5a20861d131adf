/*
 * Exercises the cutscene test and editor scenes and the content helpers that store cutscenes,
 * levels and generic items on the test backend. Served builds a one-step cutscene with a
 * half-second wait, so one second of host time lets it finish. The scene tests start a fresh host
 * on a named scene, drive its buttons and dropdowns with host commands, and read the scene state
 * back. The helper test passes success and error callbacks to each request and counts errors to
 * see which calls fail. The last test writes template files through menu commands and reads them
 * from Application.persistentDataPath.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cs;
using Host;
using Match3;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static HomeSceneTests;

public class CutsceneToolsTests
{
    /// <summary>
    /// These collection initializers call Add on the existing data list and parameters dictionary,
    /// so both must already be created by their constructors.
    /// </summary>
    static CutsceneData Served(string name) => new CutsceneData
    {
        name = name,
        data = { new CutsceneCommandData { commandName = "CutsceneWait", parameters = { ["Duration"] = "0.5" } } }
    };

    static bool Running => SceneContainer.Resolve<CutsceneManager>().IsAnyCutsceneRunning();

    [Fact]
    public void TheTestScenePlaysLocalAndServedCutscenesProgressesToAQuestAndShowsTheLocators()
    {
        var host = LoadingTests.NewHost();
        host.Start("CutsceneTestScene");
        host.Wait(2);
        Assert.NotNull(GameObject.Find("ItemRoot/Cafe"));

        // With the id field empty, the Play button starts nothing. After DuckIdle is typed it
        // starts at once and ends within six seconds.
        host.Execute("click PlayLocalButton");
        Assert.False(Running);
        host.Execute("type CutsceneIdField DuckIdle");
        host.Execute("click PlayLocalButton");
        Assert.True(Running);
        Assert.True(WaitFor(host, () => !Running, 6));

        CutsceneData served = null;
        // served is read on the next line, so this test expects the success callback to have run
        // before Create returns.
        new CutsceneApiRequester().Create(Served("served"), c => served = c, Assert.Fail);
        // A served cutscene plays by either its numeric id or its name, and both keys are expected
        // to load the cutscene named served.
        foreach (var key in new[] { served.id.ToString(), "served" })
        {
            host.Execute("type CutsceneIdField " + key);
            host.Execute("click PlayServerButton");
            Assert.Equal("served", SceneContainer.Resolve<CutsceneManager>().currentCutscene.CutSceneId);
            host.Wait(1);
            Assert.False(Running);
        }

        // Sofa skin 2 is saved before progressing to quest 29, and the progress step then shows
        // Sofa_Skin_3.
        host.Container.Resolve<SkinInfoManager>().SetSkinSelected(8, 2);
        host.Execute("type QuestIdField 29");
        host.Execute("click ProgressToQuestButton");
        Assert.NotNull(GameObject.Find("Sofa/Visual/Sofa_Skin_3"));

        var door = GameObject.Find("Cafe_Locators/Door");
        // The toggle flips locator sprite visibility, and two clicks return the Door sprite to
        // hidden.
        host.Execute("click LocatorToggle");
        Assert.True(door.GetComponent<SpriteRenderer>().enabled);
        host.Execute("click LocatorToggle");
        Assert.False(door.GetComponent<SpriteRenderer>().enabled);

        var canvas = Object.FindObjectOfType<CutsceneTestCanvasController>();
        // Reload destroys this scene's canvas controller. Unity's overloaded == then reports the
        // destroyed object as null.
        host.Execute("click ReloadButton");
        host.Frames(1);
        Assert.True(canvas == null);
        Assert.Equal("CutsceneTestScene", SceneManager.GetActiveScene().name);
        host.Execute("click EditorButton");
        host.Frames(1);
        Assert.Equal("CutsceneEditorSceneFixed", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheEditorSelectsTheChosenLocatorAndItsPanelStopsTheCamera()
    {
        var host = LoadingTests.NewHost();
        host.Start("CutsceneEditorSceneFixed");
        host.Wait(2);
        foreach (var area in new[] { "Cafe", "Kitchen", "Garden" }) Assert.NotNull(GameObject.Find("ItemRoot/" + area));
        var selection = Object.FindObjectOfType<CSELocatorSelectionController>();
        // The selection starts on the Door locator.
        Assert.Equal("Door", selection.SelectedLocator.name);

        // With type IdleWalkMapLocator, the selected locator's grandparent is MegWalk1.
        host.Execute("choose LocatorTypeDropdown IdleWalkMapLocator");
        Assert.Equal("MegWalk1", selection.SelectedLocator.transform.parent.parent.name);
        host.Execute("choose LocatorTypeDropdown MapLocator");
        host.Execute("choose LocatorDropdown Window");
        Assert.Equal("Window", selection.SelectedLocator.name);
        Assert.True(selection.SelectedLocator.GetComponent<SpriteRenderer>().enabled);
        // Changing the area to Kitchen moves the selection to StoveFront.
        host.Execute("choose AreaDropdown Kitchen");
        Assert.Equal("StoveFront", selection.SelectedLocator.name);

        var camera = Camera.main.transform.position;
        // A swipe over the editor panel must leave the camera exactly where it was.
        host.Execute("swipe EditorPanel 1000 960");
        Assert.Equal(camera, Camera.main.transform.position);
    }

    [Fact]
    public void TheContentHelpersKeepCutscenesLevelsAndItemsAndErrorsReachTheErrorCallback()
    {
        var host = LoadingTests.StartHost();
        var errors = new List<string>();

        var cutscenes = new CutsceneApiRequester();
        CutsceneData saved = null, found = null;
        List<CutsceneData> all = null;
        // Every result is read right after its call, so these callbacks are expected to run before
        // each call returns.
        cutscenes.Create(Served("first"), c => saved = c, errors.Add);
        saved.comment = "changed";
        cutscenes.Update(saved, c => found = c, errors.Add);
        Assert.Equal("changed", found.comment);
        cutscenes.Read("name", "first", c => found = c, errors.Add);
        Assert.Equal(saved.id, found.id);
        // Reading a name that does not exist goes to the error callback; this is the first of
        // three expected errors.
        cutscenes.Read("name", "none", c => found = null, errors.Add);
        Assert.Single(errors);
        cutscenes.Read(list => all = list, errors.Add);
        Assert.Single(all);
        // Updating the deleted cutscene fails, so found keeps the value set by Delete; this is the
        // second error.
        cutscenes.Delete(saved.id, c => found = c, errors.Add);
        cutscenes.Update(saved, c => found = null, errors.Add);
        Assert.NotNull(found);

        var levels = new ContentLevelHelper();
        Level level = null;
        // Level 3 is posted with height 6, then replaced under a new name with the same data, so
        // the read gives ("three b", 6).
        levels.Post(new Level(3, "jdoe", "three", "master", "A", 1, "NormalLevel", new LevelData { width = 5, height = 6 }), l => level = l, errors.Add);
        levels.Put(level.id, new Level(3, "jdoe", "three b", "master", "A", 1, "NormalLevel", level.data), l => level = l, errors.Add);
        levels.Get(level.id, l => level = l, errors.Add);
        Assert.Equal(("three b", 6), (level.name, level.data.height));
        List<Level> levelList = null;
        levels.Get(l => levelList = l, errors.Add, "group=A");
        Assert.Single(levelList);
        string message = null;
        levels.Delete(level.id, m => message = m, errors.Add);
        Assert.NotNull(message);
        // Getting the deleted level fails, so level keeps its earlier value; this is the third
        // error.
        levels.Get(level.id, l => level = null, errors.Add);
        Assert.NotNull(level);

        var items = new GenericBackendHelper();
        string reply = null;
        // Items are keyed by type and itemId. A Put with the same keys replaces the text, so the
        // Get returns b, and a Get by type alone returns a JSON array.
        items.Post("{\"type\":\"tip\",\"itemId\":\"7\",\"text\":\"a\"}", r => reply = r);
        items.Put("{\"type\":\"tip\",\"itemId\":\"7\",\"text\":\"b\"}", r => reply = r);
        items.Get("tip", "7", r => reply = r);
        Assert.Equal("b", (string) JArray.Parse(reply)[0]["text"]);
        items.Delete("tip", "7", r => reply = r);
        items.Get("tip", r => reply = r);
        Assert.Empty(JArray.Parse(reply));

        // Stopping the content server makes the next read fail, the fourth error.
        Assert.Equal(3, errors.Count);
        host.Content.Stop();
        cutscenes.Read(list => all = null, errors.Add);
        Assert.Equal(4, errors.Count);
    }

    [Fact]
    public void TheEditorToolsWriteTheTemplatesAndListACharactersAnimations()
    {
        var host = LoadingTests.NewHost();
        host.Start("CutsceneEditorSceneFixed");
        host.Frames(1);
        host.Execute("menu Tools SaveSkinGroupCollection");
        host.Execute("menu Tools SaveItemDataCollection");
        var skins = JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "SkinGroupCollection.json")));
        Assert.Equal("LSofa_Skin_2", (string) skins["skinGroups"][0]["skinList"][1]["name"]);
        var items = JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "ItemDataCollection.json")));
        Assert.Equal("Lsofa", (string) items["itemList"][0]["templateName"]);

        Assert.Contains("MegFinal", CSECharacterHelper.GetCharacterList());
        var animations = CSECharacterHelper.GetAnimationListOfCharacter("MegFinal");
        Assert.Contains(animations, a => a.name == "Wave" && !a.isLoopable);
        Assert.Contains(animations, a => a.name == "Clap" && a.isLoopable);
    }
}
