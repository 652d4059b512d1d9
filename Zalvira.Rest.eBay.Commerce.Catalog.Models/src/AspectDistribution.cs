using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// Groups how many catalog matches fall under each value of a single aspect, for use in
    /// refining a search.
    /// </summary>
    public class AspectDistribution
    {
        /// <summary>
        /// Initializes a new instance of the AspectDistribution class.
        /// </summary>
        public AspectDistribution() { }

        /// <summary>
        /// Initializes a new instance of the AspectDistribution class.
        /// </summary>
        public AspectDistribution(IList<AspectValueDistribution> aspectValueDistributions = default(IList<AspectValueDistribution>), string localizedAspectName = default(string))
        {
            // The caller's list is stored by reference, so later changes to it are visible through
            // this object.
            AspectValueDistributions = aspectValueDistributions;
            LocalizedAspectName = localizedAspectName;
        }

        /// <summary>
        /// Use this container to refine the search.
        /// </summary>
        [JsonProperty(PropertyName = "aspectValueDistributions")]
        public IList<AspectValueDistribution> AspectValueDistributions { get; set; }

        /// <summary>
        /// The localized name of the aspect, such as <b>Brand</b> or
        /// <b>Region</b>.
        /// </summary>
        [JsonProperty(PropertyName = "localizedAspectName")]
        public string LocalizedAspectName { get; set; }

    }
}
