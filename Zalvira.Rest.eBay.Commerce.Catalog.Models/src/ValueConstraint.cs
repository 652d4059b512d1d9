namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// States that an aspect value applies only when another aspect, named by
    /// ApplicableForAspectName, takes one of ApplicableForAspectValues.
    /// </summary>
    public class ValueConstraint
    {
        /// <summary>
        /// Initializes a new instance of the ValueConstraint class.
        /// </summary>
        public ValueConstraint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ValueConstraint class.
        /// </summary>
        /// <param name="applicableForAspectName">The value of each of the items
        /// in the dataset that match the parameter values of the category ID</param>
        /// <param name="applicableForAspectValues">The set of value constraints
        /// of each of the value in the result set.</param>
        public ValueConstraint(string applicableForAspectName = default(string), IList<string> applicableForAspectValues = default(IList<string>))
        {
            // ApplicableForAspectName is the name of the other aspect this value depends on.
            ApplicableForAspectName = applicableForAspectName;
            // These are the values of the named aspect under which this value is allowed. A null
            // or empty list gives no values to match against.
            ApplicableForAspectValues = applicableForAspectValues;
        }

        /// <summary>
        /// Gets or sets the value of each of the items in the dataset that match
        /// the parameter values of the category ID
        /// </summary>
        [JsonProperty(PropertyName = "applicableForAspectName")]
        public string ApplicableForAspectName { get; set; }

        /// <summary>
        /// Gets or sets the set of value constraints of each of the value in
        /// the result set.
        /// </summary>
        [JsonProperty(PropertyName = "applicableForAspectValues")]
        public IList<string> ApplicableForAspectValues { get; set; }

    }
}
