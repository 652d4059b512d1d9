/*
 * Durations of one to fifteen days, where each member's number equals its day count, so
 * (int)Durations.SevenDays gives 7 and can go straight into day arithmetic.
 */
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// The enum's default is 0, which names no member, so an unset field holds a value outside 1 to
    /// 15 and should be checked before use.
    /// </summary>
    [DataContract]
    public enum Durations
    {
        /// <summary>
        /// DisplayOrder equals the day count for every member, so sorting by either one gives the
        /// same list.
        /// </summary>
        [DisplayOrder(1), EnumMember, Display(Name = "1 day")]
        OneDay = 1,
        [DisplayOrder(2), EnumMember, Display(Name = "2 days")]
        TwoDays = 2,
        [DisplayOrder(3), EnumMember, Display(Name = "3 days")]
        ThreeDays = 3,
        [DisplayOrder(4), EnumMember, Display(Name = "4 days")]
        FourDays = 4,
        [DisplayOrder(5), EnumMember, Display(Name = "5 days")]
        FiveDays = 5,
        [DisplayOrder(6), EnumMember, Display(Name = "6 days")]
        SixDays = 6,
        [DisplayOrder(7), EnumMember, Display(Name = "7 days")]
        SevenDays = 7,
        [DisplayOrder(8), EnumMember, Display(Name = "8 days")]
        EightDays = 8,
        [DisplayOrder(9), EnumMember, Display(Name = "9 days")]
        NineDays = 9,
        [DisplayOrder(10), EnumMember, Display(Name = "10 days")]
        TenDays = 10,
        [DisplayOrder(11), EnumMember, Display(Name = "11 days")]
        ElevenDays = 11,
        [DisplayOrder(12), EnumMember, Display(Name = "12 days")]
        TwelveDays = 12,
        [DisplayOrder(13), EnumMember, Display(Name = "13 days")]
        ThirteenDays = 13,
        [DisplayOrder(14), EnumMember, Display(Name = "14 days")]
        FourteenDays = 14,
        /// <summary>
        /// 15 is the upper bound; a longer duration needs a new member with its own display name
        /// and order.
        /// </summary>
        [DisplayOrder(15), EnumMember, Display(Name = "15 days")]
        FifteenDays = 15
    }
}
