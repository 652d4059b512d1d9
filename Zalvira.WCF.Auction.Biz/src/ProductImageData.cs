using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// The bytes of one image and its file extension, as uploaded (UploadImage, DirectLink).
    /// </summary>
    [DataContract]
    public class ProductImageData
    {
        public ProductImageData() { }

        public ProductImageData(string extension, byte[] rawBytes)
        {
            Extension = extension;
            RawBytes = rawBytes;
        }

        [DataMember]
        public string Extension { get; set; }

        [DataMember]
        public byte[] RawBytes { get; set; }
    }
}
