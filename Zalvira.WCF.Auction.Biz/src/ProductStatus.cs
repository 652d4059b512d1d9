/*
 * Lists every status a product can take, each declared value tagged with EnumMember, a
 * DisplayOrder from MivoTec.Common and a Display name. Those attributes sit on individual fields,
 * so reflection finds them only on the member that declares them. The four aliases (Boutique,
 * LotSale, Outlet, listed) reuse another member's value and have no attributes of their own. Four
 * members are marked obsolete but keep their numbers, so those values still map to a member.
 * Numeric values run from 0 to 80, with 72 and 79 unused.
 */
using MivoTec.Common;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// The DisplayOrder values do not follow the numeric values; SellInLot (14) sorts at 10, ahead
    /// of the boutique and rejected states, so lists should sort by DisplayOrder, not by value.
    /// </summary>
    public enum ProductStatus
    {
        /// <summary>
        /// Value 0 makes Created the default for any unassigned ProductStatus field and for
        /// default(ProductStatus).
        /// </summary>
        [EnumMember]
        [DisplayOrder(1)]
        [Display(Name = "Created")]
        Created = 0,
        /// <summary>
        /// Through SellAtOutlet (8), each member's DisplayOrder is its value plus one; for example,
        /// Active is 4 and sorts at 5.
        /// </summary>
        [EnumMember]
        [DisplayOrder(2)]
        [Display(Name = "Sorted")]
        Sorted = 1,
        [EnumMember]
        [DisplayOrder(3)]
        [Display(Name = "Incomplete")]
        Incomplete = 2,
        [EnumMember]
        [DisplayOrder(4)]
        [Display(Name = "Awaiting Review")]
        AwaitingReview = 3,
        [EnumMember]
        [DisplayOrder(5)]
        [Display(Name = "Active")]
        Active = 4,
        /// <summary>
        /// InactiveUnsold's obsolete message names this member as its replacement.
        /// </summary>
        [EnumMember]
        [DisplayOrder(6)]
        [Display(Name = "Inactive")]
        Inactive = 5,
        /// <summary>
        /// ManuallyEnded's obsolete message names this member as its replacement.
        /// </summary>
        [EnumMember]
        [DisplayOrder(7)]
        [Display(Name = "Active Unsold")]
        ActiveUnsold = 6,
        [EnumMember]
        [DisplayOrder(8)]
        [Display(Name = "Error")]
        Error = 7,
        [EnumMember]
        [DisplayOrder(9)]
        [Display(Name = "Sell At Outlet")]
        SellAtOutlet = 8,
        /// <summary>
        /// The Boutique alias further down resolves to this value 9. This member's DisplayOrder 11
        /// is also used by ManuallyEnded, so the two tie when sorted by DisplayOrder.
        /// </summary>
        [EnumMember]
        [DisplayOrder(11)]
        [Display(Name = "Sell At Boutique")]
        SellAtBotique = 9,
        /// <summary>
        /// Obsolete only as a warning, so existing uses still compile; new code should set
        /// Rejected.
        /// </summary>
        [EnumMember]
        [DisplayOrder(12)]
        [Display(Name = "Return to Source")]
        [System.Obsolete("Use Rejected instead")]
        ReturnToSource = 10,
        [EnumMember]
        [DisplayOrder(13)]
        [Display(Name = "Rejected")]
        Rejected = 11,
        [EnumMember]
        [DisplayOrder(14)]
        [Display(Name = "Missing")]
        Missing = 12,
        [EnumMember]
        [DisplayOrder(15)]
        [Display(Name = "Retired")]
        Retired = 13,
        /// <summary>
        /// Value 14 is shared with the LotSale alias, so Enum.GetName or ToString on 14 may return
        /// either name, since .NET does not specify which name it picks for duplicate values.
        /// </summary>
        [EnumMember]
        [DisplayOrder(10)]
        [Display(Name = "Sell in Lot")]
        SellInLot = 14,
        /// <summary>
        /// Obsolete with error set to true, so any code referring to this member fails to compile,
        /// but the value 15 stays reserved.
        /// </summary>
        [EnumMember]
        [DisplayOrder(11)]
        [Display(Name = "Manually Ended")]
        [System.Obsolete("Use ActiveUnsold status instead.", true)]
        ManuallyEnded = 15,
        /// <summary>
        /// Kept with its value 16 so older values still map to a member.
        /// </summary>
        [EnumMember]
        [DisplayOrder(16)]
        [Display(Name = "Pending")]
        [System.Obsolete()]
        Pending = 16,
        /// <summary>
        /// The obsolete attribute here is a warning only, so references still compile. Its
        /// DisplayOrder 17 equals its value, as it does for every attributed member from Pending
        /// onward.
        /// </summary>
        [EnumMember]
        [DisplayOrder(17)]
        [Display(Name = "Inactive Unsold")]
        [System.Obsolete("Use Inactive instead")]
        InactiveUnsold = 17,
        /// <summary>
        /// From here on, each member lists its three attributes in one bracket list, which has the
        /// same effect as the stacked form above.
        /// </summary>
        [EnumMember, DisplayOrder(18), Display(Name = "Approved")]
        Approved = 18,
        [EnumMember, DisplayOrder(19), Display(Name = "Archived")]
        Archived = 19,
        [EnumMember, DisplayOrder(20), Display(Name = "Awaiting Delivery")]
        AwaitingDelivery = 20,
        [EnumMember, DisplayOrder(21), Display(Name = "Awaiting Listing")]
        AwaitingListing = 21,
        [EnumMember, DisplayOrder(22), Display(Name = "Awaiting Payment")]
        AwaitingPayment = 22,
        [EnumMember, DisplayOrder(23), Display(Name = "Awaiting Sell Hound Suggestions")]
        AwaitingSellHoundSuggestions = 23,
        [EnumMember, DisplayOrder(24), Display(Name = "Awaiting Tech")]
        AwaitingTech = 24,
        /// <summary>
        /// This alias for value 9 has no attributes of its own, so a lookup that resolves 9 to the
        /// name Boutique finds no Display name or DisplayOrder.
        /// </summary>
        Boutique = SellAtBotique,
        [EnumMember, DisplayOrder(25), Display(Name = "Campaign Hold")]
        CampaignHold = 25,
        [EnumMember, DisplayOrder(26), Display(Name = "Canceled")]
        Canceled = 26,
        [EnumMember, DisplayOrder(27), Display(Name = "Closed")]
        Closed = 27,
        [EnumMember, DisplayOrder(28), Display(Name = "Closed With Unarchived Items")]
        ClosedWithUnarchivedItems = 28,
        [EnumMember, DisplayOrder(29), Display(Name = "Collection Event")]
        CollectionEvent = 29,
        /// <summary>
        /// Complete (30) and Completed (31) are separate values with separate display names, not
        /// aliases of each other.
        /// </summary>
        [EnumMember, DisplayOrder(30), Display(Name = "Complete")]
        Complete = 30,
        [EnumMember, DisplayOrder(31), Display(Name = "Completed")]
        Completed = 31,
        [EnumMember, DisplayOrder(32), Display(Name = "Confirmed")]
        Confirmed = 32,
        [EnumMember, DisplayOrder(33), Display(Name = "Damaged")]
        Damaged = 33,
        [EnumMember, DisplayOrder(34), Display(Name = "Deleted")]
        Deleted = 34,
        [EnumMember, DisplayOrder(35), Display(Name = "Donated")]
        Donated = 35,
        [EnumMember, DisplayOrder(36), Display(Name = "Draft")]
        Draft = 36,
        [EnumMember, DisplayOrder(37), Display(Name = "Excluded")]
        Excluded = 37,
        [EnumMember, DisplayOrder(38), Display(Name = "Fill Failed")]
        FillFailed = 38,
        [EnumMember, DisplayOrder(39), Display(Name = "Finished")]
        Finished = 39,
        [EnumMember, DisplayOrder(40), Display(Name = "Fulfilled")]
        Fulfilled = 40,
        [EnumMember, DisplayOrder(41), Display(Name = "In Warehouse")]
        InWarehouse = 41,
        [EnumMember, DisplayOrder(42), Display(Name = "Initial")]
        Initial = 42,
        [EnumMember, DisplayOrder(43), Display(Name = "Listed")]
        Listed = 43,
        [EnumMember, DisplayOrder(44), Display(Name = "Listed Live")]
        ListedLive = 44,
        [EnumMember, DisplayOrder(45), Display(Name = "Listing Errors")]
        ListingErrors = 45,
        [EnumMember, DisplayOrder(46), Display(Name = "Listing In Process")]
        ListingInProcess = 46,
        [EnumMember, DisplayOrder(47), Display(Name = "Live Insufficient Photos")]
        LiveInsufficientPhotos = 47,
        [EnumMember, DisplayOrder(48), Display(Name = "Live Photography")]
        LivePhotography = 48,
        [EnumMember, DisplayOrder(49), Display(Name = "Live Un Photographed")]
        LiveUnPhotographed = 49,
        /// <summary>
        /// This alias for value 14 sits among the 40s by name only; it carries no attributes and
        /// adds no new value.
        /// </summary>
        LotSale = SellInLot,
        [EnumMember, DisplayOrder(50), Display(Name = "Needs Ebay Listing")]
        NeedsEbayListing = 50,
        [EnumMember, DisplayOrder(51), Display(Name = "Needs Listing")]
        NeedsListing = 51,
        /// <summary>
        /// This alias for SellAtOutlet (value 8) has no attributes of its own.
        /// </summary>
        Outlet = SellAtOutlet,
        [EnumMember, DisplayOrder(52), Display(Name = "Pending Approval")]
        PendingApproval = 52,
        [EnumMember, DisplayOrder(53), Display(Name = "Pending Delivery")]
        PendingDelivery = 53,
        [EnumMember, DisplayOrder(54), Display(Name = "Pending Purchase")]
        PendingPurchase = 54,
        [EnumMember, DisplayOrder(55), Display(Name = "Published")]
        Published = 55,
        [EnumMember, DisplayOrder(56), Display(Name = "Purged")]
        Purged = 56,
        [EnumMember, DisplayOrder(57), Display(Name = "Ready For Listing")]
        ReadyForListing = 57,
        [EnumMember, DisplayOrder(58), Display(Name = "Received")]
        Received = 58,
        [EnumMember, DisplayOrder(59), Display(Name = "Removed")]
        Removed = 59,
        [EnumMember, DisplayOrder(60), Display(Name = "Reserved")]
        Reserved = 60,
        [EnumMember, DisplayOrder(61), Display(Name = "Returned")]
        Returned = 61,
        [EnumMember, DisplayOrder(62), Display(Name = "Returned To Stock")]
        ReturnedToStock = 62,
        [EnumMember, DisplayOrder(63), Display(Name = "Revise Listing")]
        ReviseListing = 63,
        [EnumMember, DisplayOrder(64), Display(Name = "Saved")]
        Saved = 64,
        [EnumMember, DisplayOrder(65), Display(Name = "Scanning")]
        Scanning = 65,
        [EnumMember, DisplayOrder(66), Display(Name = "Sell Hound Suggestions Ready")]
        SellHoundSuggestionsReady = 66,
        [EnumMember, DisplayOrder(67), Display(Name = "Shipment Found")]
        ShipmentFound = 67,
        [EnumMember, DisplayOrder(68), Display(Name = "Shipment Orphaned")]
        ShipmentOrphaned = 68,
        [EnumMember, DisplayOrder(69), Display(Name = "Shipped")]
        Shipped = 69,
        [EnumMember, DisplayOrder(70), Display(Name = "Sold")]
        Sold = 70,
        [EnumMember, DisplayOrder(71), Display(Name = "Suspended")]
        Suspended = 71,
        /// <summary>
        /// Value 72 and DisplayOrder 72 are both skipped, so Unsold goes straight from Suspended at
        /// 71 to 73.
        /// </summary>
        [EnumMember, DisplayOrder(73), Display(Name = "Unsold")]
        Unsold = 73,
        [EnumMember, DisplayOrder(74), Display(Name = "Verified")]
        Verified = 74,
        [EnumMember, DisplayOrder(75), Display(Name = "Void Inventory")]
        VoidInventory = 75,
        [EnumMember, DisplayOrder(76), Display(Name = "Work In Progress")]
        WorkInProgress = 76,
        /// <summary>
        /// From here on, member names start with a lower-case letter, unlike every member above.
        /// </summary>
        [EnumMember, DisplayOrder(77), Display(Name = "Added")]
        added = 77,
        [EnumMember, DisplayOrder(78), Display(Name = "Deactive")]
        deactive = 78,
        /// <summary>
        /// This is an alias for ListingInProcess (46), not for Listed (43), so a case-sensitive
        /// Enum.Parse of "listed" yields 46 while "Listed" yields 43.
        /// </summary>
        listed = ListingInProcess,
        /// <summary>
        /// Value 80 follows deactive at 78, leaving 79 unused, and listed adds no new value in
        /// between.
        /// </summary>
        [EnumMember, DisplayOrder(80), Display(Name = "Queued")]
        queued = 80
    }
}
