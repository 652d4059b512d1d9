/*
 * Two shapes for cancelling an order item: the full one names the fulfillment order and product
 * code along with quantity and reason, while the slim one carries only quantity and reason.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class GWFCancelOrderItemPayload
    {
        [DataMember]
        public int quantity { get; set; }
        [DataMember]
        public string reason { get; set; }
        [DataMember]
        public string fulfillmentOrderID { get; set; }
        [DataMember]
        public string productCode { get; set; }
    }

    public class GWFCancelOrderItemPayload_Slim
    {
        [DataMember]
        public int quantity { get; set; }
        [DataMember]
        public string reason { get; set; }
    }
}
