using System.Collections;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// An aspect valid for a category, together with its constraints and allowed values.
    /// </summary>
    public class CategoryAspect
    {
        /// <summary>
        /// Initializes a new instance of the CategoryAspect class.
        /// </summary>
        public CategoryAspect() { }

        /// <summary>
        /// Initializes a new instance of the CategoryAspect class.
        /// </summary>
        public CategoryAspect(string aspectHelpText = default(string), ProductAspectConstraint constraint = default(ProductAspectConstraint), string name = default(string), IList<CategoryAspectValue> values = default(IList<CategoryAspectValue>))
        {
            // Every argument may be null; a missing constraint or value list is kept as null
            // rather than replaced with an empty instance.
            AspectHelpText = aspectHelpText;
            Constraint = constraint;
            Name = name;
            Values = values;
        }

        /// <summary>
        /// Help text descibing the aspect and how to apply data to it.
        /// </summary>
        [JsonProperty(PropertyName = "aspectHelpText")]
        public string AspectHelpText { get; set; }

        /// <summary>
        /// Class object containing individual simple type fields describing
        /// attributes of a product aspect which affect constraints of the
        /// aspect.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "constraint")]
        public ProductAspectConstraint Constraint { get; set; }

        /// <summary>
        /// The name of the product aspect. For example, given the product <b>Sony
        /// Television KDL40EX640</b>, an aspect would be <code>Region:
        /// Europe</code>
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// A list of values for a particular aspect.
        /// </summary>
        [JsonProperty(PropertyName = "values")]
        public IList<CategoryAspectValue> Values { get; set; }

    }
}
