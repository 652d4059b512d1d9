namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// One listing violation: a reason, a code and the aspect or attribute values involved. Either
    /// of the nested containers may be null.
    /// </summary>
    public class Violation
    {
        /// <summary>
        /// Initializes a new instance of the Violation class.
        /// </summary>
        public Violation()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Violation class.
        /// </summary>
        /// <param name="aspectsValues">This container returns group of all
        /// aspect names and its associated values as defined by eBay.</param>
        /// <param name="productAttribute">The list of attribute name and its
        /// values specific to the error.</param>
        /// <param name="reason">The reason an item listing is or may be
        /// inappropriate.</param>
        /// <param name="violationCode">The numeric code for the violation.</param>
        public Violation(ViolationAspectValues aspectsValues = default(ViolationAspectValues), ViolationProductAttribute productAttribute = default(ViolationProductAttribute), string reason = default(string), string violationCode = default(string))
        {
            // AspectsValues is a single container object, not a list, so it holds exactly one
            // aspect name and its values.
            AspectsValues = aspectsValues;
            ProductAttribute = productAttribute;
            // Reason is free text meant for display. Do not branch on it.
            Reason = reason;
            // The code is documented as numeric but held as a string. Compare it as text, or parse
            // it with care.
            ViolationCode = violationCode;
        }

        /// <summary>
        /// Gets or sets this container returns group of all aspect names and
        /// its associated values as defined by eBay.
        /// </summary>
        [JsonProperty(PropertyName = "aspectsValues")]
        public ViolationAspectValues AspectsValues { get; set; }

        /// <summary>
        /// Gets or sets the list of attribute name and its values specific to
        /// the error.
        /// </summary>
        [JsonProperty(PropertyName = "productAttribute")]
        public ViolationProductAttribute ProductAttribute { get; set; }

        /// <summary>
        /// Gets or sets the reason an item listing is or may be inappropriate.
        /// </summary>
        [JsonProperty(PropertyName = "reason")]
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the numeric code for the violation.
        /// </summary>
        [JsonProperty(PropertyName = "violationCode")]
        public string ViolationCode { get; set; }

    }
}
