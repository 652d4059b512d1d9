/*
 * Returns an Item, its Product and an ExceptionMessage string as the result of an item request,
 * each marked as a data member.
 */
using System;
using MivoTec.Common;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [Serializable]
    public class ItemsResponsePayload
    {
       [DataMember]
        public Item Item { get; set; }
        [DataMember]
        public Product Product { get; set; }
        [DataMember]
        public string ExceptionMessage { get; set; }
    }
}
