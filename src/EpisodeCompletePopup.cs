/*
 * Init localizes the given title key and lists the rewards as text. The claim button processes
 * every reward through the inventory, then hides the popup.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Tells that an episode or an area is complete and hands out the episode's rewards when claimed.
/// </summary>
public class EpisodeCompletePopup : BasePopup
{
    public const string EpisodeKey = "ui.popup.episodecomplete.episode";
    public const string AreaKey = "ui.popup.episodecomplete.area";
    private const int RewardReasonId = 100040;

    public Text Title;
    public Text Rewards;
    public Button ClaimButton;

    [Inject] private LocalizationManager _localizationManager;
    [Inject] private InventoryManager _inventoryManager;

    public void Init(string titleKey, List<ExchangeData> rewards)
    {
        Title.text = _localizationManager.GetLocalizedString(titleKey);
        // For example, a Score reward with value 50 whose SubType casts to ScoreType.Star reads
        // "50 Star", and a Booster reward with value 2 reads "2 Booster". An empty list leaves the
        // text empty.
        Rewards.text = string.Join(", ", rewards.Select(r => r.Value + " " + (r.Type == ExchangeType.Score ? ((ScoreType) r.SubType).ToString() : r.Type.ToString())));
        ClaimButton.onClick.AddListener(() =>
        {
            // Each reward is processed on its own with RewardReasonId and 0, in list order.
            rewards.ForEach(r => _inventoryManager.Process(r, RewardReasonId, 0));
            PopupManager.Hide(this);
        });
    }
}
