/*
 * Declares the WCF service contract for the auction and inventory service: authentication, lookups
 * of items, containers, products, listings and orders, order status changes, settings, shipping
 * credentials and marketplace hookups. The only operations without a token parameter are
 * IsWCFServiceAvailable and Authenticate, and Authenticate is what returns a Neatoken from a
 * username and password. Every other operation takes a Neatoken or NeatokenSlim as its first
 * argument. Several operations are declared with general types such as Poco or Trackable, so the
 * concrete subtypes they carry have to reach the serializer through the known-types provider named
 * on the interface.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.TP.SellHound;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Shipping.Biz;
using Zalvira.WCF.Warehouse;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using ListingProfiles = Zalvira.WCF.Auction.Biz.ListingProfiles;
using EndOfDay = Zalvira.WCF.Auction.Biz.EndOfDay;
using CarrierType = Zalvira.WCF.Auction.Biz.CarrierType;

namespace Zalvira.WCF.Contracts
{
    /// <summary>
    /// The Name fixes the contract name that clients bind to, independent of the interface's
    /// namespace. ServiceKnownType makes WCF call the static GetKnownTypes method on
    /// KnownTypesProvider for extra types to serialize. That matters for Get, UpdateTrackable,
    /// GetContainerContents and GetTransportLoadContents, which are declared with Poco or Trackable
    /// but send concrete subtypes.
    /// </summary>
    [ServiceContract(Name = "IAuctionContract")]
    [ServiceKnownType("GetKnownTypes", typeof(Auction.KnownTypesProvider))]
    public interface IAuctionContract
    {
        /// <summary>
        /// Has no OperationContract, so it is not a wire operation. Implementers must supply it,
        /// but remote callers cannot invoke it through the service.
        /// </summary>
        Neatoken Neatoken { get; }

        /// <summary>
        /// Takes no token, so a client can call it before it has authenticated.
        /// </summary>
        [OperationContract(Name = "IsWCFServiceAvailable")]
        bool IsWCFServiceAvailable();

        #region User-Based Operations

        #region Admin

        /// <summary>
        /// Appends a batch of ScanLogEntry records; GetScanLogEntries in the admin block reads them
        /// back.
        /// </summary>
        [OperationContract(Name = "AddScanLogEntries")]
        void AddScanLogEntries(NeatokenSlim token, List<ScanLogEntry> entries);

        #endregion Admin

        #region AuthN

        /// <summary>
        /// Because options is a params array, a C# caller can pass no options and the method
        /// receives an empty array; on the wire it is an ordinary array.
        /// </summary>
        [OperationContract(Name = "AuthenticateToken")]
        bool AuthenticateToken(Neatoken token, params NeatokenOptions[] options);

        /// <summary>
        /// One of two operations with no token argument: it takes a username, a client username and
        /// a password, and returns the Neatoken that the other operations expect.
        /// </summary>
        [OperationContract(Name = "Authenticate")]
        Neatoken Authenticate(string username, string clientUsername, string password, params NeatokenOptions[] options);

        #endregion AuthN

        #region Combine

        /// <summary>
        /// Takes the barcodes of the items being merged, the Item to create and the Container it
        /// goes into, and returns an Item.
        /// </summary>
        [OperationContract(Name = "CombineItems")]
        Item CombineItems(NeatokenSlim token, IList<AuctionItemBarcode> items, Item newItem, Container parentContainer);

        #endregion Combine

        #region DataTimestamps

        /// <summary>
        /// Takes nothing but the token and returns the full DataTimestamp list in one call.
        /// </summary>
        [OperationContract(Name = "GetDataTimestamps")]
        List<DataTimestamp> GetDataTimestamps(NeatokenSlim token);

        #endregion DataTimestamps

        #region Building

        [OperationContract(Name = "GetBlacklists")]
        List<Blacklist> GetBlacklists(NeatokenSlim token);

        /// <summary>
        /// Takes a long building ID. GetUserBuildings and SetUserBuildings, however, work with
        /// building IDs as int.
        /// </summary>
        [OperationContract(Name = "GetBuilding")]
        Building GetBuilding(NeatokenSlim token, long buildingID);

        [OperationContract(Name = "GetBuildings")]
        List<Building> GetBuildings(NeatokenSlim token);

        [OperationContract(Name = "GetUsers")]
        List<User> GetUsers(NeatokenSlim token);

        #endregion Building

        #region Container

        /// <summary>
        /// Default values like obtainItems = false are compiled into each call site. Changing a
        /// default here only affects callers once they are rebuilt against this interface, and the
        /// same holds for every default in the contract.
        /// </summary>
        [OperationContract(Name = "GetContainer")]
        Container GetContainer(NeatokenSlim token, AuctionContainerBarcode containerBarcode, bool obtainItems = false);

        /// <summary>
        /// Finds a container by its security seal string instead of by barcode.
        /// </summary>
        [OperationContract(Name = "GetContainerBySecuritySeal")]
        Container GetContainerBySecuritySeal(NeatokenSlim token, string securitySeal);

        /// <summary>
        /// Returns the Trackable base type, so each concrete subtype in the list must be among the
        /// known types for the reply to serialize.
        /// </summary>
        [OperationContract(Name = "GetContainerContents")]
        List<Trackable> GetContainerContents(NeatokenSlim token, AuctionContainerBarcode containerBarcode);

        /// <summary>
        /// Looks up a container type by an int ID; GetContainerTypes returns the whole set.
        /// </summary>
        [OperationContract(Name = "GetContainerType")]
        ContainerType GetContainerType(NeatokenSlim token, int containerTypeID);

        #endregion Container

        #region Item

        [OperationContract(Name = "GetItem")]
        Item GetItem(NeatokenSlim token, AuctionItemBarcode barcode);

        /// <summary>
        /// When paging is omitted, startIndex is 0 and limit is int.MaxValue. The other query
        /// operations below use the same paging defaults.
        /// </summary>
        [OperationContract(Name = "GetItems")]
        List<Item> GetItems(NeatokenSlim token, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue);

        #endregion Item

        #region Product

        /// <summary>
        /// includeProfile defaults to true, so a caller that omits it asks for the product with its
        /// profile.
        /// </summary>
        [OperationContract(Name = "GetProduct")]
        Product GetProduct(NeatokenSlim tokenString, ProductID productID, bool includeProfile = true);

        /// <summary>
        /// Maps an item barcode to its ProductID, which the product, history and activity
        /// operations take as their key.
        /// </summary>
        [OperationContract(Name = "GetProductIDByItemBarcode")]
        ProductID GetProductIDByItemBarcode(NeatokenSlim token, AuctionItemBarcode barcode);

        /// <summary>
        /// Returns ProductHistory records, while GetProductHistoryComplete returns the differently
        /// typed History records for the same ProductID.
        /// </summary>
        [OperationContract(Name = "GetProductHistory")]
        List<ProductHistory> GetProductHistory(NeatokenSlim token, ProductID productID);

        [OperationContract(Name = "GetProductHistoryComplete")]
        List<History> GetProductHistoryComplete(NeatokenSlim token, ProductID productID);

        /// <summary>
        /// Takes no filter or paging. GetProducts is the variant that narrows by ProductFilterMode
        /// and InventoryQuery.
        /// </summary>
        [OperationContract(Name = "GetProductsAll")]
        List<Product> GetProductsAll(NeatokenSlim token);

        [OperationContract(Name = "GetProducts")]
        List<Product> GetProducts(NeatokenSlim token, ProductFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue);

        #endregion Product

        #region Listing

        /// <summary>
        /// The AuctionTypes argument selects which auction's listings come back.
        /// </summary>
        [OperationContract(Name = "GetListings")]
        List<Listing> GetListings(NeatokenSlim token, AuctionTypes auction);

        /// <summary>
        /// Keyed by an int listing ID, while GetItemByListingID, GetListingErrorMessages and
        /// GetListingHistory take the listing ID as a long.
        /// </summary>
        [OperationContract(Name = "GetListingByListingID")]
        Listing GetListingByListingID(NeatokenSlim token, int listingID);

        [OperationContract(Name = "GetListingBusinessPolicies")]
        List<ListingBusinessPolicy> GetListingBusinessPolicies(NeatokenSlim token);

        [OperationContract(Name = "GetListingBusinessPolicy")]
        ListingBusinessPolicy GetListingBusinessPolicy(NeatokenSlim token, int policyID);

        /// <summary>
        /// Takes only an InventoryQuery and no filter mode or paging, returning a single
        /// ProductCounts object.
        /// </summary>
        [OperationContract(Name = "GetProductCounts")]
        ProductCounts GetProductCounts(NeatokenSlim token, InventoryQuery inventoryQuery);

        [OperationContract(Name = "GetListingProfile")]
        ListingProfiles.ListingProfile GetListingProfile(NeatokenSlim token, int listingProfileID);

        [OperationContract(Name = "GetListingProfiles")]
        List<ListingProfiles.ListingProfile> GetListingProfiles(NeatokenSlim token);

        /// <summary>
        /// Returns string-to-string option pairs for the given AuctionTypes value.
        /// </summary>
        [OperationContract(Name = "GetBuildingExternalIdOptions")]
        Dictionary<string, string> GetBuildingExternalIdOptions(NeatokenSlim token, AuctionTypes auctionType);

        /// <summary>
        /// Same shape as GetBuildingExternalIdOptions, further narrowed by
        /// ListingBusinessPolicyType.
        /// </summary>
        [OperationContract(Name = "GetListingBusinessPolicyOptions")]
        Dictionary<string, string> GetListingBusinessPolicyOptions(NeatokenSlim token, AuctionTypes auctionType, ListingBusinessPolicyType type);

        #endregion Listing

        #region Order

        /// <summary>
        /// returnUnshipped has no default, so every caller must state it explicitly.
        /// </summary>
        [OperationContract(Name = "GetOrderByItemID")]
        Order GetOrderByItemID(NeatokenSlim token, AuctionItemBarcode barcode, bool returnUnshipped);

        [OperationContract(Name = "GetOrder")]
        Order GetOrder(NeatokenSlim token, int orderID);

        [OperationContract(Name = "GetOrderHistory")]
        List<OrderHistory> GetOrderHistory(NeatokenSlim token, int orderID);

        [OperationContract(Name = "GetOrderItemCounts")]
        OrderItemCounts GetOrderItemCounts(NeatokenSlim token, InventoryQuery inventoryQuery);

        /// <summary>
        /// GetOrders, GetOrderItems, GetOrderPaymentDates and GetWarehouseLocations all take the
        /// same OrderItemFilterMode, InventoryQuery and paging arguments, but each returns a
        /// different result type.
        /// </summary>
        [OperationContract(Name = "GetOrders")]
        List<Order> GetOrders(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue);

        /// <summary>
        /// useBareBones defaults to false; a caller opts in by passing true.
        /// </summary>
        [OperationContract(Name = "GetOrderItems")]
        List<OrderItem> GetOrderItems(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue, bool useBareBones = false);

        /// <summary>
        /// Unlike the neighbouring order queries, this picking variant takes a limit but no
        /// startIndex, so results cannot be paged from an offset.
        /// </summary>
        [OperationContract(Name = "GetGoodwillFindsOrderItemsForPicking")]
        List<OrderItem> GetGoodwillFindsOrderItemsForPicking(NeatokenSlim token, InventoryQuery inventoryQuery, int limit = int.MaxValue, bool useBarBones = false);

        /// <summary>
        /// Returns a List of DateTime values rather than order objects.
        /// </summary>
        [OperationContract(Name = "GetOrderPaymentDates")]
        List<DateTime> GetOrderPaymentDates(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue);

        [OperationContract(Name = "GetWarehouseLocations")]
        List<string> GetWarehouseLocations(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue);

        /// <summary>
        /// Takes an int order-item ID. GetOrderItem in the warehouse block takes a long for the
        /// same kind of ID.
        /// </summary>
        [OperationContract(Name = "GetOrderItemHistory")]
        List<OrderItemHistory> GetOrderItemHistory(NeatokenSlim token, int orderItemID);

        [OperationContract(Name = "GetRejectReasons")]
        List<RejectReason> GetRejectReasons(NeatokenSlim token);

        #endregion Order

        #region TransportLoad

        /// <summary>
        /// includeDisabled defaults to false, so callers that omit it ask for the categories
        /// without disabled ones.
        /// </summary>
        [OperationContract(Name = "GetContainerCategories")]
        List<ContainerCategory> GetContainerCategories(NeatokenSlim token, bool includeDisabled = false);

        [OperationContract(Name = "GetContainerTypes")]
        List<ContainerType> GetContainerTypes(NeatokenSlim token);

        /// <summary>
        /// Follows the same filter-mode, InventoryQuery and paging pattern as the order queries,
        /// with ContainerFilterMode as the filter.
        /// </summary>
        [OperationContract(Name = "GetContainers")]
        List<Container> GetContainers(NeatokenSlim neatoken, ContainerFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue);

        /// <summary>
        /// The trackable ID here is a long.
        /// </summary>
        [OperationContract(Name = "GetTrackableHistory")]
        List<TrackableHistory> GetTrackableHistory(NeatokenSlim token, long trackableID);

        /// <summary>
        /// The three GetActivityLog overloads share one C# name, but WCF needs a unique operation
        /// name per contract, so each carries its own Name. The compiler picks the overload from
        /// the argument type.
        /// </summary>
        [OperationContract(Name = "GetActivityLogByItem")]
        List<UserActivityItem> GetActivityLog(NeatokenSlim token, int item);

        /// <summary>
        /// Same C# name as the item overload; resolved when the second argument is a ProductID.
        /// </summary>
        [OperationContract(Name = "GetActivityLogByProduct")]
        List<UserActivityItem> GetActivityLog(NeatokenSlim token, ProductID product);

        /// <summary>
        /// The Container overload returns UserActivityContainer entries, not UserActivityItem.
        /// </summary>
        [OperationContract(Name = "GetActivityLogByContainer")]
        List<UserActivityContainer> GetActivityLog(NeatokenSlim token, Container container);

        /// <summary>
        /// Like GetContainerContents, it returns Trackable, so the concrete subtypes rely on the
        /// known-types provider.
        /// </summary>
        [OperationContract(Name = "GetTransportLoadContents")]
        List<Trackable> GetTransportLoadContents(NeatokenSlim token, AuctionTransportLoadBarcode auctionTransportLoadBarcode);

        /// <summary>
        /// Takes the full Neatoken and a username, and returns int building IDs. SetUserBuildings
        /// writes the same kind of int list back.
        /// </summary>
        [OperationContract(Name = "GetUserBuildings")]
        List<int> GetUserBuildings(Neatoken neatoken, string userName);

        /// <summary>
        /// Takes a Transport and returns a Transport; CreateTransportLoad follows the same pattern
        /// for TransportLoad.
        /// </summary>
        [OperationContract(Name = "CreateTransport")]
        Transport CreateTransport(NeatokenSlim token, Transport transport);

        [OperationContract(Name = "CreateTransportLoad")]
        TransportLoad CreateTransportLoad(NeatokenSlim token, TransportLoad transportLoad);

        #endregion TransportLoad

        #region Universal

        /// <summary>
        /// Accepts the general AuctionBarcode instead of an item, container or transport-load
        /// barcode, and returns Poco. Whatever concrete type comes back has to be a registered
        /// known type.
        /// </summary>
        [OperationContract(Name = "Get")]
        Poco Get(NeatokenSlim token, AuctionBarcode barcode);

        /// <summary>
        /// Takes a list of int item IDs and returns nothing; UnlockTrackablesForPickingByUsername
        /// works by username instead.
        /// </summary>
        [OperationContract(Name = "UnlockItemsForPickingByID")]
        void UnlockItemsForPickingByID(NeatokenSlim token, List<int> itemIds);

        [OperationContract(Name = "UnlockTrackablesForPickingByUsername")]
        void UnlockTrackablesForPickingByUsername(NeatokenSlim token, string username);

        /// <summary>
        /// Takes a Poco and returns it typed as Trackable.
        /// </summary>
        [OperationContract(Name = "UpdateTrackable")]
        Trackable UpdateTrackable(NeatokenSlim token, Poco poco);

        #endregion Universal

        #endregion User-Based Operations

        #region Inventory Management Operations

        #region Update

        /// <summary>
        /// The Update operations in this block each take an object and return one of the same type.
        /// </summary>
        [OperationContract(Name = "UpdateContainer")]
        Container UpdateContainer(NeatokenSlim token, Container container);

        [OperationContract(Name = "UpdateItem")]
        Item UpdateItem(NeatokenSlim token, Item item);

        /// <summary>
        /// notifyMarketplace defaults to true and ReAddPhotosOnItemsWithBids to false, so omitting
        /// both behaves differently from passing false for both.
        /// </summary>
        [OperationContract(Name = "UpdateListing")]
        Listing UpdateListing(NeatokenSlim token, Listing listing, bool notifyMarketplace = true, bool ReAddPhotosOnItemsWithBids = false);

        /// <summary>
        /// notifyMarketplace defaults to true and allowExternalIDChange to false.
        /// </summary>
        [OperationContract(Name = "UpdateProduct")]
        Product UpdateProduct(NeatokenSlim token, Product product, bool notifyMarketplace = true, bool allowExternalIDChange = false);

        #endregion Update

        #region UpdateSettings

        /// <summary>
        /// The settings updates below each take one object and return an object of the same type.
        /// </summary>
        [OperationContract(Name = "UpdateBlacklist")]
        Blacklist UpdateBlacklist(NeatokenSlim token, Blacklist blacklist);

        [OperationContract(Name = "UpdateBuilding")]
        Building UpdateBuilding(NeatokenSlim token, Building building);

        [OperationContract(Name = "UpdateContainerCategory")]
        ContainerCategory UpdateContainerCategory(NeatokenSlim token, ContainerCategory containerCategory);

        [OperationContract(Name = "UpdateCategorySetting")]
        CategorySetting UpdateCategorySetting(NeatokenSlim token, CategorySetting categorySetting);

        /// <summary>
        /// Unlike the Update calls, the delete returns only a bool.
        /// </summary>
        [OperationContract(Name = "DeleteCategorySetting")]
        bool DeleteCategorySetting(NeatokenSlim token, CategorySetting categorySetting);

        [OperationContract(Name = "UpdateContainerType")]
        ContainerType UpdateContainerType(NeatokenSlim token, ContainerType containerType);

        [OperationContract(Name = "UpdateListingBusinessPolicy")]
        ListingBusinessPolicy UpdateListingBusinessPolicy(NeatokenSlim token, ListingBusinessPolicy policy);

        /// <summary>
        /// ListingProfile is reached through the ListingProfiles alias to the Auction.Biz
        /// namespace, both here and in GetListingProfile(s).
        /// </summary>
        [OperationContract(Name = "UpdateListingProfile")]
        ListingProfiles.ListingProfile UpdateListingProfile(NeatokenSlim token, ListingProfiles.ListingProfile listingProfile);

        [OperationContract(Name = "UpdateOrder")]
        Order UpdateOrder(NeatokenSlim token, Order order);

        /// <summary>
        /// Takes the item and a collection of new titles, and returns a List of Items.
        /// </summary>
        [OperationContract(Name = "SplitItem")]
        List<Item> SplitItem(NeatokenSlim token, Item item, ICollection<string> newItemTitles);

        #endregion UpdateSettings

        #endregion Inventory Management Operations

        #region E-Commerce Integration

        /// <summary>
        /// Takes the full Neatoken and the AuctionTypes value to import. LoggingRoot and the
        /// UpdateStatus callback default to null; UpdateStatus receives a string and a
        /// ResponseTypes value.
        /// </summary>
        [OperationContract(Name = "ImportOrders")]
        List<ResponseMessage> ImportOrders(Neatoken token, AuctionTypes auctionType, string LoggingRoot = null, Action<string, ResponseTypes> UpdateStatus = null);

        /// <summary>
        /// Same optional LoggingRoot and UpdateStatus parameters as ImportOrders, but it takes a
        /// NeatokenSlim.
        /// </summary>
        [OperationContract(Name = "RefreshMetadata")]
        List<ResponseMessage> RefreshMetadata(NeatokenSlim token, AuctionTypes auctionType, string LoggingRoot = null, Action<string, ResponseTypes> UpdateStatus = null);

        #endregion E-Commerce Integration

        #region Warehouse

        [OperationContract(Name = "GetCategorySettings")]
        List<CategorySetting> GetCategorySettings(NeatokenSlim token);

        /// <summary>
        /// The separator defaults to a tab character when omitted.
        /// </summary>
        [OperationContract(Name = "GetWarehousePath")]
        string GetWarehousePath(NeatokenSlim token, string warehouseCode, string seperator = "\t");

        /// <summary>
        /// Returns a single WarehouseNodeRow.
        /// </summary>
        [OperationContract(Name = "GetWarehouseRoot")]
        WarehouseNodeRow GetWarehouseRoot(NeatokenSlim token);

        #endregion Warehouse

        #region Shipping

        /// <summary>
        /// onlyUseCache has no default and must be passed on every call.
        /// </summary>
        [OperationContract(Name = "GetBoxes")]
        List<ShippingBox> GetBoxes(NeatokenSlim token, bool onlyUseCache);

        /// <summary>
        /// Takes only the token and returns the resulting ShippingBox list.
        /// </summary>
        [OperationContract(Name = "SyncSGWBoxes")]
        List<ShippingBox> SyncSGWBoxes(NeatokenSlim token);

        [OperationContract(Name = "UpdateShippingBox")]
        ShippingBox UpdateShippingBox(NeatokenSlim token, ShippingBox box);

        #endregion Shipping

        #region Settings

        #region Automation

        #region Templates

        /// <summary>
        /// Each of the three template operations works on HtmlTemplate: a list, an update that
        /// returns the saved type, and a lookup by int ID.
        /// </summary>
        [OperationContract(Name = "GetHtmlTemplates")]
        List<HtmlTemplate> GetHtmlTemplates(NeatokenSlim token);

        [OperationContract(Name = "UpdateHtmlTemplate")]
        HtmlTemplate UpdateHtmlTemplate(NeatokenSlim token, HtmlTemplate HtmlTemplate);

        [OperationContract(Name = "GetHtmlTemplate")]
        HtmlTemplate GetHtmlTemplate(NeatokenSlim token, int htmlTemplateID);

        #endregion Templates

        #endregion Automation

        #region WarehouseLocations

        /// <summary>
        /// Takes an InventoryQuery and returns a single ContainerCounts, parallel to
        /// GetProductCounts and GetOrderItemCounts.
        /// </summary>
        [OperationContract(Name = "GetContainerCounts")]
        ContainerCounts GetContainerCounts(NeatokenSlim neatoken, InventoryQuery inventoryQuery);

        [OperationContract(Name = "GetPackingSlipOrders")]
        List<PackingSlipOrder> GetPackingSlipOrders(NeatokenSlim token, OrderItemFilterMode filterMode);

        /// <summary>
        /// Claims the given order identifiers under a deviceID and returns an int.
        /// </summary>
        [OperationContract(Name = "ClaimOrders")]
        int ClaimOrders(NeatokenSlim token, string deviceID, string[] ordersToCheckOut);

        /// <summary>
        /// Takes only a deviceID and no order list, so releasing claims is keyed by device.
        /// </summary>
        [OperationContract(Name = "UnClaimOrders")]
        bool UnClaimOrders(NeatokenSlim token, string deviceID);

        [OperationContract(Name = "GetEpickLocations")]
        List<EpickLocation> GetEpickLocations(NeatokenSlim token);

        /// <summary>
        /// The parent node ID is passed as a string, unlike the numeric IDs used elsewhere.
        /// </summary>
        [OperationContract(Name = "GetEpickLocationsByID")]
        List<EpickLocation> GetEpickLocationsByID(NeatokenSlim token, string parentNodeID);

        /// <summary>
        /// Looks up a single order item by a long ID.
        /// </summary>
        [OperationContract(Name = "GetOrderItem")]
        OrderItem GetOrderItem(NeatokenSlim token, long orderItemID);

        #endregion WarehouseLocations

        #region Templates

        /// <summary>
        /// GetTemplates and GetTemplateDefaults both take a TemplateTypes value and return
        /// AuctionTemplate lists.
        /// </summary>
        [OperationContract(Name = "GetTemplates")]
        List<AuctionTemplate> GetTemplates(NeatokenSlim token, TemplateTypes templateType);

        [OperationContract(Name = "GetTemplateDefaults")]
        List<AuctionTemplate> GetTemplateDefaults(NeatokenSlim token, TemplateTypes templateType);

        [OperationContract(Name = "UpdateAuctionTemplate")]
        AuctionTemplate UpdateAuctionTemplate(NeatokenSlim token, AuctionTemplate template);

        #endregion Templates

        #region PostageLogs

        /// <summary>
        /// filterValue is a free string read alongside PostageLogFilterMode. includeManual has no
        /// default, and paging uses the usual 0 and int.MaxValue defaults.
        /// </summary>
        [OperationContract(Name = "GetPostageLogs")]
        List<PostageLog> GetPostageLogs(NeatokenSlim token, PostageLogFilterMode filterMode, string filterValue, bool includeManual, int startIndex = 0, int limit = int.MaxValue);

        /// <summary>
        /// Takes a PostageLog and returns one.
        /// </summary>
        [OperationContract(Name = "UpdatePostageLog")]
        PostageLog UpdatePostageLog(NeatokenSlim token, PostageLog log);

        #endregion PostageLogs

        #region RejectReasons

        [OperationContract(Name = "UpdateRejectReason")]
        RejectReason UpdateRejectReason(NeatokenSlim token, RejectReason rejectReason);

        #endregion RejectReasons

        #region Snippets

        /// <summary>
        /// Returns a single SnippetFolder rather than a list.
        /// </summary>
        [OperationContract(Name = "GetSnippets")]
        SnippetFolder GetSnippets(NeatokenSlim token);

        [OperationContract(Name = "UpdateSnippetFolder")]
        SnippetFolder UpdateSnippetFolder(NeatokenSlim token, SnippetFolder item);

        [OperationContract(Name = "UpdateSnippetItem")]
        SnippetItem UpdateSnippetItem(NeatokenSlim token, SnippetItem item);

        /// <summary>
        /// The snippet and scheduling-profile deletes take the whole object, not an ID, and return
        /// a bool.
        /// </summary>
        [OperationContract(Name = "DeleteSnippetFolder")]
        bool DeleteSnippetFolder(NeatokenSlim token, SnippetFolder item);

        [OperationContract(Name = "DeleteSnippetItem")]
        bool DeleteSnippetItem(NeatokenSlim token, SnippetItem item);

        #endregion Snippets

        #region SchedulingProfiles

        [OperationContract(Name = "GetSchedulingProfiles")]
        List<SchedulingProfile> GetSchedulingProfiles(NeatokenSlim token);

        [OperationContract(Name = "UpdateSchedulingProfile")]
        SchedulingProfile UpdateSchedulingProfile(NeatokenSlim token, SchedulingProfile item);

        [OperationContract(Name = "DeleteSchedulingProfile")]
        bool DeleteSchedulingProfile(NeatokenSlim token, SchedulingProfile item);

        #endregion SchedulingProfiles

        #region Marketplaces

        /// <summary>
        /// Many string and bool parameters sit next to each other, so a transposed argument still
        /// compiles. Named arguments keep calls readable.
        /// </summary>
        [OperationContract(Name = "UpdateMarketplaces")]
        bool UpdateMarketplaces(NeatokenSlim token, bool sgwEnabled, bool ebayEnabled, string sgwUsername, string sgwPassword, string eBayToken, bool ebayUseSandbox, bool sgwUseSandbox, bool shopifyEnabled, string shopifyUrl, string shopifyOAuth, string shopifyApiKey, bool gwfEnabled, string gwfApiKey, string gwfApiMember);

        /// <summary>
        /// Returns a string username for the given MarketplaceTypes value.
        /// </summary>
        [OperationContract(Name = "GetMarketplaceUsername")]
        string GetMarketplaceUsername(NeatokenSlim token, MarketplaceTypes marketplaceType);

        #endregion Marketplaces

        #region Ebay

        /// <summary>
        /// Every search filter is an optional string defaulting to null, including limit and
        /// offset. The return type is fully qualified to the eBay catalog models namespace.
        /// </summary>
        [OperationContract(Name = "GetEbayProductSearchResponse")]
        Zalvira.Rest.eBay.Commerce.Catalog.Models.ProductSearchResponse GetEbayProductSearchResponse(NeatokenSlim token, string aspectFilter = null, string categoryIds = null, string fieldgroups = null,
                                                           string gtin = null, string limit = null, string mpn = null,
                                                           string offset = null, string q = null);

        /// <summary>
        /// Looks up one eBay catalog product by its ePid string.
        /// </summary>
        [OperationContract(Name = "GetEbayProductResponse")]
        Zalvira.Rest.eBay.Commerce.Catalog.Models.Product GetEbayProductResponse(NeatokenSlim token, string ePid);

        #endregion Ebay

        #region AccountSettings

        [OperationContract(Name = "GetAccountSettings")]
        AuctionAccountSettings GetAccountSettings(NeatokenSlim token);

        /// <summary>
        /// Takes an AuctionAccountSettings and returns one, matching GetAccountSettings.
        /// </summary>
        [OperationContract(Name = "UpdateAccountSettings")]
        AuctionAccountSettings UpdateAccountSettings(NeatokenSlim token, AuctionAccountSettings settings);

        #endregion AccountSettings

        #region Payments

        #region SGW

        /// <summary>
        /// SGW credentials come in two separate pairs, user and shipping, each set by its own
        /// operation.
        /// </summary>
        [OperationContract(Name = "UpdateSGWUserCreds")]
        bool UpdateSGWUserCreds(NeatokenSlim token, string sgwUsername, string sgwPassword);

        [OperationContract(Name = "UpdateSGWShippingCreds")]
        bool UpdateSGWShippingCreds(NeatokenSlim token, string sgwUsername, string sgwPassword);

        /// <summary>
        /// useShippingCredentials picks which of the two SGW credential pairs to test; the result
        /// is a string.
        /// </summary>
        [OperationContract(Name = "TestSGWCreds")]
        string TestSGWCreds(NeatokenSlim neatoken, bool useShippingCredentials);

        #endregion SGW

        #region Shopify

        /// <summary>
        /// Takes a store URL and returns a string result.
        /// </summary>
        [OperationContract(Name = "TestShopifyStoreUrl")]
        string TestShopifyStoreUrl(NeatokenSlim token, string shopifyUrl);

        /// <summary>
        /// Builds a string URL from the given store URL.
        /// </summary>
        [OperationContract(Name = "GetShopifyOAuthUrl")]
        string GetShopifyOAuthUrl(NeatokenSlim token, string shopifyUrl);

        /// <summary>
        /// Returns ShopifyLocation entries.
        /// </summary>
        [OperationContract(Name = "GetShopifyLocations")]
        List<ShopifyLocation> GetShopifyLocations(NeatokenSlim token);

        #endregion Shopify

        #region Ebay

        /// <summary>
        /// Takes only the token and returns a string result.
        /// </summary>
        [OperationContract(Name = "TestEbayToken")]
        string TestEbayToken(NeatokenSlim neatoken);

        #endregion Ebay

        #endregion Payments

        #region Blocked Shipping Options

        /// <summary>
        /// Blocked shipping options are listed, added one at a time, and removed by passing the
        /// option object, with removal reporting a bool.
        /// </summary>
        [OperationContract(Name = "GetBlockedShippingOptions")]
        List<BlockedShippingOption> GetBlockedShippingOptions(NeatokenSlim token);

        [OperationContract(Name = "AddBlockedShippingOption")]
        BlockedShippingOption AddBlockedShippingOption(NeatokenSlim token, BlockedShippingOption option);

        [OperationContract(Name = "RemoveBlockedShippingOption")]
        bool RemoveBlockedShippingOption(NeatokenSlim token, BlockedShippingOption option);

        #endregion Blocked Shipping Options

        #region Images

        /// <summary>
        /// Returns a list of strings.
        /// </summary>
        [OperationContract(Name = "GetBrokenImagesFromMarketplace")]
        List<string> GetBrokenImagesFromMarketplace(NeatokenSlim token);

        #endregion Images

        /// <summary>
        /// Takes no filter, unlike GetPostageLogs.
        /// </summary>
        [OperationContract(Name = "GetPostageLogCount")]
        int GetPostageLogCount(NeatokenSlim token);

        #region LabelProviderCredentials

        /// <summary>
        /// Each label-provider credential type has a Get and an Update pair that take and return
        /// that credential type.
        /// </summary>
        [OperationContract(Name = "GetFedExCredentials")]
        FedExShippingCredential GetFedExCredentials(NeatokenSlim token);

        [OperationContract(Name = "UpdateFedExCredentials")]
        FedExShippingCredential UpdateFedExCredentials(NeatokenSlim token, FedExShippingCredential fedExCredentials);

        [OperationContract(Name = "GetUpsCredentials")]
        UpsShippingCredential GetUpsCredentials(NeatokenSlim token);

        [OperationContract(Name = "UpdateUpsCredentials")]
        UpsShippingCredential UpdateUpsCredentials(NeatokenSlim token, UpsShippingCredential upsCredentials);

        [OperationContract(Name = "GetEndiciaCredentials")]
        EndiciaShippingCredential GetEndiciaCredentials(NeatokenSlim token);

        [OperationContract(Name = "UpdateEndiciaCredentials")]
        EndiciaShippingCredential UpdateEndiciaCredentials(NeatokenSlim token, EndiciaShippingCredential endiciaCredentials);

        [OperationContract(Name = "GetMailInnovationCredentials")]
        MailInnovationShippingCredential GetMailInnovationCredentials(NeatokenSlim token);

        [OperationContract(Name = "UpdateMailInnovationCredentials")]
        MailInnovationShippingCredential UpdateMailInnovationCredentials(NeatokenSlim token, MailInnovationShippingCredential mailInnovationCredentials);

        #endregion LabelProviderCredentials

        #region ShippingAccountSettings

        /// <summary>
        /// These settings and credential types are reached through the Shipping.Biz namespace
        /// prefix.
        /// </summary>
        [OperationContract(Name = "GetShippingAccountSettings")]
        Shipping.Biz.ShippingAccountSettings GetShippingAccountSettings(NeatokenSlim token);

        [OperationContract(Name = "UpdateShippingAccountSettings")]
        Shipping.Biz.ShippingAccountSettings UpdateShippingAccountSettings(NeatokenSlim token, Shipping.Biz.ShippingAccountSettings settings);

        [OperationContract(Name = "GetPitneyBowesCredentials")]
        Shipping.Biz.PitneyBowesCredentials GetPitneyBowesCredentials(NeatokenSlim token);

        [OperationContract(Name = "UpdatePitneyBowesCredentials")]
        Shipping.Biz.PitneyBowesCredentials UpdatePitneyBowesCredentials(NeatokenSlim token, Shipping.Biz.PitneyBowesCredentials pitneyBowesCredentials);

        #endregion ShippingAccountSettings

        #endregion Settings

        #region Admin Functions

        /// <summary>
        /// Returns a single UserContainer.
        /// </summary>
        [OperationContract(Name = "GetPackingUsers")]
        UserContainer GetPackingUsers(NeatokenSlim token);

        [OperationContract(Name = "GetScanLogEntries")]
        List<ScanLogEntry> GetScanLogEntries(NeatokenSlim token);

        /// <summary>
        /// Sets a warehouse location string on the item named by the barcode and returns an Item;
        /// the container version returns a Container.
        /// </summary>
        [OperationContract(Name = "SetItemWarehouseLocation")]
        Item SetItemWarehouseLocation(NeatokenSlim token, AuctionItemBarcode barcode, string warehouseLocation);

        [OperationContract(Name = "SetContainerWarehouseLocation")]
        Container SetContainerWarehouseLocation(NeatokenSlim token, AuctionContainerBarcode barcode, string warehouseLocation);

        /// <summary>
        /// EndOfDay and CarrierType are aliases for the Auction.Biz types declared in the usings.
        /// </summary>
        [OperationContract(Name = "AddEndOfDay")]
        EndOfDay AddEndOfDay(NeatokenSlim token, EndOfDay eod);

        /// <summary>
        /// Takes a CarrierType and returns a List of EndOfDay.
        /// </summary>
        [OperationContract(Name = "GetLastEndOfDay")]
        List<EndOfDay> GetLastEndOfDay(NeatokenSlim token, CarrierType carrier);

        /// <summary>
        /// These three SGW image and recycle operations take the full Neatoken and return nothing.
        /// </summary>
        [OperationContract(Name = "ReplaceAllImagesOnSGW")]
        void ReplaceAllImagesOnSGW(Neatoken token, Listing listing, Product product);

        [OperationContract(Name = "ReAddAllImagesOnSGW")]
        void ReAddAllImagesOnSGW(Neatoken token, Listing listing, Product product);

        /// <summary>
        /// reason and dropPayResponsible are required parameters.
        /// </summary>
        [OperationContract(Name = "RecycleOnSGW")]
        void RecycleOnSGW(Neatoken token, Listing listing, string reason, bool dropPayResponsible);

        /// <summary>
        /// Writes the int building IDs for a username; GetUserBuildings reads them.
        /// </summary>
        [OperationContract(Name = "SetUserBuildings")]
        void SetUserBuildings(Neatoken token, string userName, List<int> selectedBuildingIDs);

        /// <summary>
        /// Takes an InventoryQuery and a ProductFilterMode and returns nothing.
        /// </summary>
        [OperationContract(Name = "CloseProducts")]
        void CloseProducts(NeatokenSlim token, InventoryQuery inventoryQuery, ProductFilterMode productFilterMode);

        /// <summary>
        /// The tuple element names ProductID and ErrorMessage are compile-time labels only; at
        /// runtime the elements are Item1 and Item2.
        /// </summary>
        [OperationContract(Name = "RelistActiveUnsoldProducts")]
        List<(ProductID ProductID, string ErrorMessage)> RelistActiveUnsoldProducts(NeatokenSlim token, InventoryQuery inventoryQuery);

        /// <summary>
        /// Same tuple-list result shape as the other relist operation, keyed by an int order-item
        /// ID. It also takes a ListingProfileAdvanceMethod.
        /// </summary>
        [OperationContract(Name = "RelistExpiredPaymentOrderItems")]
        List<(int OrderItemID, string ErrorMessage)> RelistExpiredPaymentOrderItems(NeatokenSlim token, InventoryQuery inventoryQuery, ListingProfiles.ListingProfileAdvanceMethod profileAdvanceMethod);

        /// <summary>
        /// Takes the order ID and the int IDs of the order items to mark.
        /// </summary>
        [OperationContract(Name = "MarkOrderAsPickedUp_Partial")]
        void MarkOrderAsPickedUp_Partial(NeatokenSlim token, int orderID, List<int> orderItemsToMark);

        /// <summary>
        /// Takes a ShippingScanLog and returns a bool.
        /// </summary>
        [OperationContract(Name = "InsertShippingScanLog")]
        bool InsertShippingScanLog(NeatokenSlim token, ShippingScanLog log);

        /// <summary>
        /// Returns ShopifySalesChannel entries.
        /// </summary>
        [OperationContract(Name = "GetShopifySalesChannels")]
        List<ShopifySalesChannel> GetShopifySalesChannels(NeatokenSlim token);

        #endregion Admin Functions

        #region MarkOrderBusinessLogicAPI

        #region MarkOrderBusinessLogicAPI - Product

        [OperationContract(Name = "GetShopifySettings")]
        ShopifySettings GetShopifySettings(NeatokenSlim token);

        /// <summary>
        /// Takes a ShopifySettings object and returns nothing.
        /// </summary>
        [OperationContract(Name = "SaveShopifySettings")]
        void SaveShopifySettings(NeatokenSlim token, ShopifySettings settings);

        /// <summary>
        /// queueOnBackend defaults to false.
        /// </summary>
        [OperationContract(Name = "ListProduct")]
        ListProductResult ListProduct(NeatokenSlim token, ProductID productID, bool queueOnBackend = false);

        /// <summary>
        /// Takes the image's ProductImage record and its ProductImageData separately, and returns a
        /// ProductImage.
        /// </summary>
        [OperationContract(Name = "UploadProductImage")]
        ProductImage UploadProductImage(NeatokenSlim token, ProductImage productImage, ProductImageData imageData);

        /// <summary>
        /// Looks up a Listing from an item barcode.
        /// </summary>
        [OperationContract(Name = "GetListing")]
        Listing GetListing(NeatokenSlim token, AuctionItemBarcode barcode);

        /// <summary>
        /// Takes a ProductID and an EndListingReasons value, and returns a Product.
        /// </summary>
        [OperationContract(Name = "EndProduct")]
        Product EndProduct(NeatokenSlim token, ProductID product, EndListingReasons reason);

        [OperationContract(Name = "GetItemByListingID")]
        Item GetItemByListingID(NeatokenSlim token, long listingID);

        /// <summary>
        /// GetListingErrorMessages and GetListingHistory both key on a long listing ID.
        /// </summary>
        [OperationContract(Name = "GetListingErrorMessages")]
        List<ListingErrorMessage> GetListingErrorMessages(NeatokenSlim token, long listingID);

        [OperationContract(Name = "GetListingHistory")]
        List<ListingHistory> GetListingHistory(NeatokenSlim token, long listingID);

        /// <summary>
        /// Takes a QueuedMessage and returns a bool.
        /// </summary>
        [OperationContract(Name = "InsertQueuedMessage")]
        bool InsertQueuedMessage(NeatokenSlim token, QueuedMessage message);

        #endregion MarkOrderBusinessLogicAPI - Product

        #region MarkOrderBusinessLogicAPI - OrderItem/Order

        #region Order

        /// <summary>
        /// Most status changes in this block take a source string alongside the ID.
        /// </summary>
        [OperationContract(Name = "ChangeFulfillmentLevel")]
        void ChangeFulfillmentLevel(NeatokenSlim neatoken, int orderID, FulfillmentLevels fulfillmentLevel, string source);

        /// <summary>
        /// Here the tuple's ProductID element is an int, not the ProductID type used by the relist
        /// operation.
        /// </summary>
        [OperationContract(Name = "RetryErroredProductListings")]
        List<(int ProductID, string ErrorMessage)> RetryErroredProductListings(NeatokenSlim token, InventoryQuery inventoryQuery);

        /// <summary>
        /// updatePaymentDate has no default and must be passed explicitly.
        /// </summary>
        [OperationContract(Name = "MarkOrderAsPaid")]
        void MarkOrderAsPaid(NeatokenSlim token, int orderID, string source, bool updatePaymentDate);

        [OperationContract(Name = "MarkOrderAsAwaitingPickup")]
        void MarkOrderAsAwaitingPickup(NeatokenSlim token, int orderID);

        [OperationContract(Name = "MarkOrderAsAwaitingResolution")]
        void MarkOrderAsAwaitingResolution(NeatokenSlim token, int orderID);

        /// <summary>
        /// The notify flag defaults to false; the order-item version has the same default.
        /// </summary>
        [OperationContract(Name = "MarkOrderAsBeingPicked")]
        void MarkOrderAsBeingPicked(NeatokenSlim token, int orderID, bool notifyGoodwillFinds = false);

        [OperationContract(Name = "MarkOrderAsPacked")]
        void MarkOrderAsPacked(NeatokenSlim token, int orderID);

        /// <summary>
        /// Four decimal measurements (width, height, length, weightInOZ) follow one another, so
        /// swapped values still compile. notifyMarketplace is required here.
        /// </summary>
        [OperationContract(Name = "MarkOrderAsShipped")]
        void MarkOrderAsShipped(NeatokenSlim token, int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, decimal width, decimal height, decimal length, decimal weightInOZ, string source);

        /// <summary>
        /// Same shipping details as MarkOrderAsShipped, but without notifyMarketplace.
        /// </summary>
        [OperationContract(Name = "MarkOrderAsWaitingToBeShipped")]
        void MarkOrderAsWaitingToBeShipped(NeatokenSlim token, int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, decimal width, decimal height, decimal length, decimal weightInOZ, string source);

        [OperationContract(Name = "MarkOrderAsPickedUp")]
        void MarkOrderAsPickedUp(NeatokenSlim token, int orderID, bool notifyMarketplace);

        /// <summary>
        /// Adds orderItemsToMark to the MarkOrderAsWaitingToBeShipped parameters, in the same order
        /// otherwise.
        /// </summary>
        [OperationContract(Name = "MarkOrderAsWaitingToBeShipped_Partial")]
        void MarkOrderAsWaitingToBeShipped_Partial(NeatokenSlim token, int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, List<int> orderItemsToMark, decimal width, decimal height, decimal length, decimal weightInOZ, string source);

        /// <summary>
        /// The order-item operations below match the order-level ones but take a single int
        /// orderItemID.
        /// </summary>
        [OperationContract(Name = "MarkOrderItemAsPaid")]
        void MarkOrderItemAsPaid(NeatokenSlim token, int orderItemID, string source);

        /// <summary>
        /// Order-item shipping takes no dimensions or weight, unlike the order-level shipped call.
        /// </summary>
        [OperationContract(Name = "MarkOrderItemAsShipped")]
        void MarkOrderItemAsShipped(NeatokenSlim token, int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, string source);

        [OperationContract(Name = "MarkOrderItemAsWaitingToBeShipped")]
        void MarkOrderItemAsWaitingToBeShipped(NeatokenSlim token, int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, string source);

        [OperationContract(Name = "MarkOrderItemAsPickedUp")]
        void MarkOrderItemAsPickedUp(NeatokenSlim token, int orderItemID);

        /// <summary>
        /// newItemStatus is a nullable ProductStatus defaulting to null, and notifyMarketplace
        /// defaults to false.
        /// </summary>
        [OperationContract(Name = "MarkOrderItemAsCancelled")]
        void MarkOrderItemAsCancelled(NeatokenSlim token, int orderItemID, ProductStatus? newItemStatus = null, string reason = "", bool notifyMarketplace = false);

        /// <summary>
        /// restockQuantity and notifyMarketplace are required. executionTime is a nullable DateTime
        /// defaulting to null, and overrideDate defaults to false.
        /// </summary>
        [OperationContract(Name = "MarkOrderItemAsRefunded")]
        void MarkOrderItemAsRefunded(NeatokenSlim token, int orderItemID, decimal refundAmount, string refundReason, bool restockQuantity, bool notifyMarketplace, DateTime? executionTime = null, bool overrideDate = false);

        [OperationContract(Name = "MarkOrderItemAsAwaitingPickup")]
        void MarkOrderItemAsAwaitingPickup(NeatokenSlim token, int orderItemID);

        [OperationContract(Name = "MarkOrderItemAsPacked")]
        void MarkOrderItemAsPacked(NeatokenSlim token, int orderItemID);

        [OperationContract(Name = "MarkOrderItemAsBeingPicked")]
        void MarkOrderItemAsBeingPicked(NeatokenSlim token, int orderItemID, bool notifyGoodwillFinds = false);

        #endregion Order

        #endregion MarkOrderBusinessLogicAPI - OrderItem/Order

        #endregion MarkOrderBusinessLogicAPI

        #region Zalvira Authenticate

        /// <summary>
        /// Returns an IReadOnlyList, filtered by an AuthenticateProviderType parameter named
        /// carrier.
        /// </summary>
        [OperationContract(Name = "GetAuthenticateBrands")]
        IReadOnlyList<AuthenticateBrand> GetAuthenticateBrands(NeatokenSlim token, AuthenticateProviderType carrier);

        /// <summary>
        /// Returns Task&lt;AuthenticateOrder&gt;, which WCF treats as an async operation, so
        /// callers await the result. validateStatus defaults to true.
        /// </summary>
        [OperationContract(Name = "AuthenticateUpdateOrder")]
        Task<AuthenticateOrder> AuthenticateUpdateOrder(NeatokenSlim neatoken, AuthenticateOrder authenticateOrder, bool createWithThirdParty, bool validateStatus = true);

        /// <summary>
        /// refreshFromThirdParty has no default, so each caller decides whether to refresh.
        /// </summary>
        [OperationContract(Name = "GetAuthenticateOrder")]
        AuthenticateOrder GetAuthenticateOrder(NeatokenSlim neatoken, int authenticateOrderID, bool refreshFromThirdParty);

        /// <summary>
        /// Takes an int order ID and a bool, and returns nothing.
        /// </summary>
        [OperationContract(Name = "AuthenticateOrderSimulateAuthentic")]
        void AuthenticateOrderSimulateAuthentic(NeatokenSlim token, int authenticateOrderID, bool authentic);

        /// <summary>
        /// Takes a serial number string and returns a bool.
        /// </summary>
        [OperationContract(Name = "AuthenticateFirstCheckChanelSerialNumber")]
        bool AuthenticateFirstCheckChanelSerialNumber(NeatokenSlim token, string serialNumber);

        /// <summary>
        /// Returns a plain Task with no result value, keyed by a product image ID.
        /// </summary>
        [OperationContract(Name = "AuthenticateFirstSubmitAdditionalImage")]
        Task AuthenticateFirstSubmitAdditionalImage(NeatokenSlim token, int productImageID);

        #endregion Zalvira Authenticate

        #region eBay Authentication

        /// <summary>
        /// Returns an unnamed Tuple of two strings. It takes the full Neatoken and a useSandbox
        /// flag.
        /// </summary>
        [OperationContract(Name = "GetEbayAuthNAuthURL")]
        Tuple<string, string> GetEbayAuthNAuthURL(Neatoken neatoken, bool useSandbox);

        /// <summary>
        /// Takes a sessionID string along with the useSandbox flag, and returns a string.
        /// </summary>
        [OperationContract(Name = "GetEbayAuthNAuthFetchToken")]
        string GetEbayAuthNAuthFetchToken(Neatoken neatoken, string sessionID, bool useSandbox);

        /// <summary>
        /// Takes a MarketplaceTypes value as well as the sandbox flag, and returns a string URL.
        /// </summary>
        [OperationContract(Name = "GetEbayOAuthURL")]
        string GetEbayOAuthURL(Neatoken neatoken, bool useSandbox, MarketplaceTypes marketplace);

        #endregion eBay Authentication
    }
}
