/*
 * Defines the listing profile action kinds exchanged through WCF data contracts, each with a
 * display name; AuctionAction is an alias equal to Auction, value 1, and carries no EnumMember
 * attribute.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    [DataContract]
    public enum ListingProfileActionType
    {
        [EnumMember]
        [Display(Name = "Fixed Price")]
        FixedPrice = 0,

        [EnumMember]
        [Display(Name = "Auction")]
        Auction = 1,
        AuctionAction = Auction,
        [EnumMember]
        [Display(Name = "Relist As New")]
        RelistAsNew = 2
    }
}
