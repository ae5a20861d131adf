using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.managers.exchangeManager;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace com.calnero.managers.inventoryManager {

    /// <summary>
    /// The player's counts per exchange type and subtype, saved in PlayerPrefs after each change.
    /// A new player starts from the InventoryStartValues data. Each change goes through the handler
    /// of its type, which may refuse or bound it.
    /// </summary>
    public class InventoryManager : BaseManager<InventoryManager> {

        [Inject]
        private LogManager _logManager;

        private const string SaveKey = "Inventory";
        private const string StartValuesPath = "InventoryStartValues";

        public LevelGetter levelGetter;
        public event Action<ExchangeData> OnInventoryProcess;

        private readonly Dictionary<ExchangeType, IInventoryHandler> _handlers = new Dictionary<ExchangeType, IInventoryHandler>();
        private readonly Dictionary<ExchangeType, Dictionary<int, int>> _values = new Dictionary<ExchangeType, Dictionary<int, int>>();

        protected override bool IsUseAssetLoader {
            get { return false; }
        }

        /// <summary>
        /// The boot scene gives the handlers and then the level getter; no count is served before
        /// its rules are known.
        /// </summary>
        protected override bool CanInitialize() {
            return base.CanInitialize() && levelGetter != null;
        }

        protected override IEnumerator InitializeManager() {
            string json = PlayerPrefs.HasKey(SaveKey) ? PlayerPrefs.GetString(SaveKey) : Resources.Load<TextAsset>(StartValuesPath).text;
            foreach (ExchangeData saved in JsonConvert.DeserializeObject<List<ExchangeData>>(json)) {
                SetValue(saved.Type, saved.SubType, saved.Value);
            }

            SetManagerReady();
            yield break;
        }

        public void AddHandler(IInventoryHandler handler) {
            _handlers[handler.Type] = handler;
        }

        public int GetValue(ExchangeType type, int subType) {
            Dictionary<int, int> values;
            int value;
            if (_values.TryGetValue(type, out values) && values.TryGetValue(subType, out value)) {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// Applies the change if its handler allows it, stores the bounded count, logs the
        /// difference and tells the listeners. Returns whether it was applied.
        /// </summary>
        public bool Process(ExchangeData exchange, int reasonId, int reasonItemId, Dictionary<string, object> extra = null) {
            IInventoryHandler handler;
            if (!_handlers.TryGetValue(exchange.Type, out handler)) {
                Debug.LogError("No inventory handler for " + exchange.Type);
                return false;
            }

            int amount = GetValue(exchange.Type, exchange.SubType);
            if (!handler.IsValid(amount, exchange, reasonId, reasonItemId)) {
                return false;
            }

            int result = handler.Clamp(amount, exchange, reasonId, reasonItemId);
            SetValue(exchange.Type, exchange.SubType, result);
            Save();

            handler.OnProcessed(result, exchange, reasonId, reasonItemId);

            Dictionary<string, object> logExtra = extra != null ? new Dictionary<string, object>(extra) : new Dictionary<string, object>();
            logExtra["diffElement"] = handler.GetDiffType(exchange.SubType);
            logExtra["diffSubType"] = exchange.SubType;
            logExtra["diff"] = result - amount;
            logExtra["total"] = result;
            logExtra["level"] = levelGetter.GetLevel();
            _logManager.logAction(reasonId, reasonItemId, logExtra);

            if (OnInventoryProcess != null) {
                OnInventoryProcess(exchange);
            }

            return true;
        }

        private void SetValue(ExchangeType type, int subType, int value) {
            if (!_values.ContainsKey(type)) {
                _values[type] = new Dictionary<int, int>();
            }
            _values[type][subType] = value;
        }

        private void Save() {
            List<ExchangeData> all = _values
                .SelectMany(type => type.Value.Select(sub => new ExchangeData(type.Key, sub.Key, sub.Value)))
                .ToList();
            PlayerPrefs.SetString(SaveKey, JsonConvert.SerializeObject(all));
        }
    }
}
