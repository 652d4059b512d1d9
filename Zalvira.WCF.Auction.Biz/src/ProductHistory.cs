/*
 * A History entry for a product, with a ProductHistoryType for the kind of event.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class ProductHistory : History
    {
        [DataMember]
        public ProductHistoryType Type { get; set; }
    }
}
