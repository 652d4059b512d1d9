/*
 * Item states for screens and serialization: each member carries EnumMember, a Display label and a
 * DisplayOrder, so lists sort by DisplayOrder rather than by value.
 */
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
	/// <summary>
	/// Both members share DisplayOrder 1, so their relative order is not fixed by it.
	/// </summary>
	public enum ItemStatus
    {
        /// <summary>
        /// Active is 0, so an unset ItemStatus reads as Active.
        /// </summary>
        [DisplayOrder(1), EnumMember, Display(Name = "Active")]
		Active = 0,
        /// <summary>
        /// Inactive is 20; the values from 1 to 19 are unused.
        /// </summary>
        [DisplayOrder(1), EnumMember, Display(Name = "Inactive")]
        Inactive = 20,
        /// <summary>
        /// From Archived on, DisplayOrder rises by one as the value rises by one (Archived is 2 at
        /// 21, through Sold at 11 and 30), so a new member at 31 would fit as DisplayOrder 12.
        /// </summary>
        [DisplayOrder(2), EnumMember, Display(Name = "Archived")]
        Archived = 21,
        [DisplayOrder(3), EnumMember, Display(Name = "Fill Failed")]
        FillFailed = 22,
        [DisplayOrder(4), EnumMember, Display(Name = "In Product")]
        InProduct = 23,
        [DisplayOrder(5), EnumMember, Display(Name = "New")]
        New = 24,
        [DisplayOrder(6), EnumMember, Display(Name = "Picked")]
        Picked = 25,
        [DisplayOrder(7), EnumMember, Display(Name = "Printed")]
        Printed = 26,
        [DisplayOrder(8), EnumMember, Display(Name = "Purged")]
        Purged = 27,
        [DisplayOrder(9), EnumMember, Display(Name = "Received")]
        Received = 28,
        [DisplayOrder(10), EnumMember, Display(Name = "Removed")]
        Removed = 29,
        [DisplayOrder(11), EnumMember, Display(Name = "Sold")]
        Sold = 30
    }
}
