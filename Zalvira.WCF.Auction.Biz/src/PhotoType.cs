/*
 * Photo roles, each serialized member with a display label and a DisplayOrder that is its value
 * plus one. The members without attributes are aliases equal to one of the SH_ members, so code
 * using either name stores the same number and lists show only the SH_ label.
 */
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
        /// <summary>
        /// Default is 0, so an unset PhotoType reads as Default, not Unknown.
        /// </summary>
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
        SH_Dimensions = 6,
        [EnumMember, DisplayOrder(8), Display(Name = "Amazon Custom")]
        AmazonCustom = 7,
        [EnumMember, DisplayOrder(9), Display(Name = "Amazon Unlisted")]
        AmazonUnlisted = 8,
        /// <summary>
        /// BackImage and BackPhoto both equal SH_Back (2); the later aliases pair the same way with
        /// the other SH_ members.
        /// </summary>
        BackImage = SH_Back,
        BackPhoto = SH_Back,
        [EnumMember, DisplayOrder(10), Display(Name = "Best Buy Custom")]
        BestBuyCustom = 9,
        Blemish = SH_Blemish,
        BlemishImage = SH_Blemish,
        [EnumMember, DisplayOrder(11), Display(Name = "Close Up1 Image")]
        CloseUp1Image = 10,
        CoverImage = SH_Cover,
        CoverPhoto = SH_Cover,
        DetailImage = SH_Detail,
        DimensionPhoto = SH_Dimensions,
        ItemDetailPhoto = SH_Detail,
        /// <summary>
        /// LabelImage equals SH_Tag (3), the same value as TagPhoto.
        /// </summary>
        LabelImage = SH_Tag,
        [EnumMember, DisplayOrder(12), Display(Name = "Listing Image1")]
        ListingImage1 = 11,
        [EnumMember, DisplayOrder(13), Display(Name = "Standard")]
        Standard = 12,
        [EnumMember, DisplayOrder(14), Display(Name = "Supplement Image")]
        SupplementImage = 13,
        TagPhoto = SH_Tag,
        [EnumMember, DisplayOrder(15), Display(Name = "Target Main Custom Image")]
        TargetMainCustomImage = 14,
        [EnumMember, DisplayOrder(16), Display(Name = "Target Unlisted")]
        TargetUnlisted = 15,
        [EnumMember, DisplayOrder(17), Display(Name = "Thumbnail")]
        Thumbnail = 16,
        /// <summary>
        /// Unknown is 17, the highest value; a new role after it would take 18 and DisplayOrder 19.
        /// </summary>
        [EnumMember, DisplayOrder(18), Display(Name = "Unknown")]
        Unknown = 17
    }
}
