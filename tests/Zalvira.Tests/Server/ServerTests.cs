/*
 * Starts the server program in-process for each test class and drives the app's real service
 * clients against it. The tests cover sign-in and the token info it returns, shelving, barcode
 * lookups, orders over SOAP, the DirectLink photo upload and the metadata service. ServerFixture
 * holds the running app and its address, and it builds the settings and clients the job tests use.
 * InitializeAsync must finish before Url, ApiSettings or Client are used, and xUnit runs it before
 * the class's tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using MivoTec.Common;
using Xunit;
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Proxy;

namespace Zalvira.Tests.Server
{
    /// <summary>The server stand-in on a free loopback port, with its shipped seed.</summary>
    public sealed class ServerFixture : IAsyncLifetime
    {
        public WebApplication App;
        public string Url;

        public async Task InitializeAsync()
        {
            // Port 0 lets the operating system pick a free port, so the real address is known only
            // after StartAsync.
            App = Zalvira.Server.Program.Build("--urls", "http://127.0.0.1:0");
            await App.StartAsync();
            // The trailing slash is trimmed so that paths such as /auction can be appended
            // directly.
            Url = App.Urls.First().TrimEnd('/');
        }

        public Task DisposeAsync() => App.DisposeAsync().AsTask();

        /// <summary>
        /// The Web API and token endpoints live under this server's address, and secret can be
        /// changed to test a refused client.
        /// </summary>
        public Dictionary<string, string> ApiSettings(string secret = "YOUR_CLIENT_SECRET") => new Dictionary<string, string>
        {
            ["WebAPIServiceUrl"] = Url + "/2.61.0.5",
            ["WebAPIServiceIdentityServerGetToken"] = Url + "/connect/token",
            ["WebAPIServiceIdentityServerClientID"] = "YOUR_CLIENT_ID",
            ["WebAPIServiceIdentityServerClientSecret"] = secret,
        };

        /// <summary>The binding ServiceProxyFactory uses for a custom AuctionServiceAddress.</summary>
        public static Binding Soap11 => new CustomBinding(new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8), new HttpTransportBindingElement());

        /// <summary>
        /// Builds the auction client over the SOAP 1.1 binding to /auction and sets its credentials
        /// in the order user, client, password; it does not sign in by itself.
        /// </summary>
        public AuctionServiceClient Client(string user = "jdoe", string password = "Passw0rd!", string secret = "YOUR_CLIENT_SECRET")
        {
            var client = new AuctionServiceClient(() => new AuctionProxy(Soap11, new EndpointAddress(Url + "/auction")), true, ApiSettings(secret));
            client.SetCredentials(user, "acme", password);
            return client;
        }
    }

    /// <summary>The app's service clients against the server stand-in (stubs/Zalvira.Server).</summary>
    public sealed class ServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture server;

        public ServerTests(ServerFixture server) => this.server = server;

        [Theory]
        [InlineData("Passw0rd!", "YOUR_CLIENT_SECRET", true)]
        [InlineData("wrong", "YOUR_CLIENT_SECRET", false)]
        [InlineData("Passw0rd!", "wrong", false)]
        public async Task SignIn_GivesTheUsersNeatoken_AndRefusesAWrongPasswordOrSecret(string password, string secret, bool accepted)
        {
            var client = server.Client(password: password, secret: secret);

            // A wrong password or a wrong client secret both give false and leave Neatoken null.
            Assert.Equal(accepted, await client.TryAuthenticateAsync());
            if (accepted)
            {
                // The token info from a successful sign-in carries the installed modules, the
                // minimum Android version, the permissions and the marketplace sandbox flags.
                Assert.Contains(AppModuleType.Auctions, client.Neatoken.Info.AppModulesInstalled);
                Assert.Equal("1.0.0", client.Neatoken.Info.MinimumRequiredVersionAndroid.Value);
                Assert.True(client.CheckPermissions(UserPermission.ListLiveWithoutReview));
                Assert.False(client.IsMarketplaceInSandbox(MarketplaceTypes.eBay));
            }
            else
            {
                Assert.Null(client.Neatoken);
            }
        }

        [Fact]
        public async Task Shelving_StoresTheItemsLocation_AndReadsItBack()
        {
            var client = server.Client();
            string path = await client.GetWarehousePathAsync("W-B01-02");

            var shelved = await client.SetItemWarehouseLocationAsync(new AuctionItemBarcode(1002), path);
            var read = await client.GetItemAsync(new AuctionItemBarcode(1002));

            // The location barcode W-B01-02 maps to the path B01, tab, 02.
            Assert.Equal("B01\t02", path);
            Assert.Equal(path, shelved.WarehouseLocation);
            Assert.Equal(path, read.WarehouseLocation);
            // The item read back is the same object found in its product's item list, so the
            // client links item and product both ways.
            Assert.Same(read, read.Product.Items.Value.Single());
            // Storing the location logs a Shelved activity, and that is the log's first entry.
            Assert.Equal(UserActivityItem.Actions.Shelved, (await client.GetActivityLogAsync(read)).First().Action);
            // An unknown location barcode gives a null path rather than an error, while storing a
            // text that is not a path throws with the message checked next.
            Assert.Null(await client.GetWarehousePathAsync("Z99"));
            Assert.Equal("\"A01\" is not a warehouse location.", (await Assert.ThrowsAsync<Exception>(() => client.SetItemWarehouseLocationAsync(new AuctionItemBarcode(1002), "A01"))).Message);
        }

        [Fact]
        public async Task UnknownBarcodes_TakeTheNotFoundPath()
        {
            var client = server.Client();

            var missing = await Assert.ThrowsAsync<Exception>(() => client.GetItemAsync(new AuctionItemBarcode(999999)));

            // The number is shown as a barcode, so 999999 becomes NS41-999999, just as 1001
            // appears as NS41-001001 elsewhere.
            Assert.Equal("Item NS41-999999 not found", missing.Message);
            // The string overload returns null for an unknown barcode and also finds items by an
            // external barcode.
            Assert.Null(await client.GetItemAsync("0000000000000"));
            Assert.Equal(1004, (await client.GetItemAsync("0074101000123")).ItemID);
        }

        [Fact]
        public async Task Orders_AreReadAndPackedThroughSoap()
        {
            var client = server.Client();

            // The order holding item 1007 is loaded, every item is set to Packed and the packer is
            // named, and then the order is saved and read back by its number 5002.
            var order = await client.GetOrderByItemIDAsync(new AuctionItemBarcode(1007), true);
            foreach (var orderItem in order.Items) orderItem.Status = OrderItemStatus.Packed;
            order.PackedBy = client.Username;
            await client.UpdateOrderAsync(order);
            var read = await client.GetOrderAsync(5002);

            Assert.Equal(new int?[] { 1002, 1007 }, order.Items.Select(i => i.ItemID));
            Assert.Equal("Nike Air Max 90 Men's Running Shoes White Size 10", order.Items[0].Item.Value.Product.Title);
            Assert.Equal("jdoe", read.PackedBy);
            Assert.All(read.Items, i => Assert.Equal(OrderItemStatus.Packed, i.Status));
            // An unknown order comes back as a SOAP fault whose message names the number.
            Assert.Equal("Order 4242 was not found.", (await Assert.ThrowsAsync<FaultException>(() => client.GetOrderAsync(4242))).Message);
        }

        [Fact]
        public async Task DirectLink_OpensTheScannedItem_AndAddsTheUploadedPhotoToItsProduct()
        {
            var directLink = new DirectLinkServiceClient(() => new DirectLinkProxy(ServerFixture.Soap11, new EndpointAddress(server.Url + "/directlink")));
            byte[] photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

            // Scanning for photography accepts only item 1005 here; the scans of the unknown item
            // and of 1001 are refused.
            Assert.False(await directLink.ScanItemForPhotographyAsync(new AuctionItemBarcode(999999)));
            Assert.True(await directLink.ScanItemForPhotographyAsync(new AuctionItemBarcode(1005)));
            Assert.False(await directLink.ScanItemForPhotographyAsync(new AuctionItemBarcode(1001)));
            // The upload goes to the item last accepted for photography, so the refused scan of
            // 1001 did not replace 1005 as the target.
            await directLink.UploadListingImageDataAsync(new ProductImageData("png", photo));

            // Product 5 now has exactly one image, and its URL serves back the uploaded bytes
            // unchanged.
            var image = (await server.Client().GetProductAsync(ProductID.FromInt(5))).Images.Value.Single();
            Assert.Equal(photo, await new HttpClient().GetByteArrayAsync(image.ImageUrl));
        }

        [Fact]
        public async Task Metadata_ServesTheCategoryTreesAndMotifs()
        {
            var metadata = new MetadataServiceClient(() => null, server.ApiSettings());
            metadata.SetCredentials("jdoe", "acme", "Passw0rd!");

            // The category trees are flattened so that category 11483 is found exactly once at any
            // depth.
            var jeans = (await metadata.GetCategoriesAsync(CategoryType.Ebay)).SelectMany(c => c.FlattenTree()).Single(c => c.CategoryID == 11483);
            var attributes = await metadata.GetCategoryAttributesAsync(jeans);
            // The motif URL depends on the category ID text and a color, and an unknown color
            // gives null.
            string motif = await metadata.GetSellHoundMotifUrl("103", "Blue");

            Assert.Equal("Clothing, Shoes & Accessories > Men's Clothing > Men's Jeans", jeans.Breadcrumb);
            Assert.Contains(attributes, a => a.Name == "Color" && a.Values.Any(v => v.Value == "Blue"));
            Assert.NotEmpty(await new HttpClient().GetByteArrayAsync(motif));
            Assert.Null(await metadata.GetSellHoundMotifUrl("103", "Purple"));
        }
    }
}
