/*
 * Changes scenes through an additive loading scene hidden by a curtain. Load chains promises in
 * this order: load the loading scene, make it active, close the curtain, unload the old scene,
 * load the target scene, then make the target active. The constructor listens to SceneReadySignal,
 * so the curtain opens only when a scene raises it. OpenCurtain plays the exit, unloads the
 * loading scene and then clears _loading. The curtain component registers itself through
 * SetLoadingAnimation, so the steps that play or check the curtain need it already registered.
 */
using System.Diagnostics;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;

public class LoadingManager
{
    public static LoadingManager Instance;

    /// <summary>
    /// This is kept between Load and OpenCurtain, so OpenCurtain unloads the same loading scene
    /// that Load chose.
    /// </summary>
    private string _loadingScene = _defaultLoadingScene;

    /// <summary>
    /// Holds the name of the scene that was active when the last Load began, and stays "Default"
    /// until the first Load.
    /// </summary>
    public string PreviousScene = "Default";

    private const string _defaultLoadingScene = "LoadingScene";

    private bool _loading;
    private LoadingAnimation _loadingAnimation;

    [Inject]
    public LoadingManager(SceneReadySignal sceneReadySignal)
    {
        // Every raise of the signal tries to open the curtain, and OpenCurtain only logs a warning
        // when the curtain is not closed.
        sceneReadySignal.Listen(() => { this.OpenCurtain(); });

        Instance = this;
    }

    public void Load(string sceneToLoad, string loadingScene = null)
    {
        // Calls during a load are dropped; _loading clears only after the curtain reopens and the
        // loading scene unloads, or when a step of the change fails.
        if (_loading)
        {
            return;
        }

        _loading = true;

        if (!string.IsNullOrEmpty(loadingScene))
        {
            _loadingScene = loadingScene;
        }
        else
        {
            _loadingScene = _defaultLoadingScene;
        }

        // This is read before the loading scene becomes active, so it names the scene being left.
        // For example, Load("Match3Scene") from "MainScene" later unloads "MainScene".
        var currentScene = SceneManager.GetActiveScene().name;

        PreviousScene = currentScene;

        LoadScene(_loadingScene)
            .Then(this.SetActiveSceneLoading)
            .Then(() => _loadingAnimation.PlayEnter(sceneToLoad))
            .Then(() => UnloadScene(currentScene))
            .Then(() => LoadScene(sceneToLoad))
            .Then(() => SetActiveScene(sceneToLoad))
            .Catch(exception =>
            {
                Debug.LogException(exception);
                _loading = false;
            });
    }

    private IPromise LoadScene(string name)
    {
        Promise loadSceneDeferred = new Promise();

        var loadScene = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);

        // Unity's completed callback becomes a resolved promise, so the scene steps can be chained
        // with Then.
        loadScene.completed += asyncOperation => loadSceneDeferred.Resolve();

        return loadSceneDeferred;
    }

    private IPromise UnloadScene(string name)
    {
        Promise unloadSceneDeferred = new Promise();

        var unloadScene = SceneManager.UnloadSceneAsync(name);

        unloadScene.completed += asyncOperation => unloadSceneDeferred.Resolve();

        return unloadSceneDeferred;
    }

    private IPromise SetActiveScene(string name)
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(name));

        return Promise.Resolved();
    }

    private IPromise SetActiveSceneLoading()
    {
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(_loadingScene));

        return Promise.Resolved();
    }

    public void OpenCurtain()
    {
        string currentScene = SceneManager.GetActiveScene().name;
        if (_loadingAnimation != null && _loadingAnimation.Closed)
        {
            // _loading is cleared only after the exit animation and the loading-scene unload have
            // both finished, so a new Load cannot overlap them.
            _loadingAnimation.PlayExit(currentScene).Then(() => { return UnloadScene(_loadingScene); })
                .Done(() => { _loading = false; });
        }
        else
        {
            Debug.LogWarning("Curtain not open.");
        }
    }

    public void SetLoadingAnimation(LoadingAnimation loadingAnimation)
    {
        this._loadingAnimation = loadingAnimation;
    }

    public bool IsLoading()
    {
        return _loading;
    }

    /// <summary>
    /// Calls to Log are left out of builds that don't define UNITY_EDITOR.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Log(string str)
    {
        Debug.Log("LoadingManager: " + str);
    }
}
