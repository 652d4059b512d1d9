using System.Collections;
using System.Linq;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// One allowed aspect value and the constraints that must hold when it is chosen.
    /// </summary>
    public class CategoryAspectValue
    {
        /// <summary>
        /// Initializes a new instance of the CategoryAspectValue class.
        /// </summary>
        public CategoryAspectValue() { }

        /// <summary>
        /// Initializes a new instance of the CategoryAspectValue class.
        /// </summary>
        public CategoryAspectValue(string value = default(string), IList<ValueConstraint> valueConstraints = default(IList<ValueConstraint>))
        {
            // Stored by reference, unvalidated.
            Value = value;
            ValueConstraints = valueConstraints;
        }

        /// <summary>
        /// Value of an aspect from a list of allowable aspect
        /// values.<br /><br /><span class="tablenote"><strong>Note:
        /// </strong> You will include an aspect's <strong>value</strong> when
        /// listing a product in a marketplace.</span>
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        /// <summary>
        /// The constraints within which a value for a product aspect must fall.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "valueConstraints")]
        public IList<ValueConstraint> ValueConstraints { get; set; }

    }
}
