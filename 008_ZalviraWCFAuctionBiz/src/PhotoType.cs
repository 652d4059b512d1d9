using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Photo roles; the SH_ members use their raw names as labels.
    /// </summary>
    public enum PhotoType
    {
        [EnumMember, DisplayOrder(1), Display(Name = "Default")]
        Default = 0,
        [EnumMember, DisplayOrder(2), Display(Name = "SH_Cover")]
        SH_Cover = 1,
        [EnumMember, DisplayOrder(3), Display(Name = "SH_Back")]
        SH_Back = 2,
        [EnumMember, DisplayOrder(4), Display(Name = "SH_Tag")]
        SH_Tag = 3,
        [EnumMember, DisplayOrder(5), Display(Name = "SH_Detail")]
        SH_Detail = 4,
        [EnumMember, DisplayOrder(6), Display(Name = "SH_Blemish")]
        SH_Blemish = 5,
        [EnumMember, DisplayOrder(7), Display(Name = "SH_Dimensions")]
        SH_Dimensions = 6
    }
}
