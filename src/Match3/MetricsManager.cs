/*
 * Keeps per-level counts of power-up uses by drop type, booster uses by booster type, combos and
 * created power-ups, which the Record calls add to. GenerateLogExtras puts them, with the level
 * being loaded and the remaining moves, into one dictionary that each Send method hands to the
 * injected log manager. Only SendLevelLogs resets the counts afterwards, so booster and quit logs
 * carry running totals. Instance is set in Awake, so callers need this object awake first.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Match3
{
    /// <summary>
    /// Counts what the player used and made in the level, and sends them with the level's logs.
    /// </summary>
    public class MetricsManager : MonoBehaviour
    {
        public static MetricsManager Instance;

        private const int LevelLogActionId = 100021;
        private const int LevelQuitLogActionId = 100022;
        private const int BoosterUseLogActionId = 100023;

        [Inject]
        private LogManager logManager;

        private Dictionary<DropType, int> powerUpUses = new Dictionary<DropType, int>();
        private Dictionary<BoosterType, int> boosterUses = new Dictionary<BoosterType, int>();
        private int comboUses;
        private int createdPowerUps;

        void Awake()
        {
            Instance = this;
        }

        public void RecordPowerUpUse(DropType type)
        {
            // A type not yet seen counts from zero: its first use stores 1, its second 2.
            powerUpUses[type] = (powerUpUses.ContainsKey(type) ? powerUpUses[type] : 0) + 1;
        }

        public void RecordBoosterUse(BoosterType type)
        {
            boosterUses[type] = (boosterUses.ContainsKey(type) ? boosterUses[type] : 0) + 1;
        }

        public void RecordComboUse()
        {
            comboUses++;
        }

        public void RecordCreatedPowerUp()
        {
            createdPowerUps++;
        }

        /// <summary>
        /// The level, its moves and the counts so far, as extras of a log.
        /// </summary>
        public Dictionary<string, object> GenerateLogExtras()
        {
            // The two dictionaries are copied, so later Record calls or Clear leave extras already
            // handed to a log unchanged.
            return new Dictionary<string, object>
            {
                {"level", LevelManager.Instance.levelToLoad},
                {"remainingMoves", LimitManager.Instance.GetRemainingMoves()},
                {"powerUpUses", new Dictionary<DropType, int>(powerUpUses)},
                {"boosterUses", new Dictionary<BoosterType, int>(boosterUses)},
                {"comboUses", comboUses},
                {"createdPowerUps", createdPowerUps}
            };
        }

        public void SendBoosterUseLog(BoosterType type)
        {
            // Unlike the level logs, the second argument here is the booster type's enum value,
            // not the level.
            logManager.logAction(BoosterUseLogActionId, (int) type, GenerateLogExtras());
        }

        public void SendLevelQuitLogs()
        {
            logManager.logAction(LevelQuitLogActionId, LevelManager.Instance.levelToLoad, GenerateLogExtras());
        }

        /// <summary>
        /// Sends the level's counts; the level is over, so they start again from zero.
        /// </summary>
        public void SendLevelLogs()
        {
            logManager.logAction(LevelLogActionId, LevelManager.Instance.levelToLoad, GenerateLogExtras());
            // Clearing after the call is safe for the sent extras, since they hold copies and
            // plain ints.
            Clear();
        }

        public void Clear()
        {
            powerUpUses.Clear();
            boosterUses.Clear();
            comboUses = 0;
            createdPowerUps = 0;
        }
    }
}
