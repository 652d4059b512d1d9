/*
 * Marketplace regions by country code with display names, serialized by data contract; values are
 * implicit in declaration order.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace MivoTec.Common
{
    [DataContract]
    public enum Markets
    {
        /// <summary>
        /// Value 0, the default for an unset field, with an empty display name so it shows as
        /// blank.
        /// </summary>
        [Display(Name = "")]
        [EnumMember]
        NotSet,
        [DisplayOrder(1)]
        [Display(Name = "United States")]
        [EnumMember]
        US,
        [Display(Name = "United Kingdom")]
        [EnumMember]
        UK,
        [Display(Name = "DE")]
        [EnumMember]
        DE,
        [Display(Name = "IT")]
        [EnumMember]
        IT,
        [Display(Name = "ES")]
        [EnumMember]
        ES,
        [Display(Name = "FR")]
        [EnumMember]
        FR,
        [Display(Name = "CA")]
        [EnumMember]
        CA,
        [Display(Name = "JP")]
        [EnumMember]
        JP,
        [Display(Name = "CN")]
        [EnumMember]
        CN,
        /// <summary>
        /// All2 is value 10 between CN and MX, and displays as All; MX follows as 11.
        /// </summary>
        [Display(Name = "All")]
        [EnumMember]
        All2,
        [Display(Name = "MX")]
        [EnumMember]
        MX
    }
}
