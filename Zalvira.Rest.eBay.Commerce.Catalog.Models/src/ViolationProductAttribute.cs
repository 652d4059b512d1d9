namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// The product attribute found inappropriate in a Violation, given as a name and the values at
    /// fault.
    /// </summary>
    public class ViolationProductAttribute
    {
        /// <summary>
        /// Initializes a new instance of the ViolationProductAttribute class.
        /// </summary>
        public ViolationProductAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ViolationProductAttribute class.
        /// </summary>
        /// <param name="name">The attribute name that is deemed inappropriate.</param>
        /// <param name="values">An array of values that are deemed
        /// inappropriate.</param>
        public ViolationProductAttribute(string name = default(string), IList<string> values = default(IList<string>))
        {
            // Name is the name of the attribute found inappropriate.
            Name = name;
            // Values lists only the offending values, not every value of the attribute. It may be
            // null.
            Values = values;
        }

        /// <summary>
        /// Gets or sets the attribute name that is deemed inappropriate.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets an array of values that are deemed inappropriate.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<string> Values { get; set; }

    }
}
