namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// One allowed value of a category aspect. ValueConstraints may limit this value to cases where
    /// other aspects hold particular values.
    /// </summary>
    public class ProductAspectValue
    {
        /// <summary>
        /// Initializes a new instance of the ProductAspectValue class.
        /// </summary>
        public ProductAspectValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductAspectValue class.
        /// </summary>
        /// <param name="value">The value of each of the items in the dataset
        /// that match the parameter values of the category ID</param>
        /// <param name="valueConstraints">The specific aspects of the category
        /// being passed and it identifies the product aspects associated with
        /// the category for which you called the method. A series of values as
        /// part of the aspect help use to the category. </param>
        public ProductAspectValue(string value = default(string), IList<ValueConstraint> valueConstraints = default(IList<ValueConstraint>))
        {
            // Value is a raw string whatever the aspect's data type. A DATE or NUMBER aspect still
            // arrives as text and has to be parsed by the caller.
            Value = value;
            // A null or empty list means the value carries no dependency on other aspects. The
            // list is stored by reference.
            ValueConstraints = valueConstraints;
        }

        /// <summary>
        /// Gets or sets the value of each of the items in the dataset that
        /// match the parameter values of the category ID
        /// </summary>
        [JsonProperty(PropertyName = "value")]
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the specific aspects of the category being passed and
        /// it identifies the product aspects associated with the category for
        /// which you called the method. A series of values as part of the
        /// aspect help use to the category.
        /// </summary>
        [JsonProperty(PropertyName = "valueConstraints")]
        public IList<ValueConstraint> ValueConstraints { get; set; }

    }
}
