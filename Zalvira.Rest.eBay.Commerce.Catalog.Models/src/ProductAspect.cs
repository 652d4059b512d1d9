namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Holds one aspect of a suggested product as a name plus a list of values, mapped directly to
    /// the service's JSON. The list shape allows several values even where only one is used, so
    /// readers should not assume a single element. Either property may be null when absent from the
    /// JSON.
    /// </summary>
    public class ProductAspect
    {
        /// <summary>
        /// Initializes a new instance of the ProductAspect class.
        /// </summary>
        public ProductAspect()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductAspect class.
        /// </summary>
        /// <param name="name">The name of the item aspect that is relevant for
        /// the product for which you are creating the title.</param>
        /// <param name="values">The value corresponding to the aspect that is
        /// relevant for the product for which you are creating the title.
        /// <br><b>Restriction:</b>Today a single value is possible for an
        /// aspect, although this array can contain multiple values.</param>
        public ProductAspect(string name = default(string), IList<string> values = default(IList<string>))
        {
            // The constructor stores the caller's list reference as given. Later changes to that
            // list are seen through Values.
            Name = name;
            Values = values;
        }

        /// <summary>
        /// Gets or sets the name of the item aspect that is relevant for the
        /// product for which you are creating the title.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value corresponding to the aspect that is relevant
        /// for the product for which you are creating the title.
        /// <br><b>Restriction:</b>Today a single value is possible for an
        /// aspect, although this array can contain multiple values.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<string> Values { get; set; }

    }
}
