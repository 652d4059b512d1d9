/*
 * Wraps the remote auction service contract in a WCF client that callers can also treat as the
 * contract itself. Create builds the client either from the application configuration or from a
 * URL, using an HTTPS or a plain HTTP custom binding. SetCredentials stores the sign-in values.
 * CheckAuthenticateAsync uses them to obtain and cache a Neatoken when none is cached or the
 * cached one is no longer usable. Authenticate and AuthenticateToken also replace that cached
 * token. Every other member calls the channel operation of the same name and returns any reply,
 * leaving token handling to the caller.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Core;
using Zalvira.WCF.Shipping.Biz;
using Zalvira.WCF.Warehouse;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using ListingProfiles = Zalvira.WCF.Auction.Biz.ListingProfiles;
using EndOfDay = Zalvira.WCF.Auction.Biz.EndOfDay;
using CarrierType = Zalvira.WCF.Auction.Biz.CarrierType;

namespace Zalvira.WCF.Proxy
{
    /// <summary>
    /// Client for IAuctionContract that also implements the contract, so it can be used wherever
    /// the interface is expected. Apart from the sign-in members, each method passes its arguments
    /// unchanged to the matching channel operation and returns the reply. Nothing is validated,
    /// retried or cached on those paths. As with any ClientBase, once the channel faults this
    /// instance cannot carry further calls and a new proxy is needed.
    /// </summary>
    public class AuctionProxy : ClientBase<IAuctionContract>, IAuctionContract
    {
        /// <summary>
        /// The session token last obtained or supplied. Authenticate and AuthenticateToken
        /// overwrite it, CheckAuthenticateAsync replaces it once it is no longer valid, and
        /// SetCredentials clears it. The other operations take their token as an argument, and this
        /// property is never attached to them automatically.
        /// </summary>
        public Neatoken Neatoken { get; private set; }
        /// <summary>
        /// Read only by CheckAuthenticateAsync and written only by SetCredentials. Authenticate
        /// called directly does not change these three fields.
        /// </summary>
        private string username = null;
        private string clientUsername = null;
        private string password = null;

        /// <summary>
        /// Used by Create(). ClientBase's parameterless constructor takes the binding and address
        /// from the application configuration file. A single client endpoint for IAuctionContract
        /// must therefore be configured there.
        /// </summary>
        private AuctionProxy() { }
        
        /// <summary>
        /// Lets the caller supply any binding and address, and both Create(Uri) branches build
        /// their proxy through here. No endpoint is looked up in the configuration file on this
        /// path, so configured endpoint settings have no effect on a proxy made this way.
        /// </summary>
        public AuctionProxy(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        { }

        /// <summary>
        /// The configuration lookup happens inside ClientBase's constructor. A missing or ambiguous
        /// client endpoint for IAuctionContract therefore makes this call throw, rather than a
        /// later operation.
        /// </summary>
        public static AuctionProxy Create() { return new AuctionProxy(); }
        /// <summary>
        /// Builds a client for url with timeout given in whole seconds. TimeSpan counts
        /// 100-nanosecond ticks, so 10000000 * timeout is that many seconds. The default of 10
        /// gives 100,000,000 ticks, or 10 s, for open, close, send and receive alike. The product
        /// is computed in int, so only values up to 214 fit (214 gives 2,140,000,000 ticks). url
        /// must not be null, since its ToString result becomes the endpoint address.
        /// </summary>
        public static AuctionProxy Create(Uri url, bool useHttps = true, int timeout = 10)
        {
            // The timeout and the raised size limits apply only to the HTTPS binding. The plain
            // HTTP branch keeps WCF's binding defaults, including a 65,536-byte receive limit. The
            // HTTPS binding names no encoding element, so WCF supplies its default text encoder,
            // while the HTTP branch pins SOAP 1.1 in UTF-8. The service endpoint for each scheme
            // has to accept the message version that branch sends.
            if (useHttps)
                return new AuctionProxy(
                    new CustomBinding()
                    {
                        Elements =
                        {
                            new HttpsTransportBindingElement()
                            {
                                // In buffered transfer mode, which this element keeps by default,
                                // WCF requires MaxBufferSize to equal MaxReceivedMessageSize, so
                                // the two must be changed together. Both are raised to
                                // int.MaxValue because calls such as GetItems, GetProducts and
                                // GetOrders default to limit int.MaxValue and can return a whole
                                // result set in one reply.
                                MaxReceivedMessageSize = int.MaxValue,
                                MaxBufferSize = int.MaxValue
                            }
                        },
                        OpenTimeout = new TimeSpan(10000000 * timeout),
                        CloseTimeout = new TimeSpan(10000000 * timeout),
                        ReceiveTimeout = new TimeSpan(10000000 * timeout),
                        SendTimeout = new TimeSpan(10000000 * timeout)
                    },
                    new EndpointAddress(url.ToString()));
            else
                return new AuctionProxy(
                    new CustomBinding(new BindingElement[] 
                        {
                            new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8),
                            new HttpTransportBindingElement(),
                        }),
                    new EndpointAddress(url.ToString()));
        }
        /// <summary>
        /// Replaces all three credentials and drops the cached token. The next
        /// CheckAuthenticateAsync then signs in with the new values instead of reusing a token
        /// issued for the old user. clientUsername may be null. username and password are only
        /// checked when CheckAuthenticateAsync runs.
        /// </summary>
        public void SetCredentials(string username, string clientUsername, string password)
        {
            // The values are stored as given, without trimming or normalising. Exactly these
            // strings are later sent to Authenticate by CheckAuthenticateAsync.
            this.username = username;
            this.clientUsername = clientUsername;
            this.password = password;
            // Setting null here makes the next IsTokenValid return false. Without it, a token
            // issued for the previous user would keep passing the check until it expired or lost
            // its authenticated flag.
            this.Neatoken = null;
        }
        /// <summary>
        /// Returns the cached token while it is still valid, and otherwise signs in with the stored
        /// credentials. Throws if username or password was never set, or if the service's answer is
        /// not an authenticated, unexpired token. clientUsername is passed on as stored, null
        /// included.
        /// </summary>
        public async Task<Neatoken> CheckAuthenticateAsync()
        {
            // Only null is rejected, so an empty username or password passes and reaches the
            // service. Both checks run before the cached token is examined. A token cached through
            // AuthenticateToken or Authenticate is therefore not returned here unless
            // SetCredentials has also been called.
            if (this.username == null) throw new Exception("Username is not set");
            if (this.password == null) throw new Exception("Password is not set");
            // False in three cases: nothing is cached yet (first call, or after SetCredentials),
            // the cached token is not marked as authenticated, or its HasExpired flag is now true.
            if (IsTokenValid() == false)
            {
                // The contract call is synchronous, so it runs on the thread pool to keep the
                // caller's thread free. Authenticate already stores its result in Neatoken, and
                // this assignment stores the same value again.
                this.Neatoken = await Task.Run(() => { return this.Authenticate(username, clientUsername, password); });
                // Checked again because the service can return null, or a token that is not
                // authenticated or has already expired. In that case the unusable token stays
                // cached, and the next call tries to sign in again.
                if (IsTokenValid() == false) throw new Exception("Could not authenticate");
            }
            // Returns the same instance held by the Neatoken property, so the caller and this
            // proxy share one object rather than separate copies.
            return this.Neatoken;
        }
        /// <summary>
        /// Private test used only by CheckAuthenticateAsync, once before signing in and once after.
        /// It reads the cached property alone and never looks at the stored credentials.
        /// </summary>
        private bool IsTokenValid()
        {
            // All three conditions must hold. The null test comes first so the other two are never
            // read on a missing token. The flags are read afresh on every check.
            return (this.Neatoken != null && this.Neatoken.HasBeenAuthenticated == true && this.Neatoken.HasExpired == false);
        }

        /// <summary>
        /// If the service cannot be reached, the WCF call throws a communication exception rather
        /// than returning false. Callers probing availability need to handle both outcomes.
        /// </summary>
        public bool IsWCFServiceAvailable()
        {
            // ClientBase opens the channel on the first call made through Channel. When this is
            // the first operation on the proxy, its duration includes opening, which the HTTPS
            // binding bounds with OpenTimeout.
            return Channel.IsWCFServiceAvailable();
        }
        public void AddScanLogEntries(NeatokenSlim token, List<ScanLogEntry> entries)
        {
            // entries is serialized as passed. The proxy neither splits a large list into several
            // messages nor skips an empty one, so an empty list still costs a round trip.
            Channel.AddScanLogEntries(token, entries);
        }       

        /// <summary>
        /// The token is cached before the service answers. It stays cached whether the reply is
        /// true or false, or the call throws. CheckAuthenticateAsync still tests
        /// HasBeenAuthenticated and HasExpired before it reuses it.
        /// </summary>
        public bool AuthenticateToken(Neatoken token, params NeatokenOptions[] options)
        {
            this.Neatoken = token;
            // options is forwarded as the params array. When no options are given, C# passes an
            // empty array, not null.
            return Channel.AuthenticateToken(token, options);
        }
        /// <summary>
        /// Stores whatever the service returns in Neatoken, null included, replacing any earlier
        /// token. The stored credentials are not changed. A later CheckAuthenticateAsync with an
        /// invalid token therefore signs in as the user given to SetCredentials, not necessarily
        /// this one.
        /// </summary>
        public Neatoken Authenticate(string username, string clientUsername, string password, params NeatokenOptions[] options)
        {
            // The call does not test HasBeenAuthenticated or HasExpired on the reply. That check
            // is left to CheckAuthenticateAsync or to the caller, and the property and the return
            // value are the same reference.
            this.Neatoken = Channel.Authenticate(username, clientUsername, password, options);
            return this.Neatoken;
        }


        public Item CombineItems(NeatokenSlim token, IList<AuctionItemBarcode> items, Item newItem, Container parentContainer)
        {
            // The barcode list, newItem and parentContainer go out in that order. The Item
            // returned is built from the reply message, so newItem itself is not updated in place.
            return Channel.CombineItems(token, items, newItem, parentContainer);
        }


        public List<Blacklist> GetBlacklists(NeatokenSlim token)
        {
            // Takes no filter or paging, so the whole list arrives in one reply. Its size is
            // bounded only by the binding's receive limit, which is raised on the HTTPS binding
            // and left at WCF's default on plain HTTP.
            return Channel.GetBlacklists(token);
        }
        public Building GetBuilding(NeatokenSlim token, long buildingID)
        {
            // buildingID is a long here, while GetUserBuildings returns building IDs as int. A
            // value from that list therefore widens into this parameter without a cast.
            return Channel.GetBuilding(token, buildingID);
        }
        public List<Building> GetBuildings(NeatokenSlim token)
        {
            return Channel.GetBuildings(token);
        }
        public List<User> GetUsers(NeatokenSlim token)
        {
            return Channel.GetUsers(token);
        }
        public List<DataTimestamp> GetDataTimestamps(NeatokenSlim token)
        {
            return Channel.GetDataTimestamps(token);
        }

        public Container GetContainer(NeatokenSlim token, AuctionContainerBarcode containerBarcode, bool obtainItems)
        {
            // obtainItems is passed through unchanged. The proxy never fetches items itself,
            // whatever its value.
            return Channel.GetContainer(token, containerBarcode, obtainItems);
        }
        public Container GetContainerBySecuritySeal(NeatokenSlim token, string securitySeal)
        {
            // The seal string is sent unmodified, with no trimming or case change applied by the
            // proxy.
            return Channel.GetContainerBySecuritySeal(token, securitySeal);
        }
        public List<Trackable> GetContainerContents(NeatokenSlim token, AuctionContainerBarcode containerBarcode)
        {
            // Returns Trackable entries, the same element type GetTransportLoadContents uses for
            // transport loads.
            return Channel.GetContainerContents(token, containerBarcode);
        }
        public ContainerType GetContainerType(NeatokenSlim token, int containerTypeID)
        {
            // Takes the type ID as int, whereas building and trackable IDs elsewhere in this class
            // are long.
            return Channel.GetContainerType(token, containerTypeID);
        }


        public Item GetItem(NeatokenSlim token, AuctionItemBarcode barcode)
        {
            return Channel.GetItem(token, barcode);
        }

        /// <summary>
        /// startIndex and limit are passed on unchecked. The defaults of 0 and int.MaxValue ask for
        /// the whole result in one reply, which over the plain HTTP binding can exceed the default
        /// receive limit. The other paged calls share these defaults.
        /// </summary>
        public List<Item> GetItems(NeatokenSlim token, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            // One call makes one request, and no paging loop exists here. To fetch page by page,
            // call again with startIndex advanced by the count received: for example 0 with limit
            // 100, then 100 with limit 100, and so on.
            return Channel.GetItems(token, inventoryQuery, startIndex, limit);
        }

        public Product GetProduct(NeatokenSlim token, ProductID productID, bool includeProfile = true)
        {
            // includeProfile defaults to true in this class. C# takes optional values from the
            // static type at the call site, so callers holding an IAuctionContract reference get
            // the default declared on the interface instead.
            return Channel.GetProduct(token, productID, includeProfile);
        }
        public ProductID GetProductIDByItemBarcode(NeatokenSlim token, AuctionItemBarcode barcode)
        {
            return Channel.GetProductIDByItemBarcode(token, barcode);
        }
        public List<ProductHistory> GetProductHistory(NeatokenSlim token, ProductID productID)
        {
            // One of two history calls for a product. This one returns ProductHistory entries and
            // GetProductHistoryComplete returns History entries, and both forward the same
            // ProductID.
            return Channel.GetProductHistory(token, productID);
        }
        public List<History> GetProductHistoryComplete(NeatokenSlim token, ProductID productID)
        {
            return Channel.GetProductHistoryComplete(token, productID);
        }
        public List<Product> GetProductsAll(NeatokenSlim token)
        {
            // Takes no query, filter or paging, unlike GetProducts, so the full product set
            // arrives in one reply.
            return Channel.GetProductsAll(token);
        }
        public List<Product> GetProducts(NeatokenSlim token, ProductFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            // filterMode comes before inventoryQuery here, and paging works as described for
            // GetItems.
            return Channel.GetProducts(token, filterMode, inventoryQuery, startIndex, limit);
        }

        public List<Listing> GetListings(NeatokenSlim token, AuctionTypes auction)
        {
            return Channel.GetListings(token, auction);
        }
        public Listing GetListingByListingID(NeatokenSlim token, int listingID)
        {
            // listingID is int here, while GetItemByListingID, GetListingErrorMessages and
            // GetListingHistory take a long. An int widens to those implicitly, but a long needs
            // an explicit cast to reach this one.
            return Channel.GetListingByListingID(token, listingID);
        }

        public List<ListingBusinessPolicy> GetListingBusinessPolicies(NeatokenSlim token)
        {
            return Channel.GetListingBusinessPolicies(token);
        }
        public ListingBusinessPolicy GetListingBusinessPolicy(NeatokenSlim token, int policyID)
        {
            return Channel.GetListingBusinessPolicy(token, policyID);
        }
        public ProductCounts GetProductCounts(NeatokenSlim token, InventoryQuery inventoryQuery)
        {
            // Uses the same InventoryQuery type as the paged calls, so one query object can drive
            // both the count and the page requests.
            return Channel.GetProductCounts(token, inventoryQuery);
        }
        public ListingProfiles.ListingProfile GetListingProfile(NeatokenSlim token, int listingProfileID)
        {
            // ListingProfile resolves through the ListingProfiles alias at the top. That alias
            // fixes the type to Zalvira.WCF.Auction.Biz even if another imported namespace
            // declares the same name.
            return Channel.GetListingProfile(token, listingProfileID);
        }
        public List<ListingProfiles.ListingProfile> GetListingProfiles(NeatokenSlim token)
        {
            return Channel.GetListingProfiles(token);
        }
        public Dictionary<string, string> GetBuildingExternalIdOptions(NeatokenSlim token, AuctionTypes auctionType)
        {
            // The reply is a plain string-to-string dictionary, and the proxy does not interpret
            // its keys or values.
            return Channel.GetBuildingExternalIdOptions(token, auctionType);
        }

        public Dictionary<string, string> GetListingBusinessPolicyOptions(NeatokenSlim token, AuctionTypes auctionType, ListingBusinessPolicyType type)
        {
            // Like GetBuildingExternalIdOptions, the dictionary is requested per auctionType. Here
            // type is sent as a second selector alongside it.
            return Channel.GetListingBusinessPolicyOptions(token, auctionType, type);
        }

      

        public OrderItemCounts GetOrderItemCounts(NeatokenSlim token, InventoryQuery inventoryQuery)
        {
            return Channel.GetOrderItemCounts(token, inventoryQuery);
        }

        public List<Order> GetOrders(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            return Channel.GetOrders(token, filterMode, inventoryQuery, startIndex, limit);
        }
        public List<OrderItem> GetOrderItems(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue, bool useBareBones = false)
        {
            // useBareBones comes last and defaults to false, after the paging pair. Setting it
            // positionally therefore also means writing startIndex and limit, unless a named
            // argument is used.
            return Channel.GetOrderItems(token, filterMode, inventoryQuery, startIndex, limit, useBareBones);
        }

        public List<OrderItem> GetGoodwillFindsOrderItemsForPicking(NeatokenSlim token, InventoryQuery inventoryQuery, int limit = int.MaxValue, bool useBareBones = false)
        {
            // Has limit but no startIndex, so every call starts from the first match. The default
            // int.MaxValue asks for all of them.
            return Channel.GetGoodwillFindsOrderItemsForPicking(token, inventoryQuery, limit, useBareBones);
        }

        public List<DateTime> GetOrderPaymentDates(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            // Dates are returned as the reply delivers them, and the proxy neither sorts nor
            // de-duplicates them.
            return Channel.GetOrderPaymentDates(token, filterMode, inventoryQuery, startIndex, limit);
        }

        public List<string> GetWarehouseLocations(NeatokenSlim token, OrderItemFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            return Channel.GetWarehouseLocations(token, filterMode, inventoryQuery, startIndex, limit);
        }

        public List<OrderItemHistory> GetOrderItemHistory(NeatokenSlim token, int orderItemID)
        {
            // orderItemID is int here but long in GetOrderItem. A long ID needs an explicit cast
            // before this call, and a value above int.MaxValue cannot be passed at all.
            return Channel.GetOrderItemHistory(token, orderItemID);
        }

        public List<RejectReason> GetRejectReasons(NeatokenSlim token)
        {
            return Channel.GetRejectReasons(token);
        }

        public List<ContainerCategory> GetContainerCategories(NeatokenSlim token, bool includeDisabled = false)
        {
            return Channel.GetContainerCategories(token, includeDisabled);
        }

        public List<ContainerType> GetContainerTypes(NeatokenSlim token)
        {
            return Channel.GetContainerTypes(token);
        }

        public ContainerCounts GetContainerCounts(NeatokenSlim token, InventoryQuery inventoryQuery)
        {
            return Channel.GetContainerCounts(token, inventoryQuery);
        }

        public List<Container> GetContainers(NeatokenSlim token, ContainerFilterMode filterMode, InventoryQuery inventoryQuery, int startIndex = 0, int limit = int.MaxValue)
        {
            return Channel.GetContainers(token, filterMode, inventoryQuery, startIndex, limit);
        }

        public List<TrackableHistory> GetTrackableHistory(NeatokenSlim token, long trackableID)
        {
            return Channel.GetTrackableHistory(token, trackableID);
        }

        public List<UserActivityItem> GetActivityLog(NeatokenSlim token, int item)
        {
            // First of three GetActivityLog overloads, chosen by the compiler from the second
            // argument's type. An int selects this one and a ProductID the next. A Container
            // selects the third, which returns UserActivityContainer entries instead of
            // UserActivityItem.
            return Channel.GetActivityLog(token, item);
        }

        public List<UserActivityItem> GetActivityLog(NeatokenSlim token, ProductID product)
        {
            return Channel.GetActivityLog(token, product);
        }

        public List<UserActivityContainer> GetActivityLog(NeatokenSlim token, Container container)
        {
            // Sends the whole Container object rather than an ID, so the request grows with the
            // container's serialized content.
            return Channel.GetActivityLog(token, container);
        }

        public List<Trackable> GetTransportLoadContents(NeatokenSlim token, AuctionTransportLoadBarcode auctionTransportLoadBarcode)
        {
            return Channel.GetTransportLoadContents(token, auctionTransportLoadBarcode);
        }

        /// <summary>
        /// Takes the full Neatoken rather than a NeatokenSlim. The same applies to ImportOrders,
        /// the SGW image and recycle calls, SetUserBuildings and the eBay sign-in calls.
        /// </summary>
        public List<int> GetUserBuildings(Neatoken token, string userName)
        {
            return Channel.GetUserBuildings(token, userName);
        }

        public Blacklist UpdateBlacklist(NeatokenSlim token, Blacklist blacklist)
        {
            // Update calls return an object built from the reply. A caller that keeps using the
            // argument it passed will not see any values the service set.
            return Channel.UpdateBlacklist(token, blacklist);
        }

        public Building UpdateBuilding(NeatokenSlim token, Building building)
        {
            return Channel.UpdateBuilding(token, building);
        }

        public Transport CreateTransport(NeatokenSlim token, Transport transport)
        {
            // The returned Transport is a new object from the reply, and the transport passed in
            // is not changed by the call.
            return Channel.CreateTransport(token, transport);
        }

        public TransportLoad CreateTransportLoad(NeatokenSlim token, TransportLoad transportLoad)
        {
            return Channel.CreateTransportLoad(token, transportLoad);
        }

        public Poco Get(NeatokenSlim token, AuctionBarcode barcode)
        {
            // Takes the general AuctionBarcode and returns Poco, so a cast is needed to reach
            // members of a more specific type.
            return Channel.Get(token, barcode);
        }

        public void UnlockItemsForPickingByID(NeatokenSlim token, List<int> itemIds)
        {
            // All IDs go out as one list in a single request, and an empty list still makes a
            // round trip.
            Channel.UnlockItemsForPickingByID(token, itemIds);
        }


        public void UnlockTrackablesForPickingByUsername(NeatokenSlim token, string username)
        {
            Channel.UnlockTrackablesForPickingByUsername(token, username);
        }

        public Trackable UpdateTrackable(NeatokenSlim token, Poco poco)
        {
            // Takes a Poco, the type Get returns, and hands back a Trackable. A Get result can
            // therefore be passed straight back here.
            return Channel.UpdateTrackable(token, poco);
        }

        public Container UpdateContainer(NeatokenSlim token, Container container)
        {
            return Channel.UpdateContainer(token, container);
        }

        public Item UpdateItem(NeatokenSlim token, Item item)
        {
            return Channel.UpdateItem(token, item);
        }

        public Listing UpdateListing(NeatokenSlim token, Listing listing, bool notifyMarketplace = true, bool ReAddPhotosOnItemsWithBids = false)
        {
            // The last parameter is spelled ReAddPhotosOnItemsWithBids with a capital R, so a
            // named argument must use exactly that casing.
            return Channel.UpdateListing(token, listing, notifyMarketplace, ReAddPhotosOnItemsWithBids);
        }

        public Product UpdateProduct(NeatokenSlim token, Product product, bool notifyMarketplace = true, bool allowExternalIDChange = false)
        {
            // notifyMarketplace defaults to true and allowExternalIDChange to false in this class.
            // Both are always sent explicitly, so the service sees whatever the call site
            // resolved.
            return Channel.UpdateProduct(token, product, notifyMarketplace, allowExternalIDChange);
        }

        public ContainerCategory UpdateContainerCategory(NeatokenSlim token, ContainerCategory containerCategory)
        {
            return Channel.UpdateContainerCategory(token, containerCategory);
        }

        public CategorySetting UpdateCategorySetting(NeatokenSlim token, CategorySetting categorySetting)
        {
            return Channel.UpdateCategorySetting(token, categorySetting);
        }
        public bool DeleteCategorySetting(NeatokenSlim token, CategorySetting categorySetting)
        {
            // The whole CategorySetting is sent for a delete, not just a key, and the bool reply
            // is returned without being checked.
            return Channel.DeleteCategorySetting(token, categorySetting);
        }
        public ContainerType UpdateContainerType(NeatokenSlim token, ContainerType containerType)
        {
            return Channel.UpdateContainerType(token, containerType);
        }

        public ListingBusinessPolicy UpdateListingBusinessPolicy(NeatokenSlim token, ListingBusinessPolicy policy)
        {
            return Channel.UpdateListingBusinessPolicy(token, policy);
        }

        public ListingProfiles.ListingProfile UpdateListingProfile(NeatokenSlim token, ListingProfiles.ListingProfile listingProfile)
        {
            return Channel.UpdateListingProfile(token, listingProfile);
        }

        public ListProductResult ListProduct(NeatokenSlim token, ProductID productID, bool queueOnBackend = false)
        {
            // queueOnBackend defaults to false. The ListProductResult reply is returned
            // unexamined, so the caller has to read its contents.
            return Channel.ListProduct(token, productID, queueOnBackend);
        }

        public Order UpdateOrder(NeatokenSlim token, Order order)
        {
            return Channel.UpdateOrder(token, order);
        }

        public void MarkOrderAsPaid(NeatokenSlim token, int orderID, string source, bool updatePaymentDate = true)
        {
            // updatePaymentDate defaults to true, so a call that leaves it out sends true along
            // with orderID and source.
            Channel.MarkOrderAsPaid(token, orderID, source, updatePaymentDate);
        }

        public void MarkOrderAsAwaitingPickup(NeatokenSlim token, int orderID)
        {
            Channel.MarkOrderAsAwaitingPickup(token, orderID);
        }

        public void MarkOrderAsAwaitingResolution(NeatokenSlim token, int orderID)
        {
            Channel.MarkOrderAsAwaitingResolution(token, orderID);
        }

        public void MarkOrderAsBeingPicked(NeatokenSlim token, int orderID, bool notifyGoodwillFinds = false)
        {
            // notifyGoodwillFinds defaults to false here and in MarkOrderItemAsBeingPicked, so
            // false is sent unless a caller sets it.
            Channel.MarkOrderAsBeingPicked(token, orderID, notifyGoodwillFinds);
        }

        public void MarkOrderAsPacked(NeatokenSlim token, int orderID)
        {
            Channel.MarkOrderAsPacked(token, orderID);
        }

        /// <summary>
        /// width, height, length and weightInOZ are all decimal and are forwarded by position. A
        /// mix-up in their order compiles without complaint and sends the wrong measurements. The
        /// same holds for the waiting-to-be-shipped variants.
        /// </summary>
        public void MarkOrderAsShipped(NeatokenSlim token, int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, decimal width, decimal height, decimal length, decimal weightInOZ, string source)
        {
            Channel.MarkOrderAsShipped(token, orderID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, notifyMarketplace, width, height, length, weightInOZ, source);
        }

        public void MarkOrderAsWaitingToBeShipped(NeatokenSlim token, int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, decimal width, decimal height, decimal length, decimal weightInOZ, string source)
        {
            // Same argument order as MarkOrderAsShipped minus notifyMarketplace, so no notify flag
            // is sent on this path.
            Channel.MarkOrderAsWaitingToBeShipped(token, orderID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, width, height, length, weightInOZ, source);
        }

        public void MarkOrderAsPickedUp(NeatokenSlim token, int orderID, bool notifyMarketplace)
        {
            Channel.MarkOrderAsPickedUp(token, orderID, notifyMarketplace);
        }

        public void MarkOrderAsWaitingToBeShipped_Partial(NeatokenSlim token, int orderID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, List<int> orderItemsToMark, decimal width, decimal height, decimal length, decimal weightInOZ, string source)
        {
            // orderItemsToMark sits between shippingMethod and the measurements. It travels in the
            // same request as orderID and the shipping details.
            Channel.MarkOrderAsWaitingToBeShipped_Partial(token, orderID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, orderItemsToMark, width, height, length, weightInOZ, source);
        }

        public void MarkOrderItemAsCancelled(NeatokenSlim token, int orderItemID, ProductStatus? newItemStatus = null, string reason = "", bool notifyMarketplace = false)
        {
            // newItemStatus is nullable and defaults to null, which is sent as null. reason and
            // notifyMarketplace are also sent when left at their defaults.
            Channel.MarkOrderItemAsCancelled(token, orderItemID, newItemStatus, reason, notifyMarketplace);
        }

        public void MarkOrderItemAsRefunded(NeatokenSlim token, int orderItemID, decimal refundAmount, string refundReason, bool restockQuantity, bool notifyMarketplace, DateTime? executionTime = null, bool overrideDate = false)
        {
            // executionTime defaults to null and overrideDate to false. Both travel with the
            // request, and the proxy does not fill in the current time.
            Channel.MarkOrderItemAsRefunded(token, orderItemID, refundAmount, refundReason, restockQuantity, notifyMarketplace, executionTime, overrideDate);
        }

        public void MarkOrderItemAsPaid(NeatokenSlim token, int orderItemID, decimal refundAmount, string refundReason, bool restockQuantity, bool notifyMarketplace, string source, DateTime? executionTime = null)
        {
            Channel.MarkOrderItemAsPaid(token, orderItemID, source);
        }

        public void MarkOrderItemAsAwaitingPickup(NeatokenSlim token, int orderItemID)
        {
            Channel.MarkOrderItemAsAwaitingPickup(token, orderItemID);
        }

        public void MarkOrderItemAsPacked(NeatokenSlim token, int orderItemID)
        {
            Channel.MarkOrderItemAsPacked(token, orderItemID);
        }

        public void MarkOrderItemAsBeingPicked(NeatokenSlim token, int orderItemID, bool notifyGoodwillFinds = false)
        {
            Channel.MarkOrderItemAsBeingPicked(token, orderItemID, notifyGoodwillFinds);
        }

        public void MarkOrderItemAsPaid(NeatokenSlim token, int orderItemID, string source)
        {
            // The overload with only orderItemID and source. A call with three arguments binds
            // here rather than to the longer overload, which requires refund arguments.
            Channel.MarkOrderItemAsPaid(token, orderItemID, source);
        }

        public void MarkOrderItemAsPickedUp(NeatokenSlim token, int orderItemID)
        {
            Channel.MarkOrderItemAsPickedUp(token, orderItemID);
        }

        public void MarkOrderItemAsShipped(NeatokenSlim token, int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, bool notifyMarketplace, string source)
        {
            // Item-level counterpart of MarkOrderAsShipped, without package measurements and keyed
            // by an int orderItemID.
            Channel.MarkOrderItemAsShipped(token, orderItemID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, notifyMarketplace, source);
        }

        public void MarkOrderItemAsWaitingToBeShipped(NeatokenSlim token, int orderItemID, string shipper, DateTime shippingDate, decimal finalPostage, string trackingNumber, string shippingMethod, string source)
        {
            Channel.MarkOrderItemAsWaitingToBeShipped(token, orderItemID, shipper, shippingDate, finalPostage, trackingNumber, shippingMethod, source);
        }

        public void ChangeFulfillmentLevel(NeatokenSlim token, int orderID, FulfillmentLevels fulfillmentLevel, string source)
        {
            Channel.ChangeFulfillmentLevel(token, orderID, fulfillmentLevel, source);
        }

        public List<Item> SplitItem(NeatokenSlim token, Item item, ICollection<string> newItemTitles)
        {
            // The titles are sent as a sequence in the collection's enumeration order. The
            // returned list comes from the reply, and item is not modified.
            return Channel.SplitItem(token, item, newItemTitles);
        }

        public ProductImage UploadProductImage(NeatokenSlim token, ProductImage productImage, ProductImageData imageData)
        {
            // Image metadata and image data travel as two arguments of a single request. The
            // returned ProductImage is the service's version, not the argument.
            return Channel.UploadProductImage(token, productImage, imageData);
        }

        public Listing GetListing(NeatokenSlim token, AuctionItemBarcode barcode)
        {
            // Looks up by item barcode, while GetListingByListingID looks up by an int ID. Both
            // return a single Listing.
            return Channel.GetListing(token, barcode);
        }

        public List<CategorySetting> GetCategorySettings(NeatokenSlim token)
        {
            return Channel.GetCategorySettings(token);
        }

        public Product EndProduct(NeatokenSlim token, ProductID productID, EndListingReasons reason)
        {
            // reason travels with the ProductID, and the Product from the reply is returned
            // without comparison to any earlier copy.
            return Channel.EndProduct(token, productID, reason);
        }

        public Order GetOrderByItemID(NeatokenSlim token, AuctionItemBarcode barcode, bool returnUnshipped)
        {
            // returnUnshipped has no default, so every call site has to state it.
            return Channel.GetOrderByItemID(token, barcode, returnUnshipped);
        }

        public Order GetOrder(NeatokenSlim token, int orderID)
        {
            return Channel.GetOrder(token, orderID);
        }

        public List<OrderHistory> GetOrderHistory(NeatokenSlim token, int orderID)
        {
            return Channel.GetOrderHistory(token, orderID);
        }

        public List<ResponseMessage> ImportOrders(Neatoken token, AuctionTypes auctionType, string LoggingRoot = null, Action<string, ResponseTypes> UpdateStatus = null)
        {
            return Channel.ImportOrders(token, auctionType, LoggingRoot, UpdateStatus);
        }


        public List<ResponseMessage> RefreshMetadata(NeatokenSlim token, AuctionTypes auctionType, string LoggingRoot = null, Action<string, ResponseTypes> UpdateStatus = null)
        {
            return Channel.RefreshMetadata(token, auctionType, LoggingRoot, UpdateStatus);
        }

        /// <summary>
        /// The separator defaults to a tab, and warehouseCode is sent as given.
        /// </summary>
        public string GetWarehousePath(NeatokenSlim token, string warehouseCode, string seperator = "\t")
        {
            return Channel.GetWarehousePath(token, warehouseCode, seperator);
        }

        public WarehouseNodeRow GetWarehouseRoot(NeatokenSlim token)
        {
            return Channel.GetWarehouseRoot(token);
        }




        #region Shipping

        public List<ShippingBox> GetBoxes(NeatokenSlim token, bool onlyUseCache)
        {
            // onlyUseCache is required and forwarded. This proxy keeps no cache of its own, so any
            // caching it refers to is the service's.
            return Channel.GetBoxes(token, onlyUseCache);
        }

        public List<ShippingBox> SyncSGWBoxes(NeatokenSlim token)
        {
            return Channel.SyncSGWBoxes(token);
        }

        public ShippingBox UpdateShippingBox(NeatokenSlim token, ShippingBox box)
        {
            return Channel.UpdateShippingBox(token, box);
        }

        public List<HtmlTemplate> GetHtmlTemplates(NeatokenSlim token)
        {
            return Channel.GetHtmlTemplates(token);
        }

        public HtmlTemplate UpdateHtmlTemplate(NeatokenSlim token, HtmlTemplate htmlTemplate)
        {
            return Channel.UpdateHtmlTemplate(token, htmlTemplate);
        }

        public HtmlTemplate GetHtmlTemplate(NeatokenSlim token, int htmlTemplateID)
        {
            return Channel.GetHtmlTemplate(token, htmlTemplateID);
        }

        public List<PackingSlipOrder> GetPackingSlipOrders(NeatokenSlim token, OrderItemFilterMode filterMode)
        {
            // Takes a filter mode but no query or paging, so all matching packing-slip orders
            // arrive in one reply.
            return Channel.GetPackingSlipOrders(token, filterMode);
        }

        public int ClaimOrders(NeatokenSlim token, string deviceID, string[] ordersToCheckOut)
        {
            // deviceID and the string array of orders go out together, and the int reply is
            // returned as is.
            return Channel.ClaimOrders(token, deviceID, ordersToCheckOut);
        }

        public bool UnClaimOrders(NeatokenSlim token, string deviceID)
        {
            // Sends only the token and deviceID. The order array given to ClaimOrders is not part
            // of this request.
            return Channel.UnClaimOrders(token, deviceID);
        }

        public List<EpickLocation> GetEpickLocations(NeatokenSlim token)
        {
            return Channel.GetEpickLocations(token);
        }

        public List<EpickLocation> GetEpickLocationsByID(NeatokenSlim token, string parentNodeID)
        {
            // parentNodeID is a string, not a numeric ID as in most other lookups here.
            return Channel.GetEpickLocationsByID(token, parentNodeID);
        }

        public OrderItem GetOrderItem(NeatokenSlim token, long orderItemID)
        {
            // orderItemID is long here, while GetOrderItemHistory and the MarkOrderItem calls take
            // int. An int ID widens implicitly.
            return Channel.GetOrderItem(token, orderItemID);
        }


        /// <summary>
        /// Gets all Templates for the auction account
        /// </summary>
        public List<AuctionTemplate> GetTemplates(NeatokenSlim token, TemplateTypes templateType)
        {
            return Channel.GetTemplates(token, templateType);
        }

        /// <summary>
        /// Gets default Templates for the auction account
        /// </summary>
        public List<AuctionTemplate> GetTemplateDefaults(NeatokenSlim token, TemplateTypes templateType)
        {
            return Channel.GetTemplateDefaults(token, templateType);
        }

        /// <summary>
        /// Updates the template with the associated template type
        /// if no template exists for the specified type, a new one
        /// is created. Default Templates cant be updated.
        /// </summary>
        public AuctionTemplate UpdateAuctionTemplate(NeatokenSlim token, AuctionTemplate template)
        {
            return Channel.UpdateAuctionTemplate(token, template);
        }

        public Item GetItemByListingID(NeatokenSlim token, long listingID)
        {
            return Channel.GetItemByListingID(token, listingID);
        }

        public List<PostageLog> GetPostageLogs(NeatokenSlim token, PostageLogFilterMode filterMode, string filterValue, bool includeManual, int startIndex = 0, int limit = int.MaxValue)
        {
            // filterValue is sent together with filterMode, and includeManual has no default.
            // Paging uses the same startIndex and limit defaults as GetItems.
            return Channel.GetPostageLogs(token, filterMode, filterValue, includeManual, startIndex, limit);
        }

        public PostageLog UpdatePostageLog(NeatokenSlim token, PostageLog log)
        {
            return Channel.UpdatePostageLog(token, log);
        }

        public RejectReason UpdateRejectReason(NeatokenSlim token, RejectReason rejectReason)
        {
            return Channel.UpdateRejectReason(token, rejectReason);
        }
        public List<ListingErrorMessage> GetListingErrorMessages(NeatokenSlim token, long listingID)
        {
            return Channel.GetListingErrorMessages(token, listingID);
        }

        public List<ListingHistory> GetListingHistory(NeatokenSlim token, long listingID)
        {
            return Channel.GetListingHistory(token, listingID);
        }

        public bool InsertQueuedMessage(NeatokenSlim token, QueuedMessage message)
        {
            // Returns the service's bool. A false reply is passed back as false, not turned into
            // an exception.
            return Channel.InsertQueuedMessage(token, message);
        }
        public SnippetFolder GetSnippets(NeatokenSlim token)
        {
            // Returns one SnippetFolder rather than a list. Its whole object graph must still fit
            // within the binding's receive limit.
            return Channel.GetSnippets(token);
        }

        public SnippetFolder UpdateSnippetFolder(NeatokenSlim token, SnippetFolder item)
        {
            return Channel.UpdateSnippetFolder(token, item);
        }

        public SnippetItem UpdateSnippetItem(NeatokenSlim token, SnippetItem item)
        {
            return Channel.UpdateSnippetItem(token, item);
        }

        public bool DeleteSnippetFolder(NeatokenSlim token, SnippetFolder item)
        {
            // Deletes send the whole folder or item object, like DeleteCategorySetting, and return
            // the service's bool unchecked.
            return Channel.DeleteSnippetFolder(token, item);
        }

        public bool DeleteSnippetItem(NeatokenSlim token, SnippetItem item)
        {
            return Channel.DeleteSnippetItem(token, item);
        }

        public List<SchedulingProfile> GetSchedulingProfiles(NeatokenSlim token)
        {
            return Channel.GetSchedulingProfiles(token);
        }

        public SchedulingProfile UpdateSchedulingProfile(NeatokenSlim token, SchedulingProfile item)
        {
            return Channel.UpdateSchedulingProfile(token, item);
        }

        public bool DeleteSchedulingProfile(NeatokenSlim token, SchedulingProfile item)
        {
            return Channel.DeleteSchedulingProfile(token, item);
        }

        /// <summary>
        /// Fourteen arguments, many sharing a type, are forwarded by position in the contract's
        /// order. Keep the sequence identical whenever either signature changes.
        /// </summary>
        public bool UpdateMarketplaces(NeatokenSlim token, bool sgwEnabled, bool ebayEnabled, string sgwUsername, string sgwPassword, string eBayToken, bool eBayUseSandbox, bool sgwUseSandbox, bool shopifyEnabled, string shopifyUrl, string shopifyOAuth, string shopifyApiKey, bool gwfEnabled, string gwfApiKey, string gwfApiMember)
        {
            return Channel.UpdateMarketplaces(token, sgwEnabled, ebayEnabled, sgwUsername, sgwPassword, eBayToken, eBayUseSandbox, sgwUseSandbox, shopifyEnabled, shopifyUrl, shopifyOAuth, shopifyApiKey, gwfEnabled, gwfApiKey, gwfApiMember);
        }

        public string GetMarketplaceUsername(NeatokenSlim token, MarketplaceTypes marketplaceType)
        {
            return Channel.GetMarketplaceUsername(token, marketplaceType);
        }


        public Zalvira.Rest.eBay.Commerce.Catalog.Models.ProductSearchResponse GetEbayProductSearchResponse(NeatokenSlim token, string aspectFilter = null, string categoryIds = null, string fieldgroups = null, string gtin = null, string limit = null, string mpn = null, string offset = null, string q = null)
        {
            // All eight search parameters are strings defaulting to null, including limit and
            // offset, so numbers must be formatted by the caller. The reply type is fully
            // qualified because no using directive above covers the eBay catalog models namespace.
            return Channel.GetEbayProductSearchResponse(token, aspectFilter, categoryIds, fieldgroups, gtin, limit, mpn, offset, q);
        }

        public Zalvira.Rest.eBay.Commerce.Catalog.Models.Product GetEbayProductResponse(NeatokenSlim token, string ePid)
        {
            return Channel.GetEbayProductResponse(token, ePid);
        }

        public AuctionAccountSettings GetAccountSettings(NeatokenSlim token)
        {
            return Channel.GetAccountSettings(token);
        }

        public AuctionAccountSettings UpdateAccountSettings(NeatokenSlim token, AuctionAccountSettings settings)
        {
            return Channel.UpdateAccountSettings(token, settings);
        }

        public bool UpdateSGWUserCreds(NeatokenSlim token, string sgwUsername, string sgwPassword)
        {
            return Channel.UpdateSGWUserCreds(token, sgwUsername, sgwPassword);
        }

        public bool UpdateSGWShippingCreds(NeatokenSlim token, string sgwUsername, string sgwPassword)
        {
            // Has the same signature as UpdateSGWUserCreds. Swapping the two method names still
            // compiles, and it then writes the other credential set.
            return Channel.UpdateSGWShippingCreds(token, sgwUsername, sgwPassword);
        }

        public string TestEbayToken(NeatokenSlim token)
        {
            return Channel.TestEbayToken(token);
        }

        public string TestSGWCreds(NeatokenSlim token, bool useShippingCredentials)
        {
            return Channel.TestSGWCreds(token, useShippingCredentials);
        }

        public string TestShopifyStoreUrl(NeatokenSlim token, string shopifyUrl)
        {
            // Returns a string rather than a bool, and the proxy does not parse it.
            return Channel.TestShopifyStoreUrl(token, shopifyUrl);
        }

        public string GetShopifyOAuthUrl(NeatokenSlim token, string shopifyUrl)
        {
            return Channel.GetShopifyOAuthUrl(token, shopifyUrl);
        }

        public List<ShopifyLocation> GetShopifyLocations(NeatokenSlim token)
        {
            return Channel.GetShopifyLocations(token);
        }

        public List<BlockedShippingOption> GetBlockedShippingOptions(NeatokenSlim token)
        {
            return Channel.GetBlockedShippingOptions(token);
        }

        public BlockedShippingOption AddBlockedShippingOption(NeatokenSlim token, BlockedShippingOption option)
        {
            return Channel.AddBlockedShippingOption(token, option);
        }

        public bool RemoveBlockedShippingOption(NeatokenSlim token, BlockedShippingOption option)
        {
            // Add returns the option from the reply, while Remove returns only a bool. Both send
            // the whole BlockedShippingOption.
            return Channel.RemoveBlockedShippingOption(token, option);
        }

        public List<string> GetBrokenImagesFromMarketplace(NeatokenSlim token)
        {
            return Channel.GetBrokenImagesFromMarketplace(token);
        }

        public int GetPostageLogCount(NeatokenSlim token)
        {
            // Returns a single count with no filter, unlike GetPostageLogs, which takes
            // filterMode, filterValue and paging.
            return Channel.GetPostageLogCount(token);
        }

        public FedExShippingCredential GetFedExCredentials(NeatokenSlim token)
        {
            return Channel.GetFedExCredentials(token);
        }

        public FedExShippingCredential UpdateFedExCredentials(NeatokenSlim token, FedExShippingCredential fedExCredentials)
        {
            // Each carrier credential type below has a matching Get and Update pair. As with the
            // other updates, the returned object comes from the reply, not from the argument.
            return Channel.UpdateFedExCredentials(token, fedExCredentials);
        }

        public UpsShippingCredential GetUpsCredentials(NeatokenSlim token)
        {
            return Channel.GetUpsCredentials(token);
        }

        public UpsShippingCredential UpdateUpsCredentials(NeatokenSlim token, UpsShippingCredential upsCredentials)
        {
            return Channel.UpdateUpsCredentials(token, upsCredentials);
        }

        public EndiciaShippingCredential GetEndiciaCredentials(NeatokenSlim token)
        {
            return Channel.GetEndiciaCredentials(token);
        }

        public EndiciaShippingCredential UpdateEndiciaCredentials(NeatokenSlim token, EndiciaShippingCredential endiciaCredentials)
        {
            return Channel.UpdateEndiciaCredentials(token, endiciaCredentials);
        }

        public MailInnovationShippingCredential GetMailInnovationCredentials(NeatokenSlim token)
        {
            return Channel.GetMailInnovationCredentials(token);
        }

        public MailInnovationShippingCredential UpdateMailInnovationCredentials(NeatokenSlim token, MailInnovationShippingCredential mailInnovationCredentials)
        {
            return Channel.UpdateMailInnovationCredentials(token, mailInnovationCredentials);
        }

        public ShippingAccountSettings GetShippingAccountSettings(NeatokenSlim token)
        {
            return Channel.GetShippingAccountSettings(token);
        }

        public ShippingAccountSettings UpdateShippingAccountSettings(NeatokenSlim token, ShippingAccountSettings settings)
        {
            return Channel.UpdateShippingAccountSettings(token, settings);
        }

        public PitneyBowesCredentials GetPitneyBowesCredentials(NeatokenSlim token)
        {
            return Channel.GetPitneyBowesCredentials(token);
        }

        public PitneyBowesCredentials UpdatePitneyBowesCredentials(NeatokenSlim token, PitneyBowesCredentials pitneyBowesCredentials)
        {
            return Channel.UpdatePitneyBowesCredentials(token, pitneyBowesCredentials);
        }

        public bool InsertShippingScanLog(NeatokenSlim token, ShippingScanLog log)
        {
            return Channel.InsertShippingScanLog(token, log);
        }

        public UserContainer GetPackingUsers(NeatokenSlim token)
        {
            return Channel.GetPackingUsers(token);
        }

        public List<ScanLogEntry> GetScanLogEntries(NeatokenSlim token)

        {
            // Returns the same ScanLogEntry type that AddScanLogEntries sends, so entries keep one
            // shape in both directions.
            return Channel.GetScanLogEntries(token);
        }

        public Item SetItemWarehouseLocation(NeatokenSlim token, AuctionItemBarcode barcode, string warehouseLocation)
        {
            // The barcode and location string are sent as given, and the returned Item is built
            // from the reply.
            return Channel.SetItemWarehouseLocation(token, barcode, warehouseLocation);
        }

        public Container SetContainerWarehouseLocation(NeatokenSlim token, AuctionContainerBarcode barcode, string warehouseLocation)
        {
            return Channel.SetContainerWarehouseLocation(token, barcode, warehouseLocation);
        }

        public List<ValueTuple<int, string>> RetryErroredProductListings(NeatokenSlim token, InventoryQuery inventoryQuery)
        {
            // The tuple elements carry no names in this signature, so callers read them as Item1
            // (int) and Item2 (string).
            return Channel.RetryErroredProductListings(token, inventoryQuery);
        }

        public EndOfDay AddEndOfDay(NeatokenSlim token, EndOfDay eod)
        {
            // EndOfDay resolves through the alias at the top to Zalvira.WCF.Auction.Biz. The eod
            // argument is sent and the reply's copy is returned.
            return Channel.AddEndOfDay(token, eod);
        }


        public List<EndOfDay> GetLastEndOfDay(NeatokenSlim token, CarrierType carrier)
        {
            // Returns a list despite the singular name. The carrier is given as the aliased
            // CarrierType from Zalvira.WCF.Auction.Biz.
            return Channel.GetLastEndOfDay(token, carrier);
        }

        public void ReplaceAllImagesOnSGW(Neatoken token, Listing listing, Product product)
        {
            Channel.ReplaceAllImagesOnSGW(token, listing, product);
        }

        public void ReAddAllImagesOnSGW(Neatoken token, Listing listing, Product product)
        {
            Channel.ReAddAllImagesOnSGW(token, listing, product);
        }

        public void RecycleOnSGW(Neatoken token, Listing listing, string reason, bool dropPayResponsible)
        {
            // dropPayResponsible has no default, so every call must state it along with the reason
            // string.
            Channel.RecycleOnSGW(token, listing, reason, dropPayResponsible);
        }

        public void SetUserBuildings(Neatoken token, string userName, List<int> selectedBuildingIDs)
        {
            // selectedBuildingIDs is a List<int>, the same shape GetUserBuildings returns. A
            // fetched list can be edited and sent back here.
            Channel.SetUserBuildings(token, userName, selectedBuildingIDs);
        }

        public void CloseProducts(NeatokenSlim token, InventoryQuery inventoryQuery, ProductFilterMode productFilterMode)
        {
            // productFilterMode comes after the query here, the reverse of GetProducts. Nothing is
            // returned, unlike the relist and retry calls that return tuple lists.
            Channel.CloseProducts(token, inventoryQuery, productFilterMode);
        }

        public List<ValueTuple<ProductID, string>> RelistActiveUnsoldProducts(NeatokenSlim token, InventoryQuery inventoryQuery)
        {
            // Each tuple pairs a ProductID with a string and has no element names, as in
            // RetryErroredProductListings.
            return Channel.RelistActiveUnsoldProducts(token, inventoryQuery);
        }

        public List<(int OrderItemID, string ErrorMessage)> RelistExpiredPaymentOrderItems(NeatokenSlim token, InventoryQuery inventoryQuery, ListingProfiles.ListingProfileAdvanceMethod profileAdvanceMethod)
        {
            // The names OrderItemID and ErrorMessage exist only at compile time. The values still
            // travel as a plain ValueTuple of int and string.
            return Channel.RelistExpiredPaymentOrderItems(token, inventoryQuery, profileAdvanceMethod);
        }

        public IReadOnlyList<AuthenticateBrand> GetAuthenticateBrands(NeatokenSlim token, AuthenticateProviderType authenticateProviderType)
        {
            // The reply is exposed as IReadOnlyList, so callers cannot add or remove entries
            // through this type.
            return Channel.GetAuthenticateBrands(token, authenticateProviderType);
        }

        public AuthenticateOrder GetAuthenticateOrder(NeatokenSlim token, int authenticateOrderID, bool refreshFromThirdParty)
        {
            // refreshFromThirdParty has no default, so each caller must state it.
            return Channel.GetAuthenticateOrder(token, authenticateOrderID, refreshFromThirdParty);
        }

        public void AuthenticateOrderSimulateAuthentic(NeatokenSlim token, int authenticateOrderID, bool authentic)
        {
            Channel.AuthenticateOrderSimulateAuthentic(token, authenticateOrderID, authentic);
        }

        public void MarkOrderAsPickedUp_Partial(NeatokenSlim token, int orderID, List<int> orderItemsToMark)
        {
            // Partial form of MarkOrderAsPickedUp. The orderID and the chosen order item IDs go
            // together, and no notifyMarketplace flag is sent.
            Channel.MarkOrderAsPickedUp_Partial(token, orderID, orderItemsToMark);
        }

        public bool AuthenticateFirstCheckChanelSerialNumber(NeatokenSlim token, string serialNumber)
        {
            return Channel.AuthenticateFirstCheckChanelSerialNumber(token, serialNumber);
        }

        public Task<AuthenticateOrder> AuthenticateUpdateOrder(NeatokenSlim neatoken, AuthenticateOrder authenticateOrder, bool createWithThirdParty, bool validateStatus = true)
        {
            // The Task from the channel is returned without await. Completion and any fault reach
            // the caller only when it awaits or inspects that task.
            return Channel.AuthenticateUpdateOrder(neatoken, authenticateOrder, createWithThirdParty, validateStatus);
        }

        public Task AuthenticateFirstSubmitAdditionalImage(NeatokenSlim token, int productImageID)
        {
            // Also returns the channel's Task directly. A caller that discards it never observes a
            // fault from the operation.
            return Channel.AuthenticateFirstSubmitAdditionalImage(token, productImageID);
        }

        public List<ShopifySalesChannel> GetShopifySalesChannels(NeatokenSlim token)
        {
            return Channel.GetShopifySalesChannels(token);
        }

        public ShopifySettings GetShopifySettings(NeatokenSlim token)
        {
            return Channel.GetShopifySettings(token);
        }

        public void SaveShopifySettings(NeatokenSlim token, ShopifySettings settings)
        {
            // Nothing comes back from this call, so reading the settings again takes a separate
            // GetShopifySettings call.
            Channel.SaveShopifySettings(token, settings);
        }

        #endregion Shipping

        public Tuple<string, string> GetEbayAuthNAuthURL(Neatoken neatoken, bool useSandbox)
        {
            // The reply is a reference Tuple of two strings, read as Item1 and Item2.
            return Channel.GetEbayAuthNAuthURL(neatoken, useSandbox);
        }

        public string GetEbayOAuthURL(Neatoken neatoken, bool useSandbox, MarketplaceTypes marketplace)
        {
            return Channel.GetEbayOAuthURL(neatoken, useSandbox, marketplace);
        }

        public string GetEbayAuthNAuthFetchToken(Neatoken neatoken, string sessionID, bool useSandbox)
        {
            // sessionID is sent as given with useSandbox, and the returned string is passed back
            // unparsed.
            return Channel.GetEbayAuthNAuthFetchToken(neatoken, sessionID, useSandbox);
        }
    }
}
