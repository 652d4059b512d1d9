using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A product's key, sent on its own as a request body (for example to get_product).
    /// </summary>
    [DataContract]
    public class ProductID
    {
        [DataMember]
        public int Value { get; set; }

        public static ProductID FromInt(int value)
        {
            return new ProductID { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
