using System.Collections;
using System.Linq;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// A full catalog product with its identifiers, aspects, images and categories.
    /// </summary>
    public class Product
    {
        /// <summary>
        /// Initializes a new instance of the Product class.
        /// </summary>
        public Product() { }

        /// <summary>
        /// Initializes a new instance of the Product class.
        /// </summary>
        public Product(IList<Image> additionalImages = default(IList<Image>), IList<Aspect> aspects = default(IList<Aspect>), string brand = default(string), string description = default(string), IList<string> ean = default(IList<string>), string epid = default(string), IList<string> gtin = default(IList<string>), Image image = default(Image), IList<string> isbn = default(IList<string>), IList<string> mpn = default(IList<string>), IList<string> otherApplicableCategoryIds = default(IList<string>), string primaryCategoryId = default(string), string productWebUrl = default(string), string title = default(string), IList<string> upc = default(IList<string>), string version = default(string))
        {
            // The identifier lists (EAN, GTIN, ISBN, MPN, UPC) are independent arrays; a product
            // may have several of each or none. Every value is stored as given, with no copying.
            AdditionalImages = additionalImages;
            Aspects = aspects;
            Brand = brand;
            Description = description;
            Ean = ean;
            // Epid is the key that getProduct and getProductMetadata take as their path value.
            Epid = epid;
            Gtin = gtin;
            Image = image;
            Isbn = isbn;
            Mpn = mpn;
            OtherApplicableCategoryIds = otherApplicableCategoryIds;
            // PrimaryCategoryId can be passed as primaryCategoryId to getProductMetadata to narrow
            // the aspects it returns.
            PrimaryCategoryId = primaryCategoryId;
            ProductWebUrl = productWebUrl;
            Title = title;
            Upc = upc;
            // Version is an opaque string and is not parsed.
            Version = version;
        }

        /// <summary>
        /// An array of <b>Image</b> objects containing the URLs and height and
        /// width pixel dimensions of additional images for a product.
        /// </summary>
        [JsonProperty(PropertyName = "additionalImages")]
        public IList<Image> AdditionalImages { get; set; }

        /// <summary>
        /// An array of <b>Aspect</b> objects containing the name and values of
        /// an <b>Aspect</b> of a product.
        /// </summary>
        [JsonProperty(PropertyName = "aspects")]
        public IList<Aspect> Aspects { get; set; }

        /// <summary>
        /// The brand of the product. <p
        /// class="tablenote"><b>Note:</b>This field is always provided in the
        /// product object. Products can be ingested with a missing or
        /// invalid value, but a validation failure is posted to the
        /// ChangeRequest file. See getChangeRequests for
        /// additional information.   </p>
        /// </summary>
        [JsonProperty(PropertyName = "brand")]
        public string Brand { get; set; }

        /// <summary>
        /// An image-like description of the product.
        /// </summary>
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// An array of the European Article Numbers for a product.
        /// </summary>
        [JsonProperty(PropertyName = "ean")]
        public IList<string> Ean { get; set; }

        /// <summary>
        /// The unique identifier of the product in the eBay catalog. Also known
        /// as the ePID.
        /// </summary>
        [JsonProperty(PropertyName = "epid")]
        public string Epid { get; set; }

        /// <summary>
        /// An array of Global Trade Item Numbers for a product.
        /// </summary>
        [JsonProperty(PropertyName = "gtin")]
        public IList<string> Gtin { get; set; }

        /// <summary>
        /// An <b>Image</b> object containing the URL and height and width
        /// pixel dimensions of the product.
        /// </summary>
        [JsonProperty(PropertyName = "image")]
        public Image Image { get; set; }

        /// <summary>
        /// An array of the International Standard Book Numbers for a product.
        /// </summary>
        [JsonProperty(PropertyName = "isbn")]
        public IList<string> Isbn { get; set; }

        /// <summary>
        /// An array of Manufacturer Part Numbers for the product. <p
        /// class="tablenote"><b>Note:</b>Because this value is a
        /// cross-border identifier, its use varies from country to country.
        /// Do not use an MPN as a primary identifier because it could result
        /// in false-positives.</p>
        /// </summary>
        [JsonProperty(PropertyName = "mpn")]
        public IList<string> Mpn { get; set; }

        /// <summary>
        /// Other categories that may apply to the product where this product
        /// has been listed.
        /// </summary>
        [JsonProperty(PropertyName = "otherApplicableCategoryIds")]
        public IList<string> OtherApplicableCategoryIds { get; set; }

        /// <summary>
        /// Primary category that applies to the product.<br /><span
        /// class="tablenote"><strong> Important!</strong> This field is
        /// always provided in the product object. Products can be
        /// ingested with a missing or invalid value, but a validation
        /// failure is posted to the ChangeRequest
        /// file. See getChangeRequests for additional
        /// details.</span>
        /// </summary>
        [JsonProperty(PropertyName = "primaryCategoryId")]
        public string PrimaryCategoryId { get; set; }

        /// <summary>
        /// The eBay URL you can use in a web browser to go directly to the eBay
        /// product site with a list of all matching listings. <p
        /// class="tablenote"><b>Note:</b> In addition to a list of all matching
        /// listings, the display includes one listing pre-selected to give
        /// buyers a simple Buy It Now option. </p>
        /// </summary>
        [JsonProperty(PropertyName = "productWebUrl")]
        public string ProductWebUrl { get; set; }

        /// <summary>
        /// The title of the product. <p class="tablenote"><b>Note:</b>This
        /// field is always provided in the product object. Products can be
        /// ingested with a missing or invalid value, but a validation failure
        /// is posted to the ChangeRequest file. See
        /// getChangeRequest for additional information.   </p>
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// An array of the Universal Product Codes for the product.
        /// </summary>
        [JsonProperty(PropertyName = "upc")]
        public IList<string> Upc { get; set; }

        /// <summary>
        /// The version number of this product listing.
        /// </summary>
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

    }
}
