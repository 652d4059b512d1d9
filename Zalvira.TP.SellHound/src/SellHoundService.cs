using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

using IdentityModel.Client;

using System.Collections.Generic;
using Zalvira.Biz.Common;
using System.IO;
using System.Linq;

namespace Zalvira.TP.SellHound
{

    /// <summary>
    /// Wraps the SellHound external API over the shared HttpClientHelper.httpClient, so every call
    /// changes that client's default headers and calls on one shared client should not overlap.
    /// </summary>
    public class SellHoundService : ISellHound
    {
        /// <summary>
        /// Sent as the bearer token on every request; it is never refreshed here, so an expired
        /// token shows up as false or null results.
        /// </summary>
        private string AccessToken { get; set; }

        /// <summary>
        /// The aggregator's external API; the app sets it from its settings.
        /// </summary>
        public static string BaseAddress { get; set; } = "https://aggregator.sellhound.com/external";

        public SellHoundService(string accessToken)
        {
            this.AccessToken = accessToken;
        }


        /// <summary>
        /// Post is a single request for a job to be delivered. Posts might start off as pending/in_staging,
        /// but as they progress, they will become approved/in_queue, and then listed/listed. Only posts
        /// in status approved/in_queue are actively being processed in the pipeline - in all other cases,
        /// posts are only waiting for you to indicate that it is ready to proceed to the next step.
        /// </summary>
        /// <param name="pageUrl"></param>
        /// <returns></returns>
        public async Task<SellHoundListPostsPage> ListPosts(string pageUrl = null)
        {
            //If we don't have a pageUrl, send a GET request to the entry point. 
            //Otherwise, send a GET request to the 'next' page url to get the next page of results.
            string url = string.IsNullOrEmpty(pageUrl)
                ? BaseAddress + "/posts"
                : pageUrl;

            //default response type is application/json
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            // The bearer token was set on the shared client's default headers just above, so
            // another call running at the same moment could send or clear it.
            var response = await HttpClientHelper.httpClient.GetAsync(url);
            // Clearing every default header, not only Authorization, keeps this token from leaking
            // into the next caller's request.
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<SellHoundListPostsPage>(await response.Content.ReadAsStringAsync());

            // Any non-success status returns null rather than throwing, so callers cannot tell a
            // missing page from a rejected token.
            return null;
        }


        /// <summary>
        ///Gets a page of guided listing posts from the SellHound API.
        ///These posts were redirected to the guided process by our backend system, and are sent to us using a separate request from ListPosts.
        ///Once a post is complete, the RemainingSteps will become empty, after which it will become 
        ///a normal post that can be accessed and modified by the ListPosts() method.
        ///</summary>
        ///<returns>A list of External Post Objects</returns>
        ///<param name="pageUrl">'next' link for the page you want to retrieve</param>
        public async Task<SellHoundGuidedListPostsResponse> GuidedListPosts(string pageUrl = null, string postID = null)
        {
            //If we don't have a pageUrl, send a GET request to the entry point. 
            //Otherwise, send a GET request to the 'next' page url to get the next page of results.
            string url = string.Empty;
            // A postID takes priority and pageUrl is ignored, so the result is the guided list
            // narrowed to that one post.
            if (!string.IsNullOrEmpty(postID))
            {
                // The postID is appended unescaped; an ID with '&' or '#' would change the query.
                url = BaseAddress + "/posts/guided?ids[0]=" + postID;
            }
            else
            {
                // With no postID, the same paging rule as ListPosts applies: null or empty starts
                // at the first page.
                url = string.IsNullOrEmpty(pageUrl)
                ? BaseAddress + "/posts/guided"
                : pageUrl;
            }

            //default response type is application/json
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            var response = await HttpClientHelper.httpClient.GetAsync(url);
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<SellHoundGuidedListPostsResponse>(await response.Content.ReadAsStringAsync());

            return null;
        }

        /// <summary>
        /// Gets a single post form SellHound by ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<SellHoundGetPostDatum> GetPostByID(string id)
        {
            // The id goes into the path unescaped, so an empty id requests the posts collection
            // URL itself.
            string url = BaseAddress + "/posts/" + id;

            //default response type is application/json
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            var response = await HttpClientHelper.httpClient.GetAsync(url);
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            // Non-success returns null; a body that is not valid JSON throws from JsonConvert.
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<SellHoundGetPostDatum>(await response.Content.ReadAsStringAsync());

            return null;
        }

