/*
 * Extends History with one serialized value, Type, of kind ListingHistoryType.
 */
using Zalvira.WCF.Core;
using MivoTec.Common;
using System;
using System.Runtime;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class ListingHistory : History
    {
        #region .:: Type ::.
        [DataMember]
        public ListingHistoryType Type { get; set; }
        #endregion
    }
}
