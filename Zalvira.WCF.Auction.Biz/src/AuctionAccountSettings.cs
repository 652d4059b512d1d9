/*
 * Data object carrying the account-wide auction settings as flat properties, grouped by name
 * prefix, each marked as a data member. Every property is a plain get/set with no validation or
 * derived value, so any range or pairing between settings is enforced only by code that reads or
 * writes them.
 */
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// The account-wide auction settings (listing, images, sorting, packing and shipping rules).
    /// </summary>
    public class AuctionAccountSettings : Poco
    {
        public AuctionAccountSettings() : base(true) { }

        [DataMember]
        public string eBayAutomaticFeedbackMessage { get; set; }

        [DataMember]
        public bool Auctions_AssignUsersDuringListing { get; set; }

        [DataMember]
        public int Auctions_AutoRelistExpiredPaymentAfterXDays { get; set; }

        [DataMember]
        public bool Category_EnableAutoSelectCategoriesFromListingProfile { get; set; }

        [DataMember]
        public bool Category_EnableEbayStore { get; set; }

        [DataMember]
        public bool Category_EnableAttributeCache { get; set; }

        [DataMember]
        public int Images_UploadJpegQuality { get; set; }

        /// <summary>
        /// Largest upload in pixels (width times height), e.g. 3,000,000.
        /// </summary>
        [DataMember]
        public int Images_UploadMaxResolution { get; set; }

        [DataMember]
        public int Images_ArchiveTier1MaxResolution { get; set; }

        [DataMember]
        public bool Images_InstantImageUploadOnAdd { get; set; }

        [DataMember]
        public bool Images_UseCustomDimensions { get; set; }

        /// <summary>
        /// Images_DesiredHeight and Images_DesiredWidth are independent ints beside
        /// Images_UseCustomDimensions, and nothing here ties them to that flag or rejects zero.
        /// </summary>
        [DataMember]
        public int Images_DesiredHeight { get; set; }

        [DataMember]
        public int Images_DesiredWidth { get; set; }

        [DataMember]
        public bool Listing_AutoRecycleItemsSgw { get; set; }

        [DataMember]
        public bool Listing_QueueListingsInsteadOfImmediateCreation { get; set; }

        [DataMember]
        public bool Listing_DelayListingUnshelved { get; set; }

        [DataMember]
        public bool Listing_DurationBasedOnDay { get; set; }

        [DataMember]
        public bool Listing_StartDelay { get; set; }

        /// <summary>
        /// A separate member from Listing_StartDelay, so a key can be set while that flag is false;
        /// nothing here links the two.
        /// </summary>
        [DataMember]
        public string Listing_StartDelayKey { get; set; }

        [DataMember]
        public bool Listing_EnableSellHoundUse { get; set; }

        /// <summary>
        /// Empty or "No Default" when the user picks the condition each time.
        /// </summary>
        [DataMember]
        public string Listing_SellHoundDefaultConditionKey { get; set; }

        [DataMember]
        public bool Listing_EnableSGWSingleCategory { get; set; }

        [DataMember]
        public bool Listing_ClearParentContainerOnFinalize { get; set; }

        /// <summary>
        /// Declared as decimal, so values keep exact base-10 digits.
        /// </summary>
        [DataMember]
        public decimal Listing_DefaultPadding { get; set; }

        [DataMember]
        public bool Sorting_EnableSellAtBoutique { get; set; }

        [DataMember]
        public bool Sorting_EnableSellAtOutlet { get; set; }

        [DataMember]
        public bool Sorting_EnableReturnToSource { get; set; }

        [DataMember]
        public bool Sorting_EnableSellOnline { get; set; }

        [DataMember]
        public bool Sorting_EnableCombine { get; set; }

        [DataMember]
        public bool Sorting_EnableSplit { get; set; }

        [DataMember]
        public bool Sorting_EnableLotAuctions { get; set; }

        [DataMember]
        public bool Sorting_EnableMoveToContainer { get; set; }

        [DataMember]
        public bool Sorting_EnableCreateRejectedTags { get; set; }

        [DataMember]
        public bool Tagging_EnableBlankTitles { get; set; }

        [DataMember]
        public bool AllowSameProductForCopies { get; set; }

        [DataMember]
        public bool RequirePackageDimensions { get; set; }

        [DataMember]
        public bool RequirePacking { get; set; }

        [DataMember]
        public bool RequirePackerSelection { get; set; }

        [DataMember]
        public bool AllowPartialShipping { get; set; }

        [DataMember]
        public bool UseEditButtonForPacking { get; set; }

        [DataMember]
        public bool PrePickLocalPickupOrders { get; set; }

        /// <summary>
        /// Both thresholds are decimals with no bounds applied here, so zero or negative values
        /// pass through unchanged.
        /// </summary>
        [DataMember]
        public decimal Shipping_InsuranceMinValue { get; set; }

        [DataMember]
        public decimal Shipping_SignatureRequiredMinValue { get; set; }

        /// <summary>
        /// A plain int with no range check here.
        /// </summary>
        [DataMember]
        public int Shipping_HandlingDays { get; set; }

        /// <summary>
        /// Divides a box's cubic inches into its dimensional weight; null when the account has none.
        /// </summary>
        [DataMember]
        public decimal? ShippingDivisor { get; set; }

        /// <summary>
        /// A date in text form; empty when there is none.
        /// </summary>
        [DataMember]
        public string DefaultDate { get; set; }
    }
}
