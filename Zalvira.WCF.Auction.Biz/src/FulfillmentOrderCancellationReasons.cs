/*
 * Reasons for cancelling a fulfillment order, each paired with the text shown for it through its
 * Display name.
 */
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum FulfillmentOrderCancellationReasons
    {
        /// <summary>
        /// OtherShippingIssue is 0, so an unset reason reads as a shipping issue rather than as
        /// Unknown, which is 5.
        /// </summary>
        [Display(Name = "Other Shipping Issue")]OtherShippingIssue = 0,
        [Display(Name = "Offensive/dangerous item")]OffensiveOrDangerous = 1,
        [Display(Name = "Missed discount at checkout")]MissedDiscount = 2,
        [Display(Name = "Item is broken in transit")]BrokenInTransit = 3,
        [Display(Name = "Item not as presented in the listing")]NotAsPresented = 4,
        [Display(Name = "Unknown")]Unknown = 5,
        [Display(Name = "Item defect or smell (not depicted in the listing)")]Defect = 6,
        [Display(Name = "Other customer service issues")]OtherCustomerServiceIssue = 7,
        /// <summary>
        /// The only member whose identifier uses underscores; its display name swaps them for
        /// spaces.
        /// </summary>
        [Display(Name = "Unfulfilled Item Out Of Stock")]Unfulfilled_Item_Out_Of_Stock = 8
    }
}
