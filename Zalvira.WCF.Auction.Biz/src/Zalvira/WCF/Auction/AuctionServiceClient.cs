/*
 * Client-side gateway to the auction back end, which it reaches in two ways. Some methods call the
 * IAuctionContract from the ServiceClient base through RunServiceMethodAsync, passing the current
 * Neatoken. Others call REST routes through ExecuteGet, ExecutePost, ExecutePatch and
 * ExecuteGetStream, with a route string and a hand-built query string. Lookup data sits in
 * TimeoutCache fields: read methods give them a useCache flag and a fetch delegate, and several
 * update methods invalidate them before posting. Returned items, products and containers pass
 * through their Prepare...NavObjProperties helpers before callers see them.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.Rest.eBay.Commerce.Catalog.Models;
using Zalvira.TP.SellHound;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Core;
using Zalvira.WCF.Shipping.Biz;
using Zalvira.WCF.Warehouse;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using Product = Zalvira.WCF.Auction.Biz.Product;
using EndOfDay = Zalvira.WCF.Auction.Biz.EndOfDay;
using CarrierType = Zalvira.WCF.Auction.Biz.CarrierType;

namespace Zalvira.WCF.Auction
{
    /// <summary>
    /// Implements IAuctionServiceClient on top of ServiceClient&lt;IAuctionContract&gt;.
    /// CurrentContract, Neatoken, RunServiceMethodAsync, the Execute helpers and the username and
    /// password used in CreateSellHoundService are not declared in this class, so they come from
    /// that base. Most methods are thin wrappers; the ones with real logic are the item, product
    /// and listing-profile fetches, GetWarehouseNodesAsync, the SellHound message methods and
    /// GetReportDataSet.
    /// </summary>
    public class AuctionServiceClient : ServiceClient<IAuctionContract>, IAuctionServiceClient
    {
        /// <summary>
        /// Fixed at construction and sent on every token request as the useTokenPermissions query
        /// value in GetToken, so one client instance always asks for tokens the same way.
        /// </summary>
        private readonly bool useTokenPermissions;
        /// <summary>
        /// 15 * 60 * 1000 = 900,000 milliseconds. Most caches below are built with this timeout;
        /// the warehouse node and blacklist caches are given their own values.
        /// </summary>
        private const int defaultCacheTimeoutMs = 15 * 60 * 1000;   // 15 minutes.

        // Long-lived cached data

        private readonly TimeoutCache<int, Blacklist> cachedBlacklists;
        /// <summary>
        /// Caches in this group are keyed by the selector given in the constructor, for example
        /// BuildingID here. GetBuildingsAsync fills it and UpdateBuildingAsync invalidates it.
        /// </summary>
        private readonly TimeoutCache<int, Building> cachedBuildings;
        /// <summary>
        /// Keyed by the long UserID. GetUsersAsync reads it as a whole list.
        /// </summary>
        private readonly TimeoutCache<long, User> cachedUsers;
        private readonly TimeoutCache<int, ContainerType> cachedContainerTypes;
        /// <summary>
        /// Note that the key selector uses RecycleReasonID, so reject reasons are identified by
        /// that property in the cache.
        /// </summary>
        private readonly TimeoutCache<int, RejectReason> cachedRejectReasons;
        /// <summary>
        /// Two-level cache: the outer key is the template type and the inner key an int.
        /// GetTemplatesAsync reads one template type through GetByParam, and UpdateTemplateAsync
        /// invalidates only the type of the template it saves.
        /// </summary>
        private readonly TimeoutCache<TemplateTypes, int, AuctionTemplate> cachedTemplates;
        /// <summary>
        /// Keyed by the string warehouseNodeID rather than an int. Only GetWarehouseNodesAsync
        /// reads it, under warehouseNodesLock.
        /// </summary>
        private readonly TimeoutCache<string, WarehouseNodeRow> cachedWarehouseNodes;
        /// <summary>
        /// Filled by GetCategorySettingsAsync; no method in this class invalidates it.
        /// </summary>
        private readonly TimeoutCache<int, CategorySetting> cachedCategorySettings;
        private readonly TimeoutCache<int, HtmlTemplate> cachedHtmlTemplates;
        /// <summary>
        /// Holds the snippet folder tree returned by GetSnippetsAsync. UpdateSnippetAsync and
        /// UpdateSnippetFolderAsync both invalidate it.
        /// </summary>
        private readonly TimeoutCache<int, SnippetFolder> cachedSnippets;

        /// <summary>
        /// Read as a whole list by GetListingBusinessPoliciesAsync and invalidated by
        /// UpdateListingBusinessPolicyAsync. GetListingBusinessPolicyAsync does not use it.
        /// </summary>
        private readonly TimeoutCache<int, ListingBusinessPolicy> cachedListingBusinessPolicies;
        /// <summary>
        /// Read by GetShippingBoxesAsync and invalidated by UpdateShippingBoxAsync before each box
        /// update.
        /// </summary>
        private readonly TimeoutCache<int, ShippingBox> cachedShippingBoxes;
        /// <summary>
        /// Holds one settings object. Its key selector always yields 0, and GetAccountSettingsAsync
        /// reads key 0, so the cache never holds more than that single entry.
        /// </summary>
        private readonly TimeoutCache<int, AuctionAccountSettings> cachedAccountSettings;
        /// <summary>
        /// Two-level cache keyed by authentication provider type. AuthenticateGetAllBrands reads it
        /// through GetByParam, so each provider's brand list is cached separately.
        /// </summary>
        private readonly TimeoutCache<AuthenticateProviderType, int, AuthenticateBrand> cachedAuthenticateBrand;

        // For one-time fetch of warehouse nodes
        private readonly object warehouseNodesLock = new object();
        /// <summary>
        /// Non-null only while a warehouse node fetch is running. Concurrent callers of
        /// GetWarehouseNodesAsync then share its task instead of starting a second fetch. It is set
        /// and cleared only while warehouseNodesLock is held.
        /// </summary>
        private TaskCompletionSource<List<WarehouseNodeRow>> warehouseNodesTcs;

        // Data timestamps
        private List<DataTimestamp> dataTimestamps;
        /// <summary>
        /// Stays null until CreateSellHoundService gets a non-empty token. The SellHound wrappers
        /// that dereference it need that call to have succeeded first.
        /// </summary>
        private SellHoundService sellHoundService;

        /// <summary>
        /// Builds every cache with UtcNow as its clock and, when a settings dictionary is supplied,
        /// copies the Web API connection values onto the base class. The contract factory is handed
        /// to the base, which creates the contract that RunServiceMethodAsync calls through
        /// CurrentContract.
        /// </summary>
        public AuctionServiceClient(Func<IAuctionContract> auctionContractFactory, bool useTokenPermissions = false, Dictionary<string, string> apiSettings = default(Dictionary<string, string>)) : base(auctionContractFactory)
        {
            this.useTokenPermissions = useTokenPermissions;
            // The blacklist cache is given 0 as its timeout, whereas the other caches are given a
            // positive number of milliseconds.
            this.cachedBlacklists = new TimeoutCache<int, Blacklist>(i => i.BlacklistID, 0, () => DateTime.UtcNow);
            this.cachedBuildings = new TimeoutCache<int, Building>(i => i.BuildingID, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            this.cachedContainerTypes = new TimeoutCache<int, ContainerType>(i => i.ContainerTypeID, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            this.cachedRejectReasons = new TimeoutCache<int, RejectReason>(i => i.RecycleReasonID, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            // 20 * 60 * 1000 = 1,200,000 milliseconds, five minutes longer than
            // defaultCacheTimeoutMs.
            this.cachedWarehouseNodes = new TimeoutCache<string, WarehouseNodeRow>(i => i.warehouseNodeID, 20 * 60 * 1000, () => DateTime.UtcNow);
            this.cachedCategorySettings = new TimeoutCache<int, CategorySetting>(i => i.CategorySettingID, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            this.cachedHtmlTemplates = new TimeoutCache<int, HtmlTemplate>(i => i.HtmlTemplateID, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            this.cachedSnippets = new TimeoutCache<int, SnippetFolder>(i => i.SnippetID, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            // The two-key caches take no key selector; entries are grouped by the parameter that
            // GetByParam or Invalidate is called with.
            this.cachedTemplates = new TimeoutCache<TemplateTypes, int, AuctionTemplate>(defaultCacheTimeoutMs, () => DateTime.UtcNow);

            this.cachedListingBusinessPolicies = new TimeoutCache<int, ListingBusinessPolicy>(i => i.ListingBusinessPolicyID, defaultCacheTimeoutMs, () => DateTime.UtcNow);

            this.cachedShippingBoxes = new TimeoutCache<int, ShippingBox>(i => i.ShippingBoxId, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            // The constant key selector maps any settings object to key 0. This matches the 0
            // passed in GetAccountSettingsAsync.
            this.cachedAccountSettings = new TimeoutCache<int, AuctionAccountSettings>(a => 0, defaultCacheTimeoutMs, () => DateTime.UtcNow);
            this.cachedAuthenticateBrand = new TimeoutCache<AuthenticateProviderType, int, AuthenticateBrand>(defaultCacheTimeoutMs, () => DateTime.UtcNow);
            this.cachedUsers = new TimeoutCache<long, User>(i => i.UserID, defaultCacheTimeoutMs, () => DateTime.UtcNow);

            // With no settings dictionary, the four Web API properties are left untouched and keep
            // whatever the base class holds. Each value is read with null as the second argument
            // to GetValue.
            if (apiSettings != null)
            {
                this.WebAPIUrl = apiSettings.GetValue("WebAPIServiceUrl", null);
                this.WebAPIServiceIdentityServerGetToken = apiSettings.GetValue("WebAPIServiceIdentityServerGetToken", null);
                this.WebAPIServiceIdentityServerClientID = apiSettings.GetValue("WebAPIServiceIdentityServerClientID", null);
                this.WebAPIServiceIdentityServerClientSecret = apiSettings.GetValue("WebAPIServiceIdentityServerClientSecret", null);
            }
        }

        //
        // Current data timestamps for caching and sync
        //
        public async Task RefreshDataTimestamps()
        {
            // Always re-fetches and replaces the stored list. GetDataTimestampsAsync, by contrast,
            // fetches only when nothing is stored. UpdateListingProfileAsync calls this after a
            // successful save so later readers see new timestamps.
            var response = await ExecuteGet<List<DataTimestamp>>("auctions/service/get_timestamps");
            this.dataTimestamps = response;
        }

        public async Task<List<DataTimestamp>> GetDataTimestampsAsync()
        {
            // Lazy load: the first call fetches, and later calls return the same stored list until
            // RefreshDataTimestamps replaces it. If the server answers with null, the field stays
            // null and the next call fetches again.
            if (this.dataTimestamps == null)
            {
                var response = await ExecuteGet<List<DataTimestamp>>("auctions/service/get_timestamps");
                this.dataTimestamps = response;
            }

            return this.dataTimestamps;
        }

        /// <summary>
        /// The username, client username and password arguments are not used; the token comes from
        /// GetToken. Running GetToken inside Task.Run and blocking on Result means its await
        /// continuations run on the thread pool rather than needing the blocked caller's context. A
        /// failure surfaces as an AggregateException from Result.
        /// </summary>
        protected override Neatoken OnAuthenticate(string username, string clientUsername, string password)
        {
            return Task.Run(() => GetToken()).Result;
        }
        
        public async Task<Neatoken> GetToken()
        {
            // PrepForNavigation is applied to the token before it is returned, so OnAuthenticate
            // also receives the prepared token.
            return (await ExecuteGet<Neatoken>("Authentication/GetToken", $"useTokenPermissions={useTokenPermissions}")).PrepForNavigation();
        }

        public async Task AddScanLogEntries(List<ScanLogEntry> entries)
        {
            // The server's bool reply is awaited but discarded, so callers learn only whether the
            // post threw.
            await ExecutePost<bool>("auctions/service/addScanLogEntry", entries);
        }

        public Task<ContainerType> GetContainerTypeAsync(int containerTypeID, bool useCache = false)
        {
            // The cache decides from useCache whether to serve a stored entry or run the delegate.
            // The delegate is the only place the single container type is fetched.
            return cachedContainerTypes.GetAsync(containerTypeID, useCache, () => ExecuteGet<ContainerType>("auctions/service/get_container_type", $"containerTypeID={containerTypeID}"));
        }

        public async Task<List<ContainerType>> GetContainerTypesAsync(bool useCache = false, bool enabledOnly = false)
        {
            // The cache stores the full list. The enabledOnly filter below builds a new list each
            // time, so filtering never shrinks what is cached.
            var list = await cachedContainerTypes.GetAllAsync(useCache, () => ExecuteGet<List<ContainerType>>("auctions/service/get_container_types"));

            return enabledOnly ? list.Where(ct => ct.Enabled).ToList() : list;
        }

        public async Task<Item> GetItemAsync(AuctionItemBarcode barcode)
        {
            // Looks the item up by the ItemID carried in the parsed barcode, with activity logging
            // on.
            var result = await ExecuteGet<ItemsResponsePayload>("auctions/service/get_item", $"itemID={barcode.ItemID}", logActivity: true);

            if (result == null)
            {
                // A null payload means no such item. The message uses the barcode's 1D text rather
                // than the ItemID.
                throw new Exception($"Item {barcode.Barcode1D} not found");
            }

            // When the payload carries a product, it is prepared first and passed into the item's
            // preparation so the item is linked to it. Otherwise the item is prepared with its
            // default arguments.
            var product = Product.PrepareProductNavObjProperties(result.Product);

            return product != null ? result.Item.PrepareItemNavObjProperties(false, false, product) : result.Item.PrepareItemNavObjProperties();
        }

        public async Task<Item> GetItemAsync(string externalBarcode)
        {
            // The external barcode is URL-encoded because it is placed straight into the query
            // string; for example "A&B" becomes "A%26B" and cannot split into two parameters.
            var safeExternalBarcode = WebUtility.UrlEncode(externalBarcode);
            var result = await ExecuteGet<ItemsResponsePayload>("auctions/service/get_item_externalbarcode", $"externalBarcode={safeExternalBarcode}", logActivity: true);

            if (result != null)
            {
                var product = Product.PrepareProductNavObjProperties(result.Product);
                return product != null ? result.Item.PrepareItemNavObjProperties(false, false, product) : result.Item.PrepareItemNavObjProperties();
            }

            // Unlike the AuctionItemBarcode overload, which throws, this overload reports "not
            // found" by returning null.
            return null;
        }

        public async Task<List<Item>> GetItemsAsync(InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            var items = new List<Item>();
            // Paging values go in the POST body together with the query. The default limit of
            // int.MaxValue asks for everything from startIndex onward.
            var requestPayload = new GetItemsRequestPayload()
            {
                query = inventoryQuery,
                startIndex = startIndex,
                limit = limit
            };

            var response = await ExecutePost<List<ItemsResponsePayload>>("auctions/service/get_items", requestPayload, logActivity: true);

            // The query's IncludeProductItems flag chooses the shape of each record. Without it
            // only the Item is prepared; with it each record's Product is prepared first and
            // handed to the item's preparation, as in GetItemAsync.
            if (!inventoryQuery.IncludeProductItems)
            {
                foreach (var record in response)
                {
                    // Item
                    Item item = record.Item.PrepareItemNavObjProperties();
                    items.Add(item);
                }
            }
            else
            {
                foreach (var record in response)
                {
                    // Product
                    Product product = Product.PrepareProductNavObjProperties(record.Product);
                    Item item = record.Item.PrepareItemNavObjProperties(false, false, product);
                    items.Add(item);
                }
            }

            return items;
        }

        public async Task<Product> GetProductAsync(ProductID productID)
        {
            // The third positional argument is the same logActivity flag that other calls pass by
            // name. The prepared product's ListingProfileID then selects which listing profile to
            // fetch.
            Product product = await ExecutePost<Product>("auctions/service/get_product", productID, true);
            var preppedProduct = Product.PrepareProductNavObjProperties(product);
            ListingProfile profile = await ExecuteGet<ListingProfile>("auctions/service/get_listing_profile", $"listingProfileID={preppedProduct.ListingProfileID}", logActivity: true);

            if (profile != null)
            {
                // Server-side profiles carry their effects in serialized form. Each action with at
                // least one serialized model gets Effects rebuilt from it and the serialized list
                // cleared. A null list fails the ?. check, so that action is left as received; an
                // empty list is left as well.
                foreach (var action in profile.Actions)
                {
                    if (action.SerilalizedEffectsModels?.Count > 0)
                    {
                        action.Effects = action.SerilalizedEffectsModels.ConvertToBizModel();
                        action.SerilalizedEffectsModels = null;
                    }
                }

                // The profile is attached only when the server returned one, so a product without
                // a profile keeps its ListingProfile unset.
                preppedProduct.ListingProfile = profile;
            }

            return preppedProduct;
        }

        public async Task<ProductID> GetProductIDByItemBarcodeAsync(AuctionItemBarcode barcode)
        {
            return await ExecuteGet<ProductID>("auctions/service/get_productID_by_item_barcode", $"itemID={barcode.ItemID}");
        }

        public async Task<List<ProductHistory>> GetProductHistoryAsync(ProductID productID)
        {
            return await ExecutePost<List<ProductHistory>>("auctions/service/get_product_history", productID);
        }

        public async Task<List<History>> GetProductHistoryCompleteAsync(ProductID productID)
        {
            return await ExecutePost<List<History>>("auctions/service/get_product_history_complete", productID);
        }

        public async Task<ProductCounts> GetProductCountsAsync(InventoryQuery inventoryQuery)
        {
            return await ExecutePost<ProductCounts>("auctions/service/get_product_counts", inventoryQuery);
        }

        public async Task<List<Product>> GetProductsAsync(ProductFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            var products = new List<Product>();
            var requestPayload = new GetProductsPayload()
            {
                filterMode = filterMode,
                query = inventoryQuery,
                startIndex = startIndex,
                limit = limit
            };

            // A null response gives an empty list rather than null. Otherwise each product is
            // prepared in server order.
            List<Product> response = await ExecutePost<List<Product>>("auctions/service/get_products", requestPayload, logActivity: true);

            if (response != null)
            {
                foreach (var record in response)
                {
                    products.Add(Product.PrepareProductNavObjProperties(record));
                }
            }

            return products;
        }

        public async Task<ContainerCounts> GetContainerCountsAsync(InventoryQuery inventoryQuery)
        {
            return await ExecutePost<ContainerCounts>("auctions/service/get_container_counts", inventoryQuery);
        }

        /// <summary>
        /// Unlike the item and product list methods, startIndex and limit have no defaults here and
        /// must be given.
        /// </summary>
        public async Task<List<Container>> GetContainersAsync(ContainerFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex, int limit)
        {
            var containers = new List<Container>();
            // Same request shape as GetProductsPayload: filter mode, query and paging values.
            var requestPayload = new GetContainersPayload()
            {
                filterMode = filterMode,
                query = inventoryQuery,
                startIndex = startIndex,
                limit = limit
            };

            var response = await ExecutePost<List<Container>>("auctions/service/get_containers", requestPayload, logActivity: true);

            if (response != null)
            {
                foreach (Container record in response)
                {
                    // Container
                    Container container = record.PrepareContainerNavObjProperties();
                    containers.Add(container);
                }
            }

            return containers;
        }

      

        public async Task<Listing> GetListingAsync(AuctionItemBarcode barcode)
        {
            return await ExecuteGet<Listing>("auctions/Service/getListingByItemID", $"itemID={barcode.ItemID}");
        }

        public async Task<List<ListingBusinessPolicy>> GetListingBusinessPoliciesAsync(bool useCache = false, bool enabledOnly = false)
        {
            // Follows the container-type pattern: the whole policy list is cached, and the Enabled
            // filter is applied to a fresh copy.
            var list = await cachedListingBusinessPolicies.GetAllAsync(useCache, () => ExecuteGet<List<ListingBusinessPolicy>>("auctions/service/getBusinessPolicies"));

            return enabledOnly ? list.Where(p => p.Enabled).ToList() : list;
        }
        public async Task<ListingBusinessPolicy> GetListingBusinessPolicyAsync(int policyID)
        {
            // Fetches one policy directly, without using cachedListingBusinessPolicies.
            return await ExecuteGet<ListingBusinessPolicy>("auctions/service/getBusinessPolicy", $"policyID={policyID}");
        }

        public Task<Dictionary<string, string>> GetListingBusinessPolicyOptionsAsync(AuctionTypes auctionType, ListingBusinessPolicyType listingBusinessPolicyType)
        {
            // WCF path: RunServiceMethodAsync runs the synchronous contract call and exposes it as
            // a Task. The current Neatoken is passed explicitly as the first argument.
            return RunServiceMethodAsync(() => CurrentContract.GetListingBusinessPolicyOptions(Neatoken, auctionType, listingBusinessPolicyType));
        }

        public async Task<List<ListingHistory>> GetListingHistoryAsync(int listingID)
        {
            return await ExecuteGet<List<ListingHistory>>("auctions/service/getListingHistory", $"listingID={listingID}");
        }

        public async Task<byte[]> GetProductImageDataAsync(int productImageID)
        {
            return await ExecuteGet<byte[]>("auctions/service/get_product_image_data", $"productImageID={productImageID}");
        }

        public async Task<List<ListingProfile>> GetListingProfilesAsync()
        {
            // Same conversion as in GetProductAsync, applied to every action of every profile. A
            // null response is returned as null.
            List<ListingProfile> profiles = await ExecuteGet<List<ListingProfile>>("auctions/service/get_listing_profiles", logActivity: true);

            if (profiles != null)
            {
                foreach (var p in profiles)
                {
                    foreach (var action in p.Actions)
                    {
                        if (action.SerilalizedEffectsModels?.Count > 0)
                        {
                            action.Effects = action.SerilalizedEffectsModels.ConvertToBizModel();
                            action.SerilalizedEffectsModels = null;
                        }
                    }
                }
            }

            return profiles;
        }

        public Task<Order> GetOrderAsync(int orderID)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetOrder(this.Neatoken, orderID));
        }

        public Task<List<OrderHistory>> GetOrderHistoryAsync(int orderID)
        {
            // Returns the helper's task directly instead of awaiting it, so any exception reaches
            // the caller when it awaits this task.
            return ExecuteGet<List<OrderHistory>>("auctions/service/getOrderHistory", $"orderID={orderID}");
        }

        public Task<OrderItemCounts> GetOrderItemCountsAsync(InventoryQuery inventoryQuery)
        {
            return ExecutePost<OrderItemCounts>("auctions/service/getOrderCounts", inventoryQuery);
        }

        public Task<List<Order>> GetOrdersAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetOrders(Neatoken, filterMode, inventoryQuery, startIndex, limit));
        }

        public Task<List<OrderItem>> GetOrderItemsAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue, bool useBareBones = false)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetOrderItems(Neatoken, filterMode, inventoryQuery, startIndex, limit, useBareBones));
        }

        public Task<List<OrderItem>> GetGoodwillFindsOrderItemsForPickingAsync(InventoryQuery inventoryQuery, int limit = int.MaxValue, bool useBareBones = false)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetGoodwillFindsOrderItemsForPicking(Neatoken, inventoryQuery, limit, useBareBones));
        }

        public async Task<List<DateTime>> GetOrderPaymentDatesAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            // OrderItemPayload carries the filter mode, query and paging.
            // GetWarehouseLocationsAsync builds the same payload for a different route.
            var payload = new OrderItemPayload()
            {
                filterMode = filterMode,
                inventoryQuery = inventoryQuery,
                startIndex = startIndex,
                limit = limit
            };

            return await ExecutePost<List<DateTime>>("auctions/service/getOrderPaymentDates", payload);
        }

        public async Task<List<string>> GetWarehouseLocationsAsync(OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            var payload = new OrderItemPayload()
            {
                filterMode = filterMode,
                inventoryQuery = inventoryQuery,
                startIndex = startIndex,
                limit = limit
            };

            return await ExecutePost<List<string>>("auctions/service/getOrderLocations", payload);
        }

        public Task<List<OrderItemHistory>> GetOrderItemHistoryAsync(int orderItemID)
        {
            return ExecuteGet<List<OrderItemHistory>>("auctions/service/getOrderItemHistory", $"orderID={orderItemID}");
        }

        //
        // Shipping Boxes
        //
        public async Task<List<ShippingBox>> GetShippingBoxesAsync(bool useCache = false)
        {
            // Shipping boxes use the same cache pattern as other lookups but are fetched from a
            // route outside auctions/service.
            return await cachedShippingBoxes.GetAllAsync(useCache, () => ExecuteGet<List<ShippingBox>>("Boxes/GetShippingBoxes"));
        }

        public async Task<ShippingBox> UpdateShippingBoxAsync(ShippingBox box)
        {
            // The cache is cleared before the post. The next cached read therefore refetches even
            // if the update fails.
            cachedShippingBoxes.Invalidate();
            return await ExecutePost<ShippingBox>("Boxes/UpdateShippingBox", box);
        }

        public async Task<List<ShippingBox>> SyncSGWBoxesAsync()
        {
            // Returns the server's box list without touching cachedShippingBoxes.
            return await ExecuteGet<List<ShippingBox>>("Boxes/SyncSGWBoxes");
        }

        public Task<List<Item>> SplitItemAsync(Item item, ICollection<string> newItemTitles)
        {
            // Splitting goes through the WCF contract with the original item and the titles for
            // the new items. The contract returns the resulting items.
            return RunServiceMethodAsync(() => CurrentContract.SplitItem(Neatoken, item, newItemTitles));
        }

        public async Task<Blacklist> UpdateBlacklistAsync(Blacklist blacklist)
        {
            return await ExecutePost<Blacklist>("auctions/service/updateBlacklist", blacklist);
        }

        public async Task<Building> UpdateBuildingAsync(Building building)
        {
            // Clearing the building cache first means a later GetBuildingsAsync with useCache set
            // fetches the updated list.
            cachedBuildings.Invalidate();
            return await ExecutePost<Building>("auctions/service/update_building", building);
        }

        public async Task<ContainerType> UpdateContainerTypeAsync(ContainerType containerType)
        {
            // Same invalidate-then-post order as UpdateBuildingAsync, for container types.
            cachedContainerTypes.Invalidate();
            return await ExecutePost<ContainerType>("auctions/service/update_container_type", containerType);
        }

        public async Task<Container> UpdateContainerAsync(Container container)
        {
            // The saved container comes back from the server and is prepared before it is
            // returned, so callers get the server's copy rather than their own object.
            var response = await ExecutePost<Container>("auctions/service/update_container", container, logActivity: true);
            return response.PrepareContainerNavObjProperties();
        }

        public async Task<ContainerCategory> UpdateContainerCategoryAsync(ContainerCategory containerCategory)
        {
            return await ExecutePost<ContainerCategory>("auctions/service/update_container_category", containerCategory);
        }

        public async Task<CategorySetting> UpdateCategorySettingAsync(CategorySetting categorySetting)
        {
            // The IsSerializing flag on CustomAttributes is switched on for the outgoing object
            // and switched off on the object the server returns. The caller's argument is left
            // with the flag on after the call.
            categorySetting.CustomAttributes.IsSerializing = true;
            var ret = await ExecutePost<CategorySetting>("auctions/service/updateCategorySetting", categorySetting);
            ret.CustomAttributes.IsSerializing = false;
            return ret;
        }

        public async Task DeleteCategorySettingAsync(CategorySetting categorySetting)
        {
            // The flag is set the same way before the delete, and the argument keeps it afterwards
            // since nothing resets it.
            categorySetting.CustomAttributes.IsSerializing = true;
            await ExecutePost<bool>("auctions/service/deleteCategorySetting", categorySetting);
        }

        public async Task<HtmlTemplate> UpdateHtmlTemplateAsync(HtmlTemplate htmlTemplate)
        {
            // Invalidates the HTML template cache and then follows the same IsSerializing on/off
            // sequence as UpdateCategorySettingAsync.
            cachedHtmlTemplates.Invalidate();
            htmlTemplate.CustomAttributes.IsSerializing = true;
            var ret = await ExecutePost<HtmlTemplate>("auctions/service/updateHtmlTemplate", htmlTemplate);
            ret.CustomAttributes.IsSerializing = false;
            return ret;
        }

        public async Task<Item> UpdateItemAsync(Item item)
        {
            // The request reuses the response payload type. Product and item are prepared with
            // true arguments for sending, whereas replies are prepared with false arguments.
            var response = new ItemsResponsePayload()
            {
                Product = Product.PrepareProductNavObjProperties(item.Product, true),
                Item = item.PrepareItemNavObjProperties(true, true)
            };
            var result = await ExecutePost<ItemsResponsePayload>("auctions/service/update_item", response, logActivity: true);

            // The server reports failures in ExceptionMessage rather than through the call itself;
            // that text is rethrown as a plain Exception.
            if (result.ExceptionMessage != null)
            {
                throw new Exception(result.ExceptionMessage);
            }

            var product = Product.PrepareProductNavObjProperties(result.Product);

            // The returned product is prepared and linked into the returned item, so the caller
            // gets both as the server saved them.
            return result.Item.PrepareItemNavObjProperties(false, false, product);
        }

        public Task<Listing> UpdatelistingAsync(Listing listing, bool notifyMarketplace = true)
        {
            // Passes false for the contract's fourth argument, which this wrapper does not expose.
            return RunServiceMethodAsync(() => CurrentContract.UpdateListing(Neatoken, listing, notifyMarketplace, false));
        }

        public async Task<Item> UpdateProductAsync(Item item, bool notifyMarketplace = true, bool allowExternalIDChange = false)
        {
            // Saves the whole product the item belongs to, then picks this item out of the
            // product's items by ItemID. Single throws if no item, or more than one, has that ID.
            return (await UpdateProductAsync(item.Product, notifyMarketplace, allowExternalIDChange)).Items.Value.Single(i => i.ItemID == item.ItemID);
        }

        public Task<Product> UpdateProductAsync(Product product, bool notifyMarketplace = true, bool allowExternalIDChange = false)
        {
            return RunServiceMethodAsync(() => CurrentContract.UpdateProduct(Neatoken, product, notifyMarketplace, allowExternalIDChange));
        }

        public Task ReplaceAllImagesOnSGW(Listing listing, Product product)
        {
            return RunServiceMethodAsync(() => CurrentContract.ReplaceAllImagesOnSGW(Neatoken, listing, product));
        }

        public Task ReAddAllImagesOnSGW(Listing listing, Product product)
        {
            return RunServiceMethodAsync(() => CurrentContract.ReAddAllImagesOnSGW(Neatoken, listing, product));
        }

        public Task RecycleOnSGWAsync(Listing listing, string reason, bool dropPayResponsible)
        {
            return RunServiceMethodAsync(() => CurrentContract.RecycleOnSGW(Neatoken, listing, reason, dropPayResponsible));
        }

        public async Task<string> AddAdditionalDetailsSGWAsync(int listingID, int extListingID, string desc)
        {
            // Only the description is URL-encoded; the two ids are integers and need no escaping.
            // The call uses PATCH.
            return await ExecutePatch<string>("Description/AddAdditional", $"listingID={listingID}&extListingID={extListingID}&desc={WebUtility.UrlEncode(desc)}");
        }

        public async Task<string> GetOAuthForSellHound(string username, string password)
        {
            // A missing username or password returns null without contacting the server.
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return null;
            }

            // Both credentials are URL-encoded before being joined into the query string.
            return await ExecuteGet<string>("auctions/sellhound/authorize", "username=" + WebUtility.UrlEncode(username) + "&password=" + WebUtility.UrlEncode(password));
        }

        public async Task<bool> RefreshSellHoundTokens()
        {
            return await ExecuteGet<bool>("auctions/sellhound/refresh");
        }

        public async Task<SuggestedEbayCategories> GetSellHoundSuggestedCategories(string postID)
        {
            // This wrapper and the other post wrappers below call sellHoundService directly.
            // CreateSellHoundService has to have returned true first, or the field is still null.
            return await sellHoundService.GetSuggestedCategories(postID);
        }

        public async Task<bool> SetSellHoundPostCategory(string postID, string categoryID)
        {
            return await sellHoundService.SetPostCategory(postID, categoryID);
        }

        public async Task<List<ItemSpecificField>> GetSellHoundItemSpecifics(string postID)
        {
            return await sellHoundService.GetPostItemSpecifics(postID);
        }

        public async Task<bool> SetSellHoundItemSpecifics(string postID, Dictionary<string, string> itemSpecifics)
        {
            return await sellHoundService.SetPostItemSpecifics(postID, itemSpecifics);
        }

        public async Task<TitleResponse> GetSellHoundTitleAndDescription(string postID)
        {
            return await sellHoundService.GetTitleAndDescription(postID);
        }

        public async Task<List<SellHoundMessage>> GetSellHoundMessages(string postID)
        {
            // Messages are first read from sellHoundService, then posted to the auction server for
            // processing; the server's processed list is returned. If the service returns null,
            // the server is not called and null is returned.
            var messages = await sellHoundService.GetMessages(postID);

            if (messages != null)
            {
                return await ExecutePost<List<SellHoundMessage>>("auctions/service/processSellHoundMessages", new SellHoundMessagesPayload { sellHoundMessages = messages, postID = postID });
            }

            return null;
        }

        public async Task<bool> SendSellHoundMessage(string postID, string text)
        {
            var response = await sellHoundService.SendMessage(postID, text);
            // The && short-circuits, so the server-side update runs only after the message was
            // sent. For example, a send result of false returns false and skips the post.
            return response && await ExecutePost<bool>("auctions/service/updateSellHoundMessage", new SellHoundNewMessagePayload { newMessageText = text, postID = postID });
        }

        public async Task<SellHoundGuidedListPostsResponse> GetSellHoundCompletionSuggestions(string postID)
        {
            // Passes null as the first argument and the post ID as the second.
            return await sellHoundService.GuidedListPosts(null, postID);
        }

        public async Task<bool> CreateSellHoundService()
        {
            // Creates the service once per client. Later calls return true without fetching
            // another token.
            if (sellHoundService == null)
            {
                // The token request uses the username and password held by the base class, joined
                // into the query string as they are.
                var token = await ExecuteGet<string>("auctions/sellhound/get_token", "username=" + username + "&password=" + password);
                if (string.IsNullOrEmpty(token))
                {
                    // An empty or null token leaves sellHoundService null, so a later call tries
                    // again.
                    return false;
                }

                sellHoundService = new SellHoundService(token);
            }

            return true;
        }

        public async Task<string> CreateListingUsingSellHound(SellHoundCreatePostDatum postData)
        {
            return await ExecutePost<string>("auctions/sellhound/create_post", postData);
        }

        //
        //  Users
        //
        public async Task SetUserBuildingsAsync(string userName, List<int> selectedBuildingIDs)
        {
            // Replaces the user's building assignments with the given IDs; the bool reply is
            // discarded.
            var payload = new UserAssignedBuildingsPayload { Username = userName, AssignedBuildingIDs = selectedBuildingIDs };
            await ExecutePost<bool>("auctions/service/set_user_buildings", payload);
        }

        public async Task<List<string>> GetUsersByBuildingAsync(int buildingId)
        {
            return await ExecuteGet<List<string>>("auctions/service/get_users_by_building", $"buildingId={buildingId}");
        }

        public Task<Product> EndProductAsync(ProductID productID, EndListingReasons reason)
        {
            return RunServiceMethodAsync(() => CurrentContract.EndProduct(Neatoken, productID, reason));
        }

        public Task<ListProductResult> ListProductAsync(ProductID productID, bool queueOnBackend = false)
        {
            return RunServiceMethodAsync(() => CurrentContract.ListProduct(Neatoken, productID, queueOnBackend));
        }

        public async Task<Item> SetItemWarehouseLocationAsync(AuctionItemBarcode barcode, string warehouseLocation)
        {
            if (barcode.ItemID == 0)
            {
                throw new Exception("No item was scanned, please try again"); // This ends up reporting a bad barcode to the client, which the client does want! (the Item ID is zero because the barcode is not a valid item barcode)
            }

            var payload = new AuctionItemBarcodePayload()
            {
                Barcode = barcode,
                WarehouseLocation = warehouseLocation
            };

            // The barcode and new location travel together in one payload, and activity logging is
            // on.
            var response = await ExecutePost<ItemsResponsePayload>("auctions/service/update_item_location", payload, logActivity: true);
            // As in UpdateItemAsync, a server-side failure comes back in ExceptionMessage and is
            // rethrown here.
            if (response.ExceptionMessage != null)
            {
                throw new Exception(response.ExceptionMessage);
            }

            // When the response carries a product, the item is linked to it. Otherwise the item is
            // prepared with its defaults.
            if (response.Product != null)
            {
                Product product = Product.PrepareProductNavObjProperties(response.Product);
                return response.Item.PrepareItemNavObjProperties(false, false, product);
            }
            else
            {
                return response.Item.PrepareItemNavObjProperties();
            }
        }

        public async Task<Container> SetContainerWarehouseLocation(AuctionContainerBarcodePayload payload)
        {
            // The response container is prepared before return, as in UpdateContainerAsync.
            var response = await ExecutePost<Container>("auctions/service/update_container_location", payload);
            return response.PrepareContainerNavObjProperties();
        }

        public async Task<ListingBusinessPolicy> UpdateListingBusinessPolicyAsync(ListingBusinessPolicy policy)
        {
            // Clears the policy cache before posting, following the same order as the other update
            // methods.
            cachedListingBusinessPolicies.Invalidate();
            return await ExecutePost<ListingBusinessPolicy>("auctions/service/updateListingBusinessPolicy", policy);
        }

        public async Task<ListingProfile> UpdateListingProfileAsync(ListingProfile listingProfile)
        {
            // Reverse of the conversion in GetProductAsync. Effects are serialized into
            // SerilalizedEffectsModels and Effects is set to null. This changes the caller's
            // profile object, which afterwards holds serialized models instead of Effects.
            foreach (var action in listingProfile.Actions)
            {
                if (action.Effects?.Count > 0)
                {
                    action.SerilalizedEffectsModels = action.Effects.ConvertToSerializableModel();
                    action.Effects = null;
                }
            }

            var response = await ExecutePost<ListingProfile>("auctions/service/update_listing_profile", listingProfile, logActivity: true);

            if (response != null)
            {
                // The saved profile's serialized effects are turned back into Effects, so the
                // returned profile is in the same form as one from GetListingProfilesAsync.
                foreach (var action in response.Actions)
                {
                    if (action.SerilalizedEffectsModels?.Count > 0)
                    {
                        action.Effects = action.SerilalizedEffectsModels.ConvertToBizModel();
                        action.SerilalizedEffectsModels = null;
                    }
                }

                // Let the client-side know that something has changed, so we should refresh
                await RefreshDataTimestamps();
            }

            return response;
        }

        public async Task<ProductImage> UploadProductImageAsync(UploadImagePayload payload)
        {
            // The upload payload type is also the response type. Only its Image is returned, or
            // null if the server returned nothing.
            UploadImagePayload response = await ExecutePost<UploadImagePayload>("AuctionsImages/UploadImage", payload, logActivity: true);

            if (response != null)
            {
                // The returned image has MaskFileInfo turned off.
                // AuthenticateFirstSubmitAdditionalImage turns it on before posting.
                response.Image.MaskFileInfo = false;

                return response.Image;
            }

            return null;
        }
        public async Task<byte[]> GetS3Image(string filename)
        {
            // The file name is URL-encoded before going into the query string, as with other
            // free-text values.
            var safeFilename = WebUtility.UrlEncode(filename);
            return await ExecuteGet<byte[]>("AuctionsImages/GetS3Image", "filename=" + safeFilename);
        }
        public Task<bool> MarkProductImageAsDeleted(int productID, int productImageID)
        {
            // Uses PATCH with both ids in the query string and returns the server's bool.
            return ExecutePatch<bool>("auctions/service/delete_image", $"productID={productID}&productImageID={productImageID}");
        }

        public async Task<RejectReason> UpdateRejectReasonAsync(RejectReason rejectReason)
        {
            // Invalidates the reject reason cache before the post, like the other lookup updates.
            cachedRejectReasons.Invalidate();
            return await ExecutePost<RejectReason>("auctions/service/updateRejectReason", rejectReason);
        }

        public async Task<HtmlTemplate> GetHtmlTemplateAsync(int templateID, bool useCache = false)
        {
            // The template may come from the cache or from the fetch. Either way, a non-null
            // result has IsSerializing switched off before it is returned.
            var ret = await cachedHtmlTemplates.GetAsync(templateID, useCache, () => ExecuteGet<HtmlTemplate>("auctions/service/getHtmlTemplate", $"templateID={templateID}"));

            if (ret != null)
            {
                ret.CustomAttributes.IsSerializing = false;
            }

            return ret;
        }

        public async Task<List<HtmlTemplate>> GetHtmlTemplatesAsync(bool useCache = false)
        {
            // The list comes from the cache or a fresh fetch, and every template in it has
            // IsSerializing switched off.
            var ret = await cachedHtmlTemplates.GetAllAsync(useCache, () => ExecuteGet<List<HtmlTemplate>>("auctions/service/getHtmlTemplates"));

            if (ret.Count > 0)
            {
                foreach (var cs in ret)
                {
                    cs.CustomAttributes.IsSerializing = false;
                }
            }

            return ret;
        }

        public Task<Item> CombineItemsAsync(IList<AuctionItemBarcode> barcodes, Item newItem, Container parentContainer)
        {
            // Combining goes through the WCF contract with the source barcodes, the new item and
            // the container to place it in.
            return RunServiceMethodAsync(() => CurrentContract.CombineItems(Neatoken, barcodes, newItem, parentContainer));
        }

        public Task<List<Blacklist>> GetBlacklistsAsync(bool useCache = false)
        {
            // Returns the cache's task directly. The cache decides from useCache and its 0 timeout
            // whether to call the delegate.
            return cachedBlacklists.GetAllAsync(useCache, () => ExecuteGet<List<Blacklist>>("auctions/service/getBlacklists"));
        }

        public async Task<Building> GetBuildingAsync(int buildingID)
        {
            // Single-building fetch that bypasses cachedBuildings.
            return await ExecuteGet<Building>("auctions/service/get_building", $"buildingID={buildingID}");
        }

        public async Task<List<Building>> GetBuildingsAsync(bool useCache = false, bool enabledOnly = false)
        {
            // Same pattern as GetContainerTypesAsync: the full list is cached, and the Enabled
            // filter is applied to a copy.
            var buildings = await cachedBuildings.GetAllAsync(useCache, () => ExecuteGet<List<Building>>("auctions/service/get_buildings"));

            return enabledOnly ? buildings.Where(b => b.Enabled).ToList() : buildings;
        }
        public Task<List<User>> GetUsersAsync(bool useCache = false, bool activeOnly = false)
        {
            // activeOnly is sent only as a query value in the fetch; the cache is keyed by UserID
            // alone.
            return cachedUsers.GetAllAsync(useCache, () => ExecuteGet<List<User>>("auctions/service/get_users", $"activeOnly={activeOnly}"));
        }

        public Task<Dictionary<string, string>> GetBuildingExternalIdOptions(AuctionTypes marketplace)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetBuildingExternalIdOptions(Neatoken, marketplace));
        }

        public async Task<Container> GetContainerAsync(AuctionContainerBarcode barcode, bool obtainItems = false)
        {
            // Without obtainItems the container is returned exactly as posted back, unprepared and
            // without activity logging. With it, a different route returns the contents, and the
            // result is prepared.
            if (!obtainItems)
            {
                return await ExecutePost<Container>("auctions/service/get_container", barcode);
            }

            var container = await ExecutePost<Container>("auctions/service/get_container_include_items", barcode, logActivity: true);
            return container.PrepareContainerNavObjProperties();
        }

        public async Task<Container> GetContainerBySecuritySealAsync(string securitySeal)
        {
            // The container found by security seal is prepared before return.
            return (await ExecuteGet<Container>("auctions/service/get_container_by_security_seal", "securitySeal=" + securitySeal)).PrepareContainerNavObjProperties();
        }

        //
        // Shipping Containers
        //

        public async Task<List<ContainerCategory>> GetContainerCategoriesAsync(bool includeDisabled)
        {
            return await ExecuteGet<List<ContainerCategory>>("auctions/service/get_container_categories", $"includeDisabled={includeDisabled}");
        }

        public async Task<List<CategorySetting>> GetCategorySettingsAsync(bool useCache = false)
        {
            // Every category setting has IsSerializing switched off, whether the list came from
            // the cache or the server.
            var ret = await cachedCategorySettings.GetAllAsync(useCache, () => ExecuteGet<List<CategorySetting>>("auctions/service/get_category_settings"));

            foreach (var cs in ret)
            {
                cs.CustomAttributes.IsSerializing = false;
            }

            return ret;
        }

        public async Task<List<Trackable>> GetContainerContentsAsync(AuctionContainerBarcode barcode)
        {
            var contents = new List<Trackable>();
            var response = await ExecutePost<List<TrackableSerializerModel>>("auctions/service/get_container_contents", barcode, logActivity: true);

            // The server sends each trackable as a record with a type tag. Only the "Item" and
            // "Container" tags are turned into objects; records with any other tag are skipped.
            foreach (var record in response)
            {
                switch (record.TrackableType)
                {
                    case "Item":

                        // Items are prepared with default arguments, so they are not linked to a
                        // product here.
                        var item = record.ItemObject.PrepareItemNavObjProperties();
                        contents.Add(item);

                        break;

                    case "Container":

                        var container = record.ContainerObject.PrepareContainerNavObjProperties();
                        contents.Add(container);

                        break;
                }
            }

            return contents;
        }

        public async Task<List<TrackableHistory>> GetTrackableHistoryAsync(int trackableID)
        {
            return await ExecuteGet<List<TrackableHistory>>("auctions/service/getTrackableHistory", $"trackableID={trackableID}");
        }
        public async Task<List<History>> GetHistoryAsync(int trackableID)
        {
            // Uses the same route as GetTrackableHistoryAsync.
            var list = await ExecuteGet<List<TrackableHistory>>("auctions/service/getTrackableHistory", $"trackableID={trackableID}");

            // Each history entry is converted to a History holding only Message, DateRecorded and
            // Username.
            return list.Select(th => new History() { Message = th.Message, DateRecorded = th.DateRecorded, Username = th.Username }).ToList();
        }
        public Task<TransportLoad> GetTransportLoadAsync(AuctionTransportLoadBarcode barcode)
        {
            // The generic Get contract call is cast to TransportLoad, which throws
            // InvalidCastException if the object returned is of another type.
            return RunServiceMethodAsync(() => (TransportLoad)CurrentContract.Get(Neatoken, barcode));
        }

        public Task<List<Trackable>> GetTransportLoadContentsAsync(AuctionTransportLoadBarcode barcode)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetTransportLoadContents(Neatoken, barcode));
        }

        public async Task<List<int>> GetUserBuildings(string userName)
        {
            // The user name is URL-encoded before going into the query string.
            var safeUserName = WebUtility.UrlEncode(userName);
            return await ExecuteGet<List<int>>("auctions/service/get_user_buildings", "userName=" + safeUserName);
        }

        public async Task<List<string>> GetCategoryBreadcrumbs()
        {
            return await ExecuteGet<List<string>>("auctions/service/get_category_breadcrumbs");
        }

        /// <summary>
        /// Only one warehouse node fetch runs at a time per client. The first caller creates
        /// warehouseNodesTcs and starts the cached fetch. Callers arriving before it finishes get
        /// warehouseNodesTcs.Task, and their useCache value is ignored. For example, if A starts a
        /// fetch and B calls before it completes, both receive the same list; C, calling after
        /// completion, starts a new fetch.
        /// </summary>
        public Task<List<WarehouseNodeRow>> GetWarehouseNodesAsync(bool useCache = false)
        {
            lock (this.warehouseNodesLock)
            {
                if (this.warehouseNodesTcs != null)
                {
                    // Multithreaded - if we're already in the process of obtaining warehouse nodes, return that TaskCompletionSource's task rather than starting a new one.
                    return this.warehouseNodesTcs.Task;
                }

                // No process is running, start one.
                this.warehouseNodesTcs = new TaskCompletionSource<List<WarehouseNodeRow>>();
                // The fetch delegate wraps ExecuteGet in Task.Run and blocks on its Result. It
                // returns the Children of the root node the server sends, so the list is the
                // root's direct children. The 600 passed as logTime is handed to ExecuteGet as is.
                Task<List<WarehouseNodeRow>> retTask = this.cachedWarehouseNodes.GetAllAsync(useCache, () => Task.Run(() => ExecuteGet<WarehouseNodeRow>("auctions/service/getWarehouseNodes", logTime: 600).Result.Children));
                // The continuation takes the same lock. Completing the shared task and clearing
                // the field therefore cannot interleave with a new caller checking the field.
                retTask.ContinueWith((t) =>
                {
                    lock (warehouseNodesLock)
                    {
                        if (t.Status == TaskStatus.Faulted)
                        {
                            // t.Exception is an AggregateException. Callers awaiting the shared
                            // task receive that AggregateException itself, while the first caller
                            // awaiting retTask receives its inner exception.
                            this.warehouseNodesTcs.SetException(t.Exception);
                        }
                        else
                        {
                            this.warehouseNodesTcs.SetResult(t.Result);
                        }

                        // Clearing the field lets the next call start a new fetch, which the cache
                        // may then serve if useCache is set.
                        this.warehouseNodesTcs = null;
                    }
                });

                // The first caller gets the cache task itself, not warehouseNodesTcs.Task; both
                // complete with the same result.
                return retTask;
            }
        }

        public async Task<string> GetWarehousePathAsync(string warehouseCode)
        {
            return await ExecuteGet<string>("auctions/service/getWarehousePath", "warehouseCode=" + warehouseCode);
        }

        public async Task UnlockItemsForPickingByIDAsync(List<int> itemIDs)
        {
            // Sends the item IDs in the POST body; the bool reply is discarded.
            await ExecutePost<bool>("auctions/service/unlockItemsByID", itemIDs);
        }

        public async Task UnlockTrackablesForPickingByUsernameAsync()
        {
            // Sends no parameters; the server decides what to unlock.
            await ExecuteGet<bool>("auctions/service/unlockTrackablesByID");
        }

        public Task<Trackable> UpdateTrackableAsync(Trackable trackable)
        {
            return RunServiceMethodAsync(() => CurrentContract.UpdateTrackable(Neatoken, trackable));
        }

        public Task<TransportLoad> UpdateTransportLoadAsync(TransportLoad transportLoad)
        {
            // An update here calls the contract's CreateTransportLoad method.
            return RunServiceMethodAsync(() => CurrentContract.CreateTransportLoad(Neatoken, transportLoad));
        }

        public Task<Order> UpdateOrderAsync(Order order)
        {
            return RunServiceMethodAsync(() => CurrentContract.UpdateOrder(Neatoken, order));
        }

        public async Task MarkOrderAsPaidAsync(int orderID, string source, bool updatePaymentDate = true)
        {
            // The source text and the updatePaymentDate flag go into the query string with the
            // order ID.
            await ExecuteGet<bool>("auctions/service/markOrderAs_paid", $"orderID={orderID}&source={source}&updatePaymentDate={updatePaymentDate}");
        }

        public async Task MarkOrderAsAwaitingPickupAsync(int orderID)
        {
            await ExecuteGet<bool>("auctions/service/markOrderAs_awaitingPickup", $"orderID={orderID}");
        }

        public async Task MarkOrderAsAwaitingResolutionAsync(int orderID)
        {
            await ExecuteGet<bool>("auctions/service/markOrderAs_awaitingResolution", $"orderID={orderID}");
        }

        public async Task MarkOrderAsPackedAsync(int orderID)
        {
            await ExecuteGet<bool>("auctions/service/markOrderAs_packed", $"orderID={orderID}");
        }

        public async Task MarkOrderItemAsAwaitingPickupAsync(int orderItemID)
        {
            await ExecuteGet<bool>("auctions/service/markOrderItemAs_awaitingPickup", $"orderItemID={orderItemID}");
        }

        public async Task MarkOrderItemAsPackedAsync(int orderItemID)
        {
            await ExecuteGet<bool>("auctions/service/markOrderItemAs_packed", $"orderItemID={orderItemID}");
        }

        public async Task MarkOrderAsBeingPickedAsync(int orderID, bool notifyGoodwillFinds = false)
        {
            // notifyGoodwillFinds is forwarded as a query value; it defaults to false.
            await ExecuteGet<bool>("auctions/service/markOrderAs_beingPicked", $"orderID={orderID}&notifyGoodwillFinds={notifyGoodwillFinds}");
        }

        public Task MarkOrderAsShippedAsync(int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, decimal width, decimal height, decimal length, decimal weightInOZ, string source)
        {
            // Shipping details go through the WCF contract in this order: shipper, date, postage,
            // tracking number, method, the notifyMarketplace flag, package dimensions, weight in
            // ounces and source.
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderAsShipped(Neatoken, orderID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, notifyMarketplace, width, height, length, weightInOZ, source));
        }

        public Task MarkOrderAsWaitingToBeShippedAsync(int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, decimal width, decimal height, decimal length, decimal weightInOZ, string source)
        {
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderAsWaitingToBeShipped(Neatoken, orderID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, width, height, length, weightInOZ, source));
        }

        public Task MarkOrderAsWaitingToBeShipped_PartialAsync(int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, List<int> orderItemsToMark, decimal width, decimal height, decimal length, decimal weightInOZ, string source)
        {
            // The partial variant marks only the order items listed in orderItemsToMark instead of
            // the whole order.
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderAsWaitingToBeShipped_Partial(Neatoken, orderID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, orderItemsToMark, width, height, length, weightInOZ, source));
        }

        public Task MarkOrderAsPickedUpAsync(int orderID, bool notifyMarketplace)
        {
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderAsPickedUp(Neatoken, orderID, notifyMarketplace));
        }

        public Task MarkOrderAsPickedUp_PartialAsync(int orderID, List<int> orderItemsToMark)
        {
            // Partial pickup marks only the listed order items.
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderAsPickedUp_Partial(Neatoken, orderID, orderItemsToMark));
        }

        public async Task ChangeFulfillmentLevelAsync(int orderID, FulfillmentLevels fulfillmentLevel, string source)
        {
            // The fulfillment level enum is written into the query string through string
            // interpolation, which uses the member's name.
            await ExecuteGet<bool>("auctions/service/changeFulfillmentLevel", $"orderID={orderID}&fulfillmentLevel={fulfillmentLevel}&source={source}");
        }

        public Task MarkOrderItemAsCancelledAsync(int orderItemID, ProductStatus? newItemStatus = null, string reason = "", bool notifyMarketplace = false)
        {
            // newItemStatus stays null unless the caller chooses a status; the reason defaults to
            // an empty string.
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderItemAsCancelled(Neatoken, orderItemID, newItemStatus, reason, notifyMarketplace));
        }

        public async Task MarkOrderItemAsPaidAsync(int orderItemID, string source)
        {
            await ExecuteGet<bool>("auctions/service/markOrderItemAs_paid", $"orderItemID={orderItemID}&source={source}");
        }

        public async Task MarkOrderItemAsPickedUpAsync(int orderItemID)
        {
            await ExecuteGet<bool>("auctions/service/markOrderItemAs_pickedUp", $"orderItemID={orderItemID}");
        }

        public Task MarkOrderItemAsRefundedAsync(int orderItemID, decimal refundAmount, string refundReason, bool restockQuantity, bool notifyMarketplace, bool overrideDate = false)
        {
            // The contract takes one more argument than this wrapper exposes, and this wrapper
            // passes null for it.
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderItemAsRefunded(Neatoken, orderItemID, refundAmount, refundReason, restockQuantity, notifyMarketplace, null, overrideDate));
        }

        public async Task MarkOrderItemAsBeingPickedAsync(int orderItemID, bool notifyGoodwillFinds)
        {
            await ExecuteGet<bool>("auctions/service/markOrderItemAs_beingPicked", $"orderItemID={orderItemID}&notifyGoodwillFinds={notifyGoodwillFinds}");
        }

        public Task MarkOrderItemAsWaitingToBeShippedAsync(int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, string source)
        {
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderItemAsWaitingToBeShipped(Neatoken, orderItemID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, source));
        }

        public Task MarkOrderItemAsShippedAsync(int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, string source)
        {
            return RunServiceMethodAsync(() => CurrentContract.MarkOrderItemAsShipped(Neatoken, orderItemID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, notifyMarketplace, source));
        }

        public Task<List<EpickLocation>> GetEpickLocationsByIDAsync(string parentNodeID)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetEpickLocationsByID(Neatoken, parentNodeID));
        }

        public async Task<bool> IsServiceAvailableAsync()
        {
            try
            {
                // The availability probe runs the synchronous contract call on the thread pool.
                // Any exception, including one from creating or reaching the contract, is turned
                // into false, so this method never throws.
                return await Task.Run(() => CurrentContract.IsWCFServiceAvailable());
            }
            catch (Exception)
            {
                return false;
            }
        }

        // Templates

        public Task<IReadOnlyList<AuctionTemplate>> GetTemplatesAsync(TemplateTypes templateType, bool useCache = false)
        {
            // GetByParam caches each template type's list separately and returns it as an
            // IReadOnlyList.
            return cachedTemplates.GetByParam(templateType, useCache, async () => await ExecuteGet<List<AuctionTemplate>>("auctions/service/getTemplates", $"templateType={templateType}"));
        }

        public async Task<List<AuctionTemplate>> GetTempateDefaultsAsync(TemplateTypes templateType)
        {
            // Same route as GetTemplatesAsync but always fetched and never cached, returning a
            // mutable List.
            return await ExecuteGet<List<AuctionTemplate>>("auctions/service/getTemplates", $"templateType={templateType}");
        }

        public async Task<AuctionTemplate> UpdateTemplateAsync(AuctionTemplate auctionTemplate)
        {
            // Only the saved template's type is invalidated; cached lists for other template types
            // stay in place.
            cachedTemplates.Invalidate(auctionTemplate.TemplateType);

            return await ExecutePost<AuctionTemplate>("auctions/service/updateTemplate", auctionTemplate);
        }

        public Task<OrderItem> GetOrderItemByIDAsync(long orderItemID)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetOrderItem(Neatoken, orderItemID));
        }

        public Task<Order> GetOrderByItemIDAsync(AuctionItemBarcode barcode, bool returnUnshipped)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetOrderByItemID(Neatoken, barcode, returnUnshipped));
        }
        
        public Task<List<RejectReason>> GetRejectReasonsAsync(bool useCache = false)
        {
            return cachedRejectReasons.GetAllAsync(useCache, () => ExecuteGet<List<RejectReason>>("auctions/service/getRejectReasons"));
        }
        public Task<List<PostageLog>> GetPostageLogsAsync(PostageLogFilterMode filterMode, string filterValue, bool includeManual, int startIndex = 0, int limit = int.MaxValue)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetPostageLogs(Neatoken, filterMode, filterValue, includeManual, startIndex, limit));
        }

        public List<PostageLog> GetPostageLogs(PostageLogFilterMode filterMode, string filterValue, bool includeManual, int startIndex = 0, int limit = int.MaxValue)
        {
            // Synchronous counterpart of GetPostageLogsAsync that calls the contract directly on
            // the caller's thread.
            return CurrentContract.GetPostageLogs(Neatoken, filterMode, filterValue, includeManual, startIndex, limit);
        }

        public Task CloseProductsAsync(InventoryQuery inventoryQuery, ProductFilterMode productFilterMode)
        {
            return RunServiceMethodAsync(() => CurrentContract.CloseProducts(Neatoken, inventoryQuery, productFilterMode));
        }

        public async Task<List<(ProductID, string)>> RelistActiveUnsoldProductsAsync(InventoryQuery inventoryQuery)
        {
            // RelistPayload is both the request and the response. Active-unsold relisting reads
            // productIdResponse, while the other two relist methods read baseResponse.
            var response = await ExecutePost<RelistPayload>("Relist/RelistActiveUnsold", new RelistPayload() { query = inventoryQuery });

            return response.productIdResponse;
        }

        public async Task<List<(int, string)>> RelistExpiredPaymentOrderItemsAsync(InventoryQuery inventoryQuery, ListingProfileAdvanceMethod profileAdvanceMethod)
        {
            // The advance method goes in the payload with the query, so the server knows how to
            // move each product's listing profile forward.
            var payload = new RelistPayload()
            {
                query = inventoryQuery,
                advanceMethod = profileAdvanceMethod
            };

            var response = await ExecutePost<RelistPayload>("Relist/RelistExpiredPaymentOrderItems", payload);

            return response.baseResponse;
        }

        public async Task<List<(int, string)>> RetryErroredProductListingsAsync(InventoryQuery inventoryQuery)
        {
            var response = await ExecutePost<RelistPayload>("Relist/RetryErroredProductListings", new RelistPayload() { query = inventoryQuery });

            return response.baseResponse;
        }

        public Task<PostageLog> UpdatePostageLogAsync(PostageLog log)
        {
            return RunServiceMethodAsync(() => CurrentContract.UpdatePostageLog(Neatoken, log));
        }

        public async Task<List<ListingErrorMessage>> GetListingErrorMessages(long listingID)
        {
            return await ExecuteGet<List<ListingErrorMessage>>("auctions/service/getListingErrorMessages", $"listingID={listingID}");
        }

        public Task<SnippetFolder> GetSnippetsAsync(bool useCache = false)
        {
            // The whole snippet tree is one cache entry requested with key 0.
            return cachedSnippets.GetAsync(0, useCache, () => ExecuteGet<SnippetFolder>("auctions/service/getSnippets"));
        }

        public async Task<SnippetItem> UpdateSnippetAsync(SnippetItem snippet)
        {
            // Both snippet updates clear the whole snippet cache, since the tree is cached as one
            // entry.
            cachedSnippets.Invalidate();

            return await ExecutePost<SnippetItem>("auctions/service/updateSnippetItem", snippet);
        }

        public async Task<SnippetFolder> UpdateSnippetFolderAsync(SnippetFolder folder)
        {
            cachedSnippets.Invalidate();

            return await ExecutePost<SnippetFolder>("auctions/service/updateSnippetFolder", folder);
        }

        public async Task<bool> DeleteSnippetFolderAsync(SnippetFolder folder)
        {
            // Returns the server's bool result for the folder delete.
            return await ExecutePost<bool>("auctions/service/deleteSnippetFolder", folder);
        }

        public async Task<bool> DeleteSnippetItemAsync(SnippetItem item)
        {
            return await ExecutePost<bool>("auctions/service/deleteSnippetItem", item);
        }

        public Task<string> GetMarketplaceUsernameAsync(MarketplaceTypes marketplaceType)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetMarketplaceUsername(Neatoken, marketplaceType));
        }

        // Marketplaces

        public async Task<bool> UpdateMarketplacesAsync(UpdateMarketplacesPayload payload)
        {
            // Returns the server's bool result for the marketplace update.
            return await ExecutePost<bool>("auctions/service/updateMarketplaces", payload);
        }

        // Scheduling profiles

        public async Task<List<SchedulingProfile>> GetSchedulingProfilesAsync()
        {
            return await ExecuteGet<List<SchedulingProfile>>("auctions/service/getSchedulingProfiles");
        }

        public async Task<SchedulingProfile> UpdateSchedulingProfileAsync(SchedulingProfile profile)
        {
            // Scheduling profiles are neither cached nor converted; the server's copy is returned
            // as is.
            return await ExecutePost<SchedulingProfile>("auctions/service/updateSchedulingProfile", profile);
        }

        public async Task<bool> DeleteSchedulingProfileAsync(SchedulingProfile profile)
        {
            return await ExecutePost<bool>("auctions/service/deleteSchedulingProfile", profile);
        }

        public Task<ProductSearchResponse> GetEbayProductSearchResponse(string aspectFilter = null, string categoryIds = null, string fieldgroups = null, string gtin = null, string limit = null, string mpn = null, string offset = null, string q = null)
        {
            // All search parameters are optional strings forwarded unchanged to the contract.
            return RunServiceMethodAsync(() => CurrentContract.GetEbayProductSearchResponse(Neatoken, aspectFilter, categoryIds, fieldgroups, gtin, limit, mpn, offset, q));
        }

        public Task<Zalvira.Rest.eBay.Commerce.Catalog.Models.Product> GetEbayProductResponseAsync(string ePid)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetEbayProductResponse(Neatoken, ePid));
        }

        public async Task<List<UserActivityItem>> GetActivityLogAsync(Item item)
        {
            // Overloaded by argument type: the Item overload queries item activity by ItemID, and
            // the Container overload queries container activity by ContainerID.
            return await ExecuteGet<List<UserActivityItem>>("auctions/service/getUserActivityItemLogs", $"itemID={item.ItemID}");
        }

        public async Task<List<UserActivityContainer>> GetActivityLogAsync(Container container)
        {
            return await ExecuteGet<List<UserActivityContainer>>("auctions/service/getUserActivityContainerLogs", $"containerID={container.ContainerID}");
        }


        //
        // Settings
        //

        public Task<AuctionAccountSettings> GetAccountSettingsAsync(bool useCache = false)
        {
            // Key 0 is the only key the account settings cache produces, so every call with
            // useCache set targets the same entry.
            return cachedAccountSettings.GetAsync(0, useCache, () => ExecuteGet<AuctionAccountSettings>("auctions/service/getAccountSettings"));
        }

        public async Task<AuctionAccountSettings> UpdateAccountSettingsAsync(AuctionAccountSettings settings)
        {
            // Invalidated before the post, so the next cached read fetches the saved settings.
            cachedAccountSettings.Invalidate();

            return await ExecutePost<AuctionAccountSettings>("auctions/service/updateAccountSettings", settings);
        }

        public Task<bool> UpdateSGWUserCredsAsync(string neatoscanUsername, string sgwUsername, string sgwPassword)
        {
            // Only the token and the sgw credentials are passed to the contract.
            return RunServiceMethodAsync(() => CurrentContract.UpdateSGWUserCreds(Neatoken, sgwUsername, sgwPassword));
        }
        public Task<bool> UpdateSGWShippingCredsAsync(string sgwUsername, string sgwPassword)
        {
            return RunServiceMethodAsync(() => CurrentContract.UpdateSGWShippingCreds(Neatoken, sgwUsername, sgwPassword));
        }
        /// <summary>
        /// The flag selects which stored credential set the contract tests; the contract returns
        /// its result as a string.
        /// </summary>
        public Task<string> TestSGWCreds(bool useShippingCredentials)
        {
            return RunServiceMethodAsync(() => CurrentContract.TestSGWCreds(Neatoken, useShippingCredentials));
        }
        public Task<string> TestGWFCreds()
        {
            TaskCompletionSource<string> mock = new TaskCompletionSource<string>();
            mock.SetResult("Not yet implemented");
            return mock.Task;
        }
        public Task<string> TestShopifyStoreUrl(string shopifyUrl)
        {
            return RunServiceMethodAsync(() => CurrentContract.TestShopifyStoreUrl(Neatoken, shopifyUrl));
        }
        public Task<string> GetShopifyOAuthUrl(string shopifyUrl)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetShopifyOAuthUrl(Neatoken, shopifyUrl));
        }
        public Task<string> TestEbayToken()
        {
            return RunServiceMethodAsync(() => CurrentContract.TestEbayToken(Neatoken));
        }

        public Task<List<ResponseMessage>> RefreshMetadataAsync(AuctionTypes auctionType)
        {
            // The contract takes two more arguments than this wrapper exposes, and this wrapper
            // passes null for both.
            return RunServiceMethodAsync(() => CurrentContract.RefreshMetadata(Neatoken, auctionType, null, null));
        }



        //
        //  Blocked Shipping Options
        //
        public Task<List<BlockedShippingOption>> GetBlockedShippingOptionsAsync()
        {
            // Blocked shipping options have no cache; every call goes to the contract.
            return RunServiceMethodAsync(() => CurrentContract.GetBlockedShippingOptions(Neatoken));
        }
        public Task<BlockedShippingOption> AddBlockedShippingOptionAsync(BlockedShippingOption option)
        {
            return RunServiceMethodAsync(() => CurrentContract.AddBlockedShippingOption(Neatoken, option));
        }
        public Task<bool> RemoveBlockedShippingOptionAsync(BlockedShippingOption option)
        {
            return RunServiceMethodAsync(() => CurrentContract.RemoveBlockedShippingOption(Neatoken, option));
        }



        //
        // Postage Logs
        //

        public Task<int> GetPostageLogCountAsync()
        {
            return RunServiceMethodAsync(() => CurrentContract.GetPostageLogCount(Neatoken));
        }



        //
        // Auction / Shipping Methods
        //

        public async Task<FedExCredentials> GetFedExCredentialsAsync()
        {
            // Shipping credential routes live under nim/Shipping, and the trailing 2 is part of
            // the route as written. The query string is empty.
            string request = "nim/Shipping/GetFedExCredentials/2";
            return await ExecuteGet<FedExCredentials>(request, "");
        }

        public async Task<UpsCredentials> GetUpsCredentialsAsync()
        {
            string request = "nim/Shipping/GetUPSCredentials/2";
            return await ExecuteGet<UpsCredentials>(request, "");
        }

        public async Task<EndiciaCredentials> GetEndiciaCredentialsAsync()
        {
            string request = "nim/Shipping/GetEndiciaCredentials/2";
            return await ExecuteGet<EndiciaCredentials>(request, "");
        }

        public async Task<MailInnovationsCredentials> GetMailInnovationsCredentialsAsync()
        {
            string request = "nim/Shipping/GetMailInnovationsCredentials/2";
            return await ExecuteGet<MailInnovationsCredentials>(request, "");
        }

        public async Task UpdateFedExCredentialsAsync(FedExCredentials shippingCredential)
        {
            string request = "nim/Shipping/UpdateFedExCredentials/2";
            // Each credential update posts to its matching route and discards the int reply.
            await ExecutePost<int>(request, shippingCredential);
        }

        public async Task UpdateUpsCredentialsAsync(UpsCredentials shippingCredential)
        {
            string request = "nim/Shipping/UpdateUPSCredentials/2";
            await ExecutePost<int>(request, shippingCredential);
        }

        public async Task UpdateEndiciaCredentialsAsync(EndiciaCredentials shippingCredential)
        {
            string request = "nim/Shipping/UpdateEndiciaCredentials/2";
            await ExecutePost<int>(request, shippingCredential);
        }

        public async Task UpdateMailInnovationCredentialsAsync(MailInnovationsCredentials shippingCredential)
        {
            string request = "nim/Shipping/UpdateMailInnovationCredentials/2";
            await ExecutePost<int>(request, shippingCredential);
        }

        public async Task<ShippingAccountSettings> GetShippingAccountSettingsAsync()
        {
            // The interpolated string has no placeholders, so the route is used as written,
            // without the trailing 2.
            string request = $"nim/Shipping/GetShippingAccountSettings";
            return await ExecuteGet<ShippingAccountSettings>(request, "");
        }

        public async Task UpdateShippingAccountSettingsAsync(ShippingAccountSettings settings)
        {
            string request = $"nim/Shipping/UpdateShippingAccountSettings";
            await ExecutePost<int>(request, settings);
        }

        public async Task<PitneyBowesCredentials> GetPitneyBowesCredentialsAsync()
        {
            string request = "nim/Shipping/GetPitneyBowesCredentials/2";
            // Follows the same route shape as the other credential getters.
            return await ExecuteGet<PitneyBowesCredentials>(request, "");
        }

        public async Task UpdatePitneyBowesCredentialsAsync(PitneyBowesCredentials shippingCredentials)
        {
            string request = "nim/Shipping/UpdatePitneyBowesCredentials/2";
            await ExecutePost<int>(request, shippingCredentials);
        }

        public Task<bool> InsertShippingScanLogAsync(ShippingScanLog log)
        {
            return RunServiceMethodAsync(() => CurrentContract.InsertShippingScanLog(Neatoken, log));
        }

        public async Task<UserContainer> GetPackingUsersAsync()
        {
            // Returns the packing users in the container type the server sends, without caching.
            return await ExecuteGet<UserContainer>("auctions/service/get_packing_users");
        }

        public Task<EndOfDay> AddEndOfDayAsync(EndOfDay eod)
        {
            return RunServiceMethodAsync(() => CurrentContract.AddEndOfDay(Neatoken, eod));
        }

        public Task<List<EndOfDay>> GetLastEndOfDayAsync(CarrierType carrier)
        {
            // Returns a list, not one record, for the given carrier.
            return RunServiceMethodAsync(() => CurrentContract.GetLastEndOfDay(Neatoken, carrier));
        }

        public Task<IReadOnlyList<AuthenticateBrand>> AuthenticateGetAllBrands(AuthenticateProviderType authenticateProviderType, bool useCache = true)
        {
            // Unlike most cached reads here, useCache defaults to true. The provider type is sent
            // as its integer value, for example an enum member with value 2 goes out as
            // authProviderType=2.
            return cachedAuthenticateBrand.GetByParam(authenticateProviderType, useCache, async () => await ExecuteGet<List<AuthenticateBrand>>("AuthenticationServices/GetAllBrands", $"authProviderType={(int)authenticateProviderType}"));
        }

        public async Task<AuthenticateOrder> AuthenticateUpdateOrder(AuthenticateOrder authenticateOrder, bool createWithThirdParty)
        {
            // The order's product is prepared with true before sending. The product in the
            // returned order is prepared with defaults and stored back in its Product.Value.
            authenticateOrder.Product.Value = Product.PrepareProductNavObjProperties(authenticateOrder.Product.Value, true);

            var payload = new AuthenticateOrderPayload() { AuthOrder = authenticateOrder, CreateWithThirdParty = createWithThirdParty };

            var retOrder = await ExecutePost<AuthenticateOrder>("AuthenticationServices/AuthenticateUpdateOrder", payload);

            retOrder.Product.Value = Product.PrepareProductNavObjProperties(retOrder.Product.Value);

            return retOrder;
        }

        public async Task<AuthenticateOrder> GetAuthenticateOrder(int authenticateOrderID, bool refreshFromThirdParty)
        {
            // Fetches the order, optionally refreshed from the third party, and prepares its
            // product before returning.
            var authenticateOrder = await ExecuteGet<AuthenticateOrder>("AuthenticationServices/GetAutheticateOrder", $"authenticateOrderID={authenticateOrderID}&refreshFromThirdParty={refreshFromThirdParty}");

            authenticateOrder.Product.Value = Product.PrepareProductNavObjProperties(authenticateOrder.Product.Value);

            return authenticateOrder;
        }

        public async Task<List<AuthenticateOrder>> GetProductAuthenticateOrders(ProductID productID)
        {
            var orders = await ExecutePost<List<AuthenticateOrder>>("AuthenticationServices/GetProductAuthenticateOrders", productID);

            // Each returned order has its product prepared in place before the list is returned.
            foreach (var order in orders)
            {
                order.Product.Value = Product.PrepareProductNavObjProperties(order.Product.Value);
            }

            return orders;
        }

        public async Task AuthenticateOrderSimulateAuthentic(int authenticateOrderID, bool authentic)
        {
            // Sends the simulated authentic or not-authentic outcome for the given order as query
            // values; the bool reply is discarded.
            await ExecuteGet<bool>("AuthenticationServices/AuthenticateFirstOrderSimulateAuthentic", $"authenticateOrderID={authenticateOrderID}&authentic={authentic}");
        }

        public async Task<bool> AuthenticateFirstCheckChanelSerialNumber(string serialNumber)
        {
            return await ExecuteGet<bool>("AuthenticationServices/AuthenticateFirstCheckChanelSerialNumber", "serialNumber=" + serialNumber);
        }

        public async Task AuthenticateFirstSubmitAdditionalImage(ProductImage image)
        {
            // MaskFileInfo is turned on before this image is posted. UploadProductImageAsync turns
            // it off on the images it returns.
            image.MaskFileInfo = true;
            await ExecutePost<bool>("AuthenticationServices/AuthenticateFirstSubmitAdditionalImage", image);
        }

        public Task<List<ShopifyLocation>> GetShopifyLocationsAsync()
        {
            return RunServiceMethodAsync(() => CurrentContract.GetShopifyLocations(Neatoken));
        }

        public Task<List<ShopifySalesChannel>> GetShopifySalesChannelsAsync()
        {
            return RunServiceMethodAsync(() => CurrentContract.GetShopifySalesChannels(Neatoken));
        }

        // Shopify Settings

        public Task<ShopifySettings> GetShopifySettingsAsync()
        {
            return RunServiceMethodAsync(() => CurrentContract.GetShopifySettings(Neatoken));
        }

        public Task SaveShopifySettings(ShopifySettings settings)
        {
            return RunServiceMethodAsync(() => CurrentContract.SaveShopifySettings(Neatoken, settings) );
        }

        public async Task<bool> UpdateGoodwillFindsFO(FulfillmentOrderStatus status, string externalOrderID)
        {
            // The status is sent as its DisplayName text rather than the enum name, using PATCH.
            return await ExecutePatch<bool>("GoodwillFindsFulfillment/UpdateGoodwillFindsFO", $"status={status.DisplayName()}&externalOrderID={externalOrderID}");
        }

        public async Task<bool> CancelGoodwillFindsOrderItem(GWFCancelOrderItemPayload payload)
        {
            return await ExecutePost<bool>("GoodwillFindsFulfillment/CancelGoodwillFindsOrderItem", payload);
        }

        public async Task<EbayCreateVideoResponse> CreateEbayVideoMetadata(EbayVideoMetadata ebayVideoMetadata)
        {
            return await ExecutePost<EbayCreateVideoResponse>("auctions/service/createEbayVideo", ebayVideoMetadata);
        }

        public async Task<EbayGetVideoResponse> GetEbayVideoFullMetadata(string video_id)
        {
            return await ExecuteGet<EbayGetVideoResponse>("auctions/service/getEbayVideo", "video_id=" + video_id);
        }

        public async Task<bool> UploadEbayVideo(UploadEbayVideoPayload payload)
        {
            // The upload result is returned unchanged.
            var response = await ExecutePost<bool>("auctions/service/uploadEbayVideo", payload);

            return response;
        }

        public async Task<string> GetEbayCharityIDAsync()
        {
            return await ExecuteGet<string>("auctions/service/getEbayCharity");
        }

        public async Task<bool> SetEbayCharityID(string charityID)
        {
            // PATCH with the charity ID as the only query value; ClearEbayCharityID uses PATCH
            // with no query.
            return await ExecutePatch<bool>("auctions/service/setEbayCharity", "charityID=" + charityID);
        }

        public async Task<bool> ClearEbayCharityID()
        {
            return await ExecutePatch<bool>("auctions/service/clearEbayCharity");
        }

        public Task<Tuple<string, string>> GetEbayAuthNAuthURLAsync(bool useSandbox)
        {
            // Returns the two strings the contract produces as a Tuple.
            return RunServiceMethodAsync(() => CurrentContract.GetEbayAuthNAuthURL(Neatoken, useSandbox));
        }

        public Task<string> GetEbayOAuthURLAsync(bool useSandbox, MarketplaceTypes marketplace)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetEbayOAuthURL(Neatoken, useSandbox, marketplace));
        }

        public Task<string> GetEbayAuthNAuthFetchTokenAsync(string sessionID, bool useSandbox)
        {
            return RunServiceMethodAsync(() => CurrentContract.GetEbayAuthNAuthFetchToken(Neatoken, sessionID, useSandbox));
        }

        public async Task<List<AuctionReportRequest>> GetReports(string type)
        {
            // A null or empty type asks the server for all reports by sending type=All.
            if (string.IsNullOrEmpty(type))
            {
                return await ExecuteGet<List<AuctionReportRequest>>("auctions/Reports/GetReports", $"type=All");
            }

            return await ExecuteGet<List<AuctionReportRequest>>("auctions/Reports/GetReports", "type=" + type);
        }

        public async Task<DataTable> GetReportDataSet(long reportID)
        {
            // The report data is read as a raw stream rather than deserialized by the Execute
            // helpers.
            var stream = await ExecuteGetStream("auctions/Reports/GetReportData", $"reportID={reportID}");

            if (stream != null)
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The stream is read with BinaryFormatter and cast to DataSet, which throws
                // InvalidCastException if the object is of another type. Only the first table is
                // returned, and indexing it throws if the set has no tables. A null stream returns
                // null instead.
                var dataSet = (DataSet)formatter.Deserialize(stream);
                return dataSet.Tables[0];
            }
            return null;
        }
    }
}
