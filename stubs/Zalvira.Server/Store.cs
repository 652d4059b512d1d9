// Stand-in for the company's servers: the in-memory store behind every route, loaded from the seed file.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text.RegularExpressions;
using MivoTec.Common;
using MivoTec.Common.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Core;
using Zalvira.WCF.Warehouse;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.TP.SellHound;
using MetaAttribute = Zalvira.WCF.Metadata.Biz.Attribute;

namespace Zalvira.Server
{
    /// <summary>The signed-in user a bearer token or Neatoken stands for.</summary>
    public sealed class Session
    {
        public SeedUser User;
        public DateTime Expires;
        public string UserName => User.UserName;
    }

    /// <summary>
    /// Every record the routes read and write, linked as the contract types link them (an item's Product and
    /// ParentContainer, a product's Items, an order item's Item/Listing/Order). All access holds one lock; what
    /// leaves the store is a copy made through JSON, so callers never share the stored objects.
    /// </summary>
    public sealed class Store
    {
        private readonly object gate = new object();
        private readonly Seed seed;
        private readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
        private readonly Dictionary<int, Product> products = new Dictionary<int, Product>();
        private readonly Dictionary<int, Container> containers = new Dictionary<int, Container>();
        private readonly Dictionary<int, Order> orders = new Dictionary<int, Order>();
        private readonly Dictionary<string, string> locationPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> shelves = new HashSet<string>();
        private readonly Dictionary<int, string> pickingLocks = new Dictionary<int, string>();
        private readonly Dictionary<string, byte[]> images = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, string> imageNames = new Dictionary<int, string>();
        private readonly HashSet<string> sellHoundTokens = new HashSet<string>();
        private readonly Dictionary<string, SellHoundPost> posts = new Dictionary<string, SellHoundPost>();
        private readonly Dictionary<string, Session> accessTokens = new Dictionary<string, Session>();
        private readonly Dictionary<Guid, Session> neatokens = new Dictionary<Guid, Session>();
        private readonly List<UserActivityItem> itemActivity = new List<UserActivityItem>();
        private readonly List<UserActivityContainer> containerActivity = new List<UserActivityContainer>();
        public readonly List<ScanLogEntry> ScanLog = new List<ScanLogEntry>();
        public readonly List<(string OrderID, string Status)> GoodwillFindsUpdates = new List<(string, string)>();
        private int nextId = 900000;
        private int? directLinkProduct;
        private int directLinkPhotos;

        public Store(Seed seed)
        {
            this.seed = seed;
            foreach (var node in seed.Warehouse) IndexLocations(node, null);
            foreach (var c in seed.Containers)
                containers[c.ContainerID] = new Container { ContainerID = c.ContainerID, TrackableID = c.ContainerID, IsOpen = c.IsOpen, Category = c.Category, ContainerType = new ContainerType(c.Category, null), WarehouseLocation = Path(c.Location), CurrentBuilding = Building(c.Building), OriginBuilding = Building(c.Building), Version = Guid.NewGuid(), CreatedDate = DateTime.Today };
            foreach (var c in seed.Containers.Where(c => c.Parent != null)) containers[c.ContainerID].ParentContainer = containers[c.Parent.Value];
            foreach (var p in seed.Products)
            {
                p.Items = new List<Item>();
                p.Images = p.Images.HasValue ? p.Images.Value : new List<ProductImage>();
                foreach (var image in p.Images.Value) { image.ProductID = p.ProductID; imageNames[image.ProductImageID] = image.FileName; }
                Complete(p);
                products[p.ProductID.Value] = p;
            }
            foreach (var i in seed.Items)
            {
                var item = new Item { ItemID = i.ItemID, TrackableID = i.ItemID, Status = i.Status, ExternalBarcode = i.ExternalBarcode, WarehouseLocation = Path(i.Location), CurrentBuilding = Building(i.Building), OriginBuilding = Building(i.Building), Version = Guid.NewGuid(), CreatedDate = DateTime.Today };
                if (i.Container != null) item.ParentContainer = containers[i.Container.Value];
                items[item.ItemID] = item;
                products[i.ProductID].Items.Value.Add(item);
                item.Product = products[i.ProductID];
            }
            foreach (var a in seed.CategoryAttributes) foreach (var attribute in a.Attributes) attribute.CategoryType = a.CategoryType;
            foreach (var o in seed.Orders)
            {
                foreach (var oi in o.Items) Link(o, oi);
                orders[o.OrderID] = o;
            }
            foreach (var image in seed.Images)
            {
                images[ClientFile(image.Key)] = Convert.FromBase64String(image.Value);
                images[ClientFile("thumb/" + image.Key)] = Thumbnail(images[ClientFile(image.Key)]);
            }
            foreach (var m in seed.Motifs) images[MotifFile(m.AttributeID, m.Value)] = Convert.FromBase64String(m.Png);
            itemActivity.AddRange(seed.ItemActivity);
            containerActivity.AddRange(seed.ContainerActivity);
        }

