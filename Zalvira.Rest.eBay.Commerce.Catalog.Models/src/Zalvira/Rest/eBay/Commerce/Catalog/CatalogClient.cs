/*
 * Sends eBay Commerce Catalog requests. Each public method checks its required arguments,
 * assembles the path and query values and hands them to SendAsync. SendAsync builds the URL and
 * headers, lets the credentials process the request, sends it through the base class's HttpClient
 * and turns the answer into an HttpOperationResponse. Methods that take a marketplace and a
 * language forward them. GetProduct and Search pass null for both, so neither header is sent on
 * those calls. The constructor binds the credentials to this client before any call can be made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Microsoft.Rest.Serialization;
using Newtonsoft.Json;
using Zalvira.Rest.eBay.Commerce.Catalog.Models;

namespace Zalvira.Rest.eBay.Commerce.Catalog
{
    /// <summary>
    /// ICatalogClient over HTTP: requests go to BaseUri with the credentials' bearer token; the
    /// marketplace and language travel as the X-EBAY-C-MARKETPLACE-ID and Accept-Language headers.
    /// </summary>
    public class CatalogClient : ServiceClient<CatalogClient>, ICatalogClient
    {
        public CatalogClient(Uri baseUri, ServiceClientCredentials credentials)
        {
            // Both arguments are required, so a null throws at construction rather than on the
            // first request.
            BaseUri = baseUri ?? throw new ArgumentNullException(nameof(baseUri));
            Credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
            // Gives the credentials object this client before any request is processed in
            // SendAsync.
            Credentials.InitializeServiceClient(this);
        }

        /// <summary>
        /// Settable, and SendAsync reads it on every call, so later requests follow a changed
        /// address.
        /// </summary>
        public Uri BaseUri { get; set; }

        public ServiceClientCredentials Credentials { get; }

        public Task<HttpOperationResponse<ChangeRequest>> GetChangeRequestWithHttpMessagesAsync(string xEBAYCMARKETPLACEID, string changeRequestId, string acceptLanguage = null, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            // Thrown directly rather than inside the returned task, because the method is not
            // async. The id is escaped so a "/" stays within one path segment: "a/b" becomes
            // "a%2Fb".
            if (changeRequestId == null) throw new ValidationException(ValidationRules.CannotBeNull, nameof(changeRequestId));
            return SendAsync<ChangeRequest>(HttpMethod.Get, $"change_request/{Uri.EscapeDataString(changeRequestId)}", null, xEBAYCMARKETPLACEID, acceptLanguage, null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<GetChangeRequestsResponse>> GetChangeRequestsWithHttpMessagesAsync(string xEBAYCMARKETPLACEID, string acceptLanguage = null, string filter = null, string limit = null, string offset = null, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            // SendAsync drops null entries, so only the filter, limit and offset that were given
            // reach the query string.
            var query = new Dictionary<string, string> { ["filter"] = filter, ["limit"] = limit, ["offset"] = offset };
            return SendAsync<GetChangeRequestsResponse>(HttpMethod.Get, "change_request", query, xEBAYCMARKETPLACEID, acceptLanguage, null, customHeaders, cancellationToken);
        }

        public async Task<HttpOperationResponse> CreateChangeRequestWithHttpMessagesAsync(string xEBAYCMARKETPLACEID, string acceptLanguage = null, CreateChangeRequestPayload body = null, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            // T is object, so SendAsync skips deserializing. Only the request and response are
            // copied into the untyped result.
            var result = await SendAsync<object>(HttpMethod.Post, "change_request", null, xEBAYCMARKETPLACEID, acceptLanguage, body, customHeaders, cancellationToken).ConfigureAwait(false);
            return new HttpOperationResponse { Request = result.Request, Response = result.Response };
        }

        public Task<HttpOperationResponse<Product>> GetProductWithHttpMessagesAsync(string epid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            if (epid == null) throw new ValidationException(ValidationRules.CannotBeNull, nameof(epid));
            // No marketplace or language header is sent for this call.
            return SendAsync<Product>(HttpMethod.Get, $"product/{Uri.EscapeDataString(epid)}", null, null, null, null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<ProductSearchResponse>> SearchWithHttpMessagesAsync(string aspectFilter = null, string categoryIds = null, string fieldgroups = null, string gtin = null, string limit = null, string mpn = null, string offset = null, string q = null, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            // Every criterion is optional. With all of them null, the request goes to
            // product_summary/search with no query string.
            var query = new Dictionary<string, string> { ["aspect_filter"] = aspectFilter, ["category_ids"] = categoryIds, ["fieldgroups"] = fieldgroups, ["gtin"] = gtin, ["limit"] = limit, ["mpn"] = mpn, ["offset"] = offset, ["q"] = q };
            return SendAsync<ProductSearchResponse>(HttpMethod.Get, "product_summary/search", query, null, null, null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<ProductMetadata>> GetProductMetadataWithHttpMessagesAsync(string epid, string xEBAYCMARKETPLACEID, string acceptLanguage = null, string otherApplicableCategoryIds = null, string primaryCategoryId = null, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            // The epid is required here and travels as a query value, not in the path as it does
            // in GetProduct.
            if (epid == null) throw new ValidationException(ValidationRules.CannotBeNull, nameof(epid));
            var query = new Dictionary<string, string> { ["epid"] = epid, ["other_applicable_category_ids"] = otherApplicableCategoryIds, ["primary_category_id"] = primaryCategoryId };
            return SendAsync<ProductMetadata>(HttpMethod.Get, "get_product_metadata", query, xEBAYCMARKETPLACEID, acceptLanguage, null, customHeaders, cancellationToken);
        }

        public Task<HttpOperationResponse<ProductMetadataForCategories>> GetProductMetadataForCategoriesWithHttpMessagesAsync(string primaryCategoryId, string xEBAYCMARKETPLACEID, string acceptLanguage = null, string otherApplicableCategoryIds = null, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default)
        {
            // primary_category_id is required here, unlike in GetProductMetadata, where it is
            // optional.
            if (primaryCategoryId == null) throw new ValidationException(ValidationRules.CannotBeNull, nameof(primaryCategoryId));
            var query = new Dictionary<string, string> { ["primary_category_id"] = primaryCategoryId, ["other_applicable_category_ids"] = otherApplicableCategoryIds };
            return SendAsync<ProductMetadataForCategories>(HttpMethod.Get, "get_product_metadata_for_categories", query, xEBAYCMARKETPLACEID, acceptLanguage, null, customHeaders, cancellationToken);
        }

        /// <summary>
        /// Null query values are left out. A 2xx answer's JSON body becomes Body; any other status
        /// throws HttpOperationException carrying the request and response.
        /// </summary>
        private async Task<HttpOperationResponse<T>> SendAsync<T>(HttpMethod method, string path, IDictionary<string, string> query, string marketplaceID, string acceptLanguage, object body, Dictionary<string, List<string>> customHeaders, CancellationToken cancellationToken)
        {
            // Trimming and then adding one slash joins base and path with exactly one separator,
            // whether or not BaseUri ends in "/". For example, ".../v1/" plus "product/7" gives
            // ".../v1/product/7".
            string url = BaseUri.AbsoluteUri.TrimEnd('/') + "/" + path;
            // Values are escaped but keys are not. With limit "10" and every other value null, the
            // query becomes "?limit=10".
            var parameters = (query ?? new Dictionary<string, string>()).Where(p => p.Value != null).Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value)}").ToList();
            if (parameters.Count > 0)
                url += "?" + string.Join("&", parameters);

            var request = new HttpRequestMessage(method, url);
            // Each header is added only when a value is given, and TryAddWithoutValidation skips
            // format checks on the value.
            if (marketplaceID != null)
                request.Headers.TryAddWithoutValidation("X-EBAY-C-MARKETPLACE-ID", marketplaceID);
            if (acceptLanguage != null)
                request.Headers.TryAddWithoutValidation("Accept-Language", acceptLanguage);
            if (customHeaders != null)
                foreach (var header in customHeaders)
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);

            // Kept so a failed call can report the exact text that was sent.
            string requestContent = null;
            if (body != null)
            {
                requestContent = SafeJsonConvert.SerializeObject(body);
                request.Content = new StringContent(requestContent, System.Text.Encoding.UTF8, "application/json");
            }

            // The credentials add authorization to the finished request, so this step comes after
            // the URL, headers and content are set.
            await Credentials.ProcessHttpRequestAsync(request, cancellationToken).ConfigureAwait(false);
            var response = await HttpClient.SendAsync(request, cancellationToken).ConfigureAwait(false);
            // Read before the status check so the error path can include the body in the
            // exception.
            string responseContent = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                throw new HttpOperationException($"Operation returned an invalid status code '{response.StatusCode}'")
                {
                    Request = new HttpRequestMessageWrapper(request, requestContent),
                    Response = new HttpResponseMessageWrapper(response, responseContent)
                };
            }

            var result = new HttpOperationResponse<T> { Request = request, Response = response };
            // An empty or whitespace body leaves Body at its default. A T of object skips parsing
            // for calls with no typed result.
            if (!string.IsNullOrWhiteSpace(responseContent) && typeof(T) != typeof(object))
            {
                try
                {
                    result.Body = SafeJsonConvert.DeserializeObject<T>(responseContent);
                }
                catch (JsonException ex)
                {
                    // A body that is not valid JSON for T surfaces as a SerializationException
                    // carrying the raw text.
                    throw new SerializationException("Unable to deserialize the response.", responseContent, ex);
                }
            }
            return result;
        }
    }
}
