/*
 * Shipping calculation modes (per item, per weight or banded) with display names and data-contract
 * serialization.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
namespace MivoTec.Common
{
    [DataContract]
    public enum ShipmentTypes
    {
        [Display(Name = "Per Item")]
        [EnumMember]
        PerItem = 1,
        /// <summary>
        /// PerWeight is 2 and Banded 3 by implicit increment; no member is 0.
        /// </summary>
        [Display(Name = "Per Weight")]
        [EnumMember]
        PerWeight,
        [Display(Name = "Banded")]
        [EnumMember]
        Banded
    }
}
