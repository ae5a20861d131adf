/*
 * Init shows the booster's enum name and wires the claim button. One press adds the booster
 * through the inventory, completes that booster's claim tutorial via the Claims map, and hides the
 * popup.
 */
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using Match3;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Offers an unlocked booster: claiming it gives one and records its claim, so the offer is not made
/// again.
/// </summary>
public class BoosterClaimPopup : BasePopup
{
    /// <summary>
    /// Passed to Process as the reason for the inventory change.
    /// </summary>
    private const int ClaimReasonId = 100016;

    /// <summary>
    /// Only these five boosters can be claimed: Claims[booster] throws KeyNotFoundException for any
    /// other type, and it does so after the inventory change has already been processed.
    /// </summary>
    private static readonly Dictionary<BoosterType, TutorialDataType> Claims = new Dictionary<BoosterType, TutorialDataType>
    {
        { BoosterType.Hammer, TutorialDataType.BoosterHammerClaim },
        { BoosterType.Rainbow, TutorialDataType.BoosterRainbowClaim },
        { BoosterType.RainbowHammer, TutorialDataType.BoosterRainbowHammerClaim },
        { BoosterType.BombAndFirework, TutorialDataType.BoosterBombFireworkClaim },
        { BoosterType.DoublePlanes, TutorialDataType.BoosterDoublePlaneClaim }
    };

    public Text BoosterName;
    public Button ClaimButton;

    [Inject] private InventoryManager _inventoryManager;
    [Inject] private TutorialManager _tutorialManager;

    public void Init(BoosterType booster)
    {
        BoosterName.text = booster.ToString();
        // Each Init call adds another listener, so a single press runs every listener added so
        // far.
        ClaimButton.onClick.AddListener(() =>
        {
            // The booster's enum value goes both as the exchange subtype and as the last argument
            // to Process.
            _inventoryManager.Process(new ExchangeData(ExchangeType.Booster, (int) booster), ClaimReasonId, (int) booster);
            _tutorialManager.CompleteTutorial(Claims[booster]);
            PopupManager.Hide(this);
        });
    }
}
