/*
 * Three coarse package size tiers, small to oversize, with explicit values 0 to 2 and display
 * names.
 */
using System.ComponentModel.DataAnnotations;

namespace MivoTec.Common.Enumerators
{
    public enum GenericPackageSizeTier
    {
        [Display(Name="Small")]
        Small = 0,
        [Display(Name="Large")]
        Large = 1,
        [Display(Name="Oversize")]
        Oversize = 2
    }
}
