namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// A product identifier as it appears in product metadata. It adds ValueAssociatedWithProduct
    /// to the shape of ProductIdentifier.
    /// </summary>
    public class ProductIdentifierForProductMetadata
    {
        /// <summary>
        /// Initializes a new instance of the
        /// ProductIdentifierForProductMetadata class.
        /// </summary>
        public ProductIdentifierForProductMetadata()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// ProductIdentifierForProductMetadata class.
        /// </summary>
        /// <param name="constraint">The set of constraints that identify the
        /// various metadata of the identifier, such as required or optional,
        /// etc.</param>
        /// <param name="valueAssociatedWithProduct">This field indicates
        /// whether the value is associated with a the specified product. If the
        /// value appears in the results and is set to true, then it is
        /// associated with a particular product. For example, the Brand value
        /// is "Cisco" and the valueAssociatedWithProduct is set to true then
        /// Cisco is associated with the specific product. Valid Values: true
        /// or false</param>
        /// <param name="values">A list of value associated with the product.
        /// For example, Brand "Cisco" . Valid Values: If you set the required
        /// value to true, default value of Brand and mpn fields will be
        /// returned
        /// Example: SLPRSDRF210 for mpn value</param>
        public ProductIdentifierForProductMetadata(ProductIdentifierConstraint constraint = default(ProductIdentifierConstraint), string valueAssociatedWithProduct = default(string), IList<string> values = default(IList<string>))
        {
            // Constraint may be null. Check it before reading its members.
            Constraint = constraint;
            // Typed as a string even though the docs describe true or false. Compare it with text
            // such as "true"; a cast to bool will not work.
            ValueAssociatedWithProduct = valueAssociatedWithProduct;
            // Values may hold several entries even where the docs allow only one, as for Brand. Do
            // not assume a single element.
            Values = values;
        }

        /// <summary>
        /// Gets or sets the set of constraints that identify the various
        /// metadata of the identifier, such as required or optional, etc.
        /// </summary>
        [JsonProperty(PropertyName = "constraint")]
        public ProductIdentifierConstraint Constraint { get; set; }

        /// <summary>
        /// Gets or sets this field indicates whether the value is associated
        /// with a the specified product. If the value appears in the results
        /// and is set to true, then it is associated with a particular
        /// product. For example, the Brand value is "Cisco" and the
        /// valueAssociatedWithProduct is set to true then Cisco is associated
        /// with the specific product. Valid Values: true or false
        /// </summary>
        [JsonProperty(PropertyName = "valueAssociatedWithProduct")]
        public string ValueAssociatedWithProduct { get; set; }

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
