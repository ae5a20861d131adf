using Zenject;

namespace com.calnero.managers.exchangeManager {

    /// <summary>
    /// Value is a number of seconds of unlimited lives, started or added to the running period.
    /// </summary>
    public class UnlimitedLifeExchangeHandler : IExchangeHandler {

        [Inject]
        private LifeManager _lifeManager;

        public ExchangeType Type {
            get { return ExchangeType.UnlimitedLife; }
        }

        public bool Exchange(ExchangeData exchange, int reasonId, int reasonItemId) {
            return _lifeManager.StartOrExtendLimitlessMode(exchange.Value);
        }
    }
}
