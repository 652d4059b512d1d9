namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;

    /// <summary>
    /// The rules for one product identifier: its importance, its mode and whether a value must be
    /// supplied. It is shared by ProductIdentifier and ProductIdentifierForProductMetadata.
    /// Importance and Mode are free strings, so values other than MANDATORY or OPEN pass through
    /// deserialization unchecked.
    /// </summary>
    public class ProductIdentifierConstraint
    {
        /// <summary>
        /// Initializes a new instance of the ProductIdentifierConstraint class.
        /// </summary>
        public ProductIdentifierConstraint()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductIdentifierConstraint class.
        /// </summary>
        /// <param name="importance">If you are executing this request first
        /// pass, be aware that the only constraint restrictions are returned.
        /// The default is that required and optional values are false. In this
        /// case, only the required constraint returns. The other constraint
        /// Identifiers will return only if they are set to true. In this first
        /// pass, you are only determining what is required and the values a
        /// required. Because required is not set (by default it is false) then
        /// importance and product will not return. On the second pass, you
        /// must set required to true to pass back an array of valid values. In
        /// second pass, you will pass back the values for the automatically
        /// required constraints. For example, Brand and mpn values are
        /// required and then the response will show the Brand and mpn object
        /// field containing "Cisco". If you set the required value to false,
        /// default value of Brand and mpn fields will not be returned
        /// Valid Values: MANDATORY
        /// Default Value: MANDATORY</param>
        /// <param name="mode">If you are executing this request first pass, be
        /// aware that the only constraint restrictions are returned. The
        /// default is that required and optional values are false. In this
        /// case, only the required constraint returns. The other constraint
        /// Identifiers will return only if they are set to true. In this first
        /// pass, you are only determining what is required and the values a
        /// required. Because required is not set (by default it is false) then
        /// importance and product will not return. On the second pass, you
        /// must set required to true to pass back an array of valid values. In
        /// second pass, you will pass back the values for the automatically
        /// required constraints. For example, Brand and mpn values are
        /// required and then the response will show the Brand and mpn object
        /// field containing "Cisco". Valid Values: OPEN
        /// Default Value: OPEN</param>
        /// <param name="required">This field indicates whether the object
        /// identifier is required or optional. Setting required to true
        /// indicates that you want to. pass back the value of the object. For
        /// example, Brand value is set to true, and is included in the
        /// response showing "brand": "Cisco". If you set the required value to
        /// true, default value of Brand and mpn fields will be returned
        /// * <b>true:</b>Indicates that the identification of the product as
        /// an object must be populated. </param>
        public ProductIdentifierConstraint(string importance = default(string), string mode = default(string), bool? required = default(bool?))
        {
            // Importance is left null when not given. The documented default of MANDATORY is not
            // applied in this class.
            Importance = importance;
            // Mode is likewise left null when not given. The documented default of OPEN is not
            // applied here.
            Mode = mode;
            // Nullable bool, so three states reach the caller: true, false and absent. Treating
            // null as false hides the case where the service did not say.
            Required = required;
        }

        /// <summary>
        /// Gets or sets if you are executing this request first pass, be aware
        /// that the only constraint restrictions are returned. The default is
        /// that required and optional values are false. In this case, only the
        /// required constraint returns. The other constraint Identifiers will
        /// return only if they are set to true. In this first pass, you are
        /// only determining what is required and the values a required.
        /// Because required is not set (by default it is false) then
        /// importance and product will not return. On the second pass, you
        /// must set required to true to pass back an array of valid values. In
        /// second pass, you will pass back the values for the automatically
        /// required constraints. For example, Brand and mpn values are
        /// required and then the response will show the Brand and mpn object
        /// field containing "Cisco". If you set the required value to false,
        /// default value of Brand and mpn fields will not be returned<br> Valid
        /// Values: MANDATORY<br> Default Value: MANDATORY
        /// </summary>
        [JsonProperty(PropertyName = "importance")]
        public string Importance { get; set; }

        /// <summary>
        /// Gets or sets if you are executing this request first pass, be aware
        /// that the only constraint restrictions are returned. The default is
        /// that required and optional values are false. In this case, only the
        /// required constraint returns. The other constraint Identifiers will
        /// return only if they are set to true. In this first pass, you are
        /// only determining what is required and the values a required.
        /// Because required is not set (by default it is false) then
        /// importance and product will not return. On the second pass, you
        /// must set required to true to pass back an array of valid values. In
        /// second pass, you will pass back the values for the automatically
        /// required constraints. For example, Brand and mpn values are
        /// required and then the response will show the Brand and mpn object
        /// field containing "Cisco". <br> Valid Values: OPEN<br> Default Value:
        /// OPEN
        /// </summary>
        [JsonProperty(PropertyName = "mode")]
        public string Mode { get; set; }

        /// <summary>
        /// Gets or sets this field indicates whether the object identifier is
        /// required or optional. Setting required to true indicates that you
        /// want to. pass back the value of the object. For example, Brand value
        /// is set to true, and is included in the response showing "brand":
        /// "Cisco". If you set the required value to true, default value of
        /// Brand and mpn fields will be returned
        /// * <b>true:</b>Indicates that the identification of the product as
        /// an object must be populated.
        /// </summary>
        [JsonProperty(PropertyName = "required")]
        public bool? Required { get; set; }

    }
}
