/*
 * Lists the SellHound statuses, each member carrying EnumMember, a DisplayOrder from
 * MivoTec.Common and a Display name. There are no aliases and no obsolete members, and values run
 * from 0 to 20 without gaps.
 */
using MivoTec.Common;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Display names repeat the member names verbatim. The order runs from not posted to completed,
    /// and the numbers match DisplayOrder minus one.
    /// </summary>
    public enum SellHoundStatus
    {
        /// <summary>
        /// Value 0 makes NotPosted the default for an unassigned SellHoundStatus.
        /// </summary>
        [EnumMember]
        [DisplayOrder(1)]
        [Display(Name = "NotPosted")]
        NotPosted = 0,

        [EnumMember]
        [DisplayOrder(2)]
        [Display(Name = "AwaitingExpert")]
        AwaitingExpert = 1,

        [EnumMember]
        [DisplayOrder(3)]
        [Display(Name = "Posted")]
        Posted = 2,

        [EnumMember]
        [DisplayOrder(4)]
        [Display(Name = "NeedsAttention")]
        NeedsAttention = 3,

        [EnumMember]
        [DisplayOrder(5)]
        [Display(Name = "CompletedWithGuidedMachineLearning")]
        CompletedWithGuidedMachineLearning = 4,
        /// <summary>
        /// From Assigned onward, the attributes share one bracket list and the display names split
        /// words with spaces, while the five members above use the bare member name.
        /// </summary>
        [EnumMember, DisplayOrder(6), Display(Name = "Assigned")]
        Assigned = 5,
        [EnumMember, DisplayOrder(7), Display(Name = "Awaiting Suggestions")]
        AwaitingSuggestions = 6,
        /// <summary>
        /// Completed (7) is a separate value from CompletedWithGuidedMachineLearning (4), so a
        /// check for one does not match the other.
        /// </summary>
        [EnumMember, DisplayOrder(8), Display(Name = "Completed")]
        Completed = 7,
        [EnumMember, DisplayOrder(9), Display(Name = "Guided Suggestions Created")]
        GuidedSuggestionsCreated = 8,
        [EnumMember, DisplayOrder(10), Display(Name = "In Review")]
        InReview = 9,
        [EnumMember, DisplayOrder(11), Display(Name = "Lowered")]
        Lowered = 10,
        [EnumMember, DisplayOrder(12), Display(Name = "No Images")]
        NoImages = 11,
        /// <summary>
        /// None holds value 12 and sorts 13th by DisplayOrder, so it is an ordinary state in the
        /// middle of the list rather than the zero value.
        /// </summary>
        [EnumMember, DisplayOrder(13), Display(Name = "None")]
        None = 12,
        [EnumMember, DisplayOrder(14), Display(Name = "Not Ready")]
        NotReady = 13,
        [EnumMember, DisplayOrder(15), Display(Name = "Only With Original Image")]
        OnlyWithOriginalImage = 14,
        [EnumMember, DisplayOrder(16), Display(Name = "Posted Not Saved")]
        PostedNotSaved = 15,
        [EnumMember, DisplayOrder(17), Display(Name = "Product Listed")]
        ProductListed = 16,
        /// <summary>
        /// Queued is 17 here, while ProductStatus has its own queued at 80, so the two enums share
        /// this name but not its number.
        /// </summary>
        [EnumMember, DisplayOrder(18), Display(Name = "Queued")]
        Queued = 17,
        [EnumMember, DisplayOrder(19), Display(Name = "Shelved")]
        Shelved = 18,
        [EnumMember, DisplayOrder(20), Display(Name = "Successful")]
        Successful = 19,
        [EnumMember, DisplayOrder(21), Display(Name = "Suggestions Posted")]
        SuggestionsPosted = 20
    }
}
