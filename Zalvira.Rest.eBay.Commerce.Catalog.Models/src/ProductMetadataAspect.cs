namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Full metadata for one aspect of a product: help text, constraint, droppability, allowed
    /// values and the values linked to the product. Values holds rich ProductAspectValue objects,
    /// while ValuesAssociatedWithProduct holds plain strings, so the two lists are matched by text.
    /// </summary>
    public class ProductMetadataAspect
    {
        /// <summary>
        /// Initializes a new instance of the ProductMetadataAspect class.
        /// </summary>
        public ProductMetadataAspect()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductMetadataAspect class.
        /// </summary>
        /// <param name="aspectHelpText">Help text to assist in making a
        /// selection.</param>
        /// <param name="constraint">Constraints identifying the particular
        /// metadata of the specific aspect.
        /// <br>
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect. </param>
        /// <param name="droppable">This field indicates whether the aspect is
        /// droppable or not. A aspectDroppable field of true indicates that the
        /// aspect is droppable and not required for eBay to create an item.
        /// <br>
        /// **Note:** Onlt a non-level field  (field on which other fields
        /// depend on) can be droppable.</param>
        /// <param name="name">The set of constraints for the aspect, such as
        /// possible values, description, help, importance, etc., for the
        /// aspect defined by this category.
        /// <br>
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect.</param>
        /// <param name="values">A list of aspect values for the aspect defined
        /// by this category.
        /// <br>
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect.</param>
        /// <param name="valuesAssociatedWithProduct">For this field to
        /// indicates if the value is relevant and will be passed up with the
        /// product identifier, you must set the values parameter to true.
        /// <br>
        /// If the valuesAssociatedWithProduct is set to true , then the
        /// identified aspect values may have a relation to the product;
        /// whereas false, then the aspect values are not related. If values
        /// parameter is not set to true then only what is required for the
        /// constraint parameter will be returned. This method require the
        /// aspect name value so you must pass in the values parameter set to
        /// true to pass back aspect values.
        /// <br>
        /// For example, based on the previous final example in the constraint
        /// field, if you set the value parameter to be returned as true back,
        /// then the brand field will apear along in 'contentMetdata' section
        /// with the field of 'valuesAssociatedWithProeduct' with the results. </param>
        public ProductMetadataAspect(string aspectHelpText = default(string), ProductAspectConstraint constraint = default(ProductAspectConstraint), bool? droppable = default(bool?), string name = default(string), IList<ProductAspectValue> values = default(IList<ProductAspectValue>), IList<string> valuesAssociatedWithProduct = default(IList<string>))
        {
            // Help text is free text for display and may be null.
            AspectHelpText = aspectHelpText;
            Constraint = constraint;
            // Nullable, so null means droppability was not reported. It is not the same as false.
            Droppable = droppable;
            Name = name;
            // Values may be null when the request did not ask for them, in which case only the
            // constraint is filled in. An empty list and null are both possible.
            Values = values;
            // This is a separate list of strings from Values. Nothing here enforces that each
            // entry matches a ProductAspectValue.Value, so treat it as its own list.
            ValuesAssociatedWithProduct = valuesAssociatedWithProduct;
        }

        /// <summary>
        /// Gets or sets help text to assist in making a selection.
        /// </summary>
        [JsonProperty(PropertyName = "aspectHelpText")]
        public string AspectHelpText { get; set; }

        /// <summary>
        /// Gets or sets constraints identifying the particular metadata of the
        /// specific aspect.
        ///
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect.
        /// </summary>
        [JsonProperty(PropertyName = "constraint")]
        public ProductAspectConstraint Constraint { get; set; }

        /// <summary>
        /// Gets or sets this field indicates whether the aspect is droppable or
        /// not. A aspectDroppable field of true indicates that the aspect is
        /// droppable and not required for eBay to create an item.
        ///
        /// **Note:** Onlt a non-level field  (field on which other fields
        /// depend on) can be droppable.
        /// </summary>
        [JsonProperty(PropertyName = "droppable")]
        public bool? Droppable { get; set; }

        /// <summary>
        /// Gets or sets the set of constraints for the aspect, such as possible
        /// values, description, help, importance, etc., for the aspect defined
        /// by this category.
        ///
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect.
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a list of aspect values for the aspect defined by this
        /// category.
        ///
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<ProductAspectValue> Values { get; set; }

        /// <summary>
        /// Gets or sets for this field to indicates if the value is relevant
        /// and will be passed up with the product identifier, you must set the
        /// values parameter to true.
        /// <br>
        /// If the valuesAssociatedWithProduct is set to true , then the
        /// identified aspect values may have a relation to the product;
        /// whereas false, then the aspect values are not related. If values
        /// parameter is not set to true then only what is required for the
        /// constraint parameter will be returned. This method require the
        /// aspect name value so you must pass in the values parameter set to
        /// true to pass back aspect values.
        /// <br>
        /// For example, based on the previous final example in the constraint
        /// field, if you set the value parameter to be returned as true back,
        /// then the brand field will apear along in 'contentMetdata' section
        /// with the field of 'valuesAssociatedWithProeduct' with the results.
        /// </summary>
        [JsonProperty(PropertyName = "valuesAssociatedWithProduct")]
        public IList<string> ValuesAssociatedWithProduct { get; set; }

    }
}
