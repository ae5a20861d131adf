/*
 * Tracks the player's lives, which are stored in the inventory as the Score/Life value, and
 * refills one life per LifeAddPeriod through a persisted TimeManager entry under TimerKey. Startup
 * credits the whole periods that passed and restores limitless mode from its own entry. Spending
 * starts the refill timer and reaching the cap removes it. Each change to lives fires OnLifeUpdate
 * and reschedules a full-lives reminder. _lastKnownTimerStart is the anchor from which refills,
 * remaining time and timer rebinding are all measured.
 */
using FluxCore.Adaptors;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.calnero.managers;
using com.calnero.managers.inventoryManager;
using com.calnero.managers.exchangeManager;
using Zenject;

public class LifeManager : BaseManager<LifeManager>, ITimeRegister {

    #region Injected Variables

    [Inject]
    private LogManager _logManager;
    [Inject]
    private TimeManager _timeManager;
    [Inject]
    private InventoryManager _inventoryManager;
    [Inject]
    private NotificationManager _notificationManager;

    #endregion

    private const string TimerKey = "LifeUpdateTime";
    private const string LimitlessModeKey = "LimitlessModeTime";
    private const int MaxLife = 5;
    /// <summary>
    /// 20 minutes, that is 1200 seconds, per life regained.
    /// </summary>
    private const float LifeAddPeriod = 20 * 60f;
    public System.Action OnLifeUpdate;

    private bool _isLimitless;
    public bool IsLimitless {
        get { return _isLimitless; }
    }

    // Cache
    private System.DateTime _lastKnownTimerStart;
    /// <summary>
    /// Created once and reused, so each reschedule passes the same object to
    /// ChangeOrCreateNotification.
    /// </summary>
    private NotificationInformationGeneral _notification;

    protected override bool IsUseAssetLoader {
        get { return false; }
    }

    #region BaseManager Implementations

    protected override bool CanInitialize() {
        return base.CanInitialize() && _timeManager.IsReady() && _inventoryManager.IsReady();
    }

    protected override IEnumerator InitializeManager() {
        _inventoryManager.OnInventoryProcess += OnInventoryProcess;

        // An existing entry log supplies the anchor, and the whole periods since then are credited
        // at once.
        if (_timeManager.activeEntryLogExists(this.gameObject, TimerKey)) {
            _lastKnownTimerStart = _timeManager.getActiveEntryLog(this.gameObject, TimerKey).beginDate;
            SetTimerFromKnownStartTime();
        } else {
            // With no log, a new timer starts only when lives are below MaxLife.
            if (_inventoryManager.GetValue(ExchangeType.Score, ScoreType.Life) < MaxLife) {
                _lastKnownTimerStart = Timestamp.GetServerDateTime();
                _timeManager.startTimeEntry(this.gameObject, TimerKey, LifeAddPeriod, false);
            }
        }

        if (_timeManager.activeEntryLogExists(this.gameObject, LimitlessModeKey)) {
            _isLimitless = true;
            // An existing limitless entry is rebound rather than started anew.
            _timeManager.reboundTimeEntry(this.gameObject, LimitlessModeKey);
        } else {
            _isLimitless = false;
        }

        if (OnLifeUpdate != null) {
            OnLifeUpdate();
        }

        SetManagerReady();

        StartCoroutine(UpdateNotification());

        yield break;
    }

    public override void AddDelegate(ISubscriber subscriber) {}

    public override void RemoveDelegate(ISubscriber subscriber) {}

    #endregion BaseManager Implementations

    private void OnInventoryProcess(ExchangeData exchange) {
        // Only changes to Life trigger listeners and a reminder reschedule; other inventory
        // changes are ignored.
        if (exchange.Type == ExchangeType.Score && exchange.SubType == (int) ScoreType.Life) {
            if (OnLifeUpdate != null) {
                OnLifeUpdate();
            }
            StartCoroutine(UpdateNotification());
        }
    }

