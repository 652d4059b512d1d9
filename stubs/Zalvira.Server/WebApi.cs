// Stand-in for the company's servers: the sign-in token endpoint, the Web API routes the app calls, and the image files.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.TP.SellHound;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.Server
{
    /// <summary>One Web API request: the caller's session, the query and the JSON body.</summary>
    public sealed class Call
    {
        public Session Session;
        public HttpRequest Request;
        public string Body;
        public string Q(string name) => Request.Query[name];
        public int Int(string name) => int.Parse(Q(name));
        public bool Bool(string name) => bool.TryParse(Q(name), out var b) && b;
        public T Read<T>() => JsonConvert.DeserializeObject<T>(Body);
        public string BaseUrl => $"{Request.Scheme}://{Request.Host}";
    }

    public static class WebApi
    {
        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/connect/token", async context =>
            {
                var form = await context.Request.ReadFormAsync();
                string error = "unsupported_grant_type";
                var (token, expiresIn) = form["grant_type"] == "password" ? store.IssueAccessToken(form["client_id"], form["client_secret"], form["client"], form["username"], form["password"], out error) : (null, 0);
                context.Response.StatusCode = error == null ? 200 : error == "invalid_client" ? 401 : 400;
                await Write(context, error == null ? new { access_token = token, token_type = "Bearer", expires_in = expiresIn } : (object)new { error });
            });

            void Route(string verb, string route, Func<Call, object> handler) => app.MapMethods("/" + route, new[] { verb }, context => Handle(context, store, handler));
            void Get(string route, Func<Call, object> handler) => Route("GET", route, handler);
            void Post(string route, Func<Call, object> handler) => Route("POST", route, handler);
            const string S = "auctions/service/";

            // Sign-in
            Get("Authentication/GetToken", c => store.GetToken(c.Session, c.Bool("useTokenPermissions")));

            // Items and products
            Get(S + "get_item", c => Store.Payload(store.Item(c.Int("itemID"))));
            Get(S + "get_item_externalbarcode", c => Store.Payload(store.ItemByExternalBarcode(c.Q("externalBarcode"))));
            Post(S + "get_items", c =>
            {
                var p = c.Read<GetItemsRequestPayload>();
                return store.QueryItems(p.query, p.startIndex, p.limit).Select(i => new ItemsResponsePayload { Item = i, Product = p.query?.IncludeItemProduct == false ? null : i.Product }).ToList();
            });
            Post(S + "get_product", c => store.Product(c.Read<ProductID>()?.Value ?? 0));
            Get(S + "get_listing_profile", c => int.TryParse(c.Q("listingProfileID"), out int id) ? store.ListingProfile(id) : null);
            Get(S + "get_productID_by_item_barcode", c => (store.Item(c.Int("itemID")) ?? throw new InvalidOperationException($"Item {new AuctionItemBarcode(c.Int("itemID")).Value} was not found.")).Product.ProductID);
            Post(S + "update_item", c => store.UpdateItem(c.Session, c.Read<ItemsResponsePayload>()));
            Post(S + "update_item_location", c =>
            {
                var p = c.Read<AuctionItemBarcodePayload>();
                return store.SetItemLocation(c.Session, p.Barcode?.ItemID ?? 0, p.WarehouseLocation);
            });
            Get(S + "get_product_image_data", c => store.ImageById(c.Int("productImageID")));

            // Containers
            Post(S + "get_container", c =>
            {
                var b = c.Read<AuctionContainerBarcode>();
                return store.Container(b?.ContainerID ?? 0) ?? throw new InvalidOperationException($"No container found with barcode {b?.Value}");
            });
            Post(S + "get_container_contents", c => store.ContainerContents(c.Read<AuctionContainerBarcode>().ContainerID));
            Post(S + "update_container", c => store.UpdateContainer(c.Session, c.Read<Container>()));
            Post(S + "update_container_location", c =>
            {
                var p = c.Read<AuctionContainerBarcodePayload>();
                return store.SetContainerLocation(c.Session, p.Barcode?.ContainerID ?? 0, p.WarehouseLocation);
            });

            // Warehouse, buildings, users, settings and listing data
            Get(S + "getWarehousePath", c => store.WarehousePath(c.Q("warehouseCode")));
            Get(S + "getWarehouseNodes", c => store.WarehouseNodes());
            Get(S + "get_buildings", c => store.Buildings());
            Get(S + "get_users", c => store.Users(c.Bool("activeOnly")));
            Get(S + "getAccountSettings", c => store.AccountSettings());
            Get(S + "get_listing_profiles", c => store.ListingProfiles());
            Get(S + "getSchedulingProfiles", c => store.SchedulingProfiles());
            Get(S + "getBusinessPolicies", c => store.BusinessPolicies());
            Get(S + "get_category_settings", c => store.CategorySettings());
            Get(S + "getBlacklists", c => store.Blacklists());
            Get(S + "getSnippets", c => store.Snippets());
            Get(S + "getHtmlTemplates", c => store.HtmlTemplates());
            Get(S + "getHtmlTemplate", c => store.HtmlTemplates().FirstOrDefault(t => t.HtmlTemplateID == c.Int("templateID")));
            Get("Boxes/GetShippingBoxes", c => store.ShippingBoxes());

            // Orders and picking
            Post(S + "getOrderCounts", c => store.OrderCounts(c.Session, c.Read<InventoryQuery>()));
            Post(S + "getOrderPaymentDates", c =>
            {
                var p = c.Read<OrderItemPayload>();
                return store.QueryOrderItems(c.Session, p.filterMode, p.inventoryQuery, 0, int.MaxValue).Select(oi => oi.Order.Value.PaymentDate).Where(d => d != null)
                    .Select(d => d.Value).Distinct().OrderBy(d => d).Skip(p.startIndex).Take(p.limit).ToList();
            });
            Post(S + "getOrderLocations", c =>
            {
                var p = c.Read<OrderItemPayload>();
                return store.QueryOrderItems(c.Session, p.filterMode, p.inventoryQuery, 0, int.MaxValue).Select(oi => oi.Item.Value?.WarehouseLocation)
                    .Distinct().OrderBy(l => l ?? "\uffff", StringComparer.Ordinal).Skip(p.startIndex).Take(p.limit).ToList();
            });
            Post(S + "unlockItemsByID", c => store.Unlock(c.Read<List<int>>()));
            Get(S + "unlockTrackablesByID", c => store.UnlockAll(c.Session));
            Get(S + "markOrderItemAs_awaitingPickup", c => store.MarkOrderItem(c.Session, c.Int("orderItemID"), OrderItemStatus.AwaitingPickup));
            Get(S + "markOrderItemAs_beingPicked", c => store.MarkOrderItem(c.Session, c.Int("orderItemID"), OrderItemStatus.BeingPicked));
            Route("PATCH", "GoodwillFindsFulfillment/UpdateGoodwillFindsFO", c => store.GoodwillFinds(c.Q("externalOrderID"), c.Q("status")));
            Post("GoodwillFindsFulfillment/CancelGoodwillFindsOrderItem", c =>
            {
                var p = c.Read<GWFCancelOrderItemPayload>();
                return store.GoodwillFinds(p.fulfillmentOrderID, $"Cancel {p.quantity} x {p.productCode}: {p.reason}");
            });

            // Activity and scan logs
            Get(S + "getUserActivityItemLogs", c => store.ItemActivity(c.Int("itemID")));
            Get(S + "getUserActivityContainerLogs", c => store.ContainerActivity(c.Int("containerID")));
            Post(S + "addScanLogEntry", c =>
            {
                store.ScanLog.AddRange(c.Read<List<ScanLogEntry>>() ?? new List<ScanLogEntry>());
                return true;
            });

            // Images
            Post("AuctionsImages/UploadImage", c =>
            {
                var p = c.Read<UploadImagePayload>();
                if (p?.Data?.RawBytes == null || p.Data.RawBytes.Length == 0) return new UploadImagePayload { Image = p?.Image, ExceptionMessage = "No image data was sent." };
                p.Image = store.AddImage(c.Session.UserName, p.Image, p.Data.RawBytes, p.Data.Extension, c.BaseUrl);
                if (p.Image.ProductID != null && store.Product(p.Image.ProductID.Value) != null) store.LogProductItems(c.Session, p.Image.ProductID.Value, UserActivityItem.Actions.Photographed);
                p.Data = null;
                return p;
            });
            Get("AuctionsImages/GetS3Image", c => store.ImageByName(c.Q("filename")));
            app.MapGet("/images/{**path}", async context =>
            {
                byte[] bytes;
                lock (store.Sync) bytes = store.ImageFile((string)context.Request.RouteValues["path"]);
                if (bytes == null) { context.Response.StatusCode = 404; return; }
                context.Response.ContentType = bytes.Length > 1 && bytes[0] == 0x89 && bytes[1] == (byte)'P' ? "image/png" : "image/jpeg";
                await context.Response.Body.WriteAsync(bytes);
            });

            // SellHound through the Web API
            Get("auctions/sellhound/get_token", c => store.FindUser(store.ClientUserName, c.Q("username")) is SeedUser u && u.Active && u.Password == c.Q("password") ? store.IssueSellHoundToken() : null);
            Post("auctions/sellhound/create_post", c => store.CreatePost(c.Session, c.Read<SellHoundCreatePostDatum>()));

            // Metadata (the routes MetadataServiceClient calls)
            Get("metadata/categories/timestamp", c => store.CategoriesUpdated);
            Get("metadata/categories", c => store.Categories(Enum.Parse<CategoryType>(c.Q("categoryType"), true)));
            Get("metadata/attributes", c => store.Attributes(Enum.Parse<CategoryType>(c.Q("categoryType"), true), c.Int("categoryID")));
            Get("metadata/attributes/all", c => store.Attributes(Enum.Parse<CategoryType>(c.Q("categoryType"), true)));
            Get("metadata/sellhound/motif", c => store.MotifUrl(c.Q("attributeID"), c.Q("value"), c.BaseUrl));
        }

        /// <summary>Runs a route for the bearer token's session and writes its answer as JSON (no body for null).</summary>
        private static async Task Handle(HttpContext context, Store store, Func<Call, object> handler)
        {
            var auth = context.Request.Headers.Authorization.ToString();
            var session = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? store.FromBearer(auth.Substring(7).Trim()) : null;
            if (session == null)
            {
                context.Response.StatusCode = 401;
                await Write(context, new { Message = "Authorization has been denied for this request." });
                return;
            }
            var call = new Call { Session = session, Request = context.Request, Body = await new StreamReader(context.Request.Body).ReadToEndAsync() };
            string json;
            try
            {
                lock (store.Sync)
                {
                    var result = handler(call);
                    json = result == null ? "" : JsonConvert.SerializeObject(result);
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"{context.Request.Method} {context.Request.Path}: {e.Message}");
                context.Response.StatusCode = e is FormatException || e is ArgumentNullException || e is JsonException ? 400 : 500;
                await Write(context, new { Message = "An error has occurred.", ExceptionMessage = e.Message });
                return;
            }
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(json);
        }

        private static Task Write(HttpContext context, object value)
        {
            context.Response.ContentType = "application/json; charset=utf-8";
            return context.Response.WriteAsync(JsonConvert.SerializeObject(value));
        }
    }
}
