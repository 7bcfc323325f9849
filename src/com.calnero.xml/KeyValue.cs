namespace com.calnero.xml
{
    /// <summary>
    /// A key and its value, as a list of them is written in XML (settings, shader parameters, request parameters).
    /// </summary>
    public class KeyValue<TKey, TValue>
    {
        public TKey Key;
        public TValue Value;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create entries before filling
        /// them.
        /// </summary>
        public KeyValue()
        {
        }

        public KeyValue(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }
    }
}
