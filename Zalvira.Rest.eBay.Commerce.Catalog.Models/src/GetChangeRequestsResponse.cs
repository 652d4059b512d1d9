using System.Collections;
using System.Linq;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// One page of change requests plus the paging links and counts.
    /// </summary>
    public class GetChangeRequestsResponse
    {
        /// <summary>
        /// Initializes a new instance of the GetChangeRequestsResponse class.
        /// </summary>
        public GetChangeRequestsResponse() { }

        /// <summary>
        /// Initializes a new instance of the GetChangeRequestsResponse class.
        /// </summary>
        public GetChangeRequestsResponse(IList<ChangeRequest> changeRequests = default(IList<ChangeRequest>), string href = default(string), int? limit = default(int?), string next = default(string), int? offset = default(int?), string prev = default(string), int? total = default(int?))
        {
            // Next and Prev are URIs that can be followed directly. Null Next marks the last page,
            // and the integer counts are nullable when the service omits them.
            ChangeRequests = changeRequests;
            Href = href;
            Limit = limit;
            Next = next;
            Offset = offset;
            Prev = prev;
            Total = total;
        }

        /// <summary>
        /// An array of at most <b>limit</b> ChangeRequests being returned
        /// starting at the <b>offset</b> value.
        /// </summary>
        [JsonProperty(PropertyName = "changeRequests")]
        public IList<ChangeRequest> ChangeRequests { get; set; }

        /// <summary>
        /// The URI of the <b>getChangeRequests</b> method call that retrieved
        /// this page of the response.
        /// </summary>
        [JsonProperty(PropertyName = "href")]
        public string Href { get; set; }

        /// <summary>
        /// The maximum number of records returned on a page from the
        /// result set.
        /// </summary>
        [JsonProperty(PropertyName = "limit")]
        public int? Limit { get; set; }

        /// <summary>
        /// The URI for the following page of results.
        /// </summary>
        [JsonProperty(PropertyName = "next")]
        public string Next { get; set; }

        /// <summary>
        /// The number of records skipped in the result set before the first
        /// record in this result set.
        /// </summary>
        [JsonProperty(PropertyName = "offset")]
        public int? Offset { get; set; }

        /// <summary>
        /// The URI to the previous page of results.
        /// </summary>
        [JsonProperty(PropertyName = "prev")]
        public string Prev { get; set; }

        /// <summary>
        /// The total number of ChangeRequests matching the search criteria.
        /// </summary>
        [JsonProperty(PropertyName = "total")]
        public int? Total { get; set; }

    }
}
