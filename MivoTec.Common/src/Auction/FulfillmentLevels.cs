/*
 * Fulfillment levels from pickup to expedited, with display names and data-contract serialization.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace MivoTec.Common.Auction
{
    [DataContract]
    public enum FulfillmentLevels
    {
        [Display(Name = "Pickup")]
        [EnumMember]
        Pickup = 1,
        /// <summary>
        /// Standard is 2 and Expedited 3 by implicit increment from Pickup = 1; 0 is unnamed.
        /// </summary>
        [Display(Name = "Standard")]
        [EnumMember]
        Standard,
        [Display(Name = "Expedited")]
        [EnumMember]
        Expedited
    }
}
