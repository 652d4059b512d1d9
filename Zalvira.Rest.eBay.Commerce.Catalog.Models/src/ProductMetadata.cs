using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    public partial class ProductMetadata
    {
        /// <summary>
        /// Initializes a new instance of the ProductMetadata class.
        /// </summary>
        public ProductMetadata() { }

        /// <summary>
        /// Initializes a new instance of the ProductMetadata class.
        /// </summary>
        public ProductMetadata(IList<CategoryAspect> mergedAspects = default(IList<CategoryAspect>))
        {
            // The same shape as ProductMetadataForCategories, but returned for a single product
            // rather than a category.
            MergedAspects = mergedAspects;
        }

        /// <summary>
        /// The container for the merged aspect definition.
        /// </summary>
        [JsonProperty(PropertyName = "mergedAspects")]
        public IList<CategoryAspect> MergedAspects { get; set; }

    }
}
