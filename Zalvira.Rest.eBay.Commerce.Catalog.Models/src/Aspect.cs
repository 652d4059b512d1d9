using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// One named aspect of a product, carrying a localized name and any number of localized values.
    /// </summary>
    public class Aspect
    {
        /// <summary>
        /// Initializes a new instance of the Aspect class.
        /// </summary>
        public Aspect() { }

        /// <summary>
        /// Initializes a new instance of the Aspect class.
        /// </summary>
        public Aspect(string localizedName = default(string), IList<string> localizedValues = default(IList<string>))
        {
            // The constructor only assigns fields, with no null checks or copies; a null list
            // stays null.
            LocalizedName = localizedName;
            LocalizedValues = localizedValues;
        }

        /// <summary>
        /// A localized aspect name.
        /// </summary>
        [JsonProperty(PropertyName = "localizedName")]
        public string LocalizedName { get; set; }

        /// <summary>
        /// A localized value.
        /// </summary>
        [JsonProperty(PropertyName = "localizedValues")]
        public IList<string> LocalizedValues { get; set; }

    }
}
