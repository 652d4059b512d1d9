/*
 * Enumerates the history events of a tracked item, grouped by region into container, transport,
 * building, product hierarchy and listing ranges. Each member has a MessageTemplate text in which
 * $1 stands for one supplied value. Numbers are set explicitly and grouped roughly by tens, with
 * gaps between groups. Many members are marked Obsolete, several naming the type that now records
 * the event, yet they stay declared with their numbers, and using them raises an obsolete warning
 * at build time.
 */
using Zalvira.Legacy.Biz;

namespace Zalvira.WCF.Auction.Biz
{
    public enum TrackableHistoryMessageType
    {

        #region Container

        /// <summary>
        /// Value 0, so a default-initialized field reads as CreatedAtBuilding.
        /// </summary>
        [MessageTemplate("Created at $1")]
        CreatedAtBuilding = 0,

        /// <summary>
        /// Container events use 10 and 11; 1 through 9 are unassigned.
        /// </summary>
        [MessageTemplate("Entered container $1")]
        EnteredContainer = 10,

        [MessageTemplate("Container status changed to $1")]
        ContainerStatusChanged = 11,

        #endregion


        #region Transport

        [MessageTemplate("Entered transport load $1")]
        EnteredTransportLoad = 20,

        #endregion


        #region Building

        [MessageTemplate("Entered $1")]
        EnteredBuilding = 30,

        #endregion


        #region ProductHierarchy

        /// <summary>
        /// Combine and split events come in pairs, 39 and 40, then 49 and 50, with each "to" event
        /// numbered one below its "from" partner.
        /// </summary>
        [MessageTemplate("Combined to item $1")]
        CombinedToItem = 39,
        [MessageTemplate("Combined from item $1")]
        CombinedFromItem = 40,

        [MessageTemplate("Split to new item: $1")]
        SplitToItem = 49,
        [MessageTemplate("Split from item $1")]
        SplitFromItem = 50,
        /// <summary>
        /// Unlike the other split events, its template takes no $1 value.
        /// </summary>
        [System.Obsolete]
        [MessageTemplate("Split into new items and retired")]
        SplitToItems = 51,

        #endregion

        #region Listing
        [System.Obsolete("This is logged automatically when SaveChanges is called on AuctionEntityContainer.")]
        [MessageTemplate("Product status changed to $1")]
        ProductStatusChanged = 52,

        [System.Obsolete("Use ProductHistory.AdvancedToListingProfileAction")]
        [MessageTemplate("Product profile next step triggered '$1'")]
        ProductProfileTriggered = 53,

        [System.Obsolete("Use ProductHistory.ListingFailed")]
        [MessageTemplate("Listing failed")]
        ListingFailed = 60,

        [System.Obsolete]
        [MessageTemplate("Item listed")]
        ItemListed = 61,

        [System.Obsolete("Use ProductHistoryType.Updated instead.")]
        [MessageTemplate("Listing updated")]
        ListingUpdated = 62,

        [System.Obsolete("Use ListingEnded")]
        [MessageTemplate("Listing ended unsold")]
        ListingEndedUnsold = 63,

        [System.Obsolete("Use ListingEnded")]
        [MessageTemplate("Listing ended sold")]
        ListingEndedSold = 64,

        [MessageTemplate("Listing payment deadline expired")]
        ListingPaymentDeadlineExpired = 65,

        /// <summary>
        /// The template has no $1, so the text is the same for every blocked listing.
        /// </summary>
        [MessageTemplate("Listing blocked by SGW: Item has bids or payment deadline has not passed.  Cannot relist.")]
        ListingBlockedBySGW = 66,

        [System.Obsolete]
        [MessageTemplate("Item waiting to be listed")]
        WaitingToBeListed = 67,

        [System.Obsolete("Use OrderItemHistory instead")]
        [MessageTemplate("Item marked as shipped. Tracking: $1")]
        ItemShipped = 70,

        [MessageTemplate("Item photographed")]
        Photographed = 80,

        [MessageTemplate("Shelved")]
        Shelved = 81,

        [MessageTemplate("Generated packing slip")]
        GeneratedPackingSlip = 82,

        [MessageTemplate("Item picked")]
        [System.Obsolete("This is logged with OrderItemHistory.StatusChanged")]
        Picked = 83,

        [MessageTemplate("Item locked for picking")]
        ItemLockedForPicking = 84,

        [MessageTemplate("Item unlocked after picking")]
        ItemUnlockedAfterPicking = 85,

        [MessageTemplate("The order is packed")]
        OrderPacked = 88,

        [System.Obsolete("Use OrderHistoryType.Inserted instead")]
        [MessageTemplate("SGW Order inserted: $1")]
        OrderInsertedSGW = 90,

        [System.Obsolete("Use OrderHistoryType.Inserted instead")]
        [MessageTemplate("eBay Order inserted: $1")]
        OrderInsertedEBay = 91,

        [System.Obsolete("Use OrderHistoryType.Shipped instead")]
        [MessageTemplate("Order shipped: $1")]
        OrderShipped = 92,

        [System.Obsolete("Use OrderItemHistoryType.ShippingUpdateFailed instead")]
        [MessageTemplate("Order shipping info update failed: $1")]
        ShippingUpdateFailed = 93,

        [System.Obsolete()]
        [MessageTemplate("Mark Order As Awaiting Pickup")]
        MarkOrderAsAwaitingPickup = 100,

        [System.Obsolete()]
        [MessageTemplate("Mark Order As Paid")]
        MarkOrderAsPaid = 101,

        [System.Obsolete()]
        [MessageTemplate("Mark Order As Refunded")]
        MarkOrderAsRefunded = 102,

        [System.Obsolete()]
        [MessageTemplate("Mark Order As Cancelled")]
        MarkOrderAsCancelled = 103,

        [System.Obsolete()]
        [MessageTemplate("Order item marked as being picked")]
        MarkOrderItemAsBeingPicked = 104,

        [System.Obsolete()]
        [MessageTemplate("Order item marked as cancelled")]
        MarkOrderItemAsCancelled = 122,

        /// <summary>
        /// Values 106 and 107 follow 104, while 105 is declared further down at ListingEnded, so
        /// declaration order is not numeric order here.
        /// </summary>
        [MessageTemplate("Order item marked as awaiting pickup")]
        MarkOrderItemAsAwaitingPickup = 106,

        [MessageTemplate("Order item marked as being picked up")]
        ItemPickedUp = 107,

        /// <summary>
        /// Numbered 105 although it is declared after 107.
        /// </summary>
        [System.Obsolete("This is logged automatically when SaveChanges is called on AuctionEntityContainer.")]
        [MessageTemplate("Listing Ended")]
        ListingEnded = 105,

        /// <summary>
        /// Values jump to 120 after the 100 to 107 block.
        /// </summary>
        [MessageTemplate("Change fulfillment level")]
        ChangeFulfillmentLevel = 120,

        [MessageTemplate("Order shipped W/O Notify: $1")]
        OrderShippedWithoutNotify = 121,

        [MessageTemplate("Unshelved during audit")]
        UnshelvedDuringAudit = 122,

        #endregion

        /// <summary>
        /// 9999 sits far above the highest other value, 122, leaving room below it for new events.
        /// </summary>
        [MessageTemplate("Unkown message type: $1")]
        UnknownMessageType = 9999,
    }
}
