using Microsoft.Rest;
using Newtonsoft.Json;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// One correction applied to submitted data, covering either aspect values or a core attribute.
    /// </summary>
    public class Correction
    {
        /// <summary>
        /// Initializes a new instance of the Correction class.
        /// </summary>
        public Correction() { }

        /// <summary>
        /// Initializes a new instance of the Correction class.
        /// </summary>
        public Correction(CorrectionAspectValues aspectValues = default(CorrectionAspectValues), string correctionCode = default(string), CorrectionProductAttribute productAttribute = default(CorrectionProductAttribute), string reason = default(string))
        {
            // Either AspectValues or ProductAttribute may be null, depending on what the service
            // corrected.
            AspectValues = aspectValues;
            CorrectionCode = correctionCode;
            ProductAttribute = productAttribute;
            Reason = reason;
        }

        /// <summary>
        /// Properties of the corrected product aspect values.
        /// </summary>
        [JsonProperty(PropertyName = "aspectValues")]
        public CorrectionAspectValues AspectValues { get; set; }

        /// <summary>
        /// Code for the reason submitted product were corrected. For examples,
        /// 823 is returned when products were corrected. 
        /// </summary>
        [JsonProperty(PropertyName = "correctionCode")]
        public string CorrectionCode { get; set; }

        /// <summary>
        /// Objectect containing individual string fields of corrected product
        /// core attributes.
        /// </summary>
        [JsonProperty(PropertyName = "productAttribute")]
        public CorrectionProductAttribute ProductAttribute { get; set; }

        /// <summary>
        /// Reason for the corrections of the values submitted by the user.
        /// </summary>
        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }

    }
}
