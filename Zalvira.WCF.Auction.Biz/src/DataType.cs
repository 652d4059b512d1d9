/*
 * One data kind, value 0, reachable as ListingProfiles or its alias ListingProfile; only the first
 * is an EnumMember.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [DataContract]
    public enum DataType
    {
        [EnumMember]
        ListingProfiles = 0,
        ListingProfile = ListingProfiles
    }
}
