namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// Describes how one category aspect must be filled in: its data type, format, mode, whether it
    /// is required, its importance and how many values a product may carry. Every enumerated
    /// setting is kept as a plain string rather than a C# enum. An unknown value from the service
    /// therefore still deserializes, and callers must compare the text themselves, such as
    /// "SELECTION_ONLY" or "MULTI".
    /// </summary>
    public class ProductAspectConstraint
    {
        /// <summary>
        /// Initializes a new instance of the ProductAspectConstraint class.
        /// </summary>
        public ProductAspectConstraint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductAspectConstraint class.
        /// </summary>
        /// <param name="aspectDataType">Identifies the aspect data type. For
        /// example, DATE, STRING, or STRING_ARRAY. Default:
        /// AspectDataTypeEnum.StringEnum
        /// Possible values include: 'AMOUNT', 'BOOLEAN', 'DATE', 'INTEGER',
        /// 'NUMBER', 'RANGE', 'STRING', 'STRING_ARRAY'</param>
        /// <param name="aspectFormat">Identifies the aspect format. For
        /// example, YEAR. Default: AspectFormatEnum.AsciiEnum
        /// Possible values include: 'ASCII', 'DATE', 'DATE_RANGE', 'PRECISION',
        /// 'RGB_COLOR_CODE', 'TIME_RANGE', 'WITH_UNIT', 'YEAR'</param>
        /// <param name="aspectMode">Identifies the type of data format used.
        /// Default: AspectModeEnum.OpenEnum
        /// Possible values include: 'OPEN', 'SELECTION_ONLY'</param>
        /// <param name="aspectRequired">Identifies whether the item aspect is
        /// required or not. For example, aspectRequired set to true indicates
        /// that an aspect is required. Default: false</param>
        /// <param name="importance">Identifies the aspect importance. For
        /// example, aspectImportance set to OPTIONAL indicates that the item
        /// aspect is not required. Default: MANDATORY. Default:
        /// AspectImportanceEnum.MandatoryEnum
        /// Possible values include: 'MANDATORY', 'OPTIONAL', 'RECOMMENDED'</param>
        /// <param name="productToAspectCardinality">The cardinality value of one
        /// product to aspect. For example, aspectProductCardinality set to
        /// PROD_SINGLE indicates that one product can have only one value for
        /// this aspect. Default: PROD_SINGLE
        /// Possible values include: 'MULTI', 'SINGLE'</param>
        public ProductAspectConstraint(string aspectDataType = default(string), string aspectFormat = default(string), string aspectMode = default(string), bool? aspectRequired = default(bool?), string importance = default(string), string productToAspectCardinality = default(string))
        {
            // Each argument defaults to null, so an omitted setting stays null. It does not take
            // the service default named in the docs, such as STRING or ASCII, and callers must
            // apply those defaults themselves.
            AspectDataType = aspectDataType;
            AspectFormat = aspectFormat;
            AspectMode = aspectMode;
            // Nullable so that a missing aspectRequired can be told apart from an explicit false.
            // Read null as unknown rather than as not required.
            AspectRequired = aspectRequired;
            // Importance and AspectRequired are two separate fields. Nothing here keeps them
            // consistent, for example MANDATORY alongside false.
            Importance = importance;
            // The documented values are 'MULTI' and 'SINGLE', not 'PROD_SINGLE'. Compare against
            // the values the service actually sends.
            ProductToAspectCardinality = productToAspectCardinality;
        }

        /// <summary>
        /// Gets or sets identifies the aspect data type. For example, DATE,
        /// STRING, or STRING_ARRAY. Default: AspectDataTypeEnum.StringEnum
        /// Possible values include: 'AMOUNT', 'BOOLEAN', 'DATE', 'INTEGER',
        /// 'NUMBER', 'RANGE', 'STRING', 'STRING_ARRAY'
        /// </summary>
        [JsonProperty(PropertyName = "aspectDataType")]
        public string AspectDataType { get; set; }

        /// <summary>
        /// Gets or sets identifies the aspect format. For example, YEAR.
        /// Default: AspectFormatEnum.AsciiEnum
        /// Possible values include: 'ASCII', 'DATE', 'DATE_RANGE', 'PRECISION',
        /// 'RGB_COLOR_CODE', 'TIME_RANGE', 'WITH_UNIT', 'YEAR'
        /// </summary>
        [JsonProperty(PropertyName = "aspectFormat")]
        public string AspectFormat { get; set; }

        /// <summary>
        /// Gets or sets identifies the type of data format used. Default:
        /// AspectModeEnum.OpenEnum
        /// Possible values include: 'OPEN', 'SELECTION_ONLY'
        /// </summary>
        [JsonProperty(PropertyName = "aspectMode")]
        public string AspectMode { get; set; }

        /// <summary>
        /// Gets or sets identifies whether the item aspect is required or not.
        /// For example, aspectRequired set to true indicates that an aspect is
        /// required. Default: false
        /// </summary>
        [JsonProperty(PropertyName = "aspectRequired")]
        public bool? AspectRequired { get; set; }

        /// <summary>
        /// Gets or sets identifies the aspect importance. For example,
        /// aspectImportance set to OPTIONAL indicates that the item aspect is
        /// not required. Default: MANDATORY. Default:
        /// AspectImportanceEnum.MandatoryEnum
        /// Possible values include: 'MANDATORY', 'OPTIONAL', 'RECOMMENDED'
        /// </summary>
        [JsonProperty(PropertyName = "importance")]
        public string Importance { get; set; }

        /// <summary>
        /// Gets or sets the cardinality value of one product to aspect. For
        /// example, aspectProductCardinality set to PROD_SINGLE indicates that
        /// one product can have only one value for this aspect. Default:
        /// PROD_SINGLE
        /// Possible values include: 'MULTI', 'SINGLE'
        /// </summary>
        [JsonProperty(PropertyName = "productToAspectCardinality")]
        public string ProductToAspectCardinality { get; set; }

    }
}
