/*
 * Endorsement options with readable display names; None is 4 rather than 0, so an unset field
 * defaults to Address_Service_Requested, not to None.
 */
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;

namespace Zalvira.WCF.Auction.Biz
{
    public enum EndorsmentType
    {
        [Display(Name = "Address Service Requested")]Address_Service_Requested = 0,
        [Display(Name = "Change Service Requested")]Change_Service_Requested = 1,
        [Display(Name = "Forwarding Service Requested")]Forwarding_Service_Requested=2,
        [Display(Name = "Return Service Requested")]Return_Service_Requested=3,
        [Display(Name = "None")]None = 4
    }
}
