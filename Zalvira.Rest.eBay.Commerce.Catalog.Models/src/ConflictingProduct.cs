using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// Describes an existing catalog product that the submitted values clash with, and the aspects
    /// that tell them apart.
    /// </summary>
    public class ConflictingProduct
    {
        /// <summary>
        /// Initializes a new instance of the ConflictingProduct class.
        /// </summary>
        public ConflictingProduct() { }

        /// <summary>
        /// Initializes a new instance of the ConflictingProduct class.
        /// </summary>
        public ConflictingProduct(string conflictCode = default(string), IList<ProductAspect> differentiatingAspects = default(IList<ProductAspect>), string epid = default(string), string reason = default(string))
        {
            // ConflictCode is a string even though it holds numeric codes, so compare it as text.
            ConflictCode = conflictCode;
            DifferentiatingAspects = differentiatingAspects;
            Epid = epid;
            Reason = reason;
        }

        /// <summary>
        /// Code for reason submitted product is in conflict with an existing
        /// EPID. For example, returns 823 when products are in conflict.
        /// </summary>
        [JsonProperty(PropertyName = "conflictCode")]
        public string ConflictCode { get; set; }

        /// <summary>
        /// Aspect attributes causing the error. For example, {"name":
        /// "Brand", "value": "Apple"}.
        /// </summary>
        [JsonProperty(PropertyName = "differentiatingAspects")]
        public IList<ProductAspect> DifferentiatingAspects { get; set; }

        /// <summary>
        /// The EPID that the submitted product aspect values are in conflict
        /// with.
        /// </summary>
        [JsonProperty(PropertyName = "epid")]
        public string Epid { get; set; }

        /// <summary>
        /// Reason for the conflict and statement why you must a
        /// ChangeRequest. REQUEST_NEW_EPID is the most common
        /// reason for a ChangeRequest update.
        /// </summary>
        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }

    }
}
