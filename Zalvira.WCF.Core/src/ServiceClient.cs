using MivoTec.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Zalvira.WCF.Core
{
    /// <summary>
    /// Base of the service clients. WCF calls go through a contract built from the factory on first use and run
    /// with the Neatoken (the session from OnAuthenticate). Web API calls go to WebAPIUrl as JSON and carry a
    /// bearer token from the identity server, obtained with the same credentials and renewed when it expires.
    /// </summary>
    public class ServiceClient<T> : IServiceClient
    {
        public static readonly string ExceptionMessage_ExpiredTokenIncorrectTimezone =
            "The sign-in expired as soon as it was issued. Check the device's date, time and time zone.";

        private const int defaultTimeoutSeconds = 100;
        private static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly Func<T> contractFactory;
        private readonly object contractLock = new object();
        private T contract;
        private readonly SemaphoreSlim authLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim accessTokenLock = new SemaphoreSlim(1, 1);
        private string accessToken;
        private DateTime accessTokenExpires;
        private string clientUsername;
        protected string username;
        protected string password;

        protected ServiceClient(Func<T> contractFactory)
        {
            this.contractFactory = contractFactory;
        }

        public string WebAPIUrl { get; set; }
        public string WebAPIServiceIdentityServerGetToken { get; set; }
        public string WebAPIServiceIdentityServerClientID { get; set; }
        public string WebAPIServiceIdentityServerClientSecret { get; set; }

        /// <summary>
        /// Null until authenticated.
        /// </summary>
        public Neatoken Neatoken { get; private set; }

        public string Username => username;

        protected T CurrentContract
        {
            get
            {
                lock (contractLock)
                {
                    if (contract == null)
                    {
                        contract = contractFactory();
                    }
                    return contract;
                }
            }
        }

        /// <summary>
        /// Drops the contract, so the next call builds one from the current settings.
        /// </summary>
        public void InvalidateContract()
        {
            lock (contractLock)
            {
                (contract as ICommunicationObject)?.Abort();
                contract = default;
            }
        }

        /// <summary>
        /// Stores the credentials and forgets the tokens issued for the previous ones.
        /// </summary>
        public void SetCredentials(string user, string clientUser, string pwd)
        {
            username = user;
            clientUsername = clientUser;
            password = pwd;
            Neatoken = null;
            accessToken = null;
        }

        /// <summary>
        /// True with a valid Neatoken (signing in when there is none or it has expired); false when no credentials
        /// are set or they are refused. Any other failure throws.
        /// </summary>
        public async Task<bool> TryAuthenticateAsync()
        {
            await authLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (Neatoken != null && Neatoken.HasBeenAuthenticated && !Neatoken.HasExpired)
                {
                    return true;
                }
                if (await GetAccessTokenAsync(null).ConfigureAwait(false) == null)
                {
                    return false;
                }

                string user = username, clientUser = clientUsername, pwd = password;
                Neatoken token = await Task.Run(() => OnAuthenticate(user, clientUser, pwd)).ConfigureAwait(false);
                if (token == null || !token.HasBeenAuthenticated)
                {
                    return false;
                }
                if (token.HasExpired)
                {
                    // Issued a moment ago, so the device clock or time zone is wrong.
                    throw new Exception(ExceptionMessage_ExpiredTokenIncorrectTimezone);
                }

                Neatoken = token;
                return true;
            }
            finally
            {
                authLock.Release();
            }
        }

        /// <summary>
        /// Called once the identity server has accepted the credentials. This default session carries the
        /// credentials and lasts as long as the bearer token; clients with a session service override it.
        /// </summary>
        protected virtual Neatoken OnAuthenticate(string username, string clientUsername, string password)
        {
            return new Neatoken(username, clientUsername, password) { HasBeenAuthenticated = true, Expires = accessTokenExpires.ToLocalTime() };
        }

        public bool CheckPermissions(UserPermission permission)
        {
            var permissions = Neatoken?.Info.UserPermissions;
            return permissions != null && permissions.HasValue && permissions.Value != null && permissions.Value.Contains(permission);
        }

        public bool IsMarketplaceInSandbox(MarketplaceTypes marketplaceType)
        {
            return Neatoken?.Marketplaces.Any(m => m.MarketplaceType == marketplaceType && m.IsSandbox) ?? false;
        }

        /// <summary>
        /// True when the session's token belongs to another user than the one who signed in.
        /// </summary>
        public bool IsImpersonating()
        {
            return Neatoken != null && !string.Equals(Neatoken.UserName, username, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs a synchronous contract call on the thread pool once authenticated. Faults reach the caller; a
        /// contract left faulted is dropped so the next call builds a new one.
        /// </summary>
        protected async Task<R> RunServiceMethodAsync<R>(Func<R> method)
        {
            if (!await TryAuthenticateAsync().ConfigureAwait(false))
            {
                throw new Exception("Could not authenticate");
            }
            try
            {
                return await Task.Run(method).ConfigureAwait(false);
            }
            catch
            {
                lock (contractLock)
                {
                    if (contract is ICommunicationObject c && c.State == CommunicationState.Faulted)
                    {
                        c.Abort();
                        contract = default;
                    }
                }
                throw;
            }
        }

        protected Task RunServiceMethodAsync(Action method)
        {
            return RunServiceMethodAsync(() => { method(); return true; });
        }

        /// <summary>
        /// GET {WebAPIUrl}/{route}?{query}. logActivity asks the server to record the user's activity (header
        /// X-Log-Activity: true); logTime is how many seconds the call may take. An empty or null body gives default(R).
        /// </summary>
        protected async Task<R> ExecuteGet<R>(string route, string query = null, bool logActivity = false, int logTime = defaultTimeoutSeconds)
        {
            using (var response = await SendAsync(HttpMethod.Get, route, query, null, logActivity, logTime).ConfigureAwait(false))
            {
                return await ReadAsync<R>(response).ConfigureAwait(false);
            }
        }

        protected async Task<R> ExecutePost<R>(string route, object body, bool logActivity = false)
        {
            using (var response = await SendAsync(HttpMethod.Post, route, null, JsonConvert.SerializeObject(body), logActivity, defaultTimeoutSeconds).ConfigureAwait(false))
            {
                return await ReadAsync<R>(response).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// PATCH with no body; the parameters travel in the query.
        /// </summary>
        protected async Task<R> ExecutePatch<R>(string route, string query = null)
        {
            using (var response = await SendAsync(HttpMethod.Patch, route, query, null, false, defaultTimeoutSeconds).ConfigureAwait(false))
            {
                return await ReadAsync<R>(response).ConfigureAwait(false);
            }
        }

        protected async Task<Stream> ExecuteGetStream(string route, string query)
        {
            using (var response = await SendAsync(HttpMethod.Get, route, query, null, false, defaultTimeoutSeconds).ConfigureAwait(false))
            {
                return new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
            }
        }

        private static async Task<R> ReadAsync<R>(HttpResponseMessage response)
        {
            string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            return string.IsNullOrWhiteSpace(body) ? default : JsonConvert.DeserializeObject<R>(body, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
        }

        /// <summary>
        /// Sends with the bearer token; a 401 renews the token once. Any other error status throws.
        /// </summary>
        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string route, string query, string json, bool logActivity, int waitSeconds)
        {
            string uri = $"{WebAPIUrl?.TrimEnd('/')}/{route}" + (string.IsNullOrEmpty(query) ? "" : "?" + query);
            string rejected = null;
            while (true)
            {
                string token = await GetAccessTokenAsync(rejected).ConfigureAwait(false) ?? throw new Exception("Could not authenticate");
                var request = new HttpRequestMessage(method, uri);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                if (logActivity)
                {
                    request.Headers.Add("X-Log-Activity", "true");
                }
                if (json != null)
                {
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }

                var response = await SendAsync(request, waitSeconds).ConfigureAwait(false);
                if (response.StatusCode == HttpStatusCode.Unauthorized && rejected == null)
                {
                    response.Dispose();
                    rejected = token;
                    continue;
                }
                await EnsureSuccessAsync(response).ConfigureAwait(false);
                return response;
            }
        }

        /// <summary>
        /// Signs in at WebAPIServiceIdentityServerGetToken unless a bearer token is held that has not expired
        /// (nor is the one just rejected). The request is an OAuth2 password grant, a form with grant_type=password,
        /// client_id, client_secret, client (the client account), username and password; the answer is JSON
        /// {access_token, expires_in (seconds)}. Null when no credentials are set or the server answers 400/401.
        /// </summary>
        private async Task<string> GetAccessTokenAsync(string rejected)
        {
            await accessTokenLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (accessToken != null && accessToken != rejected && DateTime.UtcNow < accessTokenExpires)
                {
                    return accessToken;
                }
                accessToken = null;
                if (username == null || password == null)
                {
                    return null;
                }

                var request = new HttpRequestMessage(HttpMethod.Post, WebAPIServiceIdentityServerGetToken)
                {
                    Content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        ["grant_type"] = "password",
                        ["client_id"] = WebAPIServiceIdentityServerClientID,
                        ["client_secret"] = WebAPIServiceIdentityServerClientSecret,
                        ["client"] = clientUsername,
                        ["username"] = username,
                        ["password"] = password,
                    })
                };
                using (var response = await SendAsync(request, defaultTimeoutSeconds).ConfigureAwait(false))
                {
                    if (response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        return null;
                    }
                    await EnsureSuccessAsync(response).ConfigureAwait(false);

                    var answer = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    int expiresIn = (int?)answer["expires_in"] ?? 0;
                    // Renewed a little early, so a token does not expire between the check and the call.
                    accessTokenExpires = expiresIn > 0 ? DateTime.UtcNow.AddSeconds(expiresIn * 0.9) : DateTime.MaxValue;
                    return accessToken = (string)answer["access_token"];
                }
            }
            finally
            {
                accessTokenLock.Release();
            }
        }

        private static async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, int waitSeconds)
        {
            using (request)
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(waitSeconds)))
            {
                try
                {
                    return await http.SendAsync(request, cts.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    throw new TimeoutException($"{request.Method} {request.RequestUri} got no answer within {waitSeconds} s.");
                }
            }
        }

        /// <summary>
        /// Throws with the server's message: a JSON string, the ExceptionMessage/Message/detail/title of a JSON
        /// object, or the plain text; with no body, the status code.
        /// </summary>
        private static async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            string body = (await response.Content.ReadAsStringAsync().ConfigureAwait(false)).Trim();
            string message = body;
            try
            {
                JToken json = JToken.Parse(body);
                message = json is JObject o
                    ? new[] { "ExceptionMessage", "Message", "detail", "title" }.Select(n => o.GetValue(n, StringComparison.OrdinalIgnoreCase)?.ToString()).FirstOrDefault(m => !string.IsNullOrEmpty(m)) ?? body
                    : json.Type == JTokenType.String ? (string)json : body;
            }
            catch (JsonReaderException)
            {
            }

            if (string.IsNullOrEmpty(message))
            {
                message = $"Response status code does not indicate success: {(int)response.StatusCode} ({response.ReasonPhrase}).";
            }
            response.Dispose();
            throw new HttpRequestException(message, null, response.StatusCode);
        }
    }
}
