/*
 * Carries a product ID and a back-end queue flag for a listing request, with room for an exception
 * message on the way back.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [Serializable]
    public class ListProductPayload
    {
        [DataMember]
        public ProductID ProductID { get; set; }

        [DataMember]
        public bool QueueOnBackend { get; set; }

        [DataMember]
        public string ExceptionMessage { get; set; }
    }
}
