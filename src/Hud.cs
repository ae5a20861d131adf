using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The home scene's HUD: the player's level, the button that opens the level's enter popup, and the
/// button that opens the tasks.
/// </summary>
public class Hud : MonoBehaviour
{
    public Text Level;
    public Button TasksButton;
    public Button PlayButton;

    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private PopupManager _popupManager;

    private void Start()
    {
        RefreshLevel();
        TasksButton.onClick.AddListener(() => _popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", TasksPopup.TaskTab, null, null)));
        PlayButton.onClick.AddListener(() => _popupManager.Show<Match3.View.Popup.LevelEnterPopup>(_mockScoreManager.GetLevel()).Init(_mockScoreManager.GetLevel(), false));
    }

    public void RefreshLevel()
    {
        Level.text = "Level " + _mockScoreManager.GetLevel();
    }
}
