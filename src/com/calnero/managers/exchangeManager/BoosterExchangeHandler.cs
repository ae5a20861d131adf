using com.calnero.managers.inventoryManager;
using Zenject;

namespace com.calnero.managers.exchangeManager {

    /// <summary>
    /// Boosters go into the inventory, bounded there by the booster inventory rules.
    /// </summary>
    public class BoosterExchangeHandler : IExchangeHandler {

        [Inject]
        private InventoryManager _inventoryManager;

        public ExchangeType Type {
            get { return ExchangeType.Booster; }
        }

        public bool Exchange(ExchangeData exchange, int reasonId, int reasonItemId) {
            return _inventoryManager.Process(exchange, reasonId, reasonItemId);
        }
    }
}
