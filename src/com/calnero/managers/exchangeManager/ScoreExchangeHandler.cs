using com.calnero.managers.inventoryManager;
using Zenject;

namespace com.calnero.managers.exchangeManager {

    /// <summary>
    /// Coins, gems, stars and lives go into the inventory. Gained lives go through the LifeManager
    /// so that filling them up also stops the refill timer.
    /// </summary>
    public class ScoreExchangeHandler : IExchangeHandler {

        [Inject]
        private InventoryManager _inventoryManager;
        [Inject]
        private LifeManager _lifeManager;

        public ExchangeType Type {
            get { return ExchangeType.Score; }
        }

        public bool Exchange(ExchangeData exchange, int reasonId, int reasonItemId) {
            if (exchange.SubType == (int) ScoreType.Life && exchange.Value > 0) {
                _lifeManager.GainLife(exchange.Value, reasonId, reasonItemId);
                return true;
            }

            return _inventoryManager.Process(exchange, reasonId, reasonItemId);
        }
    }
}
