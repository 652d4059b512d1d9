/*
 * Container states, each with a display name and a DisplayOrder, serialized as enum members; All
 * at -1 stands apart from the stored states.
 */
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public enum ContainerStatus
    {
        /// <summary>
        /// -1 keeps All clear of every real state, so it never collides with Created at 0.
        /// </summary>
        [DisplayOrder(1), EnumMember, Display(Name = "All")]
		All = -1,
        [DisplayOrder(2), EnumMember, Display(Name = "Created")]
        Created = 0,
        [DisplayOrder(3), EnumMember, Display(Name = "Sorting")]
        Sorting = 1,
        [DisplayOrder(4), EnumMember, Display(Name = "Suspended")]
        Suspended = 2,
        /// <summary>
        /// Obsolete without the error flag, so code that names Sorted still compiles, with a
        /// warning.
        /// </summary>
        [DisplayOrder(5), EnumMember, Display(Name = "Sorted"), System.Obsolete]
        Sorted = 3,
        /// <summary>
        /// Numbers are not contiguous: Missing and Retired take 12 and 13, yet Received, declared
        /// after them, is 4; changing any number changes what an already stored or serialized value
        /// maps to.
        /// </summary>
        [DisplayOrder(6), EnumMember, Display(Name = "Missing")]
        Missing = 12,
        [DisplayOrder(7), EnumMember, Display(Name = "Retired")]
        Retired = 13,
        [DisplayOrder(8), EnumMember, Display(Name = "Received")]
        Received = 4,
        [DisplayOrder(9), EnumMember, Display(Name = "Closed")]
        Closed = 14,
        [DisplayOrder(10), EnumMember, Display(Name = "Empty")]
        Empty = 15,
        [DisplayOrder(11), EnumMember, Display(Name = "In Process")]
        InProcess = 16,
        [DisplayOrder(12), EnumMember, Display(Name = "In Transit")]
        InTransit = 17,
        [DisplayOrder(13), EnumMember, Display(Name = "Initial")]
        Initial = 18,
        [DisplayOrder(14), EnumMember, Display(Name = "Shelved")]
        Shelved = 19
    }
}
