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
        [DisplayOrder(1), EnumMember, Display(Name = "Active")]
		Active = 0,
        /// <summary>
        /// Inactive is 20; the values from 1 to 19 are unused.
        /// </summary>
        [DisplayOrder(1), EnumMember, Display(Name = "Inactive")]
        Inactive = 20,
    }
}
