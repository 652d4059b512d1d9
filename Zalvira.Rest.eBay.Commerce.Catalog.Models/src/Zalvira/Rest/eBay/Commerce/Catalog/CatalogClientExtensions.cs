using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Rest;
using Zalvira.Rest.eBay.Commerce.Catalog.Models;

namespace Zalvira.Rest.eBay.Commerce.Catalog
{
    /// <summary>
    /// Extension methods for CatalogClient.
    /// </summary>
    public static class CatalogClientExtensions
    {
            /// <summary>
            /// This method retrieves a snapshot of the specified ChangeRequest details.
            /// </summary>
            /// <remarks>
            /// When sending a getChangeRequest call, the ChangeRequest ID and the unique 
            /// identifier of the eBay marketplace must be passed as path and header 
            /// parameters, respectively.
            /// 
            /// If successful, a ChangeRequest object is returned in the response 
            /// payload containing the details of the specified ChangeRequest.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='changeRequestId'>
            /// The unique identifier of the ChangeRequest since the creation of the 
            /// ChangeRequest.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            public static ChangeRequest GetChangeRequest(this ICatalogClient operations, string xEBAYCMARKETPLACEID, string changeRequestId, string acceptLanguage = default(string))
            {
                // Runs the async call on the default thread-pool scheduler and blocks on the
                // result, so the awaited continuations never need the caller's synchronization
                // context. Blocking directly on GetChangeRequestAsync from a UI or classic ASP.NET
                // thread could deadlock. GetAwaiter().GetResult() rethrows the original exception
                // instead of wrapping it in an AggregateException.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ICatalogClient)s).GetChangeRequestAsync(xEBAYCMARKETPLACEID, changeRequestId, acceptLanguage), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method retrieves a snapshot of the specified ChangeRequest details.
            /// </summary>
            /// <remarks>
            /// When sending a getChangeRequest call, the ChangeRequest ID and the unique 
            /// identifier of the eBay marketplace must be passed as path and header 
            /// parameters, respectively.
            /// 
            /// If successful, a ChangeRequest object is returned in the response 
            /// payload containing the details of the specified ChangeRequest.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='changeRequestId'>
            /// The unique identifier of the ChangeRequest since the creation of the 
            /// ChangeRequest.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<ChangeRequest> GetChangeRequestAsync(this ICatalogClient operations, string xEBAYCMARKETPLACEID, string changeRequestId, string acceptLanguage = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Passes null for custom headers, so only the marketplace ID and Accept-Language
                // headers go out. ConfigureAwait(false) keeps the continuation off the caller's
                // context, which the blocking wrapper depends on.
                using (var _result = await operations.GetChangeRequestWithHttpMessagesAsync(xEBAYCMARKETPLACEID, changeRequestId, acceptLanguage, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the deserialized body is kept. The HTTP response wrapper is disposed
                    // when the using block exits, so status code and headers are not available to
                    // callers of this method.
                    return _result.Body;
                }
            }
            /// <summary>
            /// This method retrieves a list of a seller's current
            /// ChangeRequests.
            /// </summary>
            /// <remarks>
            /// When sending a getChangeRequests call, the unique identifier of the eBay
            /// marketplace is the only required parameter, which is passed as
            /// a header parameter. Optional filter criteria may also be passed.
            /// 
            /// If successful, a GetChangeRequestsResponse object is returned in the
            /// response payload.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            /// <param name='filter'>
            /// <p>Use this filter to view ChangeRequests by 
            /// <b>reasonForChangeRequest</b> value, <b>changeRequestStatus</b> value, 
            /// <b>changeRequestType</b> value, or combination of values.</p>
            /// <p>The following table shows the <b>changeRequestType</b> value, 
            /// <b>reasonForChangeRequest</b> value, and <b>changeRequestStatus</> value associated 
            /// with each type of ChangeRequest.</p>
            /// <table><thead><th>ChangeRequest Type, Status Value(s), and Reason</th></thead>
            /// <tr><td><b>New EPID</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>REQUEST_NEW_EPID</i></td></tr>
            /// <tr><td><i>You can filter the response on the following values: </i>
            /// <ul> 
            /// <li><b>changeRequestStatus</b>: <i>COMPLETED</i> or <i>PENDING_REVIEW</i></li>
            /// <li><b>changeRequestType</b>: <i>VALIDATION_FAILURE</i>, <i>NEW_EPID</i>, or <i>EPID_UPDATE</i></li>
            /// <li><b>reasonForChangeRequest</b>: <i>REQUEST_NEW_EPID</i></li></ul></td></tr>
            /// <tr><td><b>ChangeRequest(s) with Status PENDING_REVIEW,
            /// COMPLETED</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>Not
            /// Applicable</i></td></tr>
            /// <tr><td><b>ChangeRequest(s) with Status OPEN,
            /// AWAITING_CLOSURE, CLOSED</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>Any Reason</i></td></tr>
            /// <tr><td><b>Submitted Attribute Values</b></td></tr>
            /// <tr><td><b>Reasons for ChangeRequest:</b> <i>ADD_ATTRIBUTES</i>,
            /// <i>ADD_ATTRIBUTE_VALUES</i>, or
            /// <i>EDIT_ATTRIBUTE_VALUES</i></td></tr>
            /// <tr><td><i>You can filter the response on the following value(s):</i>
            /// <ul><li><b>changeRequestStatus</b>: <i>PENDING_REVIEW</i></li>
            /// <li><b>changeRequestType</b>: <i>SUBMITTED_ATTRIBUTE_VALUES</i></li></ul></td></tr>
            /// <tr><td><b>ChangeRequest(s) that Have Failed
            /// Validation</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>Any Reason</i></td></tr>
            /// <tr><td><i>You can filter the response on the following values:</i>
            /// <ul><li><b>changeRequestStatus</b>: <i>COMPLETED</i> or <i>PENDING_REVIEW</i></li>
            /// <li><b>changeRequestType</b>: <i>VALIDATION_FAILURE</i></li></ul></td></tr>
            /// <tr><td><b>Suggested GTIN(s)</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>GTIN_SUGGESTION</i></td></tr>
            /// <tr><td><i>You can filter the response on the following value(s): </i>
            /// <ul><li><b>changeRequestStatus</b>: <i>PENDING_REVIEW</i> </li>
            /// <li><b>changeRequestType</b>: <i>SUBMITTED_ATTRIBUTE_VALUES</i></li></ul></td></tr>
            /// </table><p><span class="tablenote"><b>Note:</b> Currently, only <b>AND</b> is 
            /// supported for filtering.</span></p>
            /// </param>
            /// <param name='limit'>
            /// A positive integer setting the maximum number of ChangeRequests to
            /// return per page of results. <p class="tablenote"><b>Note:</b> Currently,
            /// there are no limits or defaults on paginated responses.</p>
            /// </param>
            /// <param name='offset'>
            /// An integer representing the number of records to skip from the beginning
            /// of the retrieved dataset. Setting offset tells eBay to return results starting 
            /// at, and including, that record. <p class="tablenote"><b>Note:</b>.</p>
            /// </param>
            public static GetChangeRequestsResponse GetChangeRequests(this ICatalogClient operations, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string filter = default(string), string limit = default(string), string offset = default(string))
            {
                // Same blocking pattern as GetChangeRequest: the async call runs on the thread
                // pool so waiting on it cannot deadlock a single-threaded context. No cancellation
                // token can be passed through this overload.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ICatalogClient)s).GetChangeRequestsAsync(xEBAYCMARKETPLACEID, acceptLanguage, filter, limit, offset), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method retrieves a list of a seller's current
            /// ChangeRequests.
            /// </summary>
            /// <remarks>
            /// When sending a getChangeRequests call, the unique identifier of the eBay
            /// marketplace is the only required parameter, which is passed as
            /// a header parameter. Optional filter criteria may also be passed.
            /// 
            /// If successful, a GetChangeRequestsResponse object is returned in the
            /// response payload.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            /// <param name='filter'>
            /// <p>Use this filter to view ChangeRequests by 
            /// <b>reasonForChangeRequest</b> value, <b>changeRequestStatus</b> value, 
            /// <b>changeRequestType</b> value, or combination of values.</p>
            /// <p>The following table shows the <b>changeRequestType</b> value, 
            /// <b>reasonForChangeRequest</b> value, and <b>changeRequestStatus</> value associated 
            /// with each type of ChangeRequest.</p>
            /// <table><thead><th>ChangeRequest Type, Status Value(s), and Reason</th></thead>
            /// <tr><td><b>New EPID</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>REQUEST_NEW_EPID</i></td></tr>
            /// <tr><td><i>You can filter the response on the following values: </i>
            /// <ul> 
            /// <li><b>changeRequestStatus</b>: <i>COMPLETED</i> or <i>PENDING_REVIEW</i></li>
            /// <li><b>changeRequestType</b>: <i>VALIDATION_FAILURE</i>, <i>NEW_EPID</i>, or <i>EPID_UPDATE</i></li>
            /// <li><b>reasonForChangeRequest</b>: <i>REQUEST_NEW_EPID</i></li></ul></td></tr>
            /// <tr><td><b>ChangeRequest(s) with Status PENDING_REVIEW,
            /// COMPLETED</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>Not
            /// Applicable</i></td></tr>
            /// <tr><td><b>ChangeRequest(s) with Status OPEN,
            /// AWAITING_CLOSURE, CLOSED</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>Any Reason</i></td></tr>
            /// <tr><td><b>Submitted Attribute Values</b></td></tr>
            /// <tr><td><b>Reasons for ChangeRequest:</b> <i>ADD_ATTRIBUTES</i>,
            /// <i>ADD_ATTRIBUTE_VALUES</i>, or
            /// <i>EDIT_ATTRIBUTE_VALUES</i></td></tr>
            /// <tr><td><i>You can filter the response on the following value(s):</i>
            /// <ul><li><b>changeRequestStatus</b>: <i>PENDING_REVIEW</i></li>
            /// <li><b>changeRequestType</b>: <i>SUBMITTED_ATTRIBUTE_VALUES</i></li></ul></td></tr>
            /// <tr><td><b>ChangeRequest(s) that Have Failed
            /// Validation</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>Any Reason</i></td></tr>
            /// <tr><td><i>You can filter the response on the following values:</i>
            /// <ul><li><b>changeRequestStatus</b>: <i>COMPLETED</i> or <i>PENDING_REVIEW</i></li>
            /// <li><b>changeRequestType</b>: <i>VALIDATION_FAILURE</i></li></ul></td></tr>
            /// <tr><td><b>Suggested GTIN(s)</b></td></tr>
            /// <tr><td><b>Reason for ChangeRequest:</b> <i>GTIN_SUGGESTION</i></td></tr>
            /// <tr><td><i>You can filter the response on the following value(s): </i>
            /// <ul><li><b>changeRequestStatus</b>: <i>PENDING_REVIEW</i> </li>
            /// <li><b>changeRequestType</b>: <i>SUBMITTED_ATTRIBUTE_VALUES</i></li></ul></td></tr>
            /// </table><p><span class="tablenote"><b>Note:</b> Currently, only <b>AND</b> is 
            /// supported for filtering.</span></p>
            /// </param>
            /// <param name='limit'>
            /// A positive integer setting the maximum number of ChangeRequests to
            /// return per page of results. <p class="tablenote"><b>Note:</b> Currently,
            /// there are no limits or defaults on paginated responses.</p>
            /// </param>
            /// <param name='offset'>
            /// An integer representing the number of records to skip from the beginning
            /// of the retrieved dataset. Setting offset tells eBay to return results starting 
            /// at, and including, that record. <p class="tablenote"><b>Note:</b>.</p>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<GetChangeRequestsResponse> GetChangeRequestsAsync(this ICatalogClient operations, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string filter = default(string), string limit = default(string), string offset = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // limit and offset travel as strings and are forwarded unparsed, so a non-numeric
                // value is only rejected by the service. Null optional arguments are passed along
                // as null.
                using (var _result = await operations.GetChangeRequestsWithHttpMessagesAsync(xEBAYCMARKETPLACEID, acceptLanguage, filter, limit, offset, null, cancellationToken).ConfigureAwait(false))
                {
                    // Paging is left to the caller. Follow Next or raise offset by the returned
                    // Limit until offset reaches Total. For example, with Total 45 and Limit 20,
                    // offsets 0, 20 and 40 cover every record.
                    return _result.Body;
                }
            }
            /// <summary>
            /// This method submits a new ChangeRequest or updates a pending
            /// ChangeRequest with additional information.
            /// </summary>
            /// <remarks>
            /// When sending a createChangeRequest call, the unique identifier of the eBay 
            /// marketplace must be specified as a header parameter, while the request 
            /// payload must contain either the <b>referenceId</b> of the ChangeRequest that 
            /// requires additional information, or the <b>suggestedProduct</b> 
            /// object.
            /// 
            /// If successful, this method returns HTTP status code 200 OK, indicating 
            /// that the new ChangeRequest has been submitted or the original ChangeRequest 
            /// has been updated.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='xEBAYCMARKETPLACEID'>
            /// This required header specifies the unique identifier of the eBay
            /// marketplace for which you're submitting a new or updated
            /// ChangeRequest.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            /// <param name='body'>
            /// The HTTP POST payload is a CreateChangeRequestPayload object that is
            /// either used to reference a ChangeRequest for additional information
            /// (<b>referenceId</b>), or to submit a new ChangeRequest (<b>suggestedProduct</b>), 
            /// for a proper product.
            /// 
            /// </param>
            public static void CreateChangeRequest(this ICatalogClient operations, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), CreateChangeRequestPayload body = default(CreateChangeRequestPayload))
            {
                // Blocks until the POST completes and returns nothing. A non-success status
                // reaches the caller only as an exception rethrown here.
                System.Threading.Tasks.Task.Factory.StartNew(s => ((ICatalogClient)s).CreateChangeRequestAsync(xEBAYCMARKETPLACEID, acceptLanguage, body), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method submits a new ChangeRequest or updates a pending
            /// ChangeRequest with additional information.
            /// </summary>
            /// <remarks>
            /// When sending a createChangeRequest call, the unique identifier of the eBay 
            /// marketplace must be specified as a header parameter, while the request 
            /// payload must contain either the <b>referenceId</b> of the ChangeRequest that 
            /// requires additional information, or the <b>suggestedProduct</b> 
            /// object.
            /// 
            /// If successful, this method returns HTTP status code 200 OK, indicating 
            /// that the new ChangeRequest has been submitted or the original ChangeRequest 
            /// has been updated.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='xEBAYCMARKETPLACEID'>
            /// This required header specifies the unique identifier of the eBay
            /// marketplace for which you're submitting a new or updated
            /// ChangeRequest.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            /// <param name='body'>
            /// The HTTP POST payload is a CreateChangeRequestPayload object that is
            /// either used to reference a ChangeRequest for additional information
            /// (<b>referenceId</b>), or to submit a new ChangeRequest (<b>suggestedProduct</b>), 
            /// for a proper product.
            /// 
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task CreateChangeRequestAsync(this ICatalogClient operations, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), CreateChangeRequestPayload body = default(CreateChangeRequestPayload), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // The response wrapper returned by the call is neither read nor disposed here,
                // unlike the methods that return a body. Success is inferred purely from the
                // absence of an exception. The body may be null; whether that is rejected is
                // decided by the call it is forwarded to.
                await operations.CreateChangeRequestWithHttpMessagesAsync(xEBAYCMARKETPLACEID, acceptLanguage, body, null, cancellationToken).ConfigureAwait(false);
            }
            /// <summary>
            /// This method looks up the specified product.
            /// </summary>
            /// <remarks>
            /// When sending a getProduct request, you must pass the ePID of the target 
            /// product as a path parameter.
            /// 
            /// If successful, the method will return a Product object, 
            /// which contains a key/value pair of data for each possible aspect of the target product.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='epid'>
            /// The unique identifier of the eBay product in question.
            /// </param>
            public static Product GetProduct(this ICatalogClient operations, string epid)
            {
                // Blocking wrapper; epid is the only input, so this call sends no marketplace
                // header.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ICatalogClient)s).GetProductAsync(epid), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method looks up the specified product.
            /// </summary>
            /// <remarks>
            /// When sending a getProduct request, you must pass the ePID of the target 
            /// product as a path parameter.
            /// 
            /// If successful, the method will return a Product object, 
            /// which contains a key/value pair of data for each possible aspect of the target product.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='epid'>
            /// The unique identifier of the eBay product in question.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Product> GetProductAsync(this ICatalogClient operations, string epid, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Passes null for custom headers and forwards the token, so cancelling aborts the
                // request.
                using (var _result = await operations.GetProductWithHttpMessagesAsync(epid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns the deserialized Product; disposing the wrapper releases the
                    // underlying HTTP response.
                    return _result.Body;
                }
            }
            /// <summary>
            /// This method returns multiple matching products of active listings per page.
            /// </summary>
            /// <remarks>
            /// There are many ways to query the eBay product database for information on 
            /// matching products. This top-level search method has a number of query 
            /// parameters that you can use to narrow your search results.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='aspectFilter'>
            /// <p>Use this filter to restrict the products returned to only those that have a specified
            /// product aspect, or set of product aspects. This filter must also include a categoryIds value
            /// that identifies the category to which the product aspects must belong.</p>
            /// <p>The filter is constructed with semicolon-delimited name:value pairs, where the value
            /// portion may be a comma-separated list of values. For example:</p>
            /// <p><code>aspectFilter=categoryId:7610134,author:\{rowling\}</code></p>
            /// In the previous example, <code>7610134</code> is the category ID for Books,
            /// <code>rowling</code> is the author aspect valueand <code>author</code>
            /// is the author aspect name. the backslashes denote an aspect value that
            /// contains a space ("J.K. Rowling").
            /// <p>You can combine search criteria using "AND" (only). Currently, no other operators are
            /// supported.</p>
            /// </param>
            /// <param name='categoryIds'>
            /// <p>A comma-delimited list of category IDs by which to filter the returned products. The category
            /// ID(s) provided may apply to the primary category ID or any category ID included in the
            /// otherApplicableCategories field.</p>
            /// <p class="tablenote"><b>Note:</b> Your request can have no more than 5 category ID values.
            /// Additionally, for large volume requests, have a contingency plan for calls that return an
            /// HTTP response status code 1500. For additional information see <a
            /// href="https://developer.ebay.com/api-docs/user-guides/static/apiext/java/index.html#errorhandling"
            /// >Troubleshooting error handling and response codes</a>.</p>
            /// <p>The information returned for any product includes those categories where that product
            /// has been listed.</p>
            /// </param>
            /// <param name='fieldgroups'>
            /// A single value that specifies whether to return only matching product summaries or matching
            /// product details. The default behavior is <code>fieldgroups=PRODUCT_SUMMARY</code>.
            /// <p><b>Implementation Notes:</b></p>
            /// <ul><li>The aspect information returned with the <code>PRODUCT_SUMMARY</code> value
            /// is a subset of the data returned with the <code>PRODUCT</code> value. Choose only one
            /// <code>fieldgroups</code> value.</li></ul>
            /// </param>
            /// <param name='gtin'>
            /// The Global Trade Item Number (GTIN) value of the product to return. This parameter accepts
            /// UPC, EAN, and ISBN values. Multiple GTIN values are allowed per request. <p class="tablenote">
            /// <b>Note:</b> You must use GTIN in conjunction with either country-specific part number (MPN) or
            /// category ID</p>
            /// </param>
            /// <param name='limit'>
            /// The maximum number of records to return per page of results. The
            /// valid limit value range is 1 - 200 records, with a default limit
            /// setting of 10 records.
            /// Use Limit in conjunction with offset to control the pagination of the
            /// output.
            ///  
            /// <p class="tablenote"><b>
            /// Note: </b><code>limit=300</code> returns an HTTP error
            /// code 400
            /// Bad Request. The actual <b>limit</b> returned is limited to 200 to
            /// improve performance.
            /// 
            /// </p>
            /// </param>
            /// <param name='mpn'>
            /// The country-specific Manufacturer Part Number (MPN). Multiple MPN values are allowed per
            /// request. <p class="tablenote"><b>Note:</b> Use MPN in conjunction with GTIN or
            /// category ID</p>
            /// </param>
            /// <param name='offset'>
            /// Specifies the number of matching records to skip before beginning to
            /// return records.
            /// This parameter is typically used in multiple-page result scenarios,
            /// with the limit parameter controlling the number of records per page or set of
            /// response data.
            /// For example, if a search would return 201 product summaries, setting <code>
            /// offset=50</code> returns records 50 through 201.
            /// </param>
            /// <param name='q'>
            /// Specifies a string of one or more keywords by which to search. Multiple keyword strings must be url-encoded
            /// and separated by a space (for example url-encoded <code>{"black leather jacket" "uk 8"}</code> in the sample request shown
            /// previously). <p class="tablenote">The <code>q</code> parameter cannot be used with any other search parameter.</p>
            /// </param>
            public static ProductSearchResponse Search(this ICatalogClient operations, string aspectFilter = default(string), string categoryIds = default(string), string fieldgroups = default(string), string gtin = default(string), string limit = default(string), string mpn = default(string), string offset = default(string), string q = default(string))
            {
                // Blocking wrapper over SearchAsync. All eight filters are optional and forwarded
                // as given, so rules between them, such as q excluding the others, are enforced
                // only by the service.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ICatalogClient)s).SearchAsync(aspectFilter, categoryIds, fieldgroups, gtin, limit, mpn, offset, q), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method returns multiple matching products of active listings per page.
            /// </summary>
            /// <remarks>
            /// There are many ways to query the eBay product database for information on 
            /// matching products. This top-level search method has a number of query 
            /// parameters that you can use to narrow your search results.
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='aspectFilter'>
            /// <p>Use this filter to restrict the products returned to only those that have a specified
            /// product aspect, or set of product aspects. This filter must also include a categoryIds value
            /// that identifies the category to which the product aspects must belong.</p>
            /// <p>The filter is constructed with semicolon-delimited name:value pairs, where the value
            /// portion may be a comma-separated list of values. For example:</p>
            /// <p><code>aspectFilter=categoryId:7610134,author:\{rowling\}</code></p>
            /// In the previous example, <code>7610134</code> is the category ID for Books,
            /// <code>rowling</code> is the author aspect valueand <code>author</code>
            /// is the author aspect name. the backslashes denote an aspect value that
            /// contains a space ("J.K. Rowling").
            /// <p>You can combine search criteria using "AND" (only). Currently, no other operators are
            /// supported.</p>
            /// </param>
            /// <param name='categoryIds'>
            /// <p>A comma-delimited list of category IDs by which to filter the returned products. The category
            /// ID(s) provided may apply to the primary category ID or any category ID included in the
            /// otherApplicableCategories field.</p>
            /// <p class="tablenote"><b>Note:</b> Your request can have no more than 5 category ID values.
            /// Additionally, for large volume requests, have a contingency plan for calls that return an
            /// HTTP response status code 1500. For additional information see <a
            /// href="https://developer.ebay.com/api-docs/user-guides/static/apiext/java/index.html#errorhandling"
            /// >Troubleshooting error handling and response codes</a>.</p>
            /// <p>The information returned for any product includes those categories where that product
            /// has been listed.</p>
            /// </param>
            /// <param name='fieldgroups'>
            /// A single value that specifies whether to return only matching product summaries or matching
            /// product details. The default behavior is <code>fieldgroups=PRODUCT_SUMMARY</code>.
            /// <p><b>Implementation Notes:</b></p>
            /// <ul><li>The aspect information returned with the <code>PRODUCT_SUMMARY</code> value
            /// is a subset of the data returned with the <code>PRODUCT</code> value. Choose only one
            /// <code>fieldgroups</code> value.</li></ul>
            /// </param>
            /// <param name='gtin'>
            /// The Global Trade Item Number (GTIN) value of the product to return. This parameter accepts
            /// UPC, EAN, and ISBN values. Multiple GTIN values are allowed per request. <p class="tablenote">
            /// <b>Note:</b> You must use GTIN in conjunction with either country-specific part number (MPN) or
            /// category ID</p>
            /// </param>
            /// <param name='limit'>
            /// The maximum number of records to return per page of results. The
            /// valid limit value range is 1 - 200 records, with a default limit
            /// setting of 10 records.
            /// Use Limit in conjunction with offset to control the pagination of the
            /// output.
            ///  
            /// <p class="tablenote"><b>
            /// Note: </b><code>limit=300</code> returns an HTTP error
            /// code 400
            /// Bad Request. The actual <b>limit</b> returned is limited to 200 to
            /// improve performance.
            /// 
            /// </p>
            /// </param>
            /// <param name='mpn'>
            /// The country-specific Manufacturer Part Number (MPN). Multiple MPN values are allowed per
            /// request. <p class="tablenote"><b>Note:</b> Use MPN in conjunction with GTIN or
            /// category ID</p>
            /// </param>
            /// <param name='offset'>
            /// Specifies the number of matching records to skip before beginning to
            /// return records.
            /// This parameter is typically used in multiple-page result scenarios,
            /// with the limit parameter controlling the number of records per page or set of
            /// response data.
            /// For example, if a search would return 201 product summaries, setting <code>
            /// offset=50</code> returns records 50 through 201.
            /// </param>
            /// <param name='q'>
            /// Specifies a string of one or more keywords by which to search. Multiple keyword strings must be url-encoded
            /// and separated by a space (for example url-encoded <code>{"black leather jacket" "uk 8"}</code> in the sample request shown
            /// previously). <p class="tablenote">The <code>q</code> parameter cannot be used with any other search parameter.</p>
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<ProductSearchResponse> SearchAsync(this ICatalogClient operations, string aspectFilter = default(string), string categoryIds = default(string), string fieldgroups = default(string), string gtin = default(string), string limit = default(string), string mpn = default(string), string offset = default(string), string q = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Argument order must match SearchWithHttpMessagesAsync exactly. Every parameter
                // is a string, so swapping two of them still compiles but sends the wrong query
                // values.
                using (var _result = await operations.SearchWithHttpMessagesAsync(aspectFilter, categoryIds, fieldgroups, gtin, limit, mpn, offset, q, null, cancellationToken).ConfigureAwait(false))
                {
                    // Only the body is returned. To page, raise offset by limit; with limit 50,
                    // the third page starts at offset 100.
                    return _result.Body;
                }
            }
            /// <summary>
            /// This method returns the valid product aspects and values for a given product.
            /// </summary>
            /// <remarks>
            /// When sending a getProductMetadata request, the following URI path parameter
            /// must be specified:
            /// <ul><li><code>{epid}</code> - An identifier that represents an eBay
            /// catalog product.</li></ul>
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='epid'>
            /// The unique identifier of the eBay product in question.
            /// </param>
            /// <param name='xEBAYCMARKETPLACEID'>
            /// The ID of the eBay marketplace for which the product metadata are
            /// returned. The default value is EBAY_US.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            /// <param name='otherApplicableCategoryIds'>
            /// The comma-separated IDs of the alternate categories to filter the
            /// product metadata. Response will only contain aspects unique to these
            /// categories.
            /// </param>
            /// <param name='primaryCategoryId'>
            /// The primary category ID to filter the product metadata. Response
            /// will only contain aspects unique to this category.
            /// </param>
            public static ProductMetadata GetProductMetadata(this ICatalogClient operations, string epid, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string otherApplicableCategoryIds = default(string), string primaryCategoryId = default(string))
            {
                // Blocking wrapper; epid is a path value and the marketplace ID is required here,
                // unlike in GetProduct.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ICatalogClient)s).GetProductMetadataAsync(epid, xEBAYCMARKETPLACEID, acceptLanguage, otherApplicableCategoryIds, primaryCategoryId), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method returns the valid product aspects and values for a given product.
            /// </summary>
            /// <remarks>
            /// When sending a getProductMetadata request, the following URI path parameter
            /// must be specified:
            /// <ul><li><code>{epid}</code> - An identifier that represents an eBay
            /// catalog product.</li></ul>
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='epid'>
            /// The unique identifier of the eBay product in question.
            /// </param>
            /// <param name='xEBAYCMARKETPLACEID'>
            /// The ID of the eBay marketplace for which the product metadata are
            /// returned. The default value is EBAY_US.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header is currently not being used.
            /// </param>
            /// <param name='otherApplicableCategoryIds'>
            /// The comma-separated IDs of the alternate categories to filter the
            /// product metadata. Response will only contain aspects unique to these
            /// categories.
            /// </param>
            /// <param name='primaryCategoryId'>
            /// The primary category ID to filter the product metadata. Response
            /// will only contain aspects unique to this category.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<ProductMetadata> GetProductMetadataAsync(this ICatalogClient operations, string epid, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string otherApplicableCategoryIds = default(string), string primaryCategoryId = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Both category filters are forwarded unchanged. The comma-separated list is not
                // split or checked on the client side.
                using (var _result = await operations.GetProductMetadataWithHttpMessagesAsync(epid, xEBAYCMARKETPLACEID, acceptLanguage, otherApplicableCategoryIds, primaryCategoryId, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns the merged aspect definitions; the HTTP response wrapper is disposed
                    // on return.
                    return _result.Body;
                }
            }
            /// <summary>
            /// This call gets a listing of valid product aspects and values for category specified.
            /// </summary>
            /// <remarks>
            /// <p>When sending a getProductMetadataForCategories request, the following URI path parameters are
            /// required:</p>
            /// <ul><li><code>{primaryCategoryId}</code> - The primary category for which to get a 
            /// list of valid product aspects and values. Use the Taxonomy API to obtain valid
            /// category IDs relevant to your use case.</li></ul>
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='primaryCategoryId'>
            /// The unique code for the primary category of the item. Use the
            /// Category API to obtain valid category IDs relevant to your
            /// use case..
            /// </param>
            /// <param name='xEBAYCMARKETPLACEID'>
            /// The ID of the eBay marketplace. The default value is EBAY_US.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header specifies the language for which the attributes
            /// should be presented. Note that certain language-locale
            /// combinations are not supported, in which case the default
            /// language is used.
            /// </param>
            /// <param name='otherApplicableCategoryIds'>
            /// The comma-separated IDs of the alternate categories to filter the
            /// product metadata. Response will only contain aspects unique to these
            /// categories.
            /// </param>
            public static ProductMetadataForCategories GetProductMetadataForCategories(this ICatalogClient operations, string primaryCategoryId, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string otherApplicableCategoryIds = default(string))
            {
                // Blocking wrapper; primaryCategoryId is the path value, so it must be supplied.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ICatalogClient)s).GetProductMetadataForCategoriesAsync(primaryCategoryId, xEBAYCMARKETPLACEID, acceptLanguage, otherApplicableCategoryIds), operations, System.Threading.CancellationToken.None, System.Threading.Tasks.TaskCreationOptions.None, System.Threading.Tasks.TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This call gets a listing of valid product aspects and values for category specified.
            /// </summary>
            /// <remarks>
            /// <p>When sending a getProductMetadataForCategories request, the following URI path parameters are
            /// required:</p>
            /// <ul><li><code>{primaryCategoryId}</code> - The primary category for which to get a 
            /// list of valid product aspects and values. Use the Taxonomy API to obtain valid
            /// category IDs relevant to your use case.</li></ul>
            /// </remarks>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='primaryCategoryId'>
            /// The unique code for the primary category of the item. Use the
            /// Category API to obtain valid category IDs relevant to your
            /// use case..
            /// </param>
            /// <param name='xEBAYCMARKETPLACEID'>
            /// The ID of the eBay marketplace. The default value is EBAY_US.
            /// </param>
            /// <param name='acceptLanguage'>
            /// This header specifies the language for which the attributes
            /// should be presented. Note that certain language-locale
            /// combinations are not supported, in which case the default
            /// language is used.
            /// </param>
            /// <param name='otherApplicableCategoryIds'>
            /// The comma-separated IDs of the alternate categories to filter the
            /// product metadata. Response will only contain aspects unique to these
            /// categories.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<ProductMetadataForCategories> GetProductMetadataForCategoriesAsync(this ICatalogClient operations, string primaryCategoryId, string xEBAYCMARKETPLACEID, string acceptLanguage = default(string), string otherApplicableCategoryIds = default(string), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
            {
                // Here acceptLanguage does select the language the aspects are presented in, and
                // no epid is sent.
                using (var _result = await operations.GetProductMetadataForCategoriesWithHttpMessagesAsync(primaryCategoryId, xEBAYCMARKETPLACEID, acceptLanguage, otherApplicableCategoryIds, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns the body only; an error status surfaces as an exception before this
                    // line runs.
                    return _result.Body;
                }
            }
    }
}
