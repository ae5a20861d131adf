namespace com.calnero.managers.exchangeManager {

    /// <summary>
    /// Applies the exchanges of one ExchangeType for the ExchangeManager.
    /// </summary>
    public interface IExchangeHandler {

        ExchangeType Type { get; }

        bool Exchange(ExchangeData exchange, int reasonId, int reasonItemId);
    }
}