        public static Store Load(string path) => new Store(JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path), new NavigationObjectConverter()));

        /// <summary>Held while a route runs and while its answer is written, so answers are consistent snapshots.</summary>
        public object Sync => gate;

        public static T Copy<T>(T value) => value == null ? default : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));

        // ---- sign-in

        /// <summary>The password grant of the token endpoint; null (and the OAuth error code) when refused.</summary>
        public (string token, int expiresIn) IssueAccessToken(string clientId, string clientSecret, string client, string user, string password, out string error)
        {
            error = clientId != seed.Client.ClientID || clientSecret != seed.Client.ClientSecret ? "invalid_client" : null;
            var u = FindUser(client, user);
            if (error == null && (u == null || !u.Active || u.Password != password)) error = "invalid_grant";
            if (error != null) return (null, 0);
            string token = Guid.NewGuid().ToString("N");
            lock (gate) accessTokens[token] = new Session { User = u, Expires = DateTime.UtcNow.AddHours(1) };
            return (token, 3600);
        }

        public Session FromBearer(string token)
        {
            lock (gate) return token != null && accessTokens.TryGetValue(token, out var s) && s.Expires > DateTime.UtcNow ? s : null;
        }

        /// <summary>A Neatoken issued through Authentication/GetToken, or the user's name and password, opens a SOAP call.</summary>
        public Session FromNeatoken(NeatokenSlim token)
        {
            lock (gate)
            {
                if (token != null && Guid.TryParse(token.ZalviraTokenID, out var id) && neatokens.TryGetValue(id, out var s) && s.Expires > DateTime.UtcNow) return s;
                var u = token == null ? null : FindUser(token.ClientUserName, token.UserName);
                if (u != null && u.Active && u.Password == token.UnsecurePassword) return new Session { User = u, Expires = DateTime.UtcNow.AddHours(1) };
            }
            throw new FaultException("Could not authenticate");
        }

        public Neatoken GetToken(Session s, bool useTokenPermissions)
        {
            var c = seed.Client;
            var token = new Neatoken { ZalviraTokenID = Guid.NewGuid(), UserName = s.UserName, ClientUserName = c.ClientUserName, HasBeenAuthenticated = true, Expires = DateTime.Now.AddHours(12), Marketplaces = Copy(c.Marketplaces) };
            token.Info.UserName = s.UserName;
            token.Info.Email = s.User.Email;
            token.Info.AppModulesInstalled = c.Modules.ToList();
            token.Info.EnabledMarketplaceTypes = c.Marketplaces.Where(m => m.isEnabled).Select(m => m.MarketplaceType).ToList();
            token.Info.MinimumRequiredVersionAndroid = c.MinimumAndroidVersion;
            if (useTokenPermissions) token.Info.UserPermissions = s.User.Permissions.ToList();
            lock (gate) neatokens[token.ZalviraTokenID] = new Session { User = s.User, Expires = DateTime.UtcNow.AddHours(12) };
            return token;
        }

        public SeedUser FindUser(string client, string user) =>
            string.Equals(client?.Trim(), seed.Client.ClientUserName, StringComparison.OrdinalIgnoreCase)
                ? seed.Users.FirstOrDefault(u => string.Equals(u.UserName, user?.Trim(), StringComparison.OrdinalIgnoreCase)) : null;

        public string ClientUserName => seed.Client.ClientUserName;

        /// <summary>The oldest app version the client account accepts (the token's MinimumRequiredVersionAndroid).</summary>
        public string MinimumAndroidVersion { get { lock (gate) return seed.Client.MinimumAndroidVersion; } set { lock (gate) seed.Client.MinimumAndroidVersion = value; } }

        /// <summary>Once the server listens: the seed's images get their URLs at the address it listens on.</summary>
        public void Started(string baseUrl)
        {
            lock (gate)
                foreach (var image in seed.Products.SelectMany(p => p.Images.Value).Where(i => i.ImageUrl == null))
                {
                    image.ImageUrl = $"{baseUrl}/images/{ClientFile(image.FileName)}";
                    image.ThumbnailUrl = $"{baseUrl}/images/{ClientFile("thumb/" + image.FileName)}";
                }
        }

        // ---- warehouse locations

        private void IndexLocations(SeedLocation node, string parentPath)
        {
            node.Path = parentPath == null ? node.Name : parentPath + WarehouseNodeRow.delimiter + node.Name;
            locationPaths[node.Code] = node.Path;
            if (node.Children.Count == 0) shelves.Add(node.Path);
            foreach (var child in node.Children) IndexLocations(child, node.Path);
        }

        private string Path(string code) => code == null ? null : locationPaths[code];

        /// <summary>The tab-separated path of the location whose barcode is scanned; null for an unknown barcode.</summary>
        public string WarehousePath(string code) => code != null && locationPaths.TryGetValue(code.Trim(), out var path) ? path : null;

        public WarehouseNodeRow WarehouseNodes()
        {
            WarehouseNodeRow Row(SeedLocation n, string parent) => new WarehouseNodeRow
            {
                warehouseNodeID = n.Code, warehouseNode = n.Name, parentWarehouseNodeID = parent, itemsAllowed = n.Children.Count == 0,
                FullPath = n.Path, Children = n.Children.Select(c => Row(c, n.Code)).ToList()
            };
            return new WarehouseNodeRow { warehouseNodeID = "root", warehouseNode = seed.Client.ClientUserName, Children = seed.Warehouse.Select(n => Row(n, null)).ToList() };
        }

        private bool IsShelf(string path) => string.IsNullOrEmpty(path) || shelves.Contains(path);

        // ---- lists kept as the seed gives them

        public Building Building(int? id) => seed.Buildings.FirstOrDefault(b => b.BuildingID == id);
        public List<Building> Buildings() => seed.Buildings;
        public List<User> Users(bool activeOnly) => seed.Users.Where(u => u.Active || !activeOnly).Select(u => new User { UserID = u.UserID, UserName = u.UserName, FirstName = u.FirstName, LastName = u.LastName }).ToList();
        public AuctionAccountSettings AccountSettings() => seed.AccountSettings;
        public List<ListingProfile> ListingProfiles() => seed.ListingProfiles;
        public ListingProfile ListingProfile(int? id) => seed.ListingProfiles.FirstOrDefault(p => p.ListingProfileID == id);
        public List<ListingBusinessPolicy> BusinessPolicies() => seed.BusinessPolicies;
        public List<CategorySetting> CategorySettings() => seed.CategorySettings;
        public List<Blacklist> Blacklists() => seed.Blacklists;
        public SnippetFolder Snippets() => seed.Snippets;
        public List<HtmlTemplate> HtmlTemplates() => seed.HtmlTemplates;
        public List<ShippingBox> ShippingBoxes() => seed.ShippingBoxes;
        public List<SchedulingProfile> SchedulingProfiles() => seed.SchedulingProfiles;
        public DateTime CategoriesUpdated => seed.CategoriesUpdated;
        public List<Category> Categories(CategoryType type) => seed.Categories.Where(c => c.CategoryType == type).ToList();
        public List<MetaAttribute> Attributes(CategoryType type, int categoryId) =>
            seed.CategoryAttributes.Where(a => a.CategoryType == type && a.CategoryID == categoryId).SelectMany(a => a.Attributes).ToList();
        public Dictionary<int, List<MetaAttribute>> Attributes(CategoryType type) =>
            seed.CategoryAttributes.Where(a => a.CategoryType == type).GroupBy(a => a.CategoryID).ToDictionary(g => g.Key, g => g.SelectMany(a => a.Attributes).ToList());

        // ---- SellHound: its tokens and the posts created through the Web API

        public string IssueSellHoundToken()
        {
            string token = "sh_" + Guid.NewGuid().ToString("N");
            sellHoundTokens.Add(token);
            return token;
        }

        public bool IsSellHoundToken(string token) => token != null && sellHoundTokens.Contains(token);

        public SellHoundPost Post(string id) => id != null && posts.TryGetValue(id, out var p) ? p : null;

        /// <summary>create_post: a post needs a cover photo and the SKU of a known item; its id, or "" when refused.</summary>
        public string CreatePost(Session s, SellHoundCreatePostDatum datum)
        {
            var item = Zalvira.Biz.Barcodes.AuctionItemBarcode.TryParse(datum?.sku, out var barcode) ? Item(barcode.ItemID) : null;
            if (item == null || string.IsNullOrEmpty(datum.cover)) return "";
            var photos = new[] { datum.cover }.Concat(new[] { datum.back, datum.tag, datum.detail, datum.blemish }.SelectMany(a => a ?? new string[0])).Where(b => !string.IsNullOrEmpty(b)).ToList();
            photos.ForEach(b => Convert.FromBase64String(b));
            var post = new SellHoundPost { Id = $"shp_{++nextId}", ProductID = item.Product.ProductID.Value, Datum = datum, Photos = photos.Count, CreatedBy = s.UserName };
            posts[post.Id] = post;
            return post.Id;
        }

        // ---- items, products, containers

        public Item Item(int id) => items.TryGetValue(id, out var i) ? i : null;
        public Product Product(int id) => products.TryGetValue(id, out var p) ? p : null;
        public Container Container(int id) => containers.TryGetValue(id, out var c) ? c : null;

        public static ItemsResponsePayload Payload(Item item) => item == null ? null : new ItemsResponsePayload { Item = item, Product = item.Product };

        public Item ItemByExternalBarcode(string barcode) => items.Values.FirstOrDefault(i => !string.IsNullOrEmpty(barcode) && string.Equals(i.ExternalBarcode, barcode.Trim(), StringComparison.OrdinalIgnoreCase));

        public List<Item> QueryItems(InventoryQuery q, int start, int limit)
        {
            IEnumerable<Item> list = items.Values.Where(i => Matches(q, i, i.Product));
            if (q?.SortWarehouseLocation != null) list = list.OrderBy(i => i.WarehouseLocation ?? "\uffff", StringComparer.Ordinal).ThenBy(i => i.ItemID);
            return list.Skip(start).Take(limit).ToList();
        }

        /// <summary>The InventoryQuery filters the app sets, applied to one item (and its product).</summary>
        private bool Matches(InventoryQuery q, Item i, Product p)
        {
            if (q == null) return true;
            string search = q.SearchQuery?.Trim();
            var pid = search == null ? Match.Empty : Regex.Match(search, @"^pid:(\d+)$");
            return (q.ItemIDs == null || q.ItemIDs.Contains(i.ItemID))
                && (q.ProductIDs == null || q.ProductIDs.Contains(p.ProductID.Value))
                && (q.ProductStatus == null || p.Status == q.ProductStatus)
                && (q.ItemStatus == null || i.Status == q.ItemStatus)
                && (q.ActiveUnsoldSubStatus == null || p.ActiveUnsoldSubStatus == q.ActiveUnsoldSubStatus)
                && (q.IsLockedForPicking == null || i.IsLockedForPicking == q.IsLockedForPicking)
                && (q.CurrentBuildingIDs == null || q.CurrentBuildingIDs.Contains(i.CurrentBuilding?.BuildingID ?? 0))
                && (q.OriginBuildingIDs == null || q.OriginBuildingIDs.Contains(i.OriginBuilding?.BuildingID ?? 0))
                && (q.ParentContainerBarcode == null || i.ParentContainer?.ContainerID == q.ParentContainerBarcode.ContainerID)
                && LocationMatches(q, i.WarehouseLocation)
                && (string.IsNullOrEmpty(search) || (pid.Success ? p.ProductID.Value == int.Parse(pid.Groups[1].Value)
                    : i.Barcode.Value.Equals(search, StringComparison.OrdinalIgnoreCase) || (p.Title ?? "").Contains(search, StringComparison.OrdinalIgnoreCase) || (p.SKU ?? "") == search));
        }

        /// <summary>WarehouseLocation holds SQL LIKE patterns joined by '|'; Unshelved adds the items with no location.</summary>
        private static bool LocationMatches(InventoryQuery q, string location)
        {
            bool patterns = !string.IsNullOrEmpty(q.WarehouseLocation);
            if (!patterns && !q.Unshelved) return true;
            if (string.IsNullOrEmpty(location)) return q.Unshelved;
            return patterns && q.WarehouseLocation.Split('|').Any(p => Regex.IsMatch(location, "^" + Regex.Escape(p).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline));
        }

        public ItemsResponsePayload SetItemLocation(Session s, int itemId, string location)
        {
            var item = Item(itemId);
            if (item == null) return new ItemsResponsePayload { ExceptionMessage = $"Item {new Zalvira.Biz.Barcodes.AuctionItemBarcode(itemId).Value} was not found." };
            if (!IsShelf(location)) return new ItemsResponsePayload { ExceptionMessage = $"\"{location}\" is not a warehouse location." };
            item.WarehouseLocation = string.IsNullOrEmpty(location) ? null : location;
            item.Version = Guid.NewGuid();
            LogItem(s, item.ItemID, item.WarehouseLocation == null ? UserActivityItem.Actions.UnshelvedDuringAudit : UserActivityItem.Actions.Shelved);
            return Payload(item);
        }

        /// <summary>Shelves a container and, with it, everything inside it.</summary>
        public Container SetContainerLocation(Session s, int containerId, string location)
        {
            var container = Container(containerId) ?? throw new InvalidOperationException($"Container {new Zalvira.Biz.Barcodes.AuctionContainerBarcode(containerId).Value} was not found.");
            if (!IsShelf(location)) throw new InvalidOperationException($"\"{location}\" is not a warehouse location.");
            string path = string.IsNullOrEmpty(location) ? null : location;
            foreach (var c in containers.Values.Where(c => c == container || IsInside(c, container))) { c.WarehouseLocation = path; c.Version = Guid.NewGuid(); }
            foreach (var i in items.Values.Where(i => i.ParentContainer != null && (i.ParentContainer == container || IsInside(i.ParentContainer, container)))) { i.WarehouseLocation = path; i.Version = Guid.NewGuid(); }
            LogContainer(s, containerId, UserActivityContainer.Actions.Shelved);
            return container;
        }

        private static bool IsInside(Container c, Container outer)
        {
            for (var p = c.ParentContainer; p != null; p = p.ParentContainer) if (p == outer) return true;
            return false;
        }

        public List<TrackableSerializerModel> ContainerContents(int containerId)
        {
            var container = Container(containerId) ?? throw new InvalidOperationException($"Container {new Zalvira.Biz.Barcodes.AuctionContainerBarcode(containerId).Value} was not found.");
            return containers.Values.Where(c => c.ParentContainer == container).Select(c => new TrackableSerializerModel { TrackableType = "Container", ContainerObject = c })
                .Concat(items.Values.Where(i => i.ParentContainer == container).Select(i => new TrackableSerializerModel { TrackableType = "Item", ItemObject = i })).ToList();
        }

        public Container UpdateContainer(Session s, Container incoming)
        {
            var stored = Container(incoming.ContainerID);
            if (stored == null)
            {
                stored = new Container { ContainerID = ++nextId, TrackableID = nextId, CreatedBy = s.UserName, CreatedDate = DateTime.Now };
                containers[stored.ContainerID] = stored;
                LogContainer(s, stored.ContainerID, UserActivityContainer.Actions.CreateContainer);
            }
            else if (incoming.Version != Guid.Empty && incoming.Version != stored.Version) throw new InvalidOperationException("Optimistic concurrency violation on auction_trackable.");
            Assign(incoming, stored, nameof(Trackable.TrackableID), nameof(Zalvira.WCF.Auction.Biz.Container.ContainerID), nameof(Zalvira.WCF.Auction.Biz.Container.Items), nameof(Zalvira.WCF.Auction.Biz.Container.ChildContainers), nameof(Trackable.ParentContainer), nameof(Trackable.CurrentBuilding), nameof(Trackable.OriginBuilding));
            stored.ParentContainer = incoming.ParentContainer == null ? null : Container(incoming.ParentContainer.ContainerID);
            stored.CurrentBuilding = Building(incoming.CurrentBuilding?.BuildingID) ?? stored.CurrentBuilding;
            stored.OriginBuilding = Building(incoming.OriginBuilding?.BuildingID) ?? stored.OriginBuilding;
            stored.Version = Guid.NewGuid();
            return stored;
        }

        /// <summary>update_item: the item's own fields (location, status, picking lock) and, when sent, its product's.</summary>
        public ItemsResponsePayload UpdateItem(Session s, ItemsResponsePayload payload)
        {
            var incoming = payload.Item;
            var stored = Item(incoming?.ItemID ?? 0);
            if (stored == null) return new ItemsResponsePayload { ExceptionMessage = $"Item {incoming?.ItemID} was not found." };
            bool lockedByOther = pickingLocks.TryGetValue(stored.ItemID, out var owner) && owner != s.UserName;
            if (incoming.Version != stored.Version || (incoming.IsLockedForPicking && lockedByOther))
                return new ItemsResponsePayload { ExceptionMessage = "Optimistic concurrency violation on auction_trackable." };
            if (!IsShelf(incoming.WarehouseLocation)) return new ItemsResponsePayload { ExceptionMessage = $"\"{incoming.WarehouseLocation}\" is not a warehouse location." };
            ApplyItem(incoming, stored, s);
            if (payload.Product != null && payload.Product.ProductID.Value == stored.Product.ProductID.Value) ApplyProduct(payload.Product, stored.Product);
            return Payload(stored);
        }

        /// <summary>An item's own fields; an update that only sets or clears the picking lock keeps its Version.</summary>
        private void ApplyItem(Item incoming, Item stored, Session s)
        {
            static (int?, int?, int?) Links(Item i) => (i.ParentContainer?.ContainerID, i.CurrentBuilding?.BuildingID, i.OriginBuilding?.BuildingID);
            var before = Links(stored);
            bool changed = Assign(incoming, stored, nameof(Trackable.TrackableID), nameof(Zalvira.WCF.Auction.Biz.Item.ItemID), nameof(Zalvira.WCF.Auction.Biz.Item.Product), nameof(Trackable.ParentContainer), nameof(Trackable.CurrentBuilding), nameof(Trackable.OriginBuilding), nameof(Trackable.IsLockedForPicking), nameof(Trackable.Version));
            stored.ParentContainer = incoming.ParentContainer == null ? null : Container(incoming.ParentContainer.ContainerID);
            stored.CurrentBuilding = Building(incoming.CurrentBuilding?.BuildingID) ?? stored.CurrentBuilding;
            stored.OriginBuilding = Building(incoming.OriginBuilding?.BuildingID) ?? stored.OriginBuilding;
            stored.IsLockedForPicking = incoming.IsLockedForPicking;
            if (stored.IsLockedForPicking) pickingLocks[stored.ItemID] = s.UserName; else pickingLocks.Remove(stored.ItemID);
            if (changed || before != Links(stored)) stored.Version = Guid.NewGuid();
        }

        private static void ApplyProduct(Product incoming, Product stored)
        {
            Assign(incoming, stored, nameof(Zalvira.WCF.Auction.Biz.Product.ProductID), nameof(Zalvira.WCF.Auction.Biz.Product.Items), nameof(Zalvira.WCF.Auction.Biz.Product.Listings), nameof(Zalvira.WCF.Auction.Biz.Product.ListingProfile));
            if (stored.Images.HasValue) foreach (var image in stored.Images.Value) image.ProductID = stored.ProductID;
            stored.Version = Guid.NewGuid();
        }

        /// <summary>
        /// UpdateProduct: a new product (ProductID 0) gets an id, new items (ItemID 0) get ids, known items take the
        /// fields sent. Items locked for picking by someone else refuse the save before anything changes.
        /// </summary>
        public Product UpdateProduct(Session s, Product incoming)
        {
            var sentItems = incoming.Items.HasValue ? incoming.Items.Value : new List<Item>();
            if (sentItems.Any(i => pickingLocks.TryGetValue(i.ItemID, out var owner) && owner != s.UserName))
                throw new FaultException("Product cannot have items currently locked for picking.");
            var stored = Product(incoming.ProductID?.Value ?? 0);
            if (stored == null)
            {
                stored = new Product { ProductID = ProductID.FromInt(++nextId), CreatedBy = s.UserName };
                Complete(stored);
                products[stored.ProductID.Value] = stored;
            }
            ApplyProduct(incoming, stored);
            if (incoming.Listings.HasValue && incoming.Listings.Value != null)
            {
                foreach (var l in incoming.Listings.Value.Where(l => l.ListingID == 0)) l.ListingID = ++nextId;
                stored.Listings = incoming.Listings.Value;
            }
            stored.ListingProfile = ListingProfile(stored.ListingProfileID);
            foreach (var sent in sentItems)
            {
                var item = Item(sent.ItemID);
                if (item == null)
                {
                    item = new Item { ItemID = ++nextId, TrackableID = nextId, CreatedBy = s.UserName, CreatedDate = DateTime.Now, Version = sent.Version };
                    items[item.ItemID] = item;
                    LogItem(s, item.ItemID, UserActivityItem.Actions.CreateItem);
                }
                ApplyItem(sent, item, s);
                if (item.Product != stored)
                {
                    item.Product?.Items.Value.Remove(item);
                    item.Product = stored;
                }
            }
            stored.Quantity = Math.Max(stored.Quantity, 0);
            return stored;
        }

        public Product EndProduct(ProductID id, EndListingReasons reason)
        {
            var product = Product(id.Value) ?? throw new FaultException($"Product {id} was not found.");
            product.Status = reason == EndListingReasons.Sold ? ProductStatus.Sold : ProductStatus.Inactive;
            product.InactiveDate = DateTime.Now;
            if (product.Listings.HasValue) foreach (var l in product.Listings.Value) { l.ListingStatus = ListingStatus.Ended; l.EndTime = DateTime.Now; }
            product.Version = Guid.NewGuid();
            return product;
        }

        /// <summary>Sends the product to its marketplace: a new live listing, or the reasons it cannot list.</summary>
        public ListProductResult ListProduct(Session s, ProductID id, bool queue)
        {
            var product = Product(id.Value) ?? throw new FaultException($"Product {id} was not found.");
            if (product.Items.Value.Any(i => pickingLocks.ContainsKey(i.ItemID))) throw new FaultException("Product cannot have items currently locked for picking.");
            if (product.Quantity <= 0) throw new FaultException("Product must have quantity greater than zero.");
            var errors = new List<ListingErrorMessage>();
            if (string.IsNullOrWhiteSpace(product.Title)) errors.Add(new ListingErrorMessage(Severity.Error) { ShortMessage = "The product has no title." });
            if (!product.Images.HasValue || product.Images.Value.Count == 0) errors.Add(new ListingErrorMessage(Severity.Error) { ShortMessage = "The product has no images." });
            var profile = ListingProfile(product.ListingProfileID);
            if (profile == null) errors.Add(new ListingErrorMessage(Severity.Error) { ShortMessage = "The product has no listing profile." });
            // The listings the editor saved (one per marketplace of the profile) are the ones sent.
            var pending = product.ActiveListings?.Where(l => !l.IsLive).ToList() ?? new List<Listing>();
            if (pending.Count == 0) errors.Add(new ListingErrorMessage(Severity.Error) { ShortMessage = "The product has no listing to submit." });
            foreach (var e in errors) { e.ErrorDate = DateTime.Now; e.LongMessage = e.ShortMessage; }
            if (errors.Count == 0)
            {
                // Before the external ids: Product.Status refuses Listed once an active listing has one.
                product.Status = ProductStatus.Listed;
                foreach (var listing in pending)
                {
                    listing.ListingStatus = queue ? ListingStatus.WaitingToBeListed : ListingStatus.Listed;
                    listing.AddTime = DateTime.Now;
                    listing.StartTime = listing.AddTime;
                    listing.CurrentPrice = listing.BuyItNowPrice > 0 ? listing.BuyItNowPrice : listing.StartPrice;
                    listing.ExternalListingID = queue ? null : (110000000000L + ++nextId).ToString();
                }
                product.Lister = s.UserName;
                product.FinalizedDate = DateTime.Now;
                product.Version = Guid.NewGuid();
                foreach (var i in product.Items.Value) LogItem(s, i.ItemID, UserActivityItem.Actions.Listed);
            }
            return new ListProductResult(product, errors);
        }

        // ---- picking locks

        public bool Unlock(IEnumerable<int> itemIds)
        {
            foreach (var id in itemIds ?? Enumerable.Empty<int>())
            {
                pickingLocks.Remove(id);
                if (Item(id) is Item item) item.IsLockedForPicking = false;
            }
            return true;
        }

        public bool UnlockAll(Session s) => Unlock(pickingLocks.Where(l => l.Value == s.UserName).Select(l => l.Key).ToList());

        // ---- orders

        private void Link(Order order, OrderItem oi)
        {
            oi.OrderID = order.OrderID;
            oi.Order = order;
            var item = oi.ItemID == null ? null : Item(oi.ItemID.Value);
            oi.Item = item;
            if (item == null) return;
            // The product holds the listings that its orders refer to (the seed may give one already).
            var listings = item.Product.Listings.Value;
            var listing = listings.FirstOrDefault(l => l.ListingID == oi.ListingID);
            if (listing == null) listings.Add(listing = new Listing { ListingID = oi.ListingID, AuctionType = order.AuctionType, ListingStatus = ListingStatus.Ended, CurrentPrice = oi.SalePrice });
            listing.Product = item.Product;
            oi.Listing = listing;
        }

        public Order Order(int id) => orders.TryGetValue(id, out var o) ? o : null;

        /// <summary>The order items a filter mode selects, then the InventoryQuery's order filters.</summary>
        public List<OrderItem> QueryOrderItems(Session s, OrderItemFilterMode mode, InventoryQuery q, int start, int limit)
        {
            bool Mode(OrderItem oi) => mode switch
            {
                OrderItemFilterMode.All => true,
                OrderItemFilterMode.Orders or OrderItemFilterMode.OrderItems => oi.Item.Value != null && (oi.Status == OrderItemStatus.Paid || oi.Status == OrderItemStatus.GWF_Paid),
                OrderItemFilterMode.Inventory => q?.OrderItemIDs?.Contains(oi.OrderItemID)
                    ?? (oi.ItemID != null && pickingLocks.TryGetValue(oi.ItemID.Value, out var owner) && owner == s.UserName),
                OrderItemFilterMode.AwaitingPayment => oi.Status == OrderItemStatus.Unpaid || oi.Status == OrderItemStatus.AwaitingPayment,
                OrderItemFilterMode.Packed or OrderItemFilterMode.PackedMultiOrders or OrderItemFilterMode.PackedSingleOrders => oi.Status == OrderItemStatus.Packed,
                OrderItemFilterMode.ItemsForConsignmentsOnly => oi.Status == OrderItemStatus.Paid || oi.Status == OrderItemStatus.BeingPicked,
                _ => Enum.TryParse<OrderItemStatus>(mode.ToString(), out var status) && oi.Status == status,
            };
            var selected = orders.Values.SelectMany(o => o.Items).Where(oi => Mode(oi) && OrderMatches(q, oi)).ToList();
            int Count(OrderItem oi) => selected.Count(x => x.OrderID == oi.OrderID);
            IEnumerable<OrderItem> list = selected.Where(oi => (q?.MinOrderItemCountPerOrder == null || Count(oi) >= q.MinOrderItemCountPerOrder)
                && (q?.MaxOrderItemCountPerOrder == null || Count(oi) <= q.MaxOrderItemCountPerOrder)
                && (mode != OrderItemFilterMode.PackedMultiOrders || Count(oi) > 1) && (mode != OrderItemFilterMode.PackedSingleOrders || Count(oi) == 1));
            list = q?.SortWarehouseLocation != null
                ? list.OrderBy(oi => oi.Item.Value?.WarehouseLocation ?? "\uffff", StringComparer.Ordinal).ThenBy(oi => oi.OrderItemID)
                : list.OrderBy(oi => oi.Order.Value.PaymentDate ?? DateTime.MaxValue).ThenBy(oi => oi.OrderItemID);
            return list.Skip(start).Take(limit).ToList();
        }

        private bool OrderMatches(InventoryQuery q, OrderItem oi)
        {
            if (q == null) return true;
            var order = oi.Order.Value;
            var item = oi.Item.Value;
            var product = item?.Product;
            string search = q.SearchQuery?.Trim();
            return (q.OrderItemStatuses == null || q.OrderItemStatuses.Count == 0 || q.OrderItemStatuses.Contains(oi.Status))
                && (q.IsLockedForPicking == null || item == null || item.IsLockedForPicking == q.IsLockedForPicking)
                && (q.IsOrderFulfillmentLevelPickup == null || (order.FulfillmentLevel == "Pickup") == q.IsOrderFulfillmentLevelPickup)
                && (q.OrderShippingServiceSelected == null || oi.ShippingMethod == q.OrderShippingServiceSelected)
                && (q.OrderAuctionType == null || q.OrderAuctionType.Count == 0 || q.OrderAuctionType.Contains(order.AuctionType))
                && (q.ListingAuctionType == null || order.AuctionType == q.ListingAuctionType)
                && (q.PaidDateStart == null || order.PaymentDate >= q.PaidDateStart) && (q.PaidDateEnd == null || order.PaymentDate <= q.PaidDateEnd)
                && (string.IsNullOrEmpty(q.BuyerName) || (order.ShippingName ?? "").Contains(q.BuyerName, StringComparison.OrdinalIgnoreCase))
                && (item == null ? q.ItemIDs == null && q.CurrentBuildingIDs == null && string.IsNullOrEmpty(q.WarehouseLocation)
                    : (q.ItemIDs == null || q.ItemIDs.Contains(item.ItemID)) && (q.CurrentBuildingIDs == null || q.CurrentBuildingIDs.Contains(item.CurrentBuilding?.BuildingID ?? 0)) && LocationMatches(q, item.WarehouseLocation))
                && (string.IsNullOrEmpty(search) || order.OrderID.ToString() == search || string.Equals(order.ExternalOrderID, search, StringComparison.OrdinalIgnoreCase)
                    || (order.ShippingName ?? "").Contains(search, StringComparison.OrdinalIgnoreCase) || (item != null && item.Barcode.Value.Equals(search, StringComparison.OrdinalIgnoreCase))
                    || (product != null && (Regex.Match(search, @"^pid:(\d+)$") is var m && m.Success ? product.ProductID.Value == int.Parse(m.Groups[1].Value) : (product.Title ?? "").Contains(search, StringComparison.OrdinalIgnoreCase))));
        }

        public List<Order> QueryOrders(Session s, OrderItemFilterMode mode, InventoryQuery q, int start, int limit) =>
            QueryOrderItems(s, mode, q, 0, int.MaxValue).Select(oi => oi.Order.Value).Distinct().Skip(start).Take(limit).ToList();

        /// <summary>The unshipped order (or any, when returnUnshipped is false) holding the item.</summary>
        public Order OrderByItem(int itemId, bool returnUnshipped)
        {
            var shippedStates = new[] { OrderItemStatus.Shipped, OrderItemStatus.Canceled, OrderItemStatus.Refunded };
            return orders.Values.OrderByDescending(o => o.OrderID).FirstOrDefault(o => o.Items.Any(oi => oi.ItemID == itemId && (!returnUnshipped || !shippedStates.Contains(oi.Status))))
                ?? throw new FaultException($"The service could not find the order for item {new Zalvira.Biz.Barcodes.AuctionItemBarcode(itemId).Value}.");
        }

        /// <summary>UpdateOrder: the order's fields and each known order item's fields; packing is logged per item.</summary>
        public Order UpdateOrder(Session s, Order incoming)
        {
            var stored = Order(incoming.OrderID) ?? throw new FaultException($"Order {incoming.OrderID} was not found.");
            Assign(incoming, stored, nameof(Zalvira.WCF.Auction.Biz.Order.OrderID), nameof(Zalvira.WCF.Auction.Biz.Order.Items));
            foreach (var sent in incoming.Items)
            {
                var oi = stored.Items.FirstOrDefault(x => x.OrderItemID == sent.OrderItemID);
                if (oi == null) continue;
                var before = oi.Status;
                Assign(sent, oi, nameof(OrderItem.OrderItemID), nameof(OrderItem.OrderID), nameof(OrderItem.Order), nameof(OrderItem.Item), nameof(OrderItem.ItemID), nameof(OrderItem.Listing));
                if (oi.Status == OrderItemStatus.Packed && before != OrderItemStatus.Packed && oi.ItemID != null) LogItem(s, oi.ItemID.Value, UserActivityItem.Actions.Packed);
            }
            return stored;
        }

        public bool MarkOrderItem(Session s, int orderItemId, OrderItemStatus status)
        {
            var oi = orders.Values.SelectMany(o => o.Items).FirstOrDefault(x => x.OrderItemID == orderItemId) ?? throw new InvalidOperationException($"Order item {orderItemId} was not found.");
            oi.Status = status;
            if (oi.ItemID != null) LogItem(s, oi.ItemID.Value, UserActivityItem.Actions.Picked);
            return true;
        }

        public OrderItemCounts OrderCounts(Session s, InventoryQuery q)
        {
            var all = QueryOrderItems(s, OrderItemFilterMode.All, q, 0, int.MaxValue);
            int N(params OrderItemStatus[] st) => all.Count(oi => st.Contains(oi.Status));
            return new OrderItemCounts
            {
                All = all.Count, AwaitingPayment = N(OrderItemStatus.Unpaid, OrderItemStatus.AwaitingPayment), Paid = N(OrderItemStatus.Paid), GWF_Paid = N(OrderItemStatus.GWF_Paid),
                BeingPicked = N(OrderItemStatus.BeingPicked), AwaitingPickup = N(OrderItemStatus.AwaitingPickup), Packed = N(OrderItemStatus.Packed), Shipped = N(OrderItemStatus.Shipped),
                Refunded = N(OrderItemStatus.Refunded, OrderItemStatus.WaitingToBeRefunded), Canceled = N(OrderItemStatus.Canceled), Errored = N(OrderItemStatus.Errored),
                ExpiredPayment = N(OrderItemStatus.ExpiredPayment), AwaitingResolution = N(OrderItemStatus.AwaitingResolution)
            };
        }

        /// <summary>GoodwillFinds fulfillment calls: the status is recorded against an existing GoodwillFinds order.</summary>
        public bool GoodwillFinds(string externalOrderId, string status)
        {
            if (!orders.Values.Any(o => o.ExternalOrderID == externalOrderId)) return false;
            GoodwillFindsUpdates.Add((externalOrderId, status));
            return true;
        }

        // ---- activity logs

        public void LogItem(Session s, int itemId, UserActivityItem.Actions action) =>
            itemActivity.Add(new UserActivityItem { UserActivityItemID = itemActivity.Count + 1, ItemID = itemId, Action = action, ActionDate = DateTime.Now, Username = s.UserName });

        public void LogContainer(Session s, int containerId, UserActivityContainer.Actions action) =>
            containerActivity.Add(new UserActivityContainer { UserActivityContainerID = containerActivity.Count + 1, ContainerID = containerId, Action = action, ActionDate = DateTime.Now, Username = s.UserName });

        public void LogProductItems(Session s, int productId, UserActivityItem.Actions action)
        {
            foreach (var item in Product(productId)?.Items.Value ?? new List<Item>()) LogItem(s, item.ItemID, action);
        }

        public List<UserActivityItem> ItemActivity(int itemId) => itemActivity.Where(a => a.ItemID == itemId).OrderByDescending(a => a.ActionDate).ToList();
        public List<UserActivityContainer> ContainerActivity(int containerId) => containerActivity.Where(a => a.ContainerID == containerId).OrderByDescending(a => a.ActionDate).ToList();

        // ---- images

        /// <summary>Stores an uploaded photo (and its thumbnail) under the client's folder; the image gets id, name and URLs.</summary>
        public ProductImage AddImage(string user, ProductImage image, byte[] bytes, string extension, string baseUrl)
        {
            image ??= new ProductImage();
            int id = ++nextId;
            string name = $"{id}.{(string.IsNullOrEmpty(extension) ? "jpg" : extension.TrimStart('.'))}";
            images[ClientFile(name)] = bytes;
            imageNames[id] = name;
            images[ClientFile("thumb/" + name)] = Thumbnail(bytes);
            image.ProductImageID = id;
            image.FileName = name;
            image.Username = user;
            image.UploadDate = DateTime.Now;
            image.ImageUrl = $"{baseUrl}/images/{ClientFile(name)}";
            image.ThumbnailUrl = $"{baseUrl}/images/{ClientFile("thumb/" + name)}";
            return image;
        }

        private string ClientFile(string name) => seed.Client.ClientUserName.ToLowerInvariant() + "/" + name;

        public byte[] ImageFile(string path) => images.TryGetValue(path, out var b) ? b : null;

        public byte[] ImageByName(string fileName) => ImageFile(ClientFile(fileName));

        public byte[] ImageById(int productImageId) => imageNames.TryGetValue(productImageId, out var name) ? ImageByName(name) : null;

        public static string MotifFile(int attributeId, string value) => $"motifs/{attributeId}/{value}.png";

        /// <summary>The URL of the SellHound motif picture for an attribute value; null when there is none.</summary>
        public string MotifUrl(string attributeId, string value, string baseUrl) =>
            int.TryParse(attributeId, out int id) && value != null && images.ContainsKey(MotifFile(id, value)) ? $"{baseUrl}/images/{MotifFile(id, Uri.EscapeDataString(value))}" : null;

        private static byte[] Thumbnail(byte[] bytes)
        {
            using var bitmap = SkiaSharp.SKBitmap.Decode(bytes);
            if (bitmap == null) return bytes;
            float scale = Math.Min(1f, 200f / Math.Max(bitmap.Width, bitmap.Height));
            using var small = bitmap.Resize(new SkiaSharp.SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale))), SkiaSharp.SKFilterQuality.Medium);
            using var data = SkiaSharp.SKImage.FromBitmap(small ?? bitmap).Encode(SkiaSharp.SKEncodedImageFormat.Jpeg, 80);
            return data.ToArray();
        }

        // ---- DirectLink: the desktop's product editor

        /// <summary>
        /// Opens the editor on the scanned item's product. Refused for an unknown item, and while the editor holds
        /// another product that has not yet received a photo.
        /// </summary>
        public bool OpenEditor(int itemId)
        {
            var product = Item(itemId)?.Product;
            if (product == null || (directLinkProduct != null && directLinkProduct != product.ProductID.Value && directLinkPhotos == 0)) return false;
            if (directLinkProduct != product.ProductID.Value) directLinkPhotos = 0;
            directLinkProduct = product.ProductID.Value;
            return true;
        }

        public void AddEditorImage(byte[] bytes, string extension, string baseUrl)
        {
            var product = Product(directLinkProduct ?? throw new FaultException("No product is open in the editor."));
            var images = product.Images.HasValue && product.Images.Value != null ? product.Images.Value : new List<ProductImage>();
            images.Add(AddImage("directlink", new ProductImage(product.ProductID) { PhotoType = images.Count == 0 ? PhotoType.CoverImage : PhotoType.Default }, bytes, extension, baseUrl));
            product.Images = images;
            directLinkPhotos++;
        }

        // ---- helpers

        /// <summary>Sets every navigation a product leaves unset: empty collections, or no value.</summary>
        private static void Complete(Product product)
        {
            int? profileId = product.ListingProfileID;
            foreach (var p in typeof(Product).GetProperties().Where(p => p.CanWrite && p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(NavigationObject<>)))
            {
                dynamic nav = p.GetValue(product);
                // The box goes by ShippingBoxID: a loaded empty box read after it would clear the id.
                if (nav != null && nav.HasValue || p.Name == nameof(Zalvira.WCF.Auction.Biz.Product.ShippingBox)) continue;
                var type = p.PropertyType.GetGenericArguments()[0];
                p.SetValue(product, Activator.CreateInstance(p.PropertyType, typeof(System.Collections.IEnumerable).IsAssignableFrom(type) && type != typeof(string) ? Activator.CreateInstance(type) : null));
            }
            product.ListingProfileID = profileId;
        }

        /// <summary>Copies the DataMember properties of one record onto another, except the named ones and navigations not sent;
        /// true when a value changed.</summary>
        private static bool Assign(object from, object to, params string[] except)
        {
            bool changed = false;
            foreach (var p in to.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || !p.CanWrite || except.Contains(p.Name) || p.GetCustomAttribute<DataMemberAttribute>() == null || p.GetIndexParameters().Length > 0) continue;
                object value = p.GetValue(from);
                var hasValue = value?.GetType().GetProperty("HasValue");
                if (hasValue != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(NavigationObject<>) && !(bool)hasValue.GetValue(value)) continue;
                changed |= !Equals(p.GetValue(to), value);
                p.SetValue(to, value);
            }
            return changed;
        }
    }

    /// <summary>Reads a NavigationObject from either its own form or the bare value (the seed writes bare values).</summary>
    public sealed class NavigationObjectConverter : JsonConverter
    {
        public override bool CanConvert(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(NavigationObject<>);
        public override bool CanWrite => false;
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
        public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            if (token is JObject o && o.ContainsKey("HasValue"))
                return o["HasValue"].Value<bool>() ? Activator.CreateInstance(t, o["_Value"]?.ToObject(t.GetGenericArguments()[0], serializer)) : Activator.CreateInstance(t);
            return Activator.CreateInstance(t, token.Type == JTokenType.Null ? null : token.ToObject(t.GetGenericArguments()[0], serializer));
        }
    }

    // ---- the seed file's shape

    public sealed class Seed
    {
        public SeedClient Client;
        public List<SeedUser> Users;
        public List<Building> Buildings;
        public List<SeedLocation> Warehouse;
        public List<SeedContainer> Containers;
        public List<Product> Products;
        public List<SeedItem> Items;
        public List<Order> Orders;
        public List<UserActivityItem> ItemActivity = new List<UserActivityItem>();
        public List<UserActivityContainer> ContainerActivity = new List<UserActivityContainer>();
        public AuctionAccountSettings AccountSettings;
        public List<ShippingBox> ShippingBoxes;
        public List<ListingProfile> ListingProfiles;
        public List<SchedulingProfile> SchedulingProfiles = new List<SchedulingProfile>();
        public List<ListingBusinessPolicy> BusinessPolicies;
        public List<CategorySetting> CategorySettings;
        public List<Blacklist> Blacklists;
        public SnippetFolder Snippets;
        public List<HtmlTemplate> HtmlTemplates;
        public DateTime CategoriesUpdated;
        public List<Category> Categories;
        public List<SeedAttributes> CategoryAttributes;
        public List<SeedMotif> Motifs;
        public Dictionary<string, string> Images;
    }

    public sealed class SeedClient
    {
        public string ClientUserName, ClientID, ClientSecret, MinimumAndroidVersion;
        public List<AppModuleType> Modules;
        public List<Marketplace> Marketplaces;
    }

    public sealed class SeedUser
    {
        public long UserID;
        public string UserName, Password, FirstName, LastName, Email;
        public bool Active = true;
        public List<UserPermission> Permissions = new List<UserPermission>();
    }

    public sealed class SeedLocation
    {
        public string Code, Name, Path;
        public List<SeedLocation> Children = new List<SeedLocation>();
    }

    public sealed class SeedContainer
    {
        public int ContainerID;
        public int? Parent, Building;
        public string Location, Category;
        public bool IsOpen;
    }

    public sealed class SeedItem
    {
        public int ItemID, ProductID;
        public int? Container, Building;
        public string Location, ExternalBarcode;
        public ItemStatus Status;
    }

    public sealed class SeedAttributes
    {
        public CategoryType CategoryType;
        public int CategoryID;
        public List<MetaAttribute> Attributes;
    }

    /// <summary>A SellHound post: what create_post sent and what the guided steps have set since.</summary>
    public sealed class SellHoundPost
    {
        public string Id, CreatedBy;
        public int ProductID, Photos;
        public SellHoundCreatePostDatum Datum;
        public long? CategoryID;
        public Dictionary<int, string> Specifics = new Dictionary<int, string>();
    }

    public sealed class SeedMotif
    {
        public int AttributeID;
        public string Value, Png;
    }
}
