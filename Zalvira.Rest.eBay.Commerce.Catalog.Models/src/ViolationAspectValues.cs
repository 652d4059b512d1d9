namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The name of a required aspect together with its values. It is carried inside a Violation.
    /// </summary>
    public class ViolationAspectValues
    {
        /// <summary>
        /// Initializes a new instance of the ViolationAspectValues class.
        /// </summary>
        public ViolationAspectValues()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ViolationAspectValues class.
        /// </summary>
        /// <param name="aspectName">The required aspect name for the eBay
        /// category.</param>
        /// <param name="values">An array of values for the aspect specfied.</param>
        public ViolationAspectValues(string aspectName = default(string), IList<string> values = default(IList<string>))
        {
            // AspectName is the name of a required aspect in the eBay category.
            AspectName = aspectName;
            // Values holds the values for that aspect. It may be null, or contain more than one
            // entry.
            Values = values;
        }

        /// <summary>
        /// Gets or sets the required aspect name for the eBay category.
        /// </summary>
        [JsonProperty(PropertyName = "aspectName")]
        public string AspectName { get; set; }

        /// <summary>
        /// Gets or sets an array of values for the aspect specfied.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<string> Values { get; set; }

    }
}
