using FluxCore.DataGenerator;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Asks the player's name: a name that is not blank is kept with the player's common data and told
/// through NameEnterSignal, and the popup closes.
/// </summary>
public class NameEnterPopup : BasePopup
{
    public InputField NameField;
    public Button OkButton;

    [Inject] protected DataManager DataManager;
    [Inject] private NameEnterSignal _nameEnterSignal;

    private void Start()
    {
        OkButton.onClick.AddListener(OnOk);
    }

    private void OnOk()
    {
        string name = NameField.text.Trim();
        if (name.Length == 0)
        {
            return;
        }

        FluxCommonData data = DataManager.GetFluxData<FluxCommonData>("Common");
        Keep(data, name);
        DataManager.SyncFluxData("Common", data, false);
        PopupManager.Hide(this);
        Tell(name);
    }

    protected virtual void Keep(FluxCommonData data, string name)
    {
        data.Name = name;
    }

    protected virtual void Tell(string name)
    {
        _nameEnterSignal.Fire(name);
    }

    /// <summary>
    /// The name is asked for until it is given.
    /// </summary>
    public override void OnEscapePressed()
    {
    }
}
