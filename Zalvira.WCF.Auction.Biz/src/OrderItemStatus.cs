/*
 * Order item states, each serialized member with a display label and a DisplayOrder. Several
 * members are aliases that equal another member and carry no attributes, so they add no list entry
 * of their own. Because an alias equals its target, turning a value into its name may give either
 * name. A switch also cannot hold separate cases for an alias and its target, since duplicate case
 * labels do not compile.
 */
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Order item states; the values are not in workflow order.
    /// </summary>
    public enum OrderItemStatus
    {
        /// <summary>
        /// Unpaid is 0, so an unset OrderItemStatus reads as Unpaid.
        /// </summary>
        [DisplayOrder(1), EnumMember, Display(Name = "Unpaid")]
        Unpaid = 0,
        [DisplayOrder(2), EnumMember, Display(Name = "Paid")]
        Paid = 1,
        [DisplayOrder(3), EnumMember, Display(Name = "Being Picked")]
        BeingPicked = 2,
        [DisplayOrder(4), EnumMember, Display(Name = "Awaiting Pickup")]
        AwaitingPickup = 3,
        /// <summary>
        /// Packed is 11 but is displayed fifth, between AwaitingPickup and WaitingToBeShipped.
        /// </summary>
        [DisplayOrder(5), EnumMember, Display(Name = "Packed")]
        Packed = 11,
        // The packing screens' names for the picked and packed states.
        BeingShipped = BeingPicked,
        /// <summary>
        /// PendingShipment and BeingShipped both equal 2, so a check for either one also matches
        /// BeingPicked.
        /// </summary>
        PendingShipment = BeingPicked,
        /// <summary>
        /// ShippingLabelCreated equals Packed (11), not WaitingToBeShipped (4).
        /// </summary>
        ShippingLabelCreated = Packed,
        [DisplayOrder(6), EnumMember, Display(Name = "Waiting To Be Shipped")]
        WaitingToBeShipped = 4,
        [DisplayOrder(7), EnumMember, Display(Name = "Shipped")]
        Shipped = 5,
        [DisplayOrder(8), EnumMember, Display(Name = "Waiting To Be Refunded")]
        WaitingToBeRefunded = 6,
        [DisplayOrder(9), EnumMember, Display(Name = "Refunded")]
        Refunded = 7,
        [DisplayOrder(10), EnumMember, Display(Name = "Canceled")]
        Canceled = 8,
        [DisplayOrder(11), EnumMember, Display(Name = "Errored")]
        Errored = 9,
        [DisplayOrder(12), EnumMember, Display(Name = "Expired Payment")]
        ExpiredPayment = 10,
        /// <summary>
        /// 12 and 13 were added after ExpiredPayment; the next new member should take 14.
        /// </summary>
        [DisplayOrder(13), EnumMember, Display(Name = "Awaiting Resolution")]
        AwaitingResolution = 12,
        /// <summary>
        /// A paid state of its own for GoodwillFinds orders, kept apart from Paid.
        /// </summary>
        [DisplayOrder(14), EnumMember, Display(Name = "Paid - GoodwillFinds")]
        GWF_Paid = 13,
        /// <summary>
        /// Values 15, 24 and 28 have no member, and neither do DisplayOrders 16, 25 and 29.
        /// </summary>
        [DisplayOrder(15), EnumMember, Display(Name = "Awaiting Payment")]
        AwaitingPayment = 14,
        /// <summary>
        /// Cancelled is a second spelling equal to Canceled, so parsing either name gives 8.
        /// </summary>
        Cancelled = Canceled,
        /// <summary>
        /// From Completed on, DisplayOrder is the value plus one, as 16 maps to 17 and 29 maps to
        /// 30.
        /// </summary>
        [DisplayOrder(17), EnumMember, Display(Name = "Completed")]
        Completed = 16,
        [DisplayOrder(18), EnumMember, Display(Name = "Fulfilled")]
        Fulfilled = 17,
        [DisplayOrder(19), EnumMember, Display(Name = "Invoice Sent")]
        InvoiceSent = 18,
        [DisplayOrder(20), EnumMember, Display(Name = "New")]
        New = 19,
        [DisplayOrder(21), EnumMember, Display(Name = "Not Found")]
        NotFound = 20,
        [DisplayOrder(22), EnumMember, Display(Name = "On Hold")]
        OnHold = 21,
        [DisplayOrder(23), EnumMember, Display(Name = "Pending")]
        Pending = 22,
        [DisplayOrder(24), EnumMember, Display(Name = "Pending Payment")]
        PendingPayment = 23,
        [DisplayOrder(26), EnumMember, Display(Name = "Picked")]
        Picked = 25,
        [DisplayOrder(27), EnumMember, Display(Name = "Processing")]
        Processing = 26,
        [DisplayOrder(28), EnumMember, Display(Name = "Processing Error")]
        ProcessingError = 27,
        [DisplayOrder(30), EnumMember, Display(Name = "Void")]
        Void = 29
    }
}
