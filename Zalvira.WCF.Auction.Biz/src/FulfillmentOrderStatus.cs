/*
 * Fulfillment states with display names; the numbers follow no workflow order, so Canceled is 0
 * and Picked is 9.
 */
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum FulfillmentOrderStatus
    {
        /// <summary>
        /// Canceled being 0 makes an unset status read as canceled; compare states by name, not by
        /// numeric size.
        /// </summary>
        [Display(Name = "Canceled")]Canceled = 0,
        [Display(Name = "Fulfilled")]Fulfilled = 1,
        [Display(Name = "Pack Started")]PackStarted = 2,
        [Display(Name = "Pick Complete")]PickComplete = 3,
        [Display(Name = "Pick Started")]PickStarted = 4,
        [Display(Name = "Completed")]Completed = 5,
        [Display(Name = "GFAPacked")]GFAPacked = 6,
        [Display(Name = "In Progress")]InProgress = 7,
        [Display(Name = "Packed")]Packed = 8,
        [Display(Name = "Picked")]Picked = 9
    }
}
