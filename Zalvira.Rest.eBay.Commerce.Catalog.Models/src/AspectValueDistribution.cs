using Microsoft.Rest;
using Newtonsoft.Json;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// One aspect value together with its match count and a link that narrows results to that
    /// value.
    /// </summary>
    public class AspectValueDistribution
    {
        /// <summary>
        /// Initializes a new instance of the AspectValueDistribution class.
        /// </summary>
        public AspectValueDistribution() { }

        /// <summary>
        /// Initializes a new instance of the AspectValueDistribution class.
        /// </summary>
        public AspectValueDistribution(string localizedAspectValue = default(string), int? matchCount = default(int?), string refinementHref = default(string))
        {
            // MatchCount is nullable, so an absent count stays null rather than becoming zero.
            LocalizedAspectValue = localizedAspectValue;
            MatchCount = matchCount;
            RefinementHref = refinementHref;
        }

        /// <summary>
        /// The localized string value of the product aspect, such as
        /// <code>Sony, LG</code>.
        /// </summary>
        [JsonProperty(PropertyName = "localizedAspectValue")]
        public string LocalizedAspectValue { get; set; }

        /// <summary>
        /// The number of items already in the eBay catalog that contain this
        /// product aspect and localized aspect value combination.
        /// </summary>
        [JsonProperty(PropertyName = "matchCount")]
        public int? MatchCount { get; set; }

        /// <summary>
        /// The URI of the refinement. This allows you to go directly to
        /// matching products that contain this aspect and value.
        /// </summary>
        [JsonProperty(PropertyName = "refinementHref")]
        public string RefinementHref { get; set; }

    }
}
