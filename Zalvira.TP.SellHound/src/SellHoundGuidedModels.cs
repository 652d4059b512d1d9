using System.Collections.Generic;

namespace Zalvira.TP.SellHound
{
    /// <summary>
    /// GET posts/guided/{id}/suggested_categories
    /// </summary>
    public class SuggestedEbayCategories
    {
        public List<EbayCategory> categories { get; set; }
    }

    public class EbayCategory
    {
        /// <summary>
        /// The eBay category id.
        /// </summary>
        public long id { get; set; }
    }

    /// <summary>
    /// An entry of GET posts/guided/{id}/item_specifics/list.
    /// </summary>
    public class ItemSpecificField
    {
        public int id { get; set; }
        public string name { get; set; }
        public ItemSpecificsOption[] options { get; set; }
    }

    public class ItemSpecificsOption
    {
        public string id { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// GET posts/guided/{id}/title_and_description
    /// </summary>
    public class TitleResponse
    {
        public TitleResponseListing ebay { get; set; }
    }

    public class TitleResponseListing
    {
        public string title { get; set; }
        public string content { get; set; }
    }

    /// <summary>
    /// GET posts/guided: a page of guided posts.
    /// </summary>
    public class SellHoundGuidedListPostsResponse
    {
        public List<SellHoundGuidedPostDatum> data { get; set; }
        public SellHoundLinks links { get; set; }
    }

    public class SellHoundGuidedPostDatum
    {
        public EbayCategory category { get; set; }
        public List<GuidedAttributeSelection> attributes { get; set; }
    }

    /// <summary>
    /// An attribute SellHound suggests values for, best first.
    /// </summary>
    public class GuidedAttributeSelection
    {
        public string name { get; set; }
        public bool is_required { get; set; }
        public List<GuidedAttributeChoice> top_3_choices { get; set; }
        public string algorithm_prefilled_option { get; set; }
    }

    public class GuidedAttributeChoice
    {
        public string value { get; set; }

        /// <summary>
        /// The motif image shown for the value, set by the caller once loaded.
        /// </summary>
        public object motif { get; set; }
    }

    /// <summary>
    /// GET posts/guided/{id}/pricing_keywords
    /// </summary>
    public class PricingKeywordsResponse
    {
    }
}
