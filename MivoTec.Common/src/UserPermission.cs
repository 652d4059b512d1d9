namespace MivoTec.Common
{
    /// <summary>
    /// Values are fixed explicitly, starting at 1, so 0 grants nothing; new permissions should take
    /// the next unused number rather than reuse one.
    /// </summary>
    public enum UserPermission
    {
        //Pre-Scan Tab Functions
        Prescanning = 1,                    //Access to pre-scanning tab in Belrifen funtions
        PrescanningResultsBarOnly = 2,      //Restrict pre-scanning tab to see results bar only
        PrescanningDetails = 3,             //Access to click on pre-scanned items to see history
        ShowSource = 4,                     //Access to Pre-Scan Results list to view Source size column

        //Listing Tab Functions
        Listing = 5,                        //Access to Listing Tab
        Inventory = 6,                      //Access to view Inventory Tab and Batches

        //Shipping Tab Functions
        Shipping = 7,                       //NIM Orders: Access to Shipping Menu - if off, read only historical orders
        Reports = 8,                        //Access to view Reports Ranges in Shipping

        //Settings Button Functions
        //Belrifen User Settings Functions
        ChangeSettings = 9,                 //Access to change Belrifen User Settings
        ChangeListingData = 10,             //Access to change Belrifen User Settings - Listing Data
        ChangeInventory = 11,               //Access to change Belrifen User Settings - Inventory Set Up

        //Other
        DownloadData = 12,                  //Access to Download Button

        BuyBack = 13,                       //Access to buyback management

        /// <summary>
        /// These five follow the item condition grades from New down to Acceptable, one permission
        /// for each grade.
        /// </summary>
        DisableNew = 14,
        DisableLikeNew = 15,
        DisableVeryGood = 16,
        DisableGood = 17,
        DisableAcceptable = 18,

        //Listing Tab Options
        ListingHideDetails = 19,
        /// <summary>
        /// Shares the Listing Tab Options group with ListingHideDetails.
        /// </summary>
        ShowScanStats = 20,

        //Auction Belrifen Permissions
        AuctionTagging = 21,                // Access to Tagging Tab in Sales Channels
        AuctionSorting = 22,                // Access to Sorting Tab in Sales Channels
        AuctionListing = 23,                // Access to Listing Tab in Sales Channels
        /// <summary>
        /// Numbered between AuctionListing and AuctionManagement, although it is a permission
        /// rather than a tab.
        /// </summary>
        ListLiveWithoutReview = 24,         // Access Send to Marketplace
        AuctionManagement = 25,             // Access to Management Tab in Sales Channels
        AuctionShipping = 26,               // Access to the shipping option and can view and print reports even if history
        AuctionReports = 27,                // Access to Reports Tab in Sales Channels
        AuctionOrganizationSettings = 28,   // Access to Organization Settings in the Settings Organization Tab
        AuctionWorkStationSettings = 29,    // Access to Workstation Tab in Belrifen Settings
        AuctionPacking = 30,                // Access to Packing Tab in Sales Channels
        AuctionBuildingReports = 31,        // Access to Building Report Tab in Belrifen Settings
        ChangeOrders = 32,                  // Access to Change Order Information from History

        /// <summary>
        /// The permissions from 33 on have no note in the code; their names are the only guide.
        /// </summary>
        LockUnlockUsers = 33,
        AuctionReadOnly = 34,
        EnabledSBYB = 35,
        EnabledSorter = 36,
        AuctionOrdersByStoreReports = 37,
        AddingItems = 38,
        SubmitListingForReview = 39,
        UiIntegration_Mobile_Listing_Ship_Allow = 40,
        EditSnippets = 41,
        SHOW_MANAGE_TAB_IN_AUCTIONS = 42
    }
}
