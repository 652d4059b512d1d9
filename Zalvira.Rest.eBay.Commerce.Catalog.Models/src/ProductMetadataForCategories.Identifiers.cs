namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Category-level metadata: aspect definitions plus identifier rules for brand, EAN, ISBN, MPN
    /// and UPC. It uses ProductIdentifier and CategoryAspect, unlike the per-product
    /// ProductMetadata.
    /// </summary>
    public partial class ProductMetadataForCategories
    {
        /// <summary>
        /// Initializes a new instance of the ProductMetadataForCategories
        /// class.
        /// </summary>
        /// <param name="aspects">The set of constraints for the aspect, such as
        /// possible values, description, help, importance, etc., for the aspect
        /// defined by this category.
        /// <br>
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect.</param>
        /// <param name="brand">The details of the Brand product identifier.</param>
        /// <param name="ean">The European Article Number (EAN), which is a
        /// barcode spec defined by GS1 that identifies trade items.</param>
        /// <param name="isbn">International Standard Book Number.</param>
        /// <param name="mpn">The MPN of your product as defined by your
        /// manufacturer.</param>
        /// <param name="upc">Universal Product Code (UPC) or GTIN-12 code.</param>
        public ProductMetadataForCategories(IList<CategoryAspect> aspects = default(IList<CategoryAspect>), ProductIdentifier brand = default(ProductIdentifier), ProductIdentifier ean = default(ProductIdentifier), ProductIdentifier isbn = default(ProductIdentifier), ProductIdentifier mpn = default(ProductIdentifier), ProductIdentifier upc = default(ProductIdentifier))
        {
            // Aspects stays null when omitted. Each CategoryAspect describes one aspect the
            // category defines.
            Aspects = aspects;
            // Each identifier may be null when the category reports nothing for it. Check every
            // slot on its own.
            Brand = brand;
            Ean = ean;
            Isbn = isbn;
            Mpn = mpn;
            Upc = upc;
        }

        /// <summary>
        /// Gets or sets the set of constraints for the aspect, such as possible
        /// values, description, help, importance, etc., for the aspect defined
        /// by this category.
        /// <br>
        /// **Note:** If the name field is passed in the request in the
        /// contentMetadata.aspects section, then it will show only the
        /// constraints as defined for the category's aspect.
        /// </summary>
        [JsonProperty(PropertyName = "aspects")]
        public IList<CategoryAspect> Aspects { get; set; }

        /// <summary>
        /// Gets or sets the details of the Brand product identifier.
        /// </summary>
        [JsonProperty(PropertyName = "brand")]
        public ProductIdentifier Brand { get; set; }

        /// <summary>
        /// Gets or sets the European Article Number (EAN), which is a barcode
        /// spec defined by GS1 that identifies trade items.
        /// </summary>
        [JsonProperty(PropertyName = "ean")]
        public ProductIdentifier Ean { get; set; }

        /// <summary>
        /// Gets or sets international Standard Book Number.
        /// </summary>
        [JsonProperty(PropertyName = "isbn")]
        public ProductIdentifier Isbn { get; set; }

        /// <summary>
        /// Gets or sets the MPN of your product as defined by your manufacturer.
        /// </summary>
        [JsonProperty(PropertyName = "mpn")]
        public ProductIdentifier Mpn { get; set; }

        /// <summary>
        /// Gets or sets universal Product Code (UPC) or GTIN-12 code.
        /// </summary>
        [JsonProperty(PropertyName = "upc")]
        public ProductIdentifier Upc { get; set; }

    }
}