    private void SetTimerFromKnownStartTime(bool withDelete = true) {
        // Counts whole periods since the anchor: 3000 seconds elapsed gives 3000 / 1200 = 2.5,
        // truncated to 2 lives.
        int additiveLifeValue = (int) ((Timestamp.GetServerDateTime() - _lastKnownTimerStart).TotalSeconds / LifeAddPeriod);

        _logManager.logAction((int) LogActionId.ADD_LIFE, 0);
        // The credit goes through the inventory clamp, so 4 lives plus 2 ends at 5, not 6.
        _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, additiveLifeValue), (int) LogActionId.ADD_LIFE, 0);

        if (GetLife() < MaxLife) {
            // Moving the anchor by whole periods keeps the partial one: after 2 of 2.5 periods,
            // 600 seconds of the next are already spent, and the entry ends 1200 seconds after the
            // new anchor.
            _lastKnownTimerStart = _lastKnownTimerStart.AddSeconds(additiveLifeValue * LifeAddPeriod);
            _timeManager.updateAndReboundTimeEntry(gameObject, TimerKey, _lastKnownTimerStart.AddSeconds(LifeAddPeriod), _lastKnownTimerStart);
        } else if (withDelete) {
            _timeManager.deleteTimeEntryLog(gameObject, TimerKey);
        }
    }

    public void onTimeFinish(string subscribeKey, int callTimes = 1) {
        if (subscribeKey == TimerKey) {
            // The refill runs one frame later and, with false, keeps the entry log even when lives
            // reach the cap.
            this.CallAfterNFrame(1, () => SetTimerFromKnownStartTime(false));
        } else if (subscribeKey == LimitlessModeKey) {
            EndLimitlessMode();
        }
    }

    /// <summary>
    /// Return Life after spending, if it is -1, there are not enough Life
    /// </summary>
    public int SpendLife(int amount, int reasonId, int reasonItemId = 0) {
        // In limitless mode nothing is spent, and the current count is returned.
        if (!IsLimitless) {
            int currentLife = _inventoryManager.GetValue(ExchangeType.Score, ScoreType.Life);
            // With 3 lives, spending 1 leaves 2; spending 4 changes nothing and returns -1.
            if (currentLife >= amount) {
                _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, -1 * amount), reasonId, reasonItemId);

                // Starts a refill timer anchored at now if none is running, so the first life
                // returns one full period after the spend.
                if (!_timeManager.activeEntryExists(this.gameObject, TimerKey)) {
                    _lastKnownTimerStart = Timestamp.GetServerDateTime();
                    _timeManager.startTimeEntry(this.gameObject, TimerKey, LifeAddPeriod, false);
                }
            } else {
                return -1;
            }
        }

        return _inventoryManager.GetValue(ExchangeType.Score, ScoreType.Life);
    }

    public int GetLife() {
        return _inventoryManager.GetValue(ExchangeType.Score, ScoreType.Life);
    }

    /// <summary>
    /// Gain life by 'amount'. Automatically clamps the value according to MaxLife. 
    /// </summary>
    public int GainLife(int amount, int reasonId, int reasonItemId = 0, Dictionary<string, object> extra = null) {
        // Gains are capped at the room left: with 3 lives, gaining 5 adds only 2 and also removes
        // the refill timer, since lives are then full.
        if (amount >= GetMaxGainAmount()) {
            _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, GetMaxGainAmount()), reasonId, reasonItemId);
            if (_timeManager.activeEntryExists(this.gameObject, TimerKey)) {
                _timeManager.deleteTimeEntry(this.gameObject, TimerKey);
            }
        } else {
            _inventoryManager.Process(new ExchangeData(ExchangeType.Score, (int) ScoreType.Life, amount), reasonId, reasonItemId);
        }

        return _inventoryManager.GetValue(ExchangeType.Score, ScoreType.Life);
    }

    /// <summary>
    /// Simply returns IsLimitless || Life > 0
    /// </summary>
    public bool HasLife() {
        return _isLimitless || GetLife() > 0;
    }

    /// <summary>
    /// Returns the max gainable life according to max life const. 
    /// </summary>
    public int GetMaxGainAmount() {
        return MaxLife - _inventoryManager.GetValue(ExchangeType.Score, ScoreType.Life);
    }

    /// <summary>
    /// Start new limitless mode with 'duration' parameter if currently not in a limitless mode.
    /// Otherwise extend limitless mode by adding 'duration' to remaining limitless mode time.
    /// </summary>
    public bool StartOrExtendLimitlessMode(int duration) {
        if (!_isLimitless) {
            _isLimitless = true;
            _timeManager.startTimeEntry(this.gameObject, LimitlessModeKey, duration, false);
        } else {
            // Extending restarts the entry from now: 300 seconds left plus 600 gives a fresh
            // 900-second entry.
            int remainTime = GetLimitlessRemainTime();
            _timeManager.deleteTimeEntryLog(this.gameObject, LimitlessModeKey);
            _timeManager.startTimeEntry(this.gameObject, LimitlessModeKey, remainTime + duration, false);
        }
        if (OnLifeUpdate != null) {
            OnLifeUpdate();
        }

        return true;
    }

    /// <summary>
    /// End the current limitless mode.
    /// </summary>
    public bool EndLimitlessMode() {
        _isLimitless = false;

        if (_timeManager.activeEntryLogExists(this.gameObject, LimitlessModeKey)) {
            _timeManager.deleteTimeEntryLog(this.gameObject, LimitlessModeKey);
        }

        // Ending limitless mode refills lives to MaxLife, which also removes the refill timer
        // through GainLife.
        GainLife(GetMaxGainAmount(), 0);

        if (OnLifeUpdate != null) {
            OnLifeUpdate();
        }

        return true;
    }

    /// <summary>
    /// Get remain time of the limitless mode, if not in a limitless mode returns 0
    /// </summary>
    public int GetLimitlessRemainTime() {
        if (_isLimitless && _timeManager.activeEntryLogExists(this.gameObject, LimitlessModeKey)) {
            var result = _timeManager.getActiveEntryLog(this.gameObject, LimitlessModeKey);
            return (int) (result.beginDate.AddSeconds(result.durationSeconds) - Timestamp.GetServerDateTime()).TotalSeconds;
        }

        return 0;
    }

    public int GetNextUpdateRemainingTime() {
        int result = 0;
        if (GetMaxGainAmount() > 0) {
            // The modulo binds before the subtraction: 1500 seconds since the anchor gives 1500 %
            // 1200 = 300, so 900 seconds remain. Full lives give 0.
            result = (int) (LifeAddPeriod - (Timestamp.GetServerDateTime() - _lastKnownTimerStart).TotalSeconds % LifeAddPeriod);
        }

        return result < 0 ? 0 : result;
    }

    IEnumerator UpdateNotification() {
        yield return null;
        yield return null;

        // Notification will not send if all hearts are full
        if (GetLife() == MaxLife) {
            _notificationManager.RemoveNotification(_notification);
            // This stops every coroutine on the component, including other pending reminder loops,
            // and ends this one.
            StopAllCoroutines();
            yield break;
        }

        int reminderDelayDays = 7;
        int hour = 9;

        // Find which day will be when life is max
        var today = System.DateTime.UtcNow;
        // Lives still to gain after the current period: with 2 lives, 5 - 2 - 1 = 2 more full
        // periods.
        int remainingUpdateForMaxLife = MaxLife - GetLife() - 1;
        float secondsForFullLife = remainingUpdateForMaxLife * LifeAddPeriod;
        // The partial period comes from Global.GetCurrentUnixTimestamp() modulo 1200, not from the
        // anchor; 2400 + 300 seconds gives 2700 / 86400 = 0.03125 days.
        int secondsIntoPeriod = Global.GetCurrentUnixTimestamp() % (int) LifeAddPeriod;
        float daysForFullLife = (secondsForFullLife + secondsIntoPeriod) / (60f * 60 * 24);
        var filledDate = today.AddDays(daysForFullLife);

        var notificationDate = filledDate.AddDays(reminderDelayDays);

        if (_notification == null) {
            _notification = new NotificationInformationGeneral();
            _notification.NotificationId = NotificationIds.LifeFull;
            // Random.Range with ints excludes the upper bound, so the index is 1, 2 or 3.
            _notification.NotificationIndex = UnityEngine.Random.Range(1, 4);
        }

        // Moves to hour 9 of that day and keeps the minutes and seconds, so 14:37 becomes 09:37.
        _notification.ShowTime = notificationDate.AddHours(hour - notificationDate.Hour);
        _notificationManager.ChangeOrCreateNotification(_notification);

        // After waiting the fill span twice, the routine runs itself again as a nested coroutine.
        yield return new WaitForSeconds((float) (filledDate - today).TotalSeconds);

        today = System.DateTime.UtcNow;
        filledDate = today.AddDays(daysForFullLife);

        yield return new WaitForSeconds((float) (filledDate - today).TotalSeconds);
        yield return UpdateNotification();
    }
}
