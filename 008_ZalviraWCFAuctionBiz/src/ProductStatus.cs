using MivoTec.Common;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// The DisplayOrder values do not follow the numeric values; SellInLot (14) sorts at 10, ahead
    /// of the boutique and rejected states, so lists should sort by DisplayOrder, not by value.
    /// </summary>
    public enum ProductStatus
    {
        [EnumMember]
        [DisplayOrder(1)]
        [Display(Name = "Created")]
        Created = 0,
        [EnumMember]
        [DisplayOrder(2)]
        [Display(Name = "Sorted")]
        Sorted = 1,
        [EnumMember]
        [DisplayOrder(3)]
        [Display(Name = "Incomplete")]
        Incomplete = 2,
        [EnumMember]
        [DisplayOrder(4)]
        [Display(Name = "Awaiting Review")]
        AwaitingReview = 3,
        [EnumMember]
        [DisplayOrder(5)]
        [Display(Name = "Active")]
        Active = 4,
        [EnumMember]
        [DisplayOrder(6)]
        [Display(Name = "Inactive")]
        Inactive = 5,
        [EnumMember]
        [DisplayOrder(7)]
        [Display(Name = "Active Unsold")]
        ActiveUnsold = 6,
        [EnumMember]
        [DisplayOrder(8)]
        [Display(Name = "Error")]
        Error = 7,
        [EnumMember]
        [DisplayOrder(9)]
        [Display(Name = "Sell At Outlet")]
        SellAtOutlet = 8,
        [EnumMember]
        [DisplayOrder(11)]
        [Display(Name = "Sell At Boutique")]
        SellAtBotique = 9,
        /// <summary>
        /// Obsolete only as a warning, so existing uses still compile; new code should set
        /// Rejected.
        /// </summary>
        [EnumMember]
        [DisplayOrder(12)]
        [Display(Name = "Return to Source")]
        [System.Obsolete("Use Rejected instead")]
        ReturnToSource = 10,
        [EnumMember]
        [DisplayOrder(13)]
        [Display(Name = "Rejected")]
        Rejected = 11,
        [EnumMember]
        [DisplayOrder(14)]
        [Display(Name = "Missing")]
        Missing = 12,
        [EnumMember]
        [DisplayOrder(15)]
        [Display(Name = "Retired")]
        Retired = 13,
        [EnumMember]
        [DisplayOrder(10)]
        [Display(Name = "Sell in Lot")]
        SellInLot = 14,
        /// <summary>
        /// Obsolete with error set to true, so any code referring to this member fails to compile,
        /// but the value 15 stays reserved.
        /// </summary>
        [EnumMember]
        [DisplayOrder(11)]
        [Display(Name = "Manually Ended")]
        [System.Obsolete("Use ActiveUnsold status instead.", true)]
        ManuallyEnded = 15,
        /// <summary>
        /// Kept with its value 16 so older values still map to a member.
        /// </summary>
        [EnumMember]
        [DisplayOrder(16)]
        [Display(Name = "Pending")]
        [System.Obsolete()]
        Pending = 16,
        [EnumMember]
        [DisplayOrder(17)]
        [Display(Name = "Inactive Unsold")]
        [System.Obsolete("Use Inactive instead")]
        InactiveUnsold = 17,
    }
}
