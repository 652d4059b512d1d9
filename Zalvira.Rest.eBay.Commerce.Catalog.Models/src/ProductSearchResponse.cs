namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// One page of a product search. Href, Next and Prev are links for paging, while Offset and
    /// Limit echo the request. Next and Prev are absent at the ends of the result set, so a null
    /// Next means there are no more pages.
    /// </summary>
    public class ProductSearchResponse
    {
        /// <summary>
        /// Initializes a new instance of the ProductSearchResponse class.
        /// </summary>
        public ProductSearchResponse()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductSearchResponse class.
        /// </summary>
        /// <param name="href">The current URI for the returned dataset.</param>
        /// <param name="limit">The dataset's limit value, as specified in the
        /// request. The limit defines the maximum number of items returned on a
        /// page from the result set. Default: 10</param>
        /// <param name="next">The URI for the next page of results in the
        /// dataset. This field is only returned if there are additional records
        /// to be returned on subsequent pages of data.</param>
        /// <param name="offset">The specified offset in the result set, as
        /// specified in the request. Use this value in conjunction with the
        /// limit field to control the set of items that are returned from the
        /// result set. Default: 0, which indicates the first page of the
        /// dataset.</param>
        /// <param name="prev">The URI for the prior page in the dataset. This
        /// field is only returned if there is a page of data in the result set
        /// before the current one.</param>
        /// <param name="productSummaries">An array containing a summary of each
        /// item in the dataset. Each item includes items such as item ID,
        /// category ID, purchase options, pricing, shipping, etc.</param>
        /// <param name="refinement">Refinements results used to present
        /// aggregations and refine the result set. One refinement value is
        /// returned for each valid item in the dataset (for example, there is a
        /// seller refinement container for each item and each of those
        /// containers has an aspectDistribution container with all the aspect
        /// values in the associated dataSet container).</param>
        /// <param name="total">The total number of items in the results set.
        /// @baseType unsignedInteger</param>
        public ProductSearchResponse(string href = default(string), int? limit = default(int?), string next = default(string), int? offset = default(int?), string prev = default(string), IList<ProductSummary> productSummaries = default(IList<ProductSummary>), Refinement refinement = default(Refinement), int? total = default(int?))
        {
            // Href is the URI of this page and can be requested again to reload it.
            Href = href;
            // Limit is nullable. When absent, the docs give 10 as the service default, but this
            // class does not fill it in.
            Limit = limit;
            // Follow Next rather than building the offset yourself. For example, offset 0 with
            // limit 10 leads to a next page at offset 10.
            Next = next;
            // Offset is zero-based. Together with Limit, it means this page covers items Offset
            // through Offset+Limit-1; for example, 20 and 10 cover items 20 to 29.
            Offset = offset;
            Prev = prev;
            // May be empty or null when the search matched nothing, even when Total is present.
            ProductSummaries = productSummaries;
            // The this prefix is needed because the property name Refinement is also the name of
            // its type.
            this.Refinement = refinement;
            // Total counts the whole result set, not this page, and the docs describe it as
            // unsigned. As an int? it is null when absent.
            Total = total;
        }

        /// <summary>
        /// Gets the current URI for the returned dataset.
        /// </summary>
        [JsonProperty(PropertyName = "href")]
        public string Href { get; set; }

        /// <summary>
        /// Gets the dataset's limit value, as specified in the request. The
        /// limit defines the maximum number of items returned on a page from
        /// the result set. Default: 10
        /// </summary>
        [JsonProperty(PropertyName = "limit")]
        public int? Limit { get; set; }

        /// <summary>
        /// Gets the URI for the next page of results in the dataset. This field
        /// is only returned if there are additional records to be returned on
        /// subsequent pages of data.
        /// </summary>
        [JsonProperty(PropertyName = "next")]
        public string Next { get; set; }

        /// <summary>
        /// Gets the specified offset in the result set, as specified in the
        /// request. Use this value in conjunction with the limit field to
        /// control the set of items that are returned from the result set.
        /// Default: 0, which indicates the first page of the dataset.
        /// </summary>
        [JsonProperty(PropertyName = "offset")]
        public int? Offset { get; set; }

        /// <summary>
        /// Gets the URI for the prior page in the dataset. This field is only
        /// returned if there is a page of data in the result set before the
        /// current one.
        /// </summary>
        [JsonProperty(PropertyName = "prev")]
        public string Prev { get; set; }

        /// <summary>
        /// Gets an array containing a summary of each item in the dataset. Each
        /// item includes items such as item ID, category ID, purchase options,
        /// pricing, shipping, etc.
        /// </summary>
        [JsonProperty(PropertyName = "productSummaries")]
        public IList<ProductSummary> ProductSummaries { get; set; }

        /// <summary>
        /// Gets refinements results used to present aggregations and refine the
        /// result set. One refinement value is returned for each valid item in
        /// the dataset (for example, there is a seller refinement container for
        /// each item and each of those containers has an aspectDistribution
        /// container with all the aspect values in the associated dataSet
        /// container).
        /// </summary>
        [JsonProperty(PropertyName = "refinement")]
        public Refinement Refinement { get; set; }

        /// <summary>
        /// Gets the total number of items in the results set. @baseType
        /// unsignedInteger
        /// </summary>
        [JsonProperty(PropertyName = "total")]
        public int? Total { get; set; }

    }
}
