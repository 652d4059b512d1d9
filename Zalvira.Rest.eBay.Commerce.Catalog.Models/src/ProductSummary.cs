namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    using Microsoft.Rest;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Summary of one product from a search. Most identifier fields are lists, because a product
    /// can carry several EANs, GTINs, ISBNs, MPNs or UPCs, while Brand is a single string. Each
    /// field appears only when relevant to the search, so any property may be null.
    /// </summary>
    public class ProductSummary
    {
        /// <summary>
        /// Initializes a new instance of the ProductSummary class.
        /// </summary>
        public ProductSummary()
        {
        }

        /// <summary>
        /// Initializes a new instance of the ProductSummary class.
        /// </summary>
        /// <param name="additionalImages">An array of additional images for
        /// this item in various sizes and formats.</param>
        /// <param name="aspects">A maximum set of parameters that can be used
        /// to identify a product.
        /// <br>
        /// **Note:** To list an actual item you will need to pass in a refined
        /// set of aspects.</param>
        /// <param name="brand">The brand name of the item. <br>
        /// This field is returned if the search was done based on the brand
        /// identifier.</param>
        /// <param name="ean">The list of EAN values for this item. <br>This
        /// field is returned if the search was done based on the UPC.</param>
        /// <param name="epid">The eBay product ID (ePID) for the product.
        /// <br>Unique identifier assigned by eBay, which distinguishes one
        /// product from another. If required, you can use the ePID with a few
        /// other elements to Add Item to eBay Catalog. This field is returned
        /// if the search was done based on the ePID identifier.</param>
        /// <param name="gtin">The list of GTIN values for this item. <br>
        /// This field is returned if the search was done based on the GTIN.</param>
        /// <param name="image">Information about a product image including the
        /// image URL and height and width (in pixels) of the image.</param>
        /// <param name="isbn">The list of ISBN values for this item. <br>This
        /// field is returned if the search was done based on the ISBN.</param>
        /// <param name="mpn">The list of MPN values for this item. <br>This
        /// field is returned if the search was done based on the MPN.</param>
        /// <param name="productHref">The URI for the API request that provides
        /// detailed data about the item. Could be used to invoke getProduct to
        /// retrieve details of this product.</param>
        /// <param name="productWebUrl">The URL for the eBay product detail page
        /// for this item.</param>
        /// <param name="title">Product title. <br>Restriction: This field
        /// required by eBay but may not be returned for all products if not
        /// availble.</param>
        /// <param name="upc">The list of UPC values for this item.<br>This
        /// field is returned if the search was done based on the UPC.</param>
        public ProductSummary(IList<Image> additionalImages = default(IList<Image>), IList<Aspect> aspects = default(IList<Aspect>), string brand = default(string), IList<string> ean = default(IList<string>), string epid = default(string), IList<string> gtin = default(IList<string>), Image image = default(Image), IList<string> isbn = default(IList<string>), IList<string> mpn = default(IList<string>), string productHref = default(string), string productWebUrl = default(string), string title = default(string), IList<string> upc = default(IList<string>))
        {
            // AdditionalImages excludes the primary Image. It may be null when the product has no
            // other images.
            AdditionalImages = additionalImages;
            // The aspects here are a broad set. Listing an item needs a narrower set chosen from
            // them.
            Aspects = aspects;
            // Brand is one string, unlike the identifier lists. It may be null when the search was
            // not by brand.
            Brand = brand;
            Ean = ean;
            // Epid is a string identifier. Keep it as text rather than parsing it into a number.
            Epid = epid;
            Gtin = gtin;
            // The this prefix is needed because the property name Image is also the name of its
            // type.
            this.Image = image;
            Isbn = isbn;
            Mpn = mpn;
            // ProductHref links to the full product record and can be followed to fetch the
            // details of this summary.
            ProductHref = productHref;
            ProductWebUrl = productWebUrl;
            // Title may be null even though the service calls it required. Handle a missing title.
            Title = title;
            // Upc is a list and may be null. An empty list and null both mean no UPC was returned.
            Upc = upc;
        }

        /// <summary>
        /// Gets an array of additional images for this item in various sizes
        /// and formats.
        /// </summary>
        [JsonProperty(PropertyName = "additionalImages")]
        public IList<Image> AdditionalImages { get; set; }

        /// <summary>
        /// Gets a maximum set of parameters that can be used to identify a
        /// product.
        /// <br>
        /// **Note:** To list an actual item you will need to pass in a refined
        /// set of aspects.
        /// </summary>
        [JsonProperty(PropertyName = "aspects")]
        public IList<Aspect> Aspects { get; set; }

        /// <summary>
        /// Gets the brand name of the item. <br>
        /// This field is returned if the search was done based on the brand
        /// identifier.
        /// </summary>
        [JsonProperty(PropertyName = "brand")]
        public string Brand { get; set; }

        /// <summary>
        /// Gets the list of EAN values for this item. <br>This field is
        /// returned if the search was done based on the UPC.
        /// </summary>
        [JsonProperty(PropertyName = "ean")]
        public IList<string> Ean { get; set; }

        /// <summary>
        /// Gets the eBay product ID (ePID) for the product. <br>Unique
        /// identifier assigned by eBay, which distinguishes one product from
        /// another. If required, you can use the ePID with a few other elements
        /// to Add Item to eBay Catalog. This field is returned if the search
        /// was done based on the ePID identifier.
        /// </summary>
        [JsonProperty(PropertyName = "epid")]
        public string Epid { get; set; }

        /// <summary>
        /// Gets the list of GTIN values for this item. <br>
        /// This field is returned if the search was done based on the GTIN.
        /// </summary>
        [JsonProperty(PropertyName = "gtin")]
        public IList<string> Gtin { get; set; }

        /// <summary>
        /// Gets information about a product image including the image URL and
        /// height and width (in pixels) of the image.
        /// </summary>
        [JsonProperty(PropertyName = "image")]
        public Image Image { get; set; }

        /// <summary>
        /// Gets the list of ISBN values for this item. <br>This field is
        /// returned if the search was done based on the ISBN.
        /// </summary>
        [JsonProperty(PropertyName = "isbn")]
        public IList<string> Isbn { get; set; }

        /// <summary>
        /// Gets the list of MPN values for this item. <br>This field is
        /// returned if the search was done based on the MPN.
        /// </summary>
        [JsonProperty(PropertyName = "mpn")]
        public IList<string> Mpn { get; set; }

        /// <summary>
        /// Gets the URI for the API request that provides detailed data about
        /// the item. Could be used to invoke getProduct to retrieve details of
        /// this product.
        /// </summary>
        [JsonProperty(PropertyName = "productHref")]
        public string ProductHref { get; set; }

        /// <summary>
        /// Gets the URL for the eBay product detail page for this item.
        /// </summary>
        [JsonProperty(PropertyName = "productWebUrl")]
        public string ProductWebUrl { get; set; }

        /// <summary>
        /// Gets product title. <br>Restriction: This field required by eBay but
        /// may not be returned for all products if not availble.
        /// </summary>
        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets the list of UPC values for this item.<br>This field is returned
        /// if the search was done based on the UPC.
        /// </summary>
        [JsonProperty(PropertyName = "upc")]
        public IList<string> Upc { get; set; }

    }
}
