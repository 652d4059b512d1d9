/*
 * Declares the Catalog calls as CatalogClient implements them, so callers can depend on the
 * interface and substitute another implementation. Required arguments come first, and every other
 * parameter defaults to null. In CatalogClient, null optional values are left out of the request.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Zalvira.Rest.eBay.Commerce.Catalog.Models;

namespace Zalvira.Rest.eBay.Commerce.Catalog
{
    /// <summary>
    /// The eBay Commerce Catalog API (commerce/catalog/v1). Each call returns the HTTP response with
    /// its deserialized body; a status other than 2xx throws HttpOperationException.
    /// </summary>
    public interface ICatalogClient
    {
        /// <summary>
        /// changeRequestId is required. The marketplace id is sent as a header only when it is not
        /// null.
        /// </summary>
        Task<HttpOperationResponse<ChangeRequest>> GetChangeRequestWithHttpMessagesAsync(string xEBAYCMARKETPLACEID, string changeRequestId, string acceptLanguage = default(string), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// limit and offset are strings passed unchanged as query values for paging.
        /// </summary>
        Task<HttpOperationResponse<GetChangeRequestsResponse>> GetChangeRequestsWithHttpMessagesAsync(string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string filter = default(string), string limit = default(string), string offset = default(string), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns no typed body. The payload, when given, is sent as JSON.
        /// </summary>
        Task<HttpOperationResponse> CreateChangeRequestWithHttpMessagesAsync(string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), CreateChangeRequestPayload body = default(CreateChangeRequestPayload), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Takes no marketplace or language, only the product id and optional headers.
        /// </summary>
        Task<HttpOperationResponse<Product>> GetProductWithHttpMessagesAsync(string epid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Every search criterion is an optional query value.
        /// </summary>
        Task<HttpOperationResponse<ProductSearchResponse>> SearchWithHttpMessagesAsync(string aspectFilter = default(string), string categoryIds = default(string), string fieldgroups = default(string), string gtin = default(string), string limit = default(string), string mpn = default(string), string offset = default(string), string q = default(string), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// epid is required, while primaryCategoryId and otherApplicableCategoryIds are optional
        /// query values.
        /// </summary>
        Task<HttpOperationResponse<ProductMetadata>> GetProductMetadataWithHttpMessagesAsync(string epid, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string otherApplicableCategoryIds = default(string), string primaryCategoryId = default(string), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Here primaryCategoryId is the only required argument.
        /// </summary>
        Task<HttpOperationResponse<ProductMetadataForCategories>> GetProductMetadataForCategoriesWithHttpMessagesAsync(string primaryCategoryId, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string otherApplicableCategoryIds = default(string), Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
