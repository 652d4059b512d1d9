namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Metadata for a specific product: its aspects together with five fixed identifier slots,
    /// brand, EAN, ISBN, MPN and UPC. Each identifier uses ProductIdentifierForProductMetadata,
    /// which differs from ProductMetadataForCategories, so the two cannot be swapped.
    /// </summary>
    public partial class ProductMetadata
    {
        /// <summary>
        /// Initializes a new instance of the ProductMetadata class.
        /// </summary>
        /// <param name="aspects">The parameters and its constraints that
        /// identify the product for which you are creating a title for and
        /// adding to the eBay Catalog. <span
        /// class="tablecell-label">Restriction:</span><br> <ul><li>Listing flow
        /// requires at least the Brand and MPN constraints, so you should
        /// define values for these constraints in this
        /// parameter.</li><li>All required product aspects must be specified by
        /// the eBay category. You must construct search criteria to bring back
        /// products that satisfy requirements defined by the
        /// category.</li></ul></param>
        /// <param name="brand">The details of the Brand product identifier
        /// (only one value is allowed).</param>
        /// <param name="ean">The European Article Number (EAN), which is a
        /// barcode spec defined by GS1 that identifies trade items.</param>
        /// <param name="isbn">International Standard Book Number.</param>
        /// <param name="mpn">The MPN of your product as defined by your
        /// manufacturer.</param>
        /// <param name="upc">Universal Product Code (UPC) or GTIN-12 code.</param>
        public ProductMetadata(IList<ProductMetadataAspect> aspects = default(IList<ProductMetadataAspect>), ProductIdentifierForProductMetadata brand = default(ProductIdentifierForProductMetadata), ProductIdentifierForProductMetadata ean = default(ProductIdentifierForProductMetadata), ProductIdentifierForProductMetadata isbn = default(ProductIdentifierForProductMetadata), ProductIdentifierForProductMetadata mpn = default(ProductIdentifierForProductMetadata), ProductIdentifierForProductMetadata upc = default(ProductIdentifierForProductMetadata))
        {
            // Aspects is null rather than empty when the JSON omits it. Guard against null before
            // iterating.
            Aspects = aspects;
            // Every identifier slot may be null independently of the others. A missing slot means
            // no data was given for that identifier; it does not mean the identifier is optional.
            Brand = brand;
            Ean = ean;
            Isbn = isbn;
            Mpn = mpn;
            Upc = upc;
        }

        /// <summary>
        /// Gets or sets the parameters and its constraints that identify the
        /// product for which you are creating a title for and adding to the
        /// eBay Catalog. <span class="tablecell-label">Restriction:</span><br>
        /// <ul><li>Listing flow requires at least the Brand and MPN
        /// constraints, so you should define values for these constraints in
        /// this parameter.</li><li>All required product aspects must be
        /// specified by the eBay category. You must construct search criteria
        /// to bring back products that satisfy requirements defined by the
        /// category.</li></ul>
        /// </summary>
        [JsonProperty(PropertyName = "aspects")]
        public IList<ProductMetadataAspect> Aspects { get; set; }

        /// <summary>
        /// Gets or sets the details of the Brand product identifier (only one
        /// value is allowed).
        /// </summary>
        [JsonProperty(PropertyName = "brand")]
        public ProductIdentifierForProductMetadata Brand { get; set; }

        /// <summary>
        /// Gets or sets the European Article Number (EAN), which is a barcode
        /// spec defined by GS1 that identifies trade items.
        /// </summary>
        [JsonProperty(PropertyName = "ean")]
        public ProductIdentifierForProductMetadata Ean { get; set; }

        /// <summary>
        /// Gets or sets international Standard Book Number.
        /// </summary>
        [JsonProperty(PropertyName = "isbn")]
        public ProductIdentifierForProductMetadata Isbn { get; set; }

        /// <summary>
        /// Gets or sets the MPN of your product as defined by your manufacturer.
        /// </summary>
        [JsonProperty(PropertyName = "mpn")]
        public ProductIdentifierForProductMetadata Mpn { get; set; }

        /// <summary>
        /// Gets or sets universal Product Code (UPC) or GTIN-12 code.
        /// </summary>
        [JsonProperty(PropertyName = "upc")]
        public ProductIdentifierForProductMetadata Upc { get; set; }

    }
}
