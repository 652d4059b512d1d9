namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A product suggested from the catalog. The identifiers EAN, ISBN, MPN and UPC are lists,
    /// while Brand, Epid and the category IDs are strings. Each identifier is filled in only when
    /// the matching products were filtered on that identifier. Aspects use ProductAspect rather
    /// than Aspect, unlike ProductSummary.
    /// </summary>
    public class SuggestedProduct
    {
        /// <summary>
        /// Initializes a new instance of the SuggestedProduct class.
        /// </summary>
        public SuggestedProduct()
        {
        }

        /// <summary>
        /// Initializes a new instance of the SuggestedProduct class.
        /// </summary>
        /// <param name="additionalImageUrls">The URLs of additional images of
        /// the suggested product. These images may be used in item
        /// listings.</param>
        /// <param name="aspects">A maximum set of parameters that can be used
        /// to identify a product.
        /// <br>
        /// **Note:** To list an actual item you will need to pass in a refined
        /// set of aspects.</param>
        /// <param name="brand">The brand of the product associated with this
        /// term.<br><b>Restriction:</b>This field is returned only if the
        /// matching products are filtered by brand. This field is not
        /// available for all eBay categories.</param>
        /// <param name="description">The HTML description of the suggested
        /// product. <br>This is the same product description that appears on
        /// the product details page in eBay applications.</param>
        /// <param name="ean">The EAN of the product. <br>This field is returned
        /// only if the matching products are filtered by EAN. This field is
        /// available for all eBay categories.</param>
        /// <param name="epid">The eBay product ID (ePID) that Finding Service
        /// can use to identify a product or search for items related to the
        /// product.<br>Unique identifier assigned by eBay, which distinguishes
        /// one product from another.</param>
        /// <param name="imageUrl">The URL of the primary image of the suggested
        /// product. </param>
        /// <param name="isbn">The ISBN of the product. <br>This field is
        /// returned only if the matching products are filtered by ISBN. This
        /// field is not available for all eBay categories.</param>
        /// <param name="mpn">The MPN of the product.<br>This field is returned
        /// only if the matching products are filtered by MPN. This field is
        /// available for all eBay categories.</param>
        /// <param name="otherApplicableCategoryIds">The eBay category IDs of
        /// additional categories that match the suggested product.</param>
        /// <param name="primaryCategoryId">The eBay category ID of the primary
        /// category that matches the suggested product.</param>
        /// <param name="title">The name of the suggested product.</param>
        /// <param name="upc">The UPC of the suggested product. <br>This field
        /// is returned only if the matching products are filtered by UPC. This
        /// field is available for all eBay categories.</param>
        /// <param name="version">This number reflects updates to the product
        /// properties in the eBay catalog. This is a timestamp in Unix format,
        /// down to thousandths of a second.</param>
        public SuggestedProduct(IList<string> additionalImageUrls = default(IList<string>), IList<ProductAspect> aspects = default(IList<ProductAspect>), string brand = default(string), string description = default(string), IList<string> ean = default(IList<string>), string epid = default(string), string imageUrl = default(string), IList<string> isbn = default(IList<string>), IList<string> mpn = default(IList<string>), IList<string> otherApplicableCategoryIds = default(IList<string>), string primaryCategoryId = default(string), string title = default(string), IList<string> upc = default(IList<string>), string version = default(string))
        {
            // These hold image URLs as plain strings, not Image objects. They are separate from
            // ImageUrl, which holds the primary image, and the list may be null.
            AdditionalImageUrls = additionalImageUrls;
            // The aspects here are a broad set. Listing an item needs a narrower set chosen from
            // them.
            Aspects = aspects;
            // Brand is present only when the results were filtered by brand. A null value
            // therefore does not mean the product has no brand.
            Brand = brand;
            // Description holds HTML markup, not plain text. Encode it or sanitize it before
            // displaying it.
            Description = description;
            Ean = ean;
            // Epid is a string identifier and should be kept as text.
            Epid = epid;
            ImageUrl = imageUrl;
            Isbn = isbn;
            Mpn = mpn;
            // This list excludes PrimaryCategoryId and may be null or empty.
            OtherApplicableCategoryIds = otherApplicableCategoryIds;
            // PrimaryCategoryId is a single string, unlike OtherApplicableCategoryIds.
            PrimaryCategoryId = primaryCategoryId;
            Title = title;
            Upc = upc;
            // Version holds a Unix timestamp in milliseconds as a string, for example
            // "1577836800000". Parse it as a long number of milliseconds, not seconds.
            Version = version;
        }

        /// <summary>
        /// Gets or sets the URLs of additional images of the suggested product.
        /// These images may be used in item listings.
        /// </summary>
        [JsonProperty(PropertyName = "additionalImageUrls")]
        public IList<string> AdditionalImageUrls { get; set; }

        /// <summary>
        /// Gets or sets a maximum set of parameters that can be used to
        /// identify a product.
        /// <br>
        /// **Note:** To list an actual item you will need to pass in a refined
        /// set of aspects.
        /// </summary>
        [JsonProperty(PropertyName = "aspects")]
        public IList<ProductAspect> Aspects { get; set; }

        /// <summary>
        /// Gets or sets the brand of the product associated with this
        /// term.<br><b>Restriction:</b>This field is returned only if the
        /// matching products are filtered by brand. This field is not available
        /// for all eBay categories.
        /// </summary>
        [JsonProperty(PropertyName = "brand")]
        public string Brand { get; set; }

        /// <summary>
        /// Gets or sets the HTML description of the suggested product. <br>This
        /// is the same product description that appears on the product details
        /// page in eBay applications.
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the EAN of the product. <br>This field is returned only
        /// if the matching products are filtered by EAN. This field is
        /// available for all eBay categories.
        /// </summary>
        [JsonProperty(PropertyName = "ean")]
        public IList<string> Ean { get; set; }

        /// <summary>
        /// Gets or sets the eBay product ID (ePID) that Finding Service can use
        /// to identify a product or search for items related to the
        /// product.<br>Unique identifier assigned by eBay, which distinguishes
        /// one product from another.
        /// </summary>
        [JsonProperty(PropertyName = "epid")]
        public string Epid { get; set; }

        /// <summary>
        /// Gets or sets the URL of the primary image of the suggested product.
        /// </summary>
        [JsonProperty(PropertyName = "imageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the ISBN of the product. <br>This field is returned
        /// only if the matching products are filtered by ISBN. This field is
        /// not available for all eBay categories.
        /// </summary>
        [JsonProperty(PropertyName = "isbn")]
        public IList<string> Isbn { get; set; }

        /// <summary>
        /// Gets or sets the MPN of the product.<br>This field is returned only
        /// if the matching products are filtered by MPN. This field is
        /// available for all eBay categories.
        /// </summary>
        [JsonProperty(PropertyName = "mpn")]
        public IList<string> Mpn { get; set; }

        /// <summary>
        /// Gets or sets the eBay category IDs of additional categories that
        /// match the suggested product.
        /// </summary>
        [JsonProperty(PropertyName = "otherApplicableCategoryIds")]
        public IList<string> OtherApplicableCategoryIds { get; set; }

        /// <summary>
        /// Gets or sets the eBay category ID of the primary category that
        /// matches the suggested product.
        /// </summary>
        [JsonProperty(PropertyName = "primaryCategoryId")]
        public string PrimaryCategoryId { get; set; }

        /// <summary>
        /// Gets or sets the name of the suggested product.
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the UPC of the suggested product. <br>This field is
        /// returned only if the matching products are filtered by UPC. This
        /// field is available for all eBay categories.
        /// </summary>
        [JsonProperty(PropertyName = "upc")]
        public IList<string> Upc { get; set; }

        /// <summary>
        /// Gets or sets this number reflects updates to the product properties
        /// in the eBay catalog. This is a timestamp in Unix format, down to
        /// thousandths of a second.
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

    }
}
