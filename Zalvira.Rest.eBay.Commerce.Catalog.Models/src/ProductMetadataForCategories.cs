using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    public partial class ProductMetadataForCategories
    {
        /// <summary>
        /// Initializes a new instance of the ProductMetadataForCategories
        /// class.
        /// </summary>
        public ProductMetadataForCategories() { }

        /// <summary>
        /// Initializes a new instance of the ProductMetadataForCategories
        /// class.
        /// </summary>
        public ProductMetadataForCategories(IList<CategoryAspect> mergedAspects = default(IList<CategoryAspect>))
        {
            // Holds the merged aspects valid for the requested primary category and any extra
            // categories; the list may be null.
            MergedAspects = mergedAspects;
        }

        /// <summary>
        /// The container for the merged aspect definition.
        /// </summary>
        [JsonProperty(PropertyName = "mergedAspects")]
        public IList<CategoryAspect> MergedAspects { get; set; }

    }
}
