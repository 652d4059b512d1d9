/*
 * Lists the statuses an inventory item moves through on a marketplace. Most come in waiting, sent
 * and done groups for listing, editing, closing, refunding, shipping and cancelling; there is also
 * None at -1 and a set of partner statuses from 102 upward.
 */
namespace MivoTec.Common
{
    public enum MarketplaceInventoryStatus
    {
        /// <summary>
        /// Declared first but valued 12; each member has a fixed number, so declaration order says
        /// nothing about values.
        /// </summary>
        WaitingToBePriced = 12,

        WaitingToBeListed = 1,
        SentToMarketplaceForListing = 2,
        Listed = 3,

        ChildRecord = 13,

        ListingDelay = 25,

        //Marketplace Edit
        WaitingToBeEdited = 14,
        SentToMarketplaceForEdit = 15,

        //Marketplace Removal
        WaitingToBeClosed = 7,
        /// <summary>
        /// Within a group the values do not follow the written order (7, 9, 5 for closing), so
        /// sorting or range checks by number do not follow it either.
        /// </summary>
        SentToMarketplaceForClosing = 9,
        Closed = 5,

        WaitingToBeRefunded = 8,
        SentToMarketplaceForRefund = 10,
        Refunded = 11,

        Sold = 4,

        ListingError = 6,

        WaitingToBeShipped = 16,
        SentToMarketplaceForShipping = 17,
        Shipped = 18,

        WaitingToBeCanceled = 19,
        SentToMarketplaceForCancellation = 20,
        OrderCancelled = 21,

        WaitingForAmazonShipment = 22,

        WaitingToBePricedPurge = 23,
        WaitingToBePurged = 24,

        WaitingToPriceEdit = 26,

        ListedButInError = 27,

        // Fields [0 - 99] are internal only.  NO MarketPlace Extensions
        None = -1,


        // They exist to aid in processing.


        //PARTNER Commands and statuses need to be in 100's
        MetaDataError = 102,
        MetaDataRead = 103,
        ListingDeleted = 104,
        GetMetadata = 105,
        Queued = 106,
        QueuedToExport = 107,
        Exported = 108,
        SentToMarketplaceForDelete = 109,

        QueuedForMagmiUpdate = 110,
        MagmiUpdated = 111,

        WaitingToEditPriceOnMarket = 112,
        SentToMarketForPriceEdit = 113,

        WaitingToUpdateLagtimeOnMarket = 114,
        SentToMarketForLagtimeUpdate = 115,

        /// <summary>
        /// Values 201 to 206 form a separate block after the 102 to 115 range.
        /// </summary>
        SentToMarketForProductCreation = 201,
        SentToMarketForProductUpdate = 202,
        SentToMarketForVariantUpdate = 203,
        WaitingToBePublished = 204,
        SentToMarketForProductDelete = 205,
        SentToMarketForVariantDelete = 206,
    }
}
