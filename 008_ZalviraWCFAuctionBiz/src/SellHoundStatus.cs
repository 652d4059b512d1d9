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
    }
}
