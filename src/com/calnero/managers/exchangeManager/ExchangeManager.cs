using System.Collections.Generic;
using UnityEngine;

namespace com.calnero.managers.exchangeManager {

    /// <summary>
    /// Hands each submitted exchange to the handler registered for its type.
    /// </summary>
    public class ExchangeManager : BaseManager<ExchangeManager> {

        private readonly Dictionary<ExchangeType, IExchangeHandler> _handlers = new Dictionary<ExchangeType, IExchangeHandler>();

        protected override bool IsUseAssetLoader {
            get { return false; }
        }

        public void AddHandler(IExchangeHandler handler) {
            _handlers[handler.Type] = handler;
        }

        /// <summary>
        /// False when no handler takes the type or the handler refuses the exchange.
        /// </summary>
        public bool SubmitExchange(ExchangeData exchange, int reasonId, int reasonItemId = 0) {
            IExchangeHandler handler;
            if (!_handlers.TryGetValue(exchange.Type, out handler)) {
                Debug.LogError("No exchange handler for " + exchange.Type);
                return false;
            }

            return handler.Exchange(exchange, reasonId, reasonItemId);
        }
    }
}
