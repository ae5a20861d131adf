using com.calnero.managers.inventoryManager;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// In-level booster button (hammer, rainbow hammer): shows how many the inventory holds and a hint
/// marker when the tutorial points at it; a tap chooses the booster.
/// </summary>
public class Match3BoosterItem : MonoBehaviour
{
    [Inject] private InventoryManager _inventoryManager;

    public BoosterType boosterType;
    public Text countText;
    public GameObject hint;

    private void Start()
    {
        ResetView();
    }

    /// <summary>
    /// The button: chooses the booster, when the player holds one and no tutorial forbids it, or
    /// lets it go.
    /// </summary>
    public void OnClick()
    {
        if (StateManager.Instance.IsUserActionsLocked() || !Match3TutorialManager.Instance.IsBoosterSelectionAllowed())
        {
            return;
        }

        bool isHammer = boosterType == BoosterType.Hammer;
        bool selected = isHammer ? BoosterManager.Instance.IsHammerSelected() : BoosterManager.Instance.IsRainbowHammerSelected();
        if (!selected && _inventoryManager.GetValue(ExchangeType.Booster, (int) boosterType) == 0)
        {
            return;
        }

        if (isHammer)
        {
            BoosterManager.Instance.SetHammerSelection(!selected);
            if (!selected) Match3TutorialManager.Instance.SendHammerSelectionAction();
        }
        else
        {
            BoosterManager.Instance.SetRainbowHammerSelection(!selected);
            if (!selected) Match3TutorialManager.Instance.SendRainbowHammerSelectionAction();
        }
    }

    public void ShowHint()
    {
        hint.SetActive(true);
    }

    public void HideHint()
    {
        hint.SetActive(false);
    }

    /// <summary>
    /// Back to the idle look: no hint, current count.
    /// </summary>
    public void ResetView()
    {
        HideHint();
        RefreshCount();
    }

    public void RefreshAfterBuy()
    {
        RefreshCount();
    }

    private void RefreshCount()
    {
        countText.text = _inventoryManager.GetValue(ExchangeType.Booster, (int) boosterType).ToString();
    }
}
