namespace com.calnero.managers.exchangeManager {

    /// <summary>
    /// One change of the player's goods: Value added to SubType of Type (a price is negative).
    /// </summary>
    [System.Serializable]
    public class ExchangeData {

        public ExchangeType Type;
        public int SubType;
        public int Value;

        public ExchangeData() {}

        public ExchangeData(ExchangeType type, int subType, int value = 1) {
            Type = type;
            SubType = subType;
            Value = value;
        }
    }
}
