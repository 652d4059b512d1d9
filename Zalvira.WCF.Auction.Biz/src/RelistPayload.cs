using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zalvira.WCF.Auction.Biz.ListingProfiles;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Request and reply of the Relist routes: the query and advance method go up, the failures
    /// come back as (ID, error) pairs.
    /// </summary>
    [Serializable]
    public class RelistPayload
    {
        [DataMember]
        public InventoryQuery query { get; set; }

        [DataMember]
        public ListingProfileAdvanceMethod advanceMethod { get; set; }

        [DataMember]
        public List<(ProductID, string)> productIdResponse { get; set; }

        [DataMember]
        public List<(int, string)> baseResponse { get; set; }
    }
}
