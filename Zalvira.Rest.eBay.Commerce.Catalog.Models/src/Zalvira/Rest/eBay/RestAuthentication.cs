/*
 * Exchanges a stored eBay refresh token for an OAuth access token and returns a CatalogClient for
 * the catalog v1 API that authenticates with it. RestAuthentication holds separate sandbox and
 * production credentials and base URLs, and IsSandbox picks which set every request uses.
 * GetCatalogClientAsync is the entry point: it requires RefreshToken, calls the token endpoint
 * only while AccessToken is empty, and otherwise reuses the cached value. The JSON token response
 * is deserialized into EBayToken, whose error field marks a failed exchange.
 */
using Microsoft.Rest;
using Zalvira.Rest.eBay.Commerce.Catalog;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Zalvira.Rest.eBay
{
    /// <summary>
    /// Property names are lowercase with underscores so Json.NET can match them to the token
    /// response's JSON field names.
    /// </summary>
    class EBayToken
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
        public string refresh_token { get; set; }
        public int refresh_token_expires_in { get; set; }
        public string token_type { get; set; }

        /// <summary>
        /// Left null on a successful response; a non-null value is what the refresh path treats as
        /// failure.
        /// </summary>
        public string error { get; set; }
        public string error_description { get; set; }
    }

    public class RestAuthentication
    {
        public string RefreshToken { get; set; }
        public string AccessToken { get; set; }

        //sandbox settings
        public string Sandbox_Endpoint { get; set; } = "https://api.sandbox.ebay.com";
        public string Sandbox_RuName { get; set; } = "YOUR_SANDBOX_RUNAME";
        public string Sandbox_ClientID { get; set; } = "YOUR_SANDBOX_CLIENT_ID";
        public string Sandbox_ClientSecret { get; set; } = "YOUR_SANDBOX_CLIENT_SECRET";

        //prod settings
        public string Prod_Endpoint { get; set; } = "https://api.ebay.com";
        public string Prod_RuName { get; set; } = "YOUR_PROD_RUNAME";
        public string Prod_ClientID { get; set; } = "YOUR_PROD_CLIENT_ID";
        public string Prod_ClientSecret { get; set; } = "YOUR_PROD_CLIENT_SECRET";

        public bool IsSandbox { get; set; } = true;

        public RestAuthentication(string refreshToken, bool isSandbox)
        {
            this.RefreshToken = refreshToken;
            this.IsSandbox = isSandbox;
        }

        public async Task<CatalogClient> GetCatalogClientAsync()
        {
            if (string.IsNullOrEmpty(this.RefreshToken))
                throw new Exception("Refresh token must be set");

            // A token already held is reused, so the token endpoint is called only on the first
            // request or after AccessToken is cleared.
            if (string.IsNullOrEmpty(this.AccessToken))
            {
                await GetNewAccessTokenFromRefreshToken();
            }
            // A response with neither error nor access_token gets past the refresh step, so this
            // check catches it.
            if (string.IsNullOrEmpty(this.AccessToken))
                throw new Exception("Could not get fresh access token must be set");

            var refreshTokenCreds = new TokenCredentials(AccessToken);
            CatalogClient client = new CatalogClient(new Uri((IsSandbox ? Sandbox_Endpoint : Prod_Endpoint) + "/commerce/catalog/v1"), refreshTokenCreds);
            return client;
        }

        async Task GetNewAccessTokenFromRefreshToken()
        {
            // codeType becomes the form key, so the body carries grant_type=refresh_token,
            // refresh_token=<token> and redirect_uri.
            var info = await GetUserAccessTokenAsync(RefreshToken, "refresh_token", "refresh_token");
            if (info.error != null)
                throw new Exception(info.error + "\r\n" + info.error_description);

            this.AccessToken = info.access_token;
        }

        async Task<EBayToken> GetUserAccessTokenAsync(string code, string grantType, string codeType)
        {
            string clientID = IsSandbox ? Sandbox_ClientID : Prod_ClientID;
            string clientSecret = IsSandbox ? Sandbox_ClientSecret : Prod_ClientSecret;
            // The Basic header value is the UTF-8 Base64 of "clientID:clientSecret".
            var authHeaderValue = Base64Encode(clientID + ":" + clientSecret);

            var httpClient = new System.Net.Http.HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authHeaderValue);

            var content = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", grantType },
                { codeType, code },
                { "redirect_uri", IsSandbox ? Sandbox_RuName : Prod_RuName }
            });

            string url = (IsSandbox ? Sandbox_Endpoint : Prod_Endpoint) + "/identity/v1/oauth2/token";

            var response = await httpClient.PostAsync(url, content);

            // The body is deserialized whatever the HTTP status, so failures surface through
            // EBayToken.error rather than an exception here.
            string jsonResponse = await response.Content.ReadAsStringAsync();
            EBayToken token = JsonConvert.DeserializeObject<EBayToken>(jsonResponse);

            return token;
        }

        /// <summary>
        /// For example, "a:b" encodes to "YTpi".
        /// </summary>
        public string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }
    }
}
