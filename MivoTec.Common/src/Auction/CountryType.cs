/*
 * Domestic or international choice with display names, serialized by data contract.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace MivoTec.Common.Auction
{
    [DataContract]
    public enum CountryType
    {
        [Display(Name = "Domestic")]
        [EnumMember]
        Domestic = 1,
        /// <summary>
        /// Implicitly 2; no member is 0, so an unset CountryType field names no member.
        /// </summary>
        [Display(Name = "International")]
        [EnumMember]
        International
    }
}
