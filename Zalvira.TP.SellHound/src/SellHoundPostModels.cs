using System.Collections.Generic;

namespace Zalvira.TP.SellHound
{
    /// <summary>
    /// Paging links; next is null on the last page.
    /// </summary>
    public class SellHoundLinks
    {
        public string next { get; set; }
    }

    /// <summary>
    /// GET posts: a page of posts.
    /// </summary>
    public class SellHoundListPostsPage
    {
        public List<SellHoundGetPostDatum> data { get; set; }
        public SellHoundLinks links { get; set; }
    }

    /// <summary>
    /// GET posts/{id}
    /// </summary>
    public class SellHoundGetPostDatum
    {
        public string id { get; set; }
    }

    /// <summary>
    /// GET motifs: a page of motifs.
    /// </summary>
    public class SellHoundMotifRepsonse
    {
        public List<MotifDatum> data { get; set; }
        public SellHoundLinks links { get; set; }
    }

    public class MotifDatum
    {
        public List<MotifAttribute> attributes { get; set; }
    }

    /// <summary>
    /// An allowed value (keyword) of an eBay attribute, with its image.
    /// </summary>
    public class MotifAttribute
    {
    }

    /// <summary>
    /// GET posts/{id}/messages
    /// </summary>
    public class SellHoundMessagesResponse
    {
        public List<SellHoundMessageDatum> data { get; set; }
    }

    public class SellHoundMessageDatum
    {
        public string text { get; set; }
        public string sender { get; set; }
        public System.DateTime created_at { get; set; }
    }

    /// <summary>
    /// Body of auctions/service/processSellHoundMessages.
    /// </summary>
    public class SellHoundMessagesPayload
    {
        public SellHoundMessagesResponse sellHoundMessages { get; set; }
        public string postID { get; set; }
    }

    /// <summary>
    /// Body of auctions/service/updateSellHoundMessage.
    /// </summary>
    public class SellHoundNewMessagePayload
    {
        public string newMessageText { get; set; }
        public string postID { get; set; }
    }
}
