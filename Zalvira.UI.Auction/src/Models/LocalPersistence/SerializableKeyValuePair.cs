namespace Zalvira.UI.Auction.Models.LocalPersistence
{
    /// <summary>
    /// A key and value that XmlSerializer can write, unlike KeyValuePair.
    /// </summary>
    public class SerializableKeyValuePair<TKey, TValue>
    {
        public SerializableKeyValuePair() { }

        public SerializableKeyValuePair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        public TKey Key { get; set; }

        public TValue Value { get; set; }
    }
}
