using com.calnero.managers.inventoryManager;
using Match3;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// In-level booster button (hammer, rainbow hammer): shows how many the inventory holds and a hint
/// marker when the tutorial points at it.
/// </summary>
public class Match3BoosterItem : MonoBehaviour
{
    [Inject] private InventoryManager _inventoryManager;

    public BoosterType boosterType;
    public Text countText;
    public GameObject hint;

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
