/*
 * Listing states with display names and display orders; several members are obsolete, and Waiting
 * and created are aliases that share Created's number.
 */
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public enum ListingStatus
    {
        /// <summary>
        /// Created is 0 and so is the default; the Waiting and created aliases below resolve to
        /// this same value.
        /// </summary>
        [DisplayOrder(1), EnumMember, Display(Name = "Created")]
        Created = 0,
        [DisplayOrder(2), EnumMember, Display(Name = "Waiting To Be Listed")]
        WaitingToBeListed = 1,
        [DisplayOrder(3), EnumMember, Display(Name = "Listed")]
        Listed = 2,
        [DisplayOrder(4), EnumMember, Display(Name = "Waiting To Be Edited")]
        WaitingToBeEdited = 3,
        [DisplayOrder(5), EnumMember, Display(Name = "Ended")]
        Ended = 4,
        /// <summary>
        /// Obsolete with the error flag set, so any code naming EndedUnsold fails to compile, while
        /// the number 5 stays defined.
        /// </summary>
        [DisplayOrder(6), EnumMember, Display(Name = "Ended Unsold"), System.Obsolete("Use Ended", true)]
        EndedUnsold = 5,
        [DisplayOrder(7), EnumMember, Display(Name = "Error")]
        Error = 6,
        [DisplayOrder(8), EnumMember, Display(Name = "Waiting To Be Ended")]
        WaitingToBeEnded = 7,
        /// <summary>
        /// Also a compile error when named; 8 can still arrive as a raw number, for example by
        /// casting or deserializing.
        /// </summary>
        [DisplayOrder(9), EnumMember, Display(Name = "Ended Sold, Expired Payment"), System.Obsolete("SGW fake orders replaces this.", true)]
        EndedSoldExpiredPayment = 8,
        /// <summary>
        /// Obsolete without the error flag, so references still compile, with only a warning.
        /// </summary>
        [DisplayOrder(10), EnumMember, Display(Name = "Listing is in the process of being listed to an auction"), System.Obsolete]
        ListingInProcess = 9,
        /// <summary>
        /// Compile error when named, like EndedUnsold and EndedSoldExpiredPayment above.
        /// </summary>
        [DisplayOrder(11), EnumMember, Display(Name = "Deleted"), System.Obsolete("Listings are hard deleted now.", true)]
        Deleted = 10,
        [DisplayOrder(12), EnumMember, Display(Name = "Deactivated")]
        Deactivated = 11,
        [DisplayOrder(13), EnumMember, Display(Name = "Excluded")]
        Excluded = 12,
        [DisplayOrder(14), EnumMember, Display(Name = "Included")]
        Included = 13,
        [DisplayOrder(15), EnumMember, Display(Name = "Paused")]
        Paused = 14,
        [DisplayOrder(16), EnumMember, Display(Name = "Purged")]
        Purged = 15,
        [DisplayOrder(17), EnumMember, Display(Name = "Ready")]
        Ready = 16,
        [DisplayOrder(18), EnumMember, Display(Name = "Sold")]
        Sold = 17,
        /// <summary>
        /// Alias of Created, value 0, with no attributes of its own.
        /// </summary>
        Waiting = Created,
        /// <summary>
        /// Sold is 17 and this is 19, so the value 18 and DisplayOrder 19 are unused; the
        /// lower-case name is a distinct identifier from any "Active".
        /// </summary>
        [DisplayOrder(20), EnumMember, Display(Name = "Active")]
        active = 19,
        /// <summary>
        /// Lower-case alias of Created, value 0, so a case-sensitive Enum.Parse accepts either
        /// spelling and yields the same number.
        /// </summary>
        created = Created
    }
}
