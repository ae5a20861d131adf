using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// The home scene's HUD: the player's level, and the button that opens the tasks.
/// </summary>
public class Hud : MonoBehaviour
{
    public Text Level;
    public Button TasksButton;

    [Inject] private MockScoreManager _mockScoreManager;
    [Inject] private PopupManager _popupManager;

    private void Start()
    {
        RefreshLevel();
        TasksButton.onClick.AddListener(() => _popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", TasksPopup.TaskTab, null, null)));
    }

    public void RefreshLevel()
    {
        Level.text = "Level " + _mockScoreManager.GetLevel();
    }
}
