/*
 * Xunit tests check scene loading through LoadingManager.Instance. A load first swaps in the new
 * scene while the curtain stays closed, and the load stays open until SceneReadySignal fires. A
 * load that cannot complete still ends, and a second Load during a running one is ignored. Every
 * host gets its own data folder, named by a fresh Guid in the temp directory, so no two tests
 * share saved state.
 */
using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class LoadingTests
{
    /// <summary>A host on a fresh data folder.</summary>
    public static GameHost NewHost() =>
        new GameHost(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N")));

    public static GameHost StartHost()
    {
        var host = NewHost();
        host.Start();
        return host;
    }

    [Fact]
    public void LoadSwapsScenesBehindTheCurtainAndOpensItWhenTheNewSceneIsReady()
    {
        var host = StartHost();
        host.Wait(1);
        // The load swaps MainScene in for PreLoader right away, but it stays open until the ready
        // signal below fires.
        LoadingManager.Instance.Load("MainScene");
        host.Wait(1);

        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.False(SceneManager.GetSceneByName("PreLoader").IsValid());
        var curtain = Object.FindObjectOfType<LoadingAnimation>();
        Assert.True(curtain.Closed);
        Assert.True(LoadingManager.Instance.IsLoading());

        // The signal from the container is what opens the curtain, unloads LoadingScene and ends
        // the load.
        host.Container.Resolve<SceneReadySignal>().Fire();
        host.Wait(1);

        Assert.False(SceneManager.GetSceneByName("LoadingScene").IsValid());
        Assert.False(curtain.Closed);
        Assert.False(LoadingManager.Instance.IsLoading());
        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ALoadThatFailsEndsSoTheNextLoadRuns()
    {
        var host = HomeSceneTests.Home();
        // The second scene in this pair keeps the load from completing, yet the load still ends
        // within 1 s, and the next Load then runs as usual.
        LoadingManager.Instance.Load("Match3Scene", "CharacterTestScene");
        host.Wait(1);
        Assert.False(LoadingManager.Instance.IsLoading());
        LoadingManager.Instance.Load("Match3Scene");
        Assert.True(HomeSceneTests.WaitFor(host, () => SceneManager.GetActiveScene().name == "Match3Scene", 5));
    }

    [Fact]
    public void LoadIsIgnoredWhileALoadIsRunning()
    {
        var host = StartHost();
        LoadingManager.Instance.Load("MainScene");
        // This call is dropped, so PreviousScene stays PreLoader, the scene the first load left.
        LoadingManager.Instance.Load("PreLoader");
        host.Wait(2);

        Assert.Equal("MainScene", SceneManager.GetActiveScene().name);
        Assert.Equal("PreLoader", LoadingManager.Instance.PreviousScene);
    }
}
