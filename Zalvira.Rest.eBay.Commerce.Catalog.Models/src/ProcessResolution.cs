using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// The outcome of processing a change request: conflicts, corrections, violations, or the
    /// resulting product.
    /// </summary>
    public class ProcessResolution
    {
        /// <summary>
        /// Initializes a new instance of the ProcessResolution class.
        /// </summary>
        public ProcessResolution() { }

        /// <summary>
        /// Initializes a new instance of the ProcessResolution class.
        /// </summary>
        public ProcessResolution(IList<ConflictingProduct> conflictingProducts = default(IList<ConflictingProduct>), IList<Correction> corrections = default(IList<Correction>), string epid = default(string), string productHref = default(string), IList<Violation> violations = default(IList<Violation>))
        {
            // Any of the lists may be null rather than empty, so check for null before iterating.
            ConflictingProducts = conflictingProducts;
            Corrections = corrections;
            Epid = epid;
            ProductHref = productHref;
            Violations = violations;
        }

        /// <summary>
        /// Products in conflict with an existing EPID.
        /// </summary>
        [JsonProperty(PropertyName = "conflictingProducts")]
        public IList<ConflictingProduct> ConflictingProducts { get; set; }

        /// <summary>
        /// Corrected values of product attributes that fail regulation on EPID
        /// catalog product data integrity.
        /// </summary>
        [JsonProperty(PropertyName = "corrections")]
        public IList<Correction> Corrections { get; set; }

        /// <summary>
        /// The eBay product identifier for which the resolution is being
        /// reported.
        /// </summary>
        [JsonProperty(PropertyName = "epid")]
        public string Epid { get; set; }

        /// <summary>
        /// The product HREF of the EPID product.
        /// </summary>
        [JsonProperty(PropertyName = "productHref")]
        public string ProductHref { get; set; }

        /// <summary>
        /// Product validation failures.
        /// </summary>
        [JsonProperty(PropertyName = "violations")]
        public IList<Violation> Violations { get; set; }

    }
}
