/*
 * Starts loading the match-3 scene, hides the HUD under the "StartMatch3" key, and completes right
 * after issuing the load rather than on a load callback.
 */
using Zenject;

public class StartMatch3 : CutsceneCommand
{
    [Inject] private LoadingManager _loadingManager;
    [Inject] private SceneResourceHolder _sceneResourceHolder;

    public override void Start()
    {
        base.Start();
        _loadingManager.Load("Match3Scene");
        _sceneResourceHolder.Hud.Hide("StartMatch3"); //blocks hud
        Complete();
    }
}
