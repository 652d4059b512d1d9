namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Search refinements: the aspect value distributions over the results and the category that
    /// occurs most often.
    /// </summary>
    public class Refinement
    {
        /// <summary>
        /// Initializes a new instance of the Refinement class.
        /// </summary>
        public Refinement()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Refinement class.
        /// </summary>
        /// <param name="aspectDistributions">Contains descriptive aspect values
        /// which can be used to navigate and refine the result the set.</param>
        /// <param name="dominantCategoryId">Most frequent category that appears
        /// across the filtered products listings.</param>
        public Refinement(IList<AspectDistribution> aspectDistributions = default(IList<AspectDistribution>), string dominantCategoryId = default(string))
        {
            // AspectDistributions may be null when the service sends no refinement data.
            AspectDistributions = aspectDistributions;
            // DominantCategoryId is a category ID string; it is the most frequent category across
            // the filtered results. It may be null when no category dominates or none is reported.
            DominantCategoryId = dominantCategoryId;
        }

        /// <summary>
        /// Gets contains descriptive aspect values which can be used to
        /// navigate and refine the result the set.
        /// </summary>
        [JsonProperty(PropertyName = "aspectDistributions")]
        public IList<AspectDistribution> AspectDistributions { get; set; }

        /// <summary>
        /// Gets most frequent category that appears across the filtered
        /// products listings.
        /// </summary>
        [JsonProperty(PropertyName = "dominantCategoryId")]
        public string DominantCategoryId { get; set; }

    }
}
