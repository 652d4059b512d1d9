using Microsoft.Rest;
using Newtonsoft.Json;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// A correction to a core product attribute, naming it with its old and new value.
    /// </summary>
    public class CorrectionProductAttribute
    {
        /// <summary>
        /// Initializes a new instance of the CorrectionProductAttribute class.
        /// </summary>
        public CorrectionProductAttribute() { }

        /// <summary>
        /// Initializes a new instance of the CorrectionProductAttribute class.
        /// </summary>
        public CorrectionProductAttribute(string attributeName = default(string), string newValue = default(string), string value = default(string))
        {
            // Plain assignment with no validation.
            AttributeName = attributeName;
            NewValue = newValue;
            Value = value;
        }

        /// <summary>
        /// The name of the core identifying attribute that was corrected.
        /// </summary>
        [JsonProperty(PropertyName = "attributeName")]
        public string AttributeName { get; set; }

        /// <summary>
        /// Corrected value of the product attribute. This value has been modified to meet
        /// regulation on EPID catalog product data integrity.
        /// </summary>
        [JsonProperty(PropertyName = "newValue")]
        public string NewValue { get; set; }

        /// <summary>
        /// Missing validation values of the product core attributes.
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

    }
}
