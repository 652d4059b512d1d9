using System.Net.Http;

namespace Zalvira.Biz.Common
{
    /// <summary>
    /// The one HttpClient shared by image downloads and the SellHound calls.
    /// </summary>
    public static class HttpClientHelper
    {
        public static readonly HttpClient httpClient = new HttpClient();

        public static HttpClient Current => httpClient;
    }
}
