/*
 * Order-level statuses with display names and a sort order, but the whole enum carries an
 * error-level Obsolete, so any code naming it fails to compile and status is taken from order
 * items instead.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace MivoTec.Common.Auction
{
    [DataContract]
    [Obsolete("Use Order Item Status to determine the status of the order", true)]
    public enum OrderStatuses
    {
        /// <summary>
        /// Values are explicit from 0 to 10, and each DisplayOrder runs one ahead of its value up
        /// to Cancelled, e.g. Shipped = 3 sorts at 4.
        /// </summary>
        [Display(Name = "Created")]
        [DisplayOrder(1)]
        [EnumMember]
        Created = 0,
        [Display(Name = "Waiting To Be Picked")]
        [DisplayOrder(2)]
        [EnumMember]
        WaitingToBePicked = 1,
        [Display(Name = "Waiting To Be Shipped")]
        [DisplayOrder(3)]
        [EnumMember]
        WaitingToBeShipped = 2,
        [Display(Name = "Shipped")]
        [DisplayOrder(4)]
        [EnumMember]
        Shipped = 3,
        [Display(Name = "Resubmit Tracking Info")]
        [DisplayOrder(5)]
        [EnumMember]
        ResubmitTrackingInfo = 4,
        [Display(Name = "Waiting To Be Cancelled")]
        [DisplayOrder(6)]
        [EnumMember]
        WaitingToBeCancelled = 5,
        [Display(Name = "Cancelled")]
        [DisplayOrder(7)]
        [EnumMember]
        Cancelled = 6,
        /// <summary>
        /// Values 7 and 8 keep their numbers but have their own error-level Obsolete and no display
        /// attributes, so DisplayOrder jumps from 7 to 10 at UnPaid (9).
        /// </summary>
        [Obsolete("No longer supported, this is determined at the order item level", true)]
        [EnumMember]
        WaitingToBeRefunded = 7,
        [Obsolete("No longer supported, this is determined at the order item level", true)]
        [EnumMember]
        Refunded = 8,
        [Display(Name = "UnPaid")]
        [DisplayOrder(10)]
        [EnumMember]
        UnPaid = 9,

        [Display(Name = "Awaiting Pickup")]
        [DisplayOrder(11)]
        [EnumMember]
        AwaitingPickup = 10
    }
}
