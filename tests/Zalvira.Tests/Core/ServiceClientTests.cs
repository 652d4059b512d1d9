using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Xunit;
using Zalvira.WCF.Core;

namespace Zalvira.Tests.Core
{
    /// <summary>
    /// ServiceClient against a loopback Web API and token endpoint. Driven through a small subclass until
    /// AuctionServiceClient (008) builds; the owner wants these finally run through AuctionServiceClient.
    /// </summary>
    public sealed class ServiceClientTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        private readonly List<string> issued = new List<string>();
        private int expiresIn = 3600;

        private sealed class TestClient : ServiceClient<object>
        {
            public int ContractsBuilt;
            public TestClient(string baseUrl) : base(null)
            {
                WebAPIUrl = baseUrl + "api";
                WebAPIServiceIdentityServerGetToken = baseUrl + "connect/token";
                WebAPIServiceIdentityServerClientID = "id";
                WebAPIServiceIdentityServerClientSecret = "secret";
            }
            public TestClient(Func<object> factory) : base(factory) { }
            public object Contract => CurrentContract;
            public Task<R> Get<R>(string route, string query, bool logActivity = false) => ExecuteGet<R>(route, query, logActivity);
            public Task<R> Post<R>(string route, object body) => ExecutePost<R>(route, body);
            public Task<R> Run<R>(Func<R> method) => RunServiceMethodAsync(method);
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
                int status = 200;
                string answer;
                if (req.Url.AbsolutePath == "/connect/token")
                {
                    var form = HttpUtility.ParseQueryString(body);
                    if (form["grant_type"] == "password" && form["client_id"] == "id" && form["client_secret"] == "secret"
                        && form["client"] == "acme" && form["username"] == "jdoe" && form["password"] == "good")
                    {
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
                else if (req.Url.AbsolutePath == "/api/echo")
                {
                    answer = req.HttpMethod == "POST" ? body : $"\"{req.Url.Query}|{req.Headers["X-Log-Activity"]}\"";
                }
                else if (req.Url.AbsolutePath == "/api/null")
                {
                    answer = "null";
                }
                else
                {
                    status = 500;
                    answer = "{\"Message\":\"No product 42 in this account\"}";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        }

        private TestClient SignedIn(string password)
        {
            var client = new TestClient(baseUrl);
            client.SetCredentials("jdoe", "acme", password);
            return client;
        }

        [Theory]
        [InlineData("good", true)]
        [InlineData("bad", false)]
        public async Task TryAuthenticate_TrueOnlyForAcceptedCredentials(string password, bool accepted)
        {
            var client = SignedIn(password);

            Assert.Equal(accepted, await client.TryAuthenticateAsync());
            Assert.Equal(accepted, client.Neatoken?.HasBeenAuthenticated ?? false);
        }

        [Fact]
        public async Task GetAndPost_RoundTripWithBearer_NullBodyGivesNull()
        {
            var client = SignedIn("good");

            Assert.Equal("?itemID=7|true", await client.Get<string>("echo", "itemID=7", logActivity: true));
            Assert.Equal(new List<int> { 1, 2 }, await client.Post<List<int>>("echo", new List<int> { 1, 2 }));
            Assert.Null(await client.Get<List<int>>("null", null));
            Assert.Single(issued);
        }

        [Fact]
        public async Task ExpiredBearer_IsRenewed()
        {
            expiresIn = 1;
            var client = SignedIn("good");

            await client.Get<string>("echo", null);
            await Task.Delay(1100);
            Assert.Equal("|", await client.Get<string>("echo", null));
            Assert.Equal(2, issued.Count);
        }

        [Fact]
        public async Task Errors_HttpErrorCarriesServerMessage_RefusedSignInCannotAuthenticate()
        {
            var error = await Assert.ThrowsAsync<HttpRequestException>(() => SignedIn("good").Get<string>("missing", "id=42"));
            Assert.Equal("No product 42 in this account", error.Message);
            Assert.Equal(HttpStatusCode.InternalServerError, error.StatusCode);

            var refused = await Assert.ThrowsAsync<Exception>(() => SignedIn("bad").Get<string>("echo", null));
            Assert.Equal("Could not authenticate", refused.Message);
        }

        [Fact]
        public async Task RunServiceMethod_AuthenticatesFirst_FaultsReachCaller()
        {
            var client = SignedIn("good");

            Assert.Equal("jdoe", await client.Run(() => client.Neatoken.UserName));
            await Assert.ThrowsAsync<FaultException>(() => client.Run<int>(() => throw new FaultException("server fault")));
        }

        [Fact]
        public void Contract_BuiltOnceUntilInvalidated()
        {
            TestClient client = null;
            client = new TestClient(() => new object[] { ++client.ContractsBuilt });

            Assert.Same(client.Contract, client.Contract);
            client.InvalidateContract();
            Assert.Equal(2, ((object[])client.Contract)[0]);
        }
    }
}
