/*
 * Carrier choices with display names for data contracts; PickupOnly is 0 and the default, and only
 * UPS carries an explicit DisplayOrder.
 */
using MivoTec.Common;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [DataContract]
    public enum CarrierOptions
    {
        [Display(Name = "Pickup Only"), EnumMember]
        PickupOnly = 0,
        [DisplayOrder(1), EnumMember, Display(Name = "UPS")]
        UPS = 1
    }
}
