using com.calnero.managers.exchangeManager;

namespace com.calnero.managers.inventoryManager {

    /// <summary>
    /// The rules of one ExchangeType's counts. amount is the count held before the change.
    /// </summary>
    public interface IInventoryHandler {

        ExchangeType Type { get; }

        bool IsValid(int amount, ExchangeData exchange, int reasonId, int reasonItemId);

        /// <summary>
        /// The count to keep after the change.
        /// </summary>
        int Clamp(int amount, ExchangeData exchange, int reasonId, int reasonItemId);

        /// <summary>
        /// The DiffChosenElement a subtype's changes are logged under.
        /// </summary>
        int GetDiffType(int subType);

        /// <summary>
        /// Called with the new count once it is stored.
        /// </summary>
        void OnProcessed(int amount, ExchangeData exchange, int reasonId, int reasonItemId);
    }
}
