/*
 * Carries per-filter totals of order items, plus per-day status groups for the queues that have
 * them, and answers count lookups by OrderItemFilterMode through ICounts. The first GetCount maps
 * each filter value to its total. The second serves only the Errored filter, reading the one
 * matching entry in OrderItemErrorGroups.
 */
using Zalvira.WCF.Core;
using MivoTec.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class OrderItemCounts : Poco, ICounts<OrderItemFilterMode>
    {
        [DataMember]
        public int All { get; set; }

        [DataMember]
        public int AwaitingPayment { get; set; }

        [DataMember]
        public List<OrderItemGroup> AwaitingPaymentGroups { get; set; }

        [DataMember]
        public int AwaitingResolution { get; set; }

        [DataMember]
        public List<OrderItemGroup> AwaitingResolutionGroups { get; set; }

        [DataMember]
        public int ExpiredPayment { get; set; }

        [DataMember]
        public List<OrderItemGroup> ExpiredPaymentGroups { get; set; }

        [DataMember]
        public int Paid { get; set; }

        [DataMember]
        public int GWF_Paid { get; set; }

        [DataMember]
        public List<OrderItemGroup> PaidGroups { get; set; }

        [DataMember]
        public List<OrderItemGroup> GWF_PaidGroups { get; set; }

        [DataMember]
        public int BeingPicked { get; set; }

        [DataMember]
        public List<OrderItemGroup> BeingPickedGroups { get; set; }

        [DataMember]
        public int Packed { get; set; }

        [DataMember]
        public List<OrderItemGroup> PackedGroups { get; set; }

        [DataMember]
        public int AwaitingPickup { get; set; }

        [DataMember]
        public List<OrderItemGroup> AwaitingPickupGroups { get; set; }

        /// <summary>
        /// Shipped, Refunded and Canceled have totals but no group lists.
        /// </summary>
        [DataMember]
        public int Shipped { get; set; }

        [DataMember]
        public int Refunded { get; set; }

        [DataMember]
        public int Canceled { get; set; }

        [DataMember]
        public int Errored { get; set; }

        [DataMember]
        public List<OrderItemGroup> ErroredGroups { get; set; }

        [DataMember]
        public List<OrderItemErrorGroup> OrderItemErrorGroups { get; set; }

        public OrderItemCounts()
          : base(true)
        {
            // Only the error group list is created here; every other group list stays null until
            // something assigns it.
            OrderItemErrorGroups = new List<OrderItemErrorGroup>();
        }

        public int GetCount(OrderItemFilterMode filterMode)
        {
            // Each filter value listed returns its own property. A value not listed, such as an
            // integer cast to the enum, throws ArgumentException.
            switch (filterMode)
            {
                case OrderItemFilterMode.All:
                    return All;
                case OrderItemFilterMode.AwaitingPayment:
                    return AwaitingPayment;
                case OrderItemFilterMode.Paid:
                    return Paid;
                case OrderItemFilterMode.BeingPicked:
                    return BeingPicked;
                case OrderItemFilterMode.AwaitingPickup:
                    return AwaitingPickup;
                case OrderItemFilterMode.AwaitingResolution:
                    return AwaitingResolution;
                case OrderItemFilterMode.Packed:
                    return Packed;
                case OrderItemFilterMode.Shipped:
                    return Shipped;
                case OrderItemFilterMode.Refunded:
                    return Refunded;
                case OrderItemFilterMode.Canceled:
                    return Canceled;
                case OrderItemFilterMode.Errored:
                    return Errored;
                case OrderItemFilterMode.ExpiredPayment:
                    return ExpiredPayment;
                case OrderItemFilterMode.GWF_Paid:
                    return GWF_Paid;
                default:
                    throw new ArgumentException("Unknown enum value " + filterMode.ToString());
            }
        }

        public int GetCount(OrderItemFilterMode filterMode, object subStatus)
        {
            if (filterMode == OrderItemFilterMode.Errored)
            {
                // subStatus must unbox to OrderItemErrorSubStatus, or the cast throws. Single
                // needs exactly one group with that status: none or two matches throw
                // InvalidOperationException. With groups for two sub-statuses holding counts 3 and
                // 5, asking for the second returns 5.
                return OrderItemErrorGroups.Single(x => x.Status == (OrderItemErrorSubStatus)subStatus).Count;
            }

            // Every filter other than Errored has no sub-statuses, so it lands here.
            throw new ArgumentException(string.Format("There are no sub statuses defined for the filter mode {0}.", filterMode), nameof(filterMode));
        }
    }
}
