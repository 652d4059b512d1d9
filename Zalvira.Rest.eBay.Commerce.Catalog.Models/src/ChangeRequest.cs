using Microsoft.Rest;
using Newtonsoft.Json;

namespace Zalvira.Rest.eBay.Commerce.Catalog.Models
{
    /// <summary>
    /// Snapshot of one change request as returned by getChangeRequest and inside getChangeRequests.
    /// </summary>
    public class ChangeRequest
    {
        /// <summary>
        /// Initializes a new instance of the ChangeRequest class.
        /// </summary>
        public ChangeRequest() { }

        /// <summary>
        /// Initializes a new instance of the ChangeRequest class.
        /// </summary>
        public ChangeRequest(string changeRequestId = default(string), string changeRequestStatus = default(string), string changeRequestType = default(string), string creationDate = default(string), string expectedCompletionDate = default(string), ProcessResolution processResolution = default(ProcessResolution), string processStatusMessage = default(string), string reasonForChangeRequest = default(string), string referenceId = default(string), string referenceType = default(string), string resolutionDate = default(string), SuggestedProduct suggestedProduct = default(SuggestedProduct))
        {
            // Status, type and reason are plain strings, not enums, so values not listed in the
            // summaries deserialize without error.
            ChangeRequestId = changeRequestId;
            ChangeRequestStatus = changeRequestStatus;
            ChangeRequestType = changeRequestType;
            // The dates stay ISO 8601 strings; callers parse them, for example with
            // DateTimeOffset.Parse, treating the trailing Z as UTC.
            CreationDate = creationDate;
            ExpectedCompletionDate = expectedCompletionDate;
            // ProcessResolution is null unless the service returned conflicts, corrections or
            // violations.
            ProcessResolution = processResolution;
            ProcessStatusMessage = processStatusMessage;
            ReasonForChangeRequest = reasonForChangeRequest;
            ReferenceId = referenceId;
            ReferenceType = referenceType;
            ResolutionDate = resolutionDate;
            SuggestedProduct = suggestedProduct;
        }

        /// <summary>
        /// The unique identifier of the ChangeRequest since the submission of
        /// the most recently submitted ChangeRequest.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "changeRequestId")]
        public string ChangeRequestId { get; set; }

        /// <summary>
        /// The status of the ChangeRequest which can be one of the following:
        /// OPEN, PENDING_REVIEW, AWAITING_CLOSURE, COMPLETED, or CLOSED.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "changeRequestStatus")]
        public string ChangeRequestStatus { get; set; }

        /// <summary>
        /// The type of ChangeRequest, for example, NEW_EPID, EPID_UPDATE, or
        /// VALIDATION_FAILURE. Use the getChangeRequests method in the
        /// Change Request Commerce API to retrieve a list of
        /// ChangeRequests filtered by one or more criteria supported by the
        /// method.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "changeRequestType")]
        public string ChangeRequestType { get; set; }

        /// <summary>
        /// TThe date that the ChangeRequest was generated, in UTC with the
        /// ISO 8601 date and time,
        /// <code>YYYY-MM-DDTHH:mm:ss.sssZ</code>.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "creationDate")]
        public string CreationDate { get; set; }

        /// <summary>
        /// The expected UTC date and time, with the ISO 8601 date and time
        /// format <code>YYYY-MM-DDTHH:mm:ss.sssZ</code>, that the
        /// ChangeRequest will be completed.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "expectedCompletionDate")]
        public string ExpectedCompletionDate { get; set; }

        /// <summary>
        /// The resolution conflicting products and corrected values in
        /// submitted attribute values.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "processResolution")]
        public ProcessResolution ProcessResolution { get; set; }

        /// <summary>
        /// A message updating the status of the ChangeRequest.<br /><br /><span
        /// class="tablenote"><strong>Note:</strong>
        /// <strong>processStatusMessage</strong> for
        /// <strong>SUBMITTED_ATTRIBUTE_VALUES
        /// </strong>change requests will not always be localized and may be blank.
        /// Use <code>processStatus</code> or <code>processResolution</code> to 
        /// understand the state of the change request. </span>
        /// </summary>
        [JsonProperty(PropertyName = "processStatusMessage")]
        public string ProcessStatusMessage { get; set; }

        /// <summary>
        /// The reason for the ChangeRequest, such as ADD_ATTRIBUTE_VALUES,
        /// EDIT_ATTRIBUTE_VALUES, or REQUEST_NEW_EPID.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "reasonForChangeRequest")]
        public string ReasonForChangeRequest { get; set; }

        /// <summary>
        /// The unique identifier of the ChangeRequest. If there is an open
        /// ChangeRequest that needs more information, pass the
        /// <b>referenceId</b> see createChangeRequest.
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
        /// The date that the ChangeRequest was resolved, in UTC with the ISO
        /// 8601 date and time,
        /// <code>YYYY-MM-DDTHH:mm:ss.sssZ</code>.
        /// 
        /// </summary>
        [JsonProperty(PropertyName = "resolutionDate")]
        public string ResolutionDate { get; set; }

        /// <summary>
        /// Gets or sets SuggestedProduct.
        /// </summary>
        [JsonProperty(PropertyName = "suggestedProduct")]
        public SuggestedProduct SuggestedProduct { get; set; }

    }
}
