/*
 * Keeps the level-success header showing current stars, coins and lives, refreshing once at Start
 * and whenever the inventory manager raises OnInventoryProcess. With limitless lives it swaps the
 * life count for an infinity icon and counts down the limitless time. Otherwise the timer label
 * reads "full" when no life can be gained, or counts down to the next life.
 */
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LevelSuccessHud : MonoBehaviour
{
    [Inject] InventoryManager _inventoryManager;
    [Inject] LifeManager _lifeManager;
    
    [SerializeField] Image InfiniteImage;
    [SerializeField] Text Life;
    [SerializeField] Text Coin;
    [SerializeField] Text Star;
    [SerializeField] TimeDifferenceUI Time;
    LocalizedLabelUI timeLabel;

    void Start()
    {
        _inventoryManager.OnInventoryProcess += UpdateInventoryProcess;
        // Time here is the TimeDifferenceUI field, not UnityEngine.Time; its localized label is
        // cached before the first refresh, which needs it.
        timeLabel = Time.gameObject.GetComponent<LocalizedLabelUI>();
        UpdateInventoryProcess();
    }

    void OnDestroy()
    {
        // Unsubscribes so the manager does not keep calling into a destroyed HUD.
        if (_inventoryManager != null)
        {
            _inventoryManager.OnInventoryProcess -= UpdateInventoryProcess;
        }
    }

    void UpdateInventoryProcess(ExchangeData exchange = null)
    {
        InfiniteImage.gameObject.SetActive(_lifeManager.IsLimitless);
        Life.gameObject.SetActive(!_lifeManager.IsLimitless);

        Star.text = _inventoryManager.GetValue(ExchangeType.Score, ScoreType.Star).ToString();
        Coin.text = _inventoryManager.GetValue(ExchangeType.Score, ScoreType.Coin).ToString();
        Life.text = _lifeManager.GetLife().ToString();
        DisplayLifeGain();
    }

    private void DisplayLifeGain()
    {

        if (_lifeManager.IsLimitless)
        {
            timeLabel.SetLocalizationTextKey("cooldown");
            int remainTime = _lifeManager.GetLimitlessRemainTime();
            Time.SetCountdown(remainTime);
        }
        else if (_lifeManager.GetMaxGainAmount() == 0)
        {
            timeLabel.SetLocalizationTextKey("full");
        }
        else
        {
            timeLabel.SetLocalizationTextKey("cooldown");
            int remainTime = _lifeManager.GetNextUpdateRemainingTime();
            Time.SetCountdown(remainTime);
        }
    }

}
