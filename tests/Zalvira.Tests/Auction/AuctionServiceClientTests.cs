using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction;

namespace Zalvira.Tests.Auction
{
    /// <summary>
    /// AuctionServiceClient against a loopback Web API whose update_item_location knows no item.
    /// </summary>
    public sealed class AuctionServiceClientTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<string> locationRequests = new List<string>();
        private readonly AuctionServiceClient client;

        public AuctionServiceClientTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string baseUrl = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            _ = ServeAsync();
            client = new AuctionServiceClient(() => null, false, new Dictionary<string, string>
            {
                ["WebAPIServiceUrl"] = baseUrl + "api",
                ["WebAPIServiceIdentityServerGetToken"] = baseUrl + "connect/token",
                ["WebAPIServiceIdentityServerClientID"] = "id",
                ["WebAPIServiceIdentityServerClientSecret"] = "secret",
            });
            client.SetCredentials("jdoe", "acme", "good");
        }

        public void Dispose() => listener.Close();

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                string answer = "{\"access_token\":\"T\",\"expires_in\":3600}";
                if (ctx.Request.Url.AbsolutePath == "/api/auctions/service/update_item_location")
                {
                    lock (locationRequests) locationRequests.Add(body);
                    answer = $"{{\"ExceptionMessage\":\"Item {JObject.Parse(body)["Barcode"]["ItemID"]} not found\"}}";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        [Fact]
        public async Task ShelvingAnUnknownItem_IsRefused()
        {
            var unscanned = await Assert.ThrowsAsync<Exception>(() => client.SetItemWarehouseLocationAsync(new AuctionItemBarcode(0), "A\t1"));
            Assert.Equal("No item was scanned, please try again", unscanned.Message);
            Assert.Empty(locationRequests);

            var unknown = await Assert.ThrowsAsync<Exception>(() => client.SetItemWarehouseLocationAsync(new AuctionItemBarcode(99), "A\t1"));
            Assert.Equal("Item 99 not found", unknown.Message);
            Assert.Equal("A\t1", (string)JObject.Parse(Assert.Single(locationRequests))["WarehouseLocation"]);
        }
    }
}
