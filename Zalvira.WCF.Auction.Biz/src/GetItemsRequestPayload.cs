/*
 * Carries a paged item lookup with a start index, a limit and an InventoryQuery, each marked as a
 * data member.
 */
using System;
using MivoTec.Common;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [Serializable]
    public class GetItemsRequestPayload
    {
        [DataMember]
        public int startIndex { get; set; }
        [DataMember]
        public int limit { get; set; }
        [DataMember]
        public InventoryQuery query { get; set; }
    }
}
