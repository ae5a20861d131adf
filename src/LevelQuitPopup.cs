/*
 * Shows the quit dialog for a running match-3 level and ends the level if the player quits. Init
 * rebuilds one row per current target, while Close and Continue only hide the dialog. Quit hides
 * the board and either goes back to the editor scene or records a loss, sending quit and level
 * metrics once any move was used. With no lives left it loads the main scene; otherwise it reopens
 * the entry popup for the same level.
 */
using FluxCore;
using Match3;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using Match3.View.Popup;

public class LevelQuitPopup : BasePopup
{
    [Inject]
    LifeManager _lifeManager;

    [Inject]
    LoadingManager _loadingManager;

    [Inject]
    Match3ResultTracker _match3ResultTracker;

    [Inject]
    LevelManager _levelManager;

    public LayoutGroup layout;

    public LevelQuitPopupTargetItem QuitPopupTargetItem;
    
    public override void OnClose()
    {
        base.OnClose();
        // Puts the game clock back to normal speed whenever the popup closes, whichever button
        // closed it.
        Time.timeScale = 1f;
    }

    public void Init()
    {
        // Clears rows from an earlier Init so repeated calls do not stack extra target rows.
        foreach (Transform child in layout.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (var target in TargetManager.Instance.currentTargets)
        {
            var inst = Instantiate(QuitPopupTargetItem, Vector3.zero, Quaternion.identity, layout.transform);
            inst.Init(target);
        }
    }

    public void CloseButtonClick()
    {
        PopupManager.Hide<LevelQuitPopup>();
    }

    public void ContinueButtonClick()
    {
        PopupManager.Hide<LevelQuitPopup>();
    }
    
    public void QuitButtonClick()
    {
        PopupManager.Hide<LevelQuitPopup>();
        _levelManager.HideBoard();
        
        if (_levelManager.IsEditorMode())
        {
            _levelManager.ClearAll();
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Match3EditorScene");
            return;
        }

        _match3ResultTracker.OnMatch3End(false, LimitManager.Instance.GetRemainingMoves(), _levelManager.currentLevelData.moveLimit);
        if (LimitManager.Instance.AnyMoveUsed())
        {
            MetricsManager.Instance.SendLevelQuitLogs();
            MetricsManager.Instance.SendLevelLogs();
        }

        if (_lifeManager.GetLife() == 0)
        {
            _loadingManager.Load("MainScene");
        }
        else
        {
            PopupManager.Show<LevelEnterPopup>().Init(_levelManager.levelToLoad, true);
        }
    }
}
