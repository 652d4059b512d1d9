/*
 * Carries a product to update, flags for telling the marketplace and for allowing an external ID
 * change, and an exception message for the reply.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [Serializable]
    public class UpdateProductPayload
    {
        [DataMember]
        public Product Product { get; set; }

        [DataMember]
        public bool NotifyMarketplace { get; set; }

        [DataMember]
        public bool AllowExternalIDChange { get; set; }

        [DataMember]
        public string ExceptionMessage { get; set; }
    }
}
