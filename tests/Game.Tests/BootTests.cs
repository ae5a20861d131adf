/*
 * Boots the game on a host and checks the startup path: a first start reaches MainScene with the
 * preloader unloaded, a brand-new user, and action 10300 both logged and stored; a second start
 * keeps the same player; an offline start stays in PreLoader behind a no-connection popup; and a
 * player the backend has dropped is shown a confirmation popup.
 */
using System.Collections.Generic;
using FluxCore;
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    /// <summary>Collects the Debug.Log lines of a run.</summary>
    public static List<string> CaptureLogs()
    {
        var logs = new List<string>();
        // Assigning Sink replaces any earlier one, so only the list from the latest call fills,
        // and the log type is dropped.
        Debug.Sink = (type, text) => logs.Add(text);
        return logs;
    }

    [Fact]
    public void BootLoadsMainSceneThenUnloadsThePreloaderAndLogsTheLoadStatistics()
    {
        var logs = CaptureLogs();
        var host = LoadingTests.StartHost();
        host.Wait(3);

        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.True(host.Container.Resolve<FluxManager>().BrandNewUser);
        Assert.False(SceneManager.GetSceneByName("PreLoader").IsValid());
        Assert.Contains(logs, l => l.StartsWith("log action 10300") && l.Contains("IsNewUser"));
        Assert.Contains("10300", host.Backend.Read(s => s["logs"].ToString()));
    }

    [Fact]
    public void ASecondStartFindsTheSamePlayer()
    {
        var host = LoadingTests.StartHost();
        host.Wait(1);
        var uid = host.Container.Resolve<FluxManager>().GetFluxAppUID();

        // Start runs again on the same host, so the player made by the first run is expected back
        // rather than a new one.
        host.Start();
        host.Wait(1);

        var flux = host.Container.Resolve<FluxManager>();
        Assert.False(flux.BrandNewUser);
        Assert.Equal(uid, flux.GetFluxAppUID());
    }

    [Fact]
    public void WithNoConnectionWhileSigningInTheNoConnectionPopupIsShown()
    {
        var host = LoadingTests.NewHost();
        host.Offline = true;
        host.Start();
        host.Wait(1);

        Assert.NotNull(host.Find("NoConnectionPopup"));
        Assert.False(host.Container.Resolve<FluxManager>().IsReady());
        Assert.Equal("PreLoader", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AKeptPlayerTheBackendNoLongerHoldsIsAskedAtHomeToRestartAndOkQuitsTheGame()
    {
        // The before hook empties the backend's users object before home is reached.
        var host = HomeSceneTests.Home(before: h => h.Backend.Change(s => s["users"] = new Newtonsoft.Json.Linq.JObject()));

        Assert.NotNull(host.Find("ConfirmationPopup(Clone)"));
        Assert.False(PlayerPrefs.HasKey("FluxAppUserID"));
        Assert.False(host.Execute("click OkButton"));
    }
}
