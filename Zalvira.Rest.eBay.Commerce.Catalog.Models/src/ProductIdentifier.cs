namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A category-level product identifier such as brand, EAN, ISBN, MPN or UPC. It pairs the
    /// identifier's constraint with its allowed values and is the category counterpart of
    /// ProductIdentifierForProductMetadata.
    /// </summary>
    public class ProductIdentifier
    {
        /// <summary>
        /// Initializes a new instance of the ProductIdentifier class.
        /// </summary>
        public ProductIdentifier()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductIdentifier class.
        /// </summary>
        /// <param name="constraint">The set of constraints that identify the
        /// various metadata of the identifier, such as required or optional,
        /// etc.</param>
        /// <param name="values">A list of value associated with the product.
        /// For example, Brand "Cisco" . Valid Values: If you set the required
        /// value to true, default value of Brand and mpn fields will be
        /// returned
        /// Example: SLPRSDRF210 for mpn value</param>
        public ProductIdentifier(ProductIdentifierConstraint constraint = default(ProductIdentifierConstraint), IList<string> values = default(IList<string>))
        {
            // Constraint may be null when the response leaves it out. Check it before reading
            // Required or Importance.
            Constraint = constraint;
            // Values may be null when the identifier carries no listed values. When present, it is
            // the caller's list reference, not a copy.
            Values = values;
        }

        /// <summary>
        /// Gets or sets the set of constraints that identify the various
        /// metadata of the identifier, such as required or optional, etc.
        /// </summary>
        [JsonProperty(PropertyName = "constraint")]
        public ProductIdentifierConstraint Constraint { get; set; }

        /// <summary>
        /// Gets or sets a list of value associated with the product. For
        /// example, Brand "Cisco" . Valid Values: If you set the required value
        /// to true, default value of Brand and mpn fields will be returned
        /// Example: SLPRSDRF210 for mpn value
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<string> Values { get; set; }

    }
}
