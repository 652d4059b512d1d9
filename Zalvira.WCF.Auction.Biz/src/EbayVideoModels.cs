/*
 * Data shapes for eBay video work: the metadata sent when creating a video, the create response
 * with its location, ID or error message, an upload payload that pairs a video ID with the raw
 * bytes, and the get-video response with its nested moderation, thumbnail and playlist objects.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
        public class EbayVideoMetadata
        {
                [DataMember]
                public string[] classification { get; set; }

                [DataMember]
                public string description { get; set; }

                [DataMember]
                public int size { get; set; }

                [DataMember]
                public string title { get; set; }
        }

    public class EbayCreateVideoResponse
    {
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public string VideoID { get; set; }
            
        [DataMember]
        public string ErrorMessage { get; set; }
    }

    public class UploadEbayVideoPayload
    {
        [DataMember]
        public string video_id { get; set; }

        /// <summary>
        /// The whole video is held in memory as a single array.
        /// </summary>
        [DataMember]
        public byte[] videoByteArray { get; set; }
    }

    /// <summary>
    /// Unlike the classes above, this one and its nested types have no DataMember marks. Here size
    /// is a string, while the metadata uses an int, and expirationDate is also kept as text, so
    /// callers must parse them.
    /// </summary>
    public class EbayGetVideoResponse
    {
        public string[] classification { get; set; }
        public string description { get; set; }
        public string expirationDate { get; set; }
        public Moderation moderation { get; set; }
        public Playlist[] playLists { get; set; }
        public string size { get; set; }
        public string status { get; set; }
        public string statusMessage { get; set; }
        public Thumbnail thumbnail { get; set; }
        public string title { get; set; }
        public string videoId { get; set; }
    }

    public class Moderation
    {
        public string[] rejectReasons { get; set; }
    }

    public class Thumbnail
    {
        public string imageUrl { get; set; }
    }

    public class Playlist
    {
        public string playUrl { get; set; }
        public string protocol { get; set; }
    }
}
