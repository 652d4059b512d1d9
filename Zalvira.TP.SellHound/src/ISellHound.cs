/*
 * Declares the asynchronous contract for posts and guided posts: paging through them, changing
 * their status, category and item specifics, reading pricing, title and motif data, and exchanging
 * messages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Zalvira.TP.SellHound
{
    public interface ISellHound
    {
        Task<SellHoundListPostsPage> ListPosts(string pageUrl = null);
        Task<SellHoundGetPostDatum> GetPostByID(string id);
        Task<bool> UpdatePostStatus(string id, string status);
        Task<bool> MarkAsPosted(string id);
        Task<bool> CheckIfPosted(string id);
        /// <summary>
        /// In SellHoundService, a non-empty postID takes priority over pageUrl and asks for only
        /// that post.
        /// </summary>
        Task<SellHoundGuidedListPostsResponse> GuidedListPosts(string pageUrl = null, string postID = null);
        Task<SuggestedEbayCategories> GetSuggestedCategories(string postID);
        Task<bool> SetPostCategory(string postId, string categoryID);
        Task<List<ItemSpecificField>> GetPostItemSpecifics(string postID);
        Task<bool> SetPostItemSpecifics(string postID, Dictionary<string, string> itemSpecifics);
        Task<PricingKeywordsResponse> GetPricingKeywords(string postID);
        Task<TitleResponse> GetTitleAndDescription(string postID);

        /// <summary>
        /// SellHoundService follows each next link itself, so pageUrl only sets the page where the
        /// combined list starts.
        /// </summary>
        Task<List<MotifAttribute>> GetMotifs(string pageUrl = null);

        Task<SellHoundMessagesResponse> GetMessages(string postID);
        Task<bool> SendMessage(string postID, string text);
    }
}
