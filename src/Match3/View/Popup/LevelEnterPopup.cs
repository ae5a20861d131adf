/*
 * Init stores the level and the retry flag that both buttons read, so it runs before either is
 * used. Play hands the level number and the chosen boosters to the level manager, then loads the
 * match-3 scene.
 */
using System.Collections.Generic;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Match3.View.Popup
{
    /// <summary>
    /// The popup before a level: its number, and the boosters taken into it (bomb and firework,
    /// rainbow, double planes), each one the player has unlocked and owns. Play loads the level;
    /// closing a retry goes back to the home scene.
    /// </summary>
    public class LevelEnterPopup : BasePopup
    {
        [Inject] private LevelManager _levelManager;
        [Inject] private LoadingManager _loadingManager;
        [Inject] private LifeManager _lifeManager;
        [Inject] private InventoryManager _inventoryManager;
        [Inject] private UnlockManager _unlockManager;

        public Text levelText;
        public Toggle bombAndFireworkToggle;
        public Toggle rainbowToggle;
        public Toggle doublePlanesToggle;

        private int level;
        private bool isRetry;

        public void Init(int level, bool isRetry)
        {
            this.level = level;
            this.isRetry = isRetry;
            levelText.text = "Level " + level;
            InitToggle(bombAndFireworkToggle, BoosterType.BombAndFirework);
            InitToggle(rainbowToggle, BoosterType.Rainbow);
            InitToggle(doublePlanesToggle, BoosterType.DoublePlanes);
        }

        private void InitToggle(Toggle toggle, BoosterType booster)
        {
            // Every Init turns the toggles off, so choices from an earlier showing do not carry
            // over.
            toggle.isOn = false;
            // A toggle can be switched only when its booster is unlocked and the inventory holds
            // at least one. Otherwise it stays off.
            toggle.interactable = _unlockManager.IsUnlocked(UnlockType.Booster, (int) booster)
                                  && _inventoryManager.GetValue(ExchangeType.Booster, (int) booster) > 0;
        }

        public void PlayButtonClick()
        {
            // Without a life, the tap does nothing and the popup stays open.
            if (!_lifeManager.HasLife())
            {
                return;
            }

            // With no toggle on, the level loads with an empty set.
            var boosters = new HashSet<BoosterType>();
            if (bombAndFireworkToggle.isOn) boosters.Add(BoosterType.BombAndFirework);
            if (rainbowToggle.isOn) boosters.Add(BoosterType.Rainbow);
            if (doublePlanesToggle.isOn) boosters.Add(BoosterType.DoublePlanes);

            _levelManager.levelToLoad = level;
            _levelManager.selectedBoostersToLoad = boosters;
            // The popup is hidden before the scene load starts.
            PopupManager.Hide(this);
            _loadingManager.Load("Match3Scene");
        }

        public void CloseButtonClick()
        {
            PopupManager.Hide(this);
            // A first entry only hides the popup and leaves the player where they were.
            if (isRetry)
            {
                _loadingManager.Load("MainScene");
            }
        }
    }
}
