/*
 * Carries the arguments for fetching containers: a filter mode, a start index, a limit and an
 * inventory query. It is marked both Serializable and DataMember.
 */
using System;

namespace Zalvira.WCF.Auction.Biz
{
    [Serializable]
    public class GetContainersPayload
    {
        [System.Runtime.Serialization.DataMember]
        public ContainerFilterMode filterMode { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int startIndex { get; set; }
        [System.Runtime.Serialization.DataMember]
        public int limit { get; set; }
        [System.Runtime.Serialization.DataMember]
        public InventoryQuery query { get; set; }
    }
}
