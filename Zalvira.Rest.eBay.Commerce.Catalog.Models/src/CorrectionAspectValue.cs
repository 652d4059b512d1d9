using Microsoft.Rest;
using Newtonsoft.Json;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// Pairs the submitted value with the value that replaced it.
    /// </summary>
    public class CorrectionAspectValue
    {
        /// <summary>
        /// Initializes a new instance of the CorrectionAspectValue class.
        /// </summary>
        public CorrectionAspectValue() { }

        /// <summary>
        /// Initializes a new instance of the CorrectionAspectValue class.
        /// </summary>
        public CorrectionAspectValue(string newValue = default(string), string value = default(string))
        {
            // NewValue is the replacement and Value is the submitted value.
            NewValue = newValue;
            Value = value;
        }

        /// <summary>
        /// Corrected value of the product aspect attribute. This value has
        /// been modified to meet regulation on EPID catalog product data
        /// integrity.
        /// </summary>
        [JsonProperty(PropertyName = "newValue")]
        public string NewValue { get; set; }

        /// <summary>
        /// Missing validation value of the product attribute.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

    }
}
