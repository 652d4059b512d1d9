using Microsoft.Rest;
using Newtonsoft.Json;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// An image URL with its pixel dimensions.
    /// </summary>
    public class Image
    {
        /// <summary>
        /// Initializes a new instance of the Image class.
        /// </summary>
        public Image() { }

        /// <summary>
        /// Initializes a new instance of the Image class.
        /// </summary>
        public Image(int? height = default(int?), string imageUrl = default(string), int? width = default(int?))
        {
            // Height and Width are nullable and stay null when the service omits them.
            Height = height;
            ImageUrl = imageUrl;
            Width = width;
        }

        /// <summary>
        /// The height of the image, in pixels.
        /// </summary>
        [JsonProperty(PropertyName = "height")]
        public int? Height { get; set; }

        /// <summary>
        /// The URI of the image.
        /// </summary>
        [JsonProperty(PropertyName = "imageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// The width of the image, in pixels.
        /// </summary>
        [JsonProperty(PropertyName = "width")]
        public int? Width { get; set; }

    }
}
