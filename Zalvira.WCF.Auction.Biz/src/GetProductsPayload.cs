/*
 * Carries the request for a page of products: a filter mode, a start index and a limit for paging,
 * and an inventory query.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [Serializable]
    public class GetProductsPayload
    {
        [DataMember]
        public ProductFilterMode filterMode { get; set; }

        [DataMember]
        public int startIndex { get; set; }

        [DataMember]
        public int limit { get; set; }

        [DataMember]
        public InventoryQuery query { get; set; }
    }
}
