/*
 * Bundles the arguments of a paged order-item query: filter mode, inventory query, start index,
 * page size, and a flag asking for a reduced result.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class OrderItemPayload
    {
        [DataMember]
        public OrderItemFilterMode filterMode { get; set; }

        [DataMember]
        public InventoryQuery inventoryQuery { get; set; }

        [DataMember]
        public int startIndex { get; set; }

        [DataMember]
        public int limit { get; set; }

        [DataMember]
        public bool useBareBones { get; set; }
    }
}
