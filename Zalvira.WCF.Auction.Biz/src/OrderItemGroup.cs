/*
 * Counts order items in one status on one calendar day; OrderItemCounts keeps lists of these for
 * each queue.
 */
using Zalvira.WCF.Core;
using MivoTec.Common;
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class OrderItemGroup : Poco
    {
        [DataMember]
        public OrderItemStatus Status { get; set; }

        [DataMember]
        public DateTime Date { get; set; }

        [DataMember]
        public int Count { get; set; }

        public OrderItemGroup()
          : base(true)
        {
        }

        public OrderItemGroup(OrderItemStatus status, DateTime date, int count)
          : base(true)
        {
            Status = status;
            // Drops the time of day, so entries at 09:10 and 14:35 on the same day carry equal
            // Date values.
            Date = date.Date;
            Count = count;
        }
    }
}
