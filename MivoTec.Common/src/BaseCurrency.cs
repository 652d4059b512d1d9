/*
 * Declares two currency enums: BaseCurrency, keyed by currency code, and CurrencyEnum, keyed by
 * region with labels for DisplayName().
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace MivoTec.Common
{
    public enum BaseCurrency
    {
        USD = 0,
        CAD = 1,
        GBP = 2,
        EUR = 3,
        MXN = 4,
    }

    /// <summary>
    /// The numbering differs from BaseCurrency (EUR is 3 but EU is 2, CAD is 1 but CA is 3), so
    /// casting between the two enums changes meaning.
    /// </summary>
    public enum CurrencyEnum
    {
        [EnumMember]
        [Display(Name = "United States")]
        US = 0,

        [EnumMember]
        [Display(Name = "United Kingdom")]
        UK = 1,

        [EnumMember]
        [Display(Name = "European Union")]
        EU = 2,

        [EnumMember]
        [Display(Name = "Canada")]
        CA = 3,

        [EnumMember]
        [Display(Name = "Mexico")]
        MX = 4,
    }
}
