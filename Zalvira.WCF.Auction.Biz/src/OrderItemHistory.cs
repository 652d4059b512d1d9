/*
 * Adds an order-item history type to the shared History record.
 */
using MivoTec.Common;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class OrderItemHistory : History
    {
        [DataMember]
        public OrderItemHistoryType Type { get; set; }
    }
}
