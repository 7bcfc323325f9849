namespace com.calnero.xml
{
    /// <summary>
    /// An amount of one currency: an item's price, a cost or a balance.
    /// </summary>
    public class Currency
    {
        public CurrencyTypes CurrencyType;
        public int Amount;

        /// <summary>
        /// Keep this parameterless constructor: XmlSerializer can only create types that have one.
        /// </summary>
        public Currency()
        {
        }

        public Currency(CurrencyTypes currencyType, int amount)
        {
            CurrencyType = currencyType;
            Amount = amount;
        }
    }
}