        /// <summary>
        /// The basic format of posts is that initially, they are added to the pipeline in status 
        /// needs_assembly/needs_assembly. An agent assigned to assemble the post moves it to in_staging/in_pending. 
        /// An LM reviews it and then moves it to approved/ in_queue. When the listing is ready to listing, the agent 
        /// moves it to listed/listed. (These listing followings steps are different when using the free "tools" account.)
        /// At every step in the pipeline, you control whether we should be listing or buying sideways for a particular post, 
        /// or both, or neither, with the lister_routing and buyer_routing parameters.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public async Task<bool> UpdatePostStatus(string id, string status)
        {
            // This goes to the same base address as every other call in this class, so status
            // changes land on the same environment as the reads.
            string url = BaseAddress + "/posts/" + id + "/update_status";
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            // The marketplace is always sent as "ebay"; status is passed through as given, with no
            // check against the known statuses.
            var response = await HttpClientHelper.httpClient.PutAsync(url,
                new FormUrlEncodedContent(new Dictionary<string, string> { { "status", status }, { "marketplace", "ebay" } }));

            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
            {
                // The read is not awaited and its result is dropped; only the status code decides
                // the return value.
                response.Content.ReadAsStringAsync();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a request to SellHound marking a guided post as posted to the given Marketplace, so they can update status.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<bool> MarkAsPosted(string id)
        {
            // The marketplace segment is fixed to ebay, and this URL is shared with CheckIfPosted,
            // which GETs it.
            string url = BaseAddress + "/posts/" + id + "/posted/ebay";
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            // An empty string body is sent because PostAsync needs content; the endpoint takes its
            // meaning from the URL alone.
            var response = await HttpClientHelper.httpClient.PostAsync(url,
                new StringContent(string.Empty));
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
            {
                response.Content.ReadAsStringAsync();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends a request to SellHound to check if the post was already marked as posted, so they can update status.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<bool> CheckIfPosted(string id)
        {
            // Same URL as MarkAsPosted, read with GET; any success status counts as posted and any
            // other status as not posted, whatever the body says.
            string url = BaseAddress + "/posts/" + id + "/posted/ebay";
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            var response = await HttpClientHelper.httpClient.GetAsync(url);

            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
            {
                response.Content.ReadAsStringAsync();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Once the user has uploaded the images, you can use the Get Suggested Categories endpoint
        /// to get the list of possible eBay categories. This is helpful as many garment listings
        /// can be ambiguous: e.g., is something just a jumpsuit, or also rompers, and so forth.
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public async Task<SuggestedEbayCategories> GetSuggestedCategories(string postID)
        {
            // Only guided posts have this endpoint, so the postID must be a guided post's ID.
            string url = BaseAddress + "/posts/guided/" + postID + "/suggested_categories";
            //default response type is application/json
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            var response = await HttpClientHelper.httpClient.GetAsync(url);
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();

            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                try
                {
                    // Only parse failures are logged to disk and rethrown; a non-success status
                    // returns null instead.
                    SuggestedEbayCategories result = JsonConvert.DeserializeObject<SuggestedEbayCategories>(content);
                    return result;
                }
                catch (Exception e)
                {
                    // A fixed Windows path; on a host without drive C the logging itself throws
                    // and hides the parse error.
                    string errorPath = "C:\\enslog\\Auctions\\SellHound\\";
                    if (!Directory.Exists(errorPath))
                    {
                        Directory.CreateDirectory(errorPath);
                    }

                    // The file name is keyed only by postID, so a later failure for the same post
                    // from any of the guided GET methods overwrites the earlier log.
                    File.WriteAllText(errorPath + postID + "_error.txt", content);
                    // The wrapping exception carries the full response body, which makes messages
                    // long for large payloads.
                    throw new Exception("An error has occurred while attempting to deserialize the response from " + url + ": " + e.Message + ".\n\n" + "Response data: " + content);
                }
            }

            return null;
        }

        /// <summary>
        /// This endpoint provides a list of item specifics, intended to allow you to prompt the user to 
        /// fill out these fields before submitting the post.
        /// Sellhound treats item specifics fields as optional and tries to suggest good values ; 
        /// because of this, only mandatory fields will have a example_value section set.
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public async Task<List<ItemSpecificField>> GetPostItemSpecifics(string postID)
        {
            // The response is a bare JSON array of fields, not wrapped in a data object.
            string url = BaseAddress + "/posts/guided/" + postID + "/item_specifics/list";
            //default response type is application/json
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            var response = await HttpClientHelper.httpClient.GetAsync(url);
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                try
                {
                    List<ItemSpecificField> result = JsonConvert.DeserializeObject<List<ItemSpecificField>>(content);
                    //The Department field has options that SellHound doesn't provide, so we need to create them
                    foreach (ItemSpecificField field in result)
                    {
                        //Department field specific override after receiving the final data.
                        if (field.name == "Department")
                        {
                            // Whatever options SellHound sent for Department are replaced, so only
                            // these four values are offered.
                            field.options = new ItemSpecificsOption[]
                            {
                                new ItemSpecificsOption
                                {
                                     value="male"
                                },
                                new ItemSpecificsOption
                                {
                                     value="female"
                                },
                                new ItemSpecificsOption
                                {
                                     value="boys"
                                },
                                new ItemSpecificsOption
                                {
                                     value="girls"
                                }
                            };
                        }
                        //for each option in every field, assign the ID to the option id for ease
                        foreach (ItemSpecificsOption opt in field.options)
                        {
                            // Runs after the Department override so the new options get the field
                            // ID as well; a field whose options came back null throws here and is
                            // logged as a parse failure.
                            opt.id = field.id.ToString();
                        }
                    }
                    // A JSON null body gives a null list, and the loop above then throws into the
                    // logging path.
                    return result;
                }
                catch (Exception e)
                {
                    string errorPath = "C:\\enslog\\Auctions\\SellHound\\";
                    if (!Directory.Exists(errorPath))
                    {
                        Directory.CreateDirectory(errorPath);
                    }

                    // Logged under the same file name as the other guided GET methods for this
                    // post.
                    File.WriteAllText(errorPath + postID + "_error.txt", content);
                    throw new Exception("An error has occurred while attempting to deserialize the response from " + url + ": " + e.Message + ".\n\n" + "Response content: " + content);
                }
            }

            return null;
        }


        /// <summary>
        /// By issuing a PATCH request to the Post Guided Item Specifics endpoint, you 
        /// can set 0 or more item specifics fields. item_specifics is expected to be 
        /// a multi-level hash, with the keys of the item_specifics hash being the ID of 
        /// the post item specific, as shown by the List Item Specifics endpoint.
        /// </summary>
        /// <param name="postID"></param>
        /// <param name="itemSpecifics"></param>
        /// <returns></returns>
        public async Task<bool> SetPostItemSpecifics(string postID, Dictionary<string, string> itemSpecifics)
        {
            // The doc comment says PATCH, but this request is a POST.
            string url = BaseAddress + "/posts/guided/" + postID + "/item_specifics";
            // The headers are set on the request itself, so this call does not touch the shared
            // client's bearer token.
            using (var request = new HttpRequestMessage(HttpMethod.Post, url))
            {
                // Accept is added per request because the shared client's default headers are
                // cleared after every call.
                request.Headers.TryAddWithoutValidation("Accept", "application/json");
                request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + AccessToken + "");
                var multipartContent = new MultipartFormDataContent();

                //The SellHound API has an issue with item specfic format, and requires our data to be formatted 
                //in a way that is not easily done by the default MultipartFormDataContent builder. 
                //Therefore, we are iterating through the options and manually building the form data.
                foreach (KeyValuePair<string, string> itemSpecific in itemSpecifics)
                {
                    // Each entry becomes its own form part named item_specifics[key], with the key
                    // being the item specific ID from GetPostItemSpecifics; an empty dictionary
                    // sends an empty form.
                    multipartContent.Add(new StringContent(itemSpecific.Value),
                       "item_specifics[" + itemSpecific.Key + "]");
                }

                request.Content = multipartContent;
                var response = await HttpClientHelper.httpClient.SendAsync(request);
                // Clears defaults even though this method set none, which also removes headers
                // another concurrent call may have just set.
                HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();

                if (response.IsSuccessStatusCode)
                {
                    // Only the status code is checked; the response body is never read.
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Get several critical data elements, including the Title and Description. Notably, it includes
        /// a pricing suggestion, which can help orient the sellers.
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public async Task<PricingKeywordsResponse> GetPricingKeywords(string postID)
        {
            // Same fetch, log and rethrow pattern as GetSuggestedCategories.
            string url = BaseAddress + "/posts/guided/" + postID + "/pricing_keywords";
            //default response type is application/json
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            var response = await HttpClientHelper.httpClient.GetAsync(url);
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                try
                {
                    PricingKeywordsResponse result = JsonConvert.DeserializeObject<PricingKeywordsResponse>(content);
                    return result;
                }
                catch (Exception e)
                {
                    string errorPath = "C:\\enslog\\Auctions\\SellHound\\";
                    if (!Directory.Exists(errorPath))
                    {
                        Directory.CreateDirectory(errorPath);
                    }

                    File.WriteAllText(errorPath + postID + "_error.txt", content);
                    throw new Exception("An error has occurred while attempting to deserialize the response from " + url + ": " + e.Message + ".\n\n" + "Response content: " + content);
                }
            }

            return null;
        }

        /// <summary>
        /// Get several critical data elements, including the Title and Description. Notably, it includes
        /// a pricing suggestion, which can help orient the sellers.
        /// </summary>
        /// <param name="postID"></param>
        /// <returns></returns>
        public async Task<TitleResponse> GetTitleAndDescription(string postID)
        {
            // The doc comment repeats GetPricingKeywords; this endpoint returns the title and
            // description response.
            string url = BaseAddress + "/posts/guided/" + postID + "/title_and_description";
            //default response type is application/json
            HttpClientHelper.httpClient.SetBearerToken(AccessToken);
            var response = await HttpClientHelper.httpClient.GetAsync(url);
            HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
            if (response.IsSuccessStatusCode)
            {
                string content = await response.Content.ReadAsStringAsync();
                try
                {
                    TitleResponse result = JsonConvert.DeserializeObject<TitleResponse>(content);
                    return result;
                }
                catch (Exception e)
                {
                    string errorPath = "C:\\enslog\\Auctions\\SellHound\\";
                    if (!Directory.Exists(errorPath))
                    {
                        Directory.CreateDirectory(errorPath);
                    }

                    File.WriteAllText(errorPath + postID + "_error.txt", content);
                    throw new Exception("An error has occurred while attempting to deserialize the response from " + url + ": " + e.Message + ".\n\n" + "Response content: " + content);
                }
            }

            return null;
        }

        /// <summary>
        /// If you decided to override the Suggested Categories, you now need
        /// to tell the SellHound code to switch to your category choice. Use a PATCH request to
        /// fully override the post's category. This request is somewhat unusual in that it prefers
        /// the eBay category_id in Query Parameters, not in the Body Parameters, as other
        /// commands normally do.
        /// </summary>
        /// <param name="postID"></param>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        public async Task<bool> SetPostCategory(string postID, string categoryID)
        {
            // The category_id is sent in a form body, not in the query string.
            string url = BaseAddress + "/posts/guided/" + postID + "/category";

            var dict = new List<KeyValuePair<string, string>>();
            dict.Add(new KeyValuePair<string, string>("category_id", categoryID));

            // A PATCH method is built by hand because .NET Standard 2.0 HttpMethod has no Patch
            // member.
            var request = new HttpRequestMessage(new HttpMethod("PATCH"), url)
            {
                Content = new FormUrlEncodedContent(dict)
            };
            // Disposing the request also disposes its form content.
            using (request)
            {
                // A per-request header, like SetPostItemSpecifics, so the shared default token is
                // not used.
                request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + AccessToken);
                var response = await HttpClientHelper.httpClient.SendAsync(request);
                HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
                //If the status is successful, return TRUE
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
            }
            //By default, return FALSE
            return false;
        }

        /// <summary>
        /// Motifs are allowed keywords for eBay.
        /// </summary>
        /// <returns></returns>
        public async Task<List<MotifAttribute>> GetMotifs(string pageUrl = null)
        {
            // All pages are read into one list before returning; the pageUrl argument only changes
            // where reading starts.
            bool endOfPages = false;
            var motifAttributes = new List<MotifAttribute>();

            while (!endOfPages)
            {
                //If we don't have a pageUrl, send a GET request to the entry point. 
                //Otherwise, send a GET request to the 'next' page url to get the next page of results.
                string url = string.IsNullOrEmpty(pageUrl)
                ? BaseAddress + "/motifs"
                : pageUrl;

                //default response type is application/json
                HttpClientHelper.httpClient.SetBearerToken(AccessToken);
                // The token is set again on each page because the line below clears it.
                var response = await HttpClientHelper.httpClient.GetAsync(url);
                HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
                if (response.IsSuccessStatusCode)
                {

                    SellHoundMotifRepsonse motifResponse =
                    JsonConvert.DeserializeObject<SellHoundMotifRepsonse>(await response.Content.ReadAsStringAsync());

                    // A missing data array throws NullReferenceException rather than
                    // SellHoundException.
                    foreach (MotifDatum datum in motifResponse.data)
                    {
                        // The attributes of every datum are flattened into one list, and
                        // duplicates across pages are kept.
                        motifAttributes.AddRange(datum.attributes);
                    }

                    //if there's no 'next' result it means we are on the last page
                    if (motifResponse.links.next != null)
                    {
                        //if there is another page, set the page url to 'next'
                        pageUrl = motifResponse.links.next;
                    }
                    else
                    {
                        // Setting the flag ends the loop after this page's attributes have already
                        // been added.
                        endOfPages = true;
                    }

                }
                else
                {
                    //on any error, stop by throwing.
                    throw new SellHoundException("The HTTP request for Motifs has failed");
                }
            }

            return motifAttributes;
        }

        /// <summary>
        /// Returns null for an empty postID, and also when a null JSON value meets a non-nullable
        /// field.
        /// </summary>
        public async Task<SellHoundMessagesResponse> GetMessages(string postID)
        {
            // An empty ID skips the request and returns null without calling the server.
            if (!string.IsNullOrEmpty(postID))
            {
                try
                {
                    string url = BaseAddress + "/posts/" + postID + "/messages";
                    HttpClientHelper.httpClient.SetBearerToken(AccessToken);
                    var response = await HttpClientHelper.httpClient.GetAsync(url);
                    HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();

                    if (response.IsSuccessStatusCode)
                    {
                        var result = JsonConvert.DeserializeObject<SellHoundMessagesResponse>(await response.Content.ReadAsStringAsync());
                        return result;
                    }

                    // This throw is caught below and rewrapped, so callers see a plain Exception
                    // and not a SellHoundException.
                    throw new SellHoundException("The GetMessages() request for SellHound post " + postID + " failed!");
                }
                catch (JsonSerializationException e)
                {
                    // Matches Newtonsoft's exact inner message text; a change in that wording
                    // makes this case throw instead of returning null.
                    if (e.InnerException?.Message == "Null object cannot be converted to a value type.")
                    {
                        return null;
                    }
                    else
                    {
                        // `throw e` resets the stack trace to this line.
                        throw e;
                    }
                }
                catch (Exception e)
                {
                    // The wording says "send" even though this is a read, and the inner exception
                    // is not kept, only its message.
                    throw new Exception("An error has occurred while attempting to send the post message: " + e.Message);
                }

            }
            return null;
        }

        public async Task<bool> SendMessage(string postID, string text)
        {
            // Empty text or postID returns false without a request, the same result as a rejected
            // send.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(postID))
            {
                try
                {
                    string url = BaseAddress + "/posts/" + postID + "/messages";
                    // This default token is redundant, since the request below carries its own
                    // Authorization header, but it is still cleared afterwards.
                    HttpClientHelper.httpClient.SetBearerToken(AccessToken);

                    var dict = new List<KeyValuePair<string, string>>();
                    dict.Add(new KeyValuePair<string, string>("text", text));

                    var request = new HttpRequestMessage(new HttpMethod("POST"), url)
                    {
                        Content = new FormUrlEncodedContent(dict)
                    };
                    using (request)
                    {
                        request.Headers.TryAddWithoutValidation("Authorization", "Bearer " + AccessToken);
                        var response = await HttpClientHelper.httpClient.SendAsync(request);
                        HttpClientHelper.httpClient.DefaultRequestHeaders.Clear();
                        //If the status is successful, return TRUE
                        if (response.IsSuccessStatusCode)
                        {
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Every failure, including a network timeout, is rewrapped as a plain
                    // Exception carrying only the message text.
                    throw new Exception("An error has occurred while attempting to send the post message: " + e.Message);
                }

            }
            // Reached both on empty input and on a non-success status.
            return false;
        }
    }
}
