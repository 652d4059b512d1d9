using Microsoft.Rest;
using Newtonsoft.Json;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// Body for createChangeRequest. It carries either ReferenceId to add information to an
    /// existing request, or SuggestedProduct to propose a new one.
    /// </summary>
    public class CreateChangeRequestPayload
    {
        /// <summary>
        /// Initializes a new instance of the CreateChangeRequestPayload class.
        /// </summary>
        public CreateChangeRequestPayload() { }

        /// <summary>
        /// Initializes a new instance of the CreateChangeRequestPayload class.
        /// </summary>
        public CreateChangeRequestPayload(string changeRequestType = default(string), string reasonForChangeRequest = default(string), string referenceId = default(string), string referenceType = default(string), SuggestedProduct suggestedProduct = default(SuggestedProduct))
        {
            // No check enforces the either/or rule between ReferenceId and SuggestedProduct; the
            // service rejects an invalid combination.
            ChangeRequestType = changeRequestType;
            ReasonForChangeRequest = reasonForChangeRequest;
            ReferenceId = referenceId;
            ReferenceType = referenceType;
            SuggestedProduct = suggestedProduct;
        }

        /// <summary>
        /// The type of ChangeRequest, for an additional ChangeRequest and a new
        /// product. You should see one of these two values:
        /// SUBMITTED_ATTRIBUTE_VALUES, or NEW_EPID.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "changeRequestType")]
        public string ChangeRequestType { get; set; }

        /// <summary>
        /// The reason for the new or additional ChangeRequest of a product.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "reasonForChangeRequest")]
        public string ReasonForChangeRequest { get; set; }

        /// <summary>
        /// The unique identifier of the ChangeRequest to use in this call. If
        /// there is an open ChangeRequest that needs more information, pass
        /// this <b>referenceId</b>.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "referenceId")]
        public string ReferenceId { get; set; }

        /// <summary>
        /// The reference type of the ChangeRequest, for example
        /// ATTRIBUTE_VALUES.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "referenceType")]
        public string ReferenceType { get; set; }

        /// <summary>
        /// Gets or sets SuggestedProduct.
        /// </summary>
        [JsonProperty(PropertyName = "suggestedProduct")]
        public SuggestedProduct SuggestedProduct { get; set; }

    }
}
