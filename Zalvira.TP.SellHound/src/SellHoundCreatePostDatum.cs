namespace Zalvira.TP.SellHound
{
    /// <summary>
    /// A new post: images as Base64 text plus the item's condition and details. The image arrays
    /// are created with MaxImages slots, filled from index 0; unused slots stay null.
    /// </summary>
    public class SellHoundCreatePostDatum
    {
        /// <summary>
        /// The most photos one post may carry.
        /// </summary>
        public const int MaxImages = 12;

        public string cover { get; set; }
        public string[] back { get; set; } = new string[MaxImages];
        public string[] tag { get; set; } = new string[MaxImages];
        public string[] detail { get; set; } = new string[MaxImages];
        public string[] blemish { get; set; } = new string[MaxImages];
        public string gender { get; set; }
        public string color { get; set; }
        public CreatePostConditions conditions { get; set; } = new CreatePostConditions();
        public string work_shop { get; set; }
        public string sku { get; set; }
    }

    public class CreatePostConditions
    {
        /// <summary>
        /// Date as yyyy-MM-dd.
        /// </summary>
        public string made_at { get; set; }

        /// <summary>
        /// "1" new, "2" pre-owned.
        /// </summary>
        public string type { get; set; }

        public string descriptions { get; set; }
    }
}
