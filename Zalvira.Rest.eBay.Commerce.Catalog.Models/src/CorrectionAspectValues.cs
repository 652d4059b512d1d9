using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// All corrected values for one aspect, grouped under its name.
    /// </summary>
    public class CorrectionAspectValues
    {
        /// <summary>
        /// Initializes a new instance of the CorrectionAspectValues class.
        /// </summary>
        public CorrectionAspectValues() { }

        /// <summary>
        /// Initializes a new instance of the CorrectionAspectValues class.
        /// </summary>
        public CorrectionAspectValues(string aspectName = default(string), IList<CorrectionAspectValue> values = default(IList<CorrectionAspectValue>))
        {
            // Values is kept by reference and may be null.
            AspectName = aspectName;
            Values = values;
        }

        /// <summary>
        /// The name of the product aspect that was corrected, for
        /// example,<br /><span class="tablenote"><strong>Note:
        /// </strong>Brand</span>
        /// </summary>
        [JsonProperty(PropertyName = "aspectName")]
        public string AspectName { get; set; }

        /// <summary>
        /// Missing validation values of the product aspect.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<CorrectionAspectValue> Values { get; set; }

    }
}
