/*
 * Three policy kinds numbered 0 to 2, each also reachable through a longer alias that shares its
 * number; only the short names are EnumMembers.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [DataContract]
    public enum ListingBusinessPolicyType
    {
        [EnumMember]Payment = 0,
        [EnumMember]Shipping = 1,
        [EnumMember]Return = 2,
        PaymentPolicy = Payment,
        ReturnPolicy = Return,
        ShippingPolicy = Shipping
    }
}
