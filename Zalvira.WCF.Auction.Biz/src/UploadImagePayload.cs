/*
 * Carries an image's details and its data for an upload, with an exception message for the reply.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [Serializable]
    public class UploadImagePayload
    {
        [DataMember]
        public ProductImage Image { get; set; }

        [DataMember]
        public ProductImageData Data { get; set; }

        [DataMember]
        public string ExceptionMessage { get; set; }
    }
}
