/*
 * Tests AuctionServiceClient's Web API and contract paths against an HttpListener on a free
 * loopback port. ServeAsync issues numbered bearer tokens for one accepted credential set, refuses
 * with 401 any other request whose Authorization header is not the newest token, and logs each
 * service call into requests. Each log entry holds the route and query, the X-Log-Activity header
 * and the body, separated by '|'. SignedIn builds a client whose contract factory counts builds in
 * contractsBuilt and returns a RecordingContract proxy. A test changes expiresIn before signing in
 * to force token renewal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Core;

namespace Zalvira.Tests.Core
{
    /// <summary>
    /// ServiceClient as AuctionServiceClient runs it, against a loopback Web API and token endpoint, with a
    /// contract that records the calls made through it.
    /// </summary>
    public sealed class ServiceClientTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        /// <summary>
        /// Tokens handed out, in order. Only the last one is accepted as bearer.
        /// </summary>
        private readonly List<string> issued = new List<string>();
        private readonly List<string> requests = new List<string>();
        /// <summary>
        /// Lifetime in seconds put into each token answer. A test sets it to 1 so the bearer
        /// expires during the test.
        /// </summary>
        private int expiresIn = 3600;
        private int contractsBuilt;

        /// <summary>The auction contract: GetOrder answers with the order and the caller's user, 0 faults.</summary>
        public class RecordingContract : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Reads the arguments as GetOrder passes them: the token first, the order ID
                // second. An ID of 0 throws a FaultException, so a test can see a fault reach the
                // caller.
                int orderID = (int)args[1];
                if (orderID == 0) throw new FaultException("server fault");
                return new Order { OrderID = orderID, ShippingName = ((NeatokenSlim)args[0]).UserName };
            }
        }

        public ServiceClientTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            baseUrl = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            listener.Prefixes.Add(baseUrl);
            listener.Start();
            _ = ServeAsync();
        }

        public void Dispose() => listener.Close();

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                var req = ctx.Request;
                string body = new StreamReader(req.InputStream).ReadToEnd();
                // Service routes are logged without their common prefix, so an entry starts like
                // get_item_externalbarcode?externalBarcode=...
                string route = req.Url.AbsolutePath.Replace("/api/auctions/service/", "");
                int status = 200;
                string answer = "null";
                if (req.Url.AbsolutePath == "/connect/token")
                {
                    var form = HttpUtility.ParseQueryString(body);
                    // Only this exact set is accepted. The password 'bad' gets 400 with
                    // invalid_grant, which the client must treat as a failed sign-in.
                    if (form["grant_type"] == "password" && form["client_id"] == "id" && form["client_secret"] == "secret"
                        && form["client"] == "acme" && form["username"] == "jdoe" && form["password"] == "good")
                    {
                        // Names run T0, T1, T2 and so on, so a renewed token differs from the old
                        // one and the header check below tells them apart.
                        lock (issued) issued.Add("T" + issued.Count);
                        answer = $"{{\"access_token\":\"{issued[^1]}\",\"expires_in\":{expiresIn}}}";
                    }
                    else
                    {
                        status = 400;
                        answer = "{\"error\":\"invalid_grant\"}";
                    }
                }
                else if (req.Headers["Authorization"] != "Bearer " + (issued.Count > 0 ? issued[^1] : "-"))
                {
                    status = 401;
                    answer = "";
                }
                else if (req.Url.AbsolutePath == "/api/Authentication/GetToken")
                {
                    // Answers the client's token lookup with an authenticated token that expires
                    // in an hour.
                    answer = JsonConvert.SerializeObject(new Neatoken("jdoe", "acme", "good") { HasBeenAuthenticated = true, Expires = DateTime.Now.AddHours(1) });
                }
                else
                {
                    // Locked because the tests read this list while the server loop runs on
                    // another task.
                    lock (requests) requests.Add($"{route}{req.Url.Query}|{req.Headers["X-Log-Activity"]}|{body}");
                    if (route == "addScanLogEntry") answer = "true";
                    else if (route == "update_item_location") answer = $"{{\"ExceptionMessage\":\"Item {JObject.Parse(body)["Barcode"]["ItemID"]} not found\"}}";
                    else if (route == "get_item")
                    {
                        // A 500 whose body has a Message field, to check that the client surfaces
                        // the server's text.
                        status = 500;
                        answer = "{\"Message\":\"No product 42 in this account\"}";
                    }
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private AuctionServiceClient SignedIn(string password)
        {
            // Each call of the factory counts one contract build.
            var client = new AuctionServiceClient(() => { contractsBuilt++; return DispatchProxy.Create<IAuctionContract, RecordingContract>(); }, false, new Dictionary<string, string>
            {
                ["WebAPIServiceUrl"] = baseUrl + "api",
                ["WebAPIServiceIdentityServerGetToken"] = baseUrl + "connect/token",
                ["WebAPIServiceIdentityServerClientID"] = "id",
                ["WebAPIServiceIdentityServerClientSecret"] = "secret",
            });
            client.SetCredentials("jdoe", "acme", password);
            return client;
        }

        [Theory]
        [InlineData("good", true)]
        [InlineData("bad", false)]
        public async Task TryAuthenticate_TrueOnlyForAcceptedCredentials(string password, bool accepted)
        {
            var client = SignedIn(password);

            // For 'bad' the token endpoint answers 400, so TryAuthenticate returns false and
            // leaves no authenticated Neatoken.
            Assert.Equal(accepted, await client.TryAuthenticateAsync());
            Assert.Equal(accepted, client.Neatoken?.HasBeenAuthenticated ?? false);
        }

        [Fact]
        public async Task GetAndPost_RoundTripWithBearer_NullBodyGivesNull()
        {
            var client = SignedIn("good");

            Assert.Null(await client.GetItemAsync("0074 101"));
            await client.AddScanLogEntries(new List<ScanLogEntry> { new ScanLogEntry { Barcode = "NS41-000007" } });
            // The space in the barcode is form-encoded as '+', X-Log-Activity is true for this
            // call, and the body part is empty.
            Assert.Equal("get_item_externalbarcode?externalBarcode=0074+101|true|", requests[0]);
            Assert.Equal("NS41-000007", (string)JArray.Parse(requests[1].Split('|')[2])[0]["Barcode"]);
            // Both calls share the one token fetched for the first call.
            Assert.Single(issued);
        }

        [Fact]
        public async Task ExpiredBearer_IsRenewed()
        {
            expiresIn = 1;
            var client = SignedIn("good");

            await client.AddScanLogEntries(new List<ScanLogEntry>());
            // Waits past the one-second lifetime, so the second call must fetch a new token. With
            // the old one the server would answer 401.
            await Task.Delay(1100);
            await client.AddScanLogEntries(new List<ScanLogEntry>());
            Assert.Equal(2, requests.Count);
            // Checked as at least two, which holds however many renewals the client makes.
            Assert.True(issued.Count >= 2);
        }

        [Fact]
        public async Task Errors_HttpErrorCarriesServerMessage_RefusedSignInCannotAuthenticate_UnknownItemRefused()
        {
            // get_item answers 500, and the exception's message is the Message field of the body,
            // not a generic status text.
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => SignedIn("good").GetItemAsync(new AuctionItemBarcode(42)));
            Assert.Equal("No product 42 in this account", error.Message);
            Assert.Equal(HttpStatusCode.InternalServerError, error.StatusCode);

            // With a wrong password the service call fails with the client's sign-in message.
            var refused = await Assert.ThrowsAsync<Exception>(() => SignedIn("bad").GetOrderAsync(5));
            Assert.Equal("Could not authenticate", refused.Message);

            // Item ID 0 is refused with this message.
            var unscanned = await Assert.ThrowsAsync<Exception>(() => SignedIn("good").SetItemWarehouseLocationAsync(new AuctionItemBarcode(0), "A\t1"));
            Assert.Equal("No item was scanned, please try again", unscanned.Message);
            var unknown = await Assert.ThrowsAsync<Exception>(() => SignedIn("good").SetItemWarehouseLocationAsync(new AuctionItemBarcode(99), "A\t1"));
            Assert.Equal("Item 99 not found", unknown.Message);
            // The tab in the location reaches the server unchanged in the JSON body.
            Assert.Equal("A\t1", (string)JObject.Parse(requests[^1].Split('|')[2])["WarehouseLocation"]);
        }

        [Fact]
        public async Task ServiceMethods_AuthenticateFirst_FaultsReachCaller_ContractBuiltOnceUntilInvalidated()
        {
            var client = SignedIn("good");

            Assert.Equal("jdoe", (await client.GetOrderAsync(5)).ShippingName);
            await Assert.ThrowsAsync<FaultException>(() => client.GetOrderAsync(0));
            await client.GetOrderAsync(6);
            // The fault at order 0 did not force a new contract: three calls, one build.
            Assert.Equal(1, contractsBuilt);
            client.InvalidateContract();
            await client.GetOrderAsync(7);
            // After InvalidateContract, the next call builds exactly one more.
            Assert.Equal(2, contractsBuilt);
        }
    }
}
