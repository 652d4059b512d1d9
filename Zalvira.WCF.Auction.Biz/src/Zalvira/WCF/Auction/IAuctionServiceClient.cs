/*
 * Declares the asynchronous client contract for the auction service. It covers inventory (items,
 * containers, products, transport loads), listings, orders and their fulfillment state changes,
 * shipping credentials and logs, marketplace integrations, reports and account settings. Every
 * member returns a Task except GetPostageLogs, which is the only synchronous one. The alias
 * directives bind Product, BlockedShippingOption, ListingProfiles, EndOfDay and CarrierType to the
 * Auction.Biz types and ShippingScanLog to the Shipping.Biz type, so unqualified uses below
 * resolve there. Because of that alias, the eBay catalog Product has to be written fully
 * qualified.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.Rest.eBay.Commerce.Catalog.Models;
using Zalvira.TP.SellHound;
using Zalvira.WCF.Core;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Shipping.Biz;
using Zalvira.WCF.Warehouse;
using MivoTec.Common;
using MivoTec.Common.Auction;
using BlockedShippingOption = Zalvira.WCF.Auction.Biz.BlockedShippingOption;
using Product = Zalvira.WCF.Auction.Biz.Product;
using System.Data;
using ShippingScanLog = Zalvira.WCF.Shipping.Biz.ShippingScanLog;
using ListingProfiles = Zalvira.WCF.Auction.Biz.ListingProfiles;
using EndOfDay = Zalvira.WCF.Auction.Biz.EndOfDay;
using CarrierType = Zalvira.WCF.Auction.Biz.CarrierType;

namespace Zalvira.WCF.Auction
{
    /// <summary>
    /// Extends IServiceClient, so an implementation must satisfy that interface as well. No member
    /// takes a CancellationToken, so a caller cannot abort a pending call through this contract.
    /// </summary>
    public interface IAuctionServiceClient : IServiceClient
    {
        /// <summary>
        /// No payload comes back; the only member here that yields DataTimestamp values is
        /// GetDataTimestampsAsync.
        /// </summary>
        Task RefreshDataTimestamps();
        Task<List<DataTimestamp>> GetDataTimestampsAsync();
        Task AddScanLogEntries(List<ScanLogEntry> entries);
        /// <summary>
        /// Several barcodes go in and a single Item comes out, placed under the given parent
        /// container. SplitItemAsync goes the opposite way, from one Item and a set of titles to a
        /// list.
        /// </summary>
        Task<Item> CombineItemsAsync(IList<AuctionItemBarcode> barcodes, Item newItem, Container parentContainer);
        /// <summary>
        /// useCache defaults to false on every member that has it except AuthenticateGetAllBrands,
        /// where it defaults to true. Callers therefore opt in to cached results explicitly.
        /// </summary>
        Task<List<Blacklist>> GetBlacklistsAsync(bool useCache = false);
        Task<Building> GetBuildingAsync(int buildingID);
        /// <summary>
        /// Both flags default to false, so GetBuildingsAsync() asks for every building without
        /// cache use. GetBuildingsAsync(true, true) asks for enabled buildings only and allows the
        /// cache.
        /// </summary>
        Task<List<Building>> GetBuildingsAsync(bool useCache = false, bool enabledOnly = false);
        /// <summary>
        /// Options come back as a string-to-string dictionary that varies by the marketplace
        /// passed. GetListingBusinessPolicyOptionsAsync uses the same shape.
        /// </summary>
        Task<Dictionary<string, string>> GetBuildingExternalIdOptions(AuctionTypes marketplace);
        Task<List<User>> GetUsersAsync(bool useCache = false, bool activeOnly = false);
        /// <summary>
        /// obtainItems defaults to false, so contents are included only when requested.
        /// GetContainerContentsAsync returns them separately as Trackable values.
        /// </summary>
        Task<Container> GetContainerAsync(AuctionContainerBarcode barcode, bool obtainItems = false);
        Task<Container> GetContainerBySecuritySealAsync(string securitySeal);
        Task<List<ContainerCategory>> GetContainerCategoriesAsync(bool includeDisabled = false);
        Task<List<CategorySetting>> GetCategorySettingsAsync(bool useCache = false);
        Task<List<Trackable>> GetContainerContentsAsync(AuctionContainerBarcode barcode);
        Task<ContainerType> GetContainerTypeAsync(int containerTypeID, bool useCache = false);
        Task<List<ContainerType>> GetContainerTypesAsync(bool useCache = false, bool enabledOnly = false);
        Task<HtmlTemplate> GetHtmlTemplateAsync(int templateID, bool useCache = false);
        Task<List<HtmlTemplate>> GetHtmlTemplatesAsync(bool useCache = false);
        /// <summary>
        /// Overloaded by parameter type: an AuctionItemBarcode selects this one, while a plain
        /// string selects the external barcode lookup below. The choice is made from the argument's
        /// static type at compile time.
        /// </summary>
        Task<Item> GetItemAsync(AuctionItemBarcode barcode);
        Task<Item> GetItemAsync(string externalBarcode);
        /// <summary>
        /// Paging defaults are startIndex 0 and limit Int32.MaxValue, so passing only the query
        /// requests everything from the first position. With 0 as the first position, startIndex 50
        /// and limit 25 cover positions 50 through 74.
        /// </summary>
        Task<List<Item>> GetItemsAsync(InventoryQuery inventoryQuery, int startIndex = 0, int limit = Int32.MaxValue);
        Task<Product> GetProductAsync(ProductID productID);
        Task<ProductID> GetProductIDByItemBarcodeAsync(AuctionItemBarcode barcode);
        Task<List<ProductHistory>> GetProductHistoryAsync(ProductID productID);
        Task<List<History>> GetProductHistoryCompleteAsync(ProductID productID);
        /// <summary>
        /// Count queries take only the InventoryQuery, with no filter mode or paging. This holds
        /// for products here, order items and containers alike.
        /// </summary>
        Task<ProductCounts> GetProductCountsAsync(InventoryQuery inventoryQuery);
        /// <summary>
        /// The filter mode comes before the query and is required, unlike GetItemsAsync. The paging
        /// defaults match the other list queries.
        /// </summary>
        Task<List<Product>> GetProductsAsync(ProductFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = Int32.MaxValue);
        Task<Listing> GetListingAsync(AuctionItemBarcode barcode);
        Task<List<ListingBusinessPolicy>> GetListingBusinessPoliciesAsync(bool useCache = false, bool enabledOnly = false);
        Task<ListingBusinessPolicy> GetListingBusinessPolicyAsync(int policyID);
        Task<Dictionary<string, string>> GetListingBusinessPolicyOptionsAsync(AuctionTypes auctionType, ListingBusinessPolicyType listingBusinessPolicyType);
        Task<List<ListingHistory>> GetListingHistoryAsync(int listingID); 
        Task<byte[]> GetProductImageDataAsync(int productImageID);
        Task<List<ListingProfiles.ListingProfile>> GetListingProfilesAsync();
        Task<Order> GetOrderAsync(int orderID);
        Task<List<OrderHistory>> GetOrderHistoryAsync(int orderID);
        Task<OrderItemCounts> GetOrderItemCountsAsync(InventoryQuery inventoryQuery);
        /// <summary>
        /// Takes the same filter mode, query and paging defaults as GetOrderItemsAsync,
        /// GetOrderPaymentDatesAsync and GetWarehouseLocationsAsync. Each returns a different
        /// projection of the same selection inputs.
        /// </summary>
        Task<List<Order>> GetOrdersAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = Int32.MaxValue); 
        /// <summary>
        /// useBareBones defaults to false, so the full form is requested unless the caller asks
        /// otherwise.
        /// </summary>
        Task<List<OrderItem>> GetOrderItemsAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = Int32.MaxValue, bool useBareBones = false);
        /// <summary>
        /// There is no startIndex here, only a limit, so a caller cannot request a page beyond the
        /// first through this member.
        /// </summary>
        Task<List<OrderItem>> GetGoodwillFindsOrderItemsForPickingAsync(InventoryQuery inventoryQuery, int limit = Int32.MaxValue, bool useBareBones = false);
        Task<List<DateTime>> GetOrderPaymentDatesAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = Int32.MaxValue);
        Task<List<string>> GetWarehouseLocationsAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = Int32.MaxValue);
        Task<List<OrderItemHistory>> GetOrderItemHistoryAsync(int orderItemID);
        /// <summary>
        /// Unlike the other paged queries, startIndex and limit have no defaults and must always be
        /// supplied.
        /// </summary>
        Task<List<Container>> GetContainersAsync(ContainerFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex, int limit);
        Task<List<ShippingBox>> GetShippingBoxesAsync(bool useCache = false);
        Task<List<ShippingBox>> SyncSGWBoxesAsync();
        Task<ShippingBox> UpdateShippingBoxAsync(ShippingBox box);        
        Task<List<TrackableHistory>> GetTrackableHistoryAsync(int trackableID);
        Task<List<History>> GetHistoryAsync(int trackableID);
        Task<TransportLoad> GetTransportLoadAsync(AuctionTransportLoadBarcode  barcode);
        Task<List<Trackable>> GetTransportLoadContentsAsync(AuctionTransportLoadBarcode barcode);
        Task<List<int>> GetUserBuildings(string userName);
        Task<List<string>> GetCategoryBreadcrumbs();
        Task<List<WarehouseNodeRow>> GetWarehouseNodesAsync(bool useCache = false);
        Task<string> GetWarehousePathAsync(string warehouseCode);
        Task<byte[]> GetS3Image(string filename);
        /// <summary>
        /// Each title in the collection is paired with one resulting item, and the results come
        /// back as a list.
        /// </summary>
        Task<List<Item>> SplitItemAsync(Item item, ICollection<string> newItemTitles);
        Task<Blacklist> UpdateBlacklistAsync(Blacklist blacklist);
        Task<Building> UpdateBuildingAsync(Building building);
        Task<ContainerType> UpdateContainerTypeAsync(ContainerType containerType);
        Task<Container> UpdateContainerAsync(Container container);
        Task<ContainerCategory> UpdateContainerCategoryAsync(ContainerCategory containerCategory);
        Task<CategorySetting> UpdateCategorySettingAsync(CategorySetting categorySetting);
        Task DeleteCategorySettingAsync(CategorySetting categorySetting);
        Task<HtmlTemplate> UpdateHtmlTemplateAsync(HtmlTemplate htmlTemplate);
        Task<Item> UpdateItemAsync(Item item);
        /// <summary>
        /// notifyMarketplace defaults to true, so marketplace notification is requested unless the
        /// caller passes false.
        /// </summary>
        Task<Listing> UpdatelistingAsync(Listing listing, bool notifyMarketplace = true);
        /// <summary>
        /// Overloaded on Item versus Product, and each overload returns the type it was given.
        /// allowExternalIDChange defaults to false, so the caller must opt in to changing the
        /// external ID.
        /// </summary>
        Task<Item> UpdateProductAsync(Item item, bool notifyMarketplace = true, bool allowExternalIDChange = false);
        Task<Product> UpdateProductAsync(Product product, bool notifyMarketplace = true, bool allowExternalIDChange = false);
        Task<Product> EndProductAsync(ProductID productID, EndListingReasons reason);
        /// <summary>
        /// queueOnBackend defaults to false. The outcome comes back as a ListProductResult rather
        /// than as an exception-only signal.
        /// </summary>
        Task<ListProductResult> ListProductAsync(ProductID productID, bool queueOnBackend = false);
        Task<Item> SetItemWarehouseLocationAsync(AuctionItemBarcode barcode, string warehouseLocation);
        Task<Container> SetContainerWarehouseLocation(AuctionContainerBarcodePayload payload);
        Task<ListingBusinessPolicy> UpdateListingBusinessPolicyAsync(ListingBusinessPolicy policy);
        Task<ListingProfiles.ListingProfile> UpdateListingProfileAsync(ListingProfiles.ListingProfile listingProfile);
        Task<ProductImage> UploadProductImageAsync(UploadImagePayload payload);
        /// <summary>
        /// The result is a bool rather than the updated image, and both the product ID and the
        /// image ID are required.
        /// </summary>
        Task<bool> MarkProductImageAsDeleted(int productID, int productImageID);
        Task<RejectReason> UpdateRejectReasonAsync(RejectReason rejectReason);
        Task UnlockItemsForPickingByIDAsync(List<int> list);
        /// <summary>
        /// No user name is passed in, so the caller cannot choose whose picking locks are released
        /// through this signature.
        /// </summary>
        Task UnlockTrackablesForPickingByUsernameAsync();
        Task<Trackable> UpdateTrackableAsync(Trackable trackable);
        Task<TransportLoad> UpdateTransportLoadAsync(TransportLoad currentLoad);
        Task<Order> UpdateOrderAsync(Order order);
        Task<List<EpickLocation>> GetEpickLocationsByIDAsync(string parentNodeID);
        Task<bool> IsServiceAvailableAsync();
        /// <summary>
        /// Returns an IReadOnlyList, while GetTempateDefaultsAsync returns a mutable List for the
        /// same template type.
        /// </summary>
        Task<IReadOnlyList<AuctionTemplate>> GetTemplatesAsync(TemplateTypes templateType, bool useCache = false);
        Task<List<AuctionTemplate>> GetTempateDefaultsAsync(TemplateTypes templateType);
        Task<AuctionTemplate> UpdateTemplateAsync(AuctionTemplate auctionTemplate);
        Task<OrderItem> GetOrderItemByIDAsync(long orderItemID);
        /// <summary>
        /// returnUnshipped has no default, so every caller states explicitly whether unshipped
        /// orders qualify.
        /// </summary>
        Task<Order> GetOrderByItemIDAsync(AuctionItemBarcode barcode, bool returnUnshipped);
        Task<List<RejectReason>> GetRejectReasonsAsync(bool useCache = false);
        Task<ContainerCounts> GetContainerCountsAsync(InventoryQuery inventoryQuery);
        /// <summary>
        /// Has a synchronous twin on the next line with identical parameters and defaults; that
        /// twin blocks the calling thread until the result is ready.
        /// </summary>
        Task<List<PostageLog>> GetPostageLogsAsync(PostageLogFilterMode filterMode, string filterValue, bool includeManual, int startIndex = 0, int limit = Int32.MaxValue);
        List<PostageLog> GetPostageLogs(PostageLogFilterMode filterMode, string filterValue, bool includeManual, int startIndex = 0, int limit = Int32.MaxValue);
        Task<PostageLog> UpdatePostageLogAsync(PostageLog log);
        Task<string> TestSGWCreds(bool useShippingCredentials);
        Task<string> TestGWFCreds();
        Task<string> TestEbayToken();
        Task<string> GetOAuthForSellHound(string username, string password);
        Task<bool> RefreshSellHoundTokens();
        Task<bool> CreateSellHoundService();
        Task<List<ItemSpecificField>> GetSellHoundItemSpecifics(string postID);
        Task<SuggestedEbayCategories> GetSellHoundSuggestedCategories(string postID);
        Task<TitleResponse> GetSellHoundTitleAndDescription(string postID);
        Task<List<SellHoundMessage>> GetSellHoundMessages(string postID);
        Task<bool> SendSellHoundMessage(string postID, string text);
        Task<bool> SetSellHoundPostCategory(string postID, string categoryID);
        Task<bool> SetSellHoundItemSpecifics(string postID, Dictionary<string, string> itemSpecifics);
        Task<string> CreateListingUsingSellHound(SellHoundCreatePostDatum postData);
        Task<SellHoundGuidedListPostsResponse> GetSellHoundCompletionSuggestions(string postID);
        Task<string> TestShopifyStoreUrl(string shopifyUrl);
        Task<string> GetShopifyOAuthUrl(string shopifyUrl);
        Task<List<ListingErrorMessage>> GetListingErrorMessages(long listingID);
        Task<SnippetFolder> GetSnippetsAsync(bool useCache = false);
        Task<SnippetItem> UpdateSnippetAsync(SnippetItem snippet);
        Task<SnippetFolder> UpdateSnippetFolderAsync(SnippetFolder folder);
        Task<bool> DeleteSnippetFolderAsync(SnippetFolder folder);
        Task<bool> DeleteSnippetItemAsync(SnippetItem item);
        Task<bool> UpdateMarketplacesAsync(UpdateMarketplacesPayload payload);
        Task<string> GetMarketplaceUsernameAsync(MarketplaceTypes marketplaceType);
        Task<List<SchedulingProfile>> GetSchedulingProfilesAsync();
        Task<SchedulingProfile> UpdateSchedulingProfileAsync(SchedulingProfile profile);
        Task<bool> DeleteSchedulingProfileAsync(SchedulingProfile profile);
        /// <summary>
        /// All eight parameters are optional strings defaulting to null, including limit and
        /// offset, so numeric values travel as text. Named arguments suit this member:
        /// GetEbayProductSearchResponse(q: text) leaves the other seven null.
        /// </summary>
        Task<ProductSearchResponse> GetEbayProductSearchResponse(
            string aspectFilter = null,
            string categoryIds = null,
            string fieldgroups = null,
            string gtin = null,
            string limit = null,
            string mpn = null,
            string offset = null,
            string q = null
        );
        /// <summary>
        /// Fully qualified because the Product alias at the top of the file points at the
        /// Auction.Biz type.
        /// </summary>
        Task<Zalvira.Rest.eBay.Commerce.Catalog.Models.Product> GetEbayProductResponseAsync(string ePid);

        /// <summary>
        /// Overloaded on Item versus Container, with different result element types:
        /// UserActivityItem here and UserActivityContainer for the container form.
        /// </summary>
        Task<List<UserActivityItem>> GetActivityLogAsync(Item item);
        Task<List<UserActivityContainer>> GetActivityLogAsync(Container container);
        Task<AuctionAccountSettings> GetAccountSettingsAsync(bool useCache = false);

        /// <summary>
        /// Returns the settings as stored after the update, so callers can replace their local copy
        /// with the result.
        /// </summary>
        Task<AuctionAccountSettings> UpdateAccountSettingsAsync(AuctionAccountSettings settings);

        /// <summary>
        /// One time service to update the Zalvira Scan User in Zalvira Scan, will create user if it does not exist
        /// Everytime it updates, all existing users are cleared out and the settings are consolidated down to just one user  
        /// </summary>
        Task<bool> UpdateSGWUserCredsAsync(string neatoscanUsername, string sgwUsername, string sgwPassword);
        /// <summary>
        /// One time service to update the Zalvira Scan User in Zalvira Scan, will create user if it does not exist
        /// Everytime it updates, all existing users are cleared out and the settings are consolidated down to just one user 
        /// This only updates the Shipping Integration, so we can test the user on staging before transferring over to prod service
        /// </summary>
        Task<bool> UpdateSGWShippingCredsAsync(string sgwUsername, string sgwPassword);
        Task<List<BlockedShippingOption>> GetBlockedShippingOptionsAsync();
        /// <summary>
        /// Returns the added option. Removal reports its result as a bool, as its own comment
        /// describes.
        /// </summary>
        Task<BlockedShippingOption> AddBlockedShippingOptionAsync(BlockedShippingOption option);
        /// <summary>
        /// Will return True if something was removed and False if there was no change (it did not exist)
        /// </summary>
        Task<bool> RemoveBlockedShippingOptionAsync(BlockedShippingOption option);
        /// <summary>
        /// Returns only a count, with no filter, unlike the filtered postage log queries.
        /// </summary>
        Task<int> GetPostageLogCountAsync();
        
        /// <summary>
        /// End all Product Listings
        /// </summary>
        Task CloseProductsAsync(InventoryQuery inventoryQuery, ProductFilterMode productFilterMode);


        /// <summary>
        /// OBSOLETE
        /// </summary>
        Task<List<(ProductID productID, string error)>> RelistActiveUnsoldProductsAsync(InventoryQuery inventoryQuery);


        /// <summary>
        /// Each failure comes back as a tuple of the order item ID and its error text. An empty
        /// list means nothing was reported as failed.
        /// </summary>
        Task<List<(int OrderItemID, string error)>> RelistExpiredPaymentOrderItemsAsync(InventoryQuery inventoryQuery, ListingProfiles.ListingProfileAdvanceMethod profileAdvanceMethod);
        /// <summary>
        /// The tuple element named ProductID is an int here, not the ProductID type that other
        /// members take.
        /// </summary>
        Task<List<(int ProductID, string error)>> RetryErroredProductListingsAsync(InventoryQuery inventoryQuery);
        Task<List<ResponseMessage>> RefreshMetadataAsync(AuctionTypes auctionType);
        /// <summary>
        /// Each carrier has a get and update pair. Updates return a plain Task, so callers who need
        /// the stored values must read them again.
        /// </summary>
        Task<FedExCredentials> GetFedExCredentialsAsync();
        Task<UpsCredentials> GetUpsCredentialsAsync();
        Task<EndiciaCredentials> GetEndiciaCredentialsAsync();
        Task<MailInnovationsCredentials> GetMailInnovationsCredentialsAsync();
        Task UpdateFedExCredentialsAsync(FedExCredentials shippingCredential);
        Task UpdateUpsCredentialsAsync(UpsCredentials shippingCredential);
        Task UpdateEndiciaCredentialsAsync(EndiciaCredentials shippingCredential);
        Task UpdateMailInnovationCredentialsAsync(MailInnovationsCredentials shippingCredential);
        Task<ShippingAccountSettings> GetShippingAccountSettingsAsync();
        Task UpdateShippingAccountSettingsAsync(ShippingAccountSettings accountSettings);
        Task<PitneyBowesCredentials> GetPitneyBowesCredentialsAsync();
        Task UpdatePitneyBowesCredentialsAsync(PitneyBowesCredentials shippingCredential);
        /// <summary>
        /// Reports success as a bool rather than returning the stored log.
        /// </summary>
        Task<bool> InsertShippingScanLogAsync(ShippingScanLog log);
        Task<UserContainer> GetPackingUsersAsync();
        Task<EndOfDay> AddEndOfDayAsync(EndOfDay eod);
        /// <summary>
        /// Takes the carrier and returns a list, even though the name is singular.
        /// </summary>
        Task<List<EndOfDay>> GetLastEndOfDayAsync(CarrierType carrier);
        /// <summary>
        /// Shares its parameters with ReAddAllImagesOnSGW on the next line; both take the listing
        /// and product together and return no payload.
        /// </summary>
        Task ReplaceAllImagesOnSGW(Listing listing, Product product);
        Task ReAddAllImagesOnSGW(Listing listing, Product product);

        /// <summary> wrapper around SGW RecycleOrders for a listing </summary>
        /// <param name="listing">the listing that you want to recycle</param>
        /// <param name="reason">simple text of why it was recycled</param>
        /// <param name="dropPayResponsible">drop the responsible employee</param>
        Task RecycleOnSGWAsync(Listing listing, string reason, bool dropPayResponsible);
        Task<string> AddAdditionalDetailsSGWAsync(int listingID, int extListingID, string desc);
        /// <summary>
        /// Writes the building IDs that GetUserBuildings reads back as a list of ints for the same
        /// user name.
        /// </summary>
        Task SetUserBuildingsAsync(string userName, List<int> selectedBuildingIDs);
        Task<List<ShopifyLocation>> GetShopifyLocationsAsync();
        Task<List<ShopifySalesChannel>> GetShopifySalesChannelsAsync();
        Task<ShopifySettings> GetShopifySettingsAsync();
        Task SaveShopifySettings(ShopifySettings settings);
        Task<string> GetEbayCharityIDAsync();
        /// <summary>
        /// Declared with the fully qualified System.Tuple form holding two strings, distinct from
        /// the value-tuple results used elsewhere in this interface.
        /// </summary>
        Task<System.Tuple<string,string>> GetEbayAuthNAuthURLAsync(bool useSandbox);
        Task<string> GetEbayOAuthURLAsync(bool useSandbox, MarketplaceTypes marketplace);

        /// <summary>
        /// Takes a session ID and the sandbox flag, which GetEbayAuthNAuthURLAsync also takes.
        /// </summary>
        Task<string> GetEbayAuthNAuthFetchTokenAsync(string sessionID, bool useSandbox);
        Task<bool> SetEbayCharityID(string charityID);
        Task<bool> ClearEbayCharityID();
        Task<List<string>> GetUsersByBuildingAsync(int buildingId);
        /// <summary>
        /// Fulfillment changes here and in the mark methods below carry a source string alongside
        /// the order ID.
        /// </summary>
        Task ChangeFulfillmentLevelAsync(int orderID, FulfillmentLevels fulfillmentLevel, string source);
        /// <summary>
        /// updatePaymentDate defaults to true, so the payment date is updated unless the caller
        /// passes false.
        /// </summary>
        Task MarkOrderAsPaidAsync(int orderID, string source, bool updatePaymentDate = true);
        Task MarkOrderAsAwaitingPickupAsync(int orderID);
        Task MarkOrderAsAwaitingResolutionAsync(int orderID);
        Task MarkOrderAsPackedAsync(int orderID);
        /// <summary>
        /// notifyGoodwillFinds defaults to false, here and in the order item version.
        /// </summary>
        Task MarkOrderAsBeingPickedAsync(int orderID, bool notifyGoodwillFinds = false);
        /// <summary>
        /// Dimensions and weight are decimals, with weight named in ounces. The
        /// waiting-to-be-shipped variant below takes the same values but has no notifyMarketplace
        /// flag.
        /// </summary>
        Task MarkOrderAsShippedAsync(int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, decimal width, decimal height, decimal length, decimal weigthInOZ, string source);
        Task MarkOrderAsWaitingToBeShippedAsync(int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, decimal width, decimal height, decimal length, decimal weigthInOZ, string source);
        Task MarkOrderAsPickedUpAsync(int orderID, bool notifyMarketplace);
        /// <summary>
        /// Only the order item IDs listed are affected, rather than the whole order.
        /// </summary>
        Task MarkOrderAsPickedUp_PartialAsync(int orderID, List<int> orderItemsToMark);
        Task MarkOrderAsWaitingToBeShipped_PartialAsync(int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, List<int> orderItemsToMark, decimal width, decimal height, decimal length, decimal weigthInOZ, string source);
        Task<bool> UpdateGoodwillFindsFO(FulfillmentOrderStatus status, string externalOrderID);

        /// <summary>
        /// Manually Cancel GWF (via Order ID, or via MPO w/ No GWF orderID) Order. Typically used when an Order is in Open, the Items are "Recalled" or not yet Shipped
        /// </summary>
        Task<bool> CancelGoodwillFindsOrderItem(GWFCancelOrderItemPayload payload);
        Task MarkOrderItemAsPaidAsync(int orderItemID, string source);
        Task MarkOrderItemAsBeingPickedAsync(int orderItemID, bool notifyGoodwillFinds = false);
        Task MarkOrderItemAsAwaitingPickupAsync(int orderItemID);
        Task MarkOrderItemAsPickedUpAsync(int orderItemID);
        /// <summary>
        /// The order item shipping methods take no dimensions or weight, unlike the order-level
        /// versions.
        /// </summary>
        Task MarkOrderItemAsShippedAsync(int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, string source);
        Task MarkOrderItemAsWaitingToBeShippedAsync(int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, string source);
        /// <summary>
        /// Takes a refund for an Order Item. Typically used when deciding to recall a listing after a buyer has already paid
        /// </summary>
        Task MarkOrderItemAsRefundedAsync(int orderItemID, decimal refundAmount, string refundReason, bool restockQuantity, bool notifyMarketplace, bool overrideDate = false);
        /// <summary>
        /// newItemStatus is nullable and defaults to null. notifyMarketplace defaults to false
        /// here, the reverse of the update methods above.
        /// </summary>
        Task MarkOrderItemAsCancelledAsync(int orderItemID, ProductStatus? newItemStatus = null, string reason = "", bool notifyMarketplace = false);
        /// <summary>
        /// The only member whose useCache defaults to true, so cached brands are used unless the
        /// caller passes false.
        /// </summary>
        Task<IReadOnlyList<AuthenticateBrand>> AuthenticateGetAllBrands(AuthenticateProviderType authenticateProviderType, bool useCache = true);
        /// <summary>
        /// createWithThirdParty has no default and must always be stated.
        /// </summary>
        Task<AuthenticateOrder> AuthenticateUpdateOrder(AuthenticateOrder authenticateOrder, bool createWithThirdParty);
        Task<List<AuthenticateOrder>> GetProductAuthenticateOrders(ProductID productID);
        /// <summary>
        /// refreshFromThirdParty chooses per call whether the order is refreshed from the third
        /// party before returning.
        /// </summary>
        Task<AuthenticateOrder> GetAuthenticateOrder(int authenticateOrderID, bool refreshFromThirdParty);
        Task AuthenticateOrderSimulateAuthentic(int authenticateOrderID, bool authentic);
        Task<bool> AuthenticateFirstCheckChanelSerialNumber(string serialNumber);
        Task AuthenticateFirstSubmitAdditionalImage(ProductImage image);
        /// <summary>
        /// Returns a response type for creation, separate from the full metadata type that
        /// GetEbayVideoFullMetadata returns for a video ID.
        /// </summary>
        Task<EbayCreateVideoResponse> CreateEbayVideoMetadata(EbayVideoMetadata ebayVideoMetadata);
        Task<EbayGetVideoResponse> GetEbayVideoFullMetadata(string video_id);
        Task<bool> UploadEbayVideo(UploadEbayVideoPayload payload);

        Task<List<AuctionReportRequest>> GetReports(string type);
        /// <summary>
        /// Returns an untyped DataTable for a long report ID, so column names and types must be
        /// read at run time rather than from a model class.
        /// </summary>
        Task<System.Data.DataTable> GetReportDataSet(long reportID);
    }
}
