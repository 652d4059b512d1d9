using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// History entry tagged with an order history type.
    /// </summary>
    public class OrderHistory : History
    {
        [DataMember]
        public OrderHistoryType Type { get; set; }
    }
}
