/*
 * Drives the cheat popup through a host. The popup opens only when the four corners are tapped in
 * Key order with no wrong tap or pause between them, and not at all when the backend's
 * Cheat.Enabled setting is "0". The other tests enter the key and use one section each: level,
 * booster unlock, dialog titles, notification, gift counters, cutscene, intro and auto play. The
 * last test builds a friend row by hand.
 */
using System;
using System.Linq;
using com.calnero.localization.ui;
using FluxCore.DataGenerator;
using FluxCore.Social;
using Host;
using LocalNotifications;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CheatTests
{
    /// <summary>The cheat key's cells in order (7, 9, 3, 1 of a 3x3 grid counted from the bottom left): the four corners.</summary>
    static readonly string[] Key = { "tap 180 1700", "tap 900 1700", "tap 900 200", "tap 180 200" };

    /// <summary>
    /// Unity appends (Clone) to instantiated copies, so this finds the popup's copy by its scene
    /// name.
    /// </summary>
    static bool Open() => GameObject.Find("CheatPopup(Clone)") != null;

    static void Cheats(GameHost host)
    {
        foreach (var tap in Key) host.Execute(tap);
        host.Wait(0.5f);
    }

    [Fact]
    public void TheCheatKeyTappedInOrderOpensTheCheatsButAWrongCellAPauseOrCheatsOffStartItAgain()
    {
        var host = HomeSceneTests.Home(3);
        // A tap at 540 960, which lies between the corners' 180/900 and 200/1700, is slipped
        // between the second and third key taps, so the popup must stay shut.
        foreach (var tap in Key.Take(2).Append("tap 540 960").Concat(Key.Skip(2))) host.Execute(tap);
        Assert.False(Open());
        foreach (var tap in Key.Take(2)) host.Execute(tap);
        // A three-second wait splits an otherwise correct sequence, which must not open the popup
        // either.
        host.Wait(3);
        foreach (var tap in Key.Skip(2)) host.Execute(tap);
        Assert.False(Open());
        Cheats(host);
        Assert.True(Open());
        Assert.Contains("CheatLevel", GameObject.Find("CheatPopup(Clone)/Cheats").transform.Cast<Transform>().Select(t => t.name));

        // A fresh home whose backend sets Cheat.Enabled to "0" ignores the full key.
        host = HomeSceneTests.Home(3, before: h => h.Backend.Change(s => s["settings"]["Cheat.Enabled"] = "0"));
        Cheats(host);
        Assert.False(Open());
    }

    [Fact]
    public void TheCheatsSetTheLevelUnlockBoostersPlayACutsceneToggleDialogTitlesScheduleANotificationAndShowTheIntro()
    {
        var host = HomeSceneTests.Home(3);
        Cheats(host);
        host.Execute("type CheatLevel/LevelSet 8");
        host.Execute("click CheatLevel/Apply");
        Assert.Equal("Level 8", GameObject.Find("HudCanvas/Level").GetComponent<Text>().text);
        Assert.Equal(8, host.Container.Resolve<MockScoreManager>().GetLevel());
        // The test expects the Hammer to be unlocked at level 8 but not the RainbowHammer.
        Assert.True(host.Container.Resolve<UnlockManager>().IsUnlocked(UnlockType.Booster, (int) BoosterType.Hammer));
        Assert.False(host.Container.Resolve<UnlockManager>().IsUnlocked(UnlockType.Booster, (int) BoosterType.RainbowHammer));
        host.Execute("click CheatBoosterUnlock/Apply");
        // Range(1, 5) checks booster numbers 1 through 5 once the unlock cheat is applied.
        Assert.All(Enumerable.Range(1, 5), b => Assert.True(host.Container.Resolve<UnlockManager>().IsUnlocked(UnlockType.Booster, b)));

        host.Execute("click CheatDialog/TitleEnable");
        host.Execute("click CheatDialog/Apply");
        Assert.True(DialogDebugTitle.Active);
        host.Execute("click CheatDialog/TitleEnable");
        host.Execute("click CheatDialog/Apply");
        Assert.False(DialogDebugTitle.Active);

        var scheduled = LocalNotificationCenter.Scheduled.Count;
        host.Execute("type CheatNotification/delay 0");
        // Click is called directly, so Assert.Throws sees the ArgumentException that a zero delay
        // raises; the scheduled count must stay the same.
        Assert.Throws<ArgumentException>(() => host.Click(GameObject.Find("CheatNotification/Apply")));
        Assert.Equal(scheduled, LocalNotificationCenter.Scheduled.Count);
        host.Execute("type CheatNotification/delay 60");
        host.Execute("click CheatNotification/Apply");
        // With a delay of 60 the newest scheduled entry carries the fixed title.
        Assert.Equal("Notification Title", LocalNotificationCenter.Scheduled.Values.Last().Title);

        // The key is set first so that its removal by Clear Gift Counters can be seen.
        PlayerPrefs.SetString("SocialGiftTempData", "{}");
        host.Execute("click CheatGift/Clear Gift Counters");
        Assert.False(PlayerPrefs.HasKey("SocialGiftTempData"));

        host.Execute("click CheatCutscene/DuckIdle");
        host.Wait(0.5f);
        Assert.False(Open());
        Assert.Equal("DuckIdle", PlayerPrefs.GetString("CheatCutsceneKey"));
        // Playing the cutscene closes the popup. The key is re-entered inside WaitFor, with a
        // limit of 20, until the popup opens again, and its name field then shows the stored key.
        Assert.True(HomeSceneTests.WaitFor(host, () => { Cheats(host); return Open(); }, 20));
        Assert.Equal("DuckIdle", GameObject.Find("CheatCutscene/CutsceneName").GetComponent<InputField>().text);
        host.Execute("click CheatIntro/Apply");
        host.Wait(0.5f);
        Assert.False(Open());
        Assert.NotNull(GameObject.Find("IntroPopup(Clone)"));
    }

    [Fact]
    public void TheAutoPlayCheatStartsTheLevelsAutoPlay()
    {
        var host = Match3Tests.Level(2);
        Cheats(host);
        host.Execute("click CheatAutoPlay/Apply");
        host.Wait(0.5f);
        Assert.False(Open());
        Assert.IsType<AggressiveAgent>(AutoPlayManager.Instance.activeAgent);
        // Remaining moves falling below 25 within the wait shows that the agent is making moves.
        Assert.True(HomeSceneTests.WaitFor(host, () => LimitManager.Instance.GetRemainingMoves() < 25, 10));
    }

    [Fact]
    public void AFriendRowShowsTheFriendAndTellsItsListenerWhenPicked()
    {
        var host = HomeSceneTests.Home(2);
        // The row, name label, avatar, level label and toggle are built by hand, and Scenes.Set
        // gives each one to the item under the member name passed.
        var row = new GameObject("Friend", typeof(RectTransform), typeof(LifeRequestFriendItem));
        var name = row.AddComponent<SocialFriendNameLabel>();
        name.Label = row.AddComponent<Text>();
        var avatar = new GameObject("Avatar", typeof(RectTransform), typeof(SocialFriendAvatar)).GetComponent<SocialFriendAvatar>();
        avatar.Image = avatar.gameObject.AddComponent<Image>();
        var level = new GameObject("Level", typeof(RectTransform), typeof(Text), typeof(LocalizedLabelUI)).GetComponent<LocalizedLabelUI>();
        var toggle = new GameObject("Pick", typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>();
        var item = row.GetComponent<LifeRequestFriendItem>();
        Scenes.Set(item, "Avatar", avatar);
        Scenes.Set(item, "FriendNameLabel", name);
        Scenes.Set(item, "FriendLevel", level);
        Scenes.Set(item, "CheckMark", toggle);
        host.Frames(1);
        (FriendInfo, bool) told = default;
        item.OnSelect += (friend, picked) => told = (friend, picked);

        var anna = new FriendInfo { Uid = "f1", CommonData = new FluxCommonData { Name = "Anna", Level = 4 } };
        item.SetData(anna);
        Assert.Equal("Anna", name.Label.text);
        // The avatar's sprite is expected to be named after the friend's Uid.
        Assert.Equal("f1", avatar.Image.sprite.name);
        host.Click(toggle.gameObject);
        Assert.Equal((anna, true), told);
        Assert.True(item.IsSelected());
        item.SetState(false);
        // SetState(false) also reports to the listener, with the same friend and false.
        Assert.Equal((anna, false), told);
    }
}
