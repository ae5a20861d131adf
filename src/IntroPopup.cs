using UnityEngine.UI;

/// <summary>
/// The game's introduction: its text, and a button that closes it.
/// </summary>
public class IntroPopup : BasePopup
{
    public Button CloseButton;

    private void Start()
    {
        CloseButton.onClick.AddListener(() => PopupManager.Hide(this));
    }
}
