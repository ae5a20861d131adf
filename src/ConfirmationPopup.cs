using com.calnero.localization;
using FluxCore.DataGenerator;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// A message with an OK button: the texts are localized from the data's keys; OK closes it and runs
/// the data's callback.
/// </summary>
public class ConfirmationPopup : BasePopup
{
    public Text Title;
    public Text Definition;
    public Text OkLabel;
    public Button OkButton;

    [Inject] private LocalizationManager _localizationManager;

    private void Start()
    {
        ConfirmationPopupData data = (ConfirmationPopupData) Data;
        Title.text = _localizationManager.GetLocalizedString(data.TitleKey);
        Definition.text = _localizationManager.GetLocalizedString(data.DefinitionKey);
        if (data.OkLabelKey != null)
        {
            OkLabel.text = _localizationManager.GetLocalizedString(data.OkLabelKey);
        }

        OkButton.onClick.AddListener(() =>
        {
            PopupManager.Hide(this);
            if (data.OkCallback != null)
            {
                data.OkCallback();
            }
        });
    }
}
