/*
 * Finer package size tiers split into standard or oversize, small or large, and weight bands;
 * numeric values follow declaration order while DisplayOrder gives the smallest-to-largest order
 * for lists.
 */
using System.ComponentModel.DataAnnotations;

namespace MivoTec.Common.Enumerators
{
    public enum PackageSizeTier
    {
        /// <summary>
        /// Values are implicit 0 through 12 in declaration order, so value and DisplayOrder differ:
        /// StandardSmall_6ozAndUnder is 11 but sorts at 0, and StandardSmall_10ozAndUnder is 8 but
        /// sorts at 1.
        /// </summary>
        [DisplayOrder(2)]
        [Display(Name ="Standard Small 12oz to 1lb")]
        StandardSmall_1lbAndUnder,
        [DisplayOrder(5)]
        [Display(Name="Standard Large 12oz to 1lb")]
        StandardLarge_1lbAndUnder,
        [DisplayOrder(6)]
        [Display(Name="Standard Large 1lb to 2lb")]
        StandardLarge_1lbTo2lb,
        [DisplayOrder(8)]
        [Display(Name="Standard Large 3lb and over")]
        StandardLarge_2lbAndOver,
        [DisplayOrder(9)]
        [Display(Name="Oversized Small")]
        OversizeSmall,
        [DisplayOrder(10)]
        [Display(Name="Oversized Medium")]
        OversizeMedium,
        [DisplayOrder(11)]
        [Display(Name="Oversized Large")]
        OversizeLarge,
        [DisplayOrder(12)]
        [Display(Name="Oversized Special")]
        OversizeSpecial,
        /// <summary>
        /// The display name, not the member name, carries the weight range users see; this member
        /// shows as 6oz to 12oz.
        /// </summary>
        [DisplayOrder(1)]
        [Display(Name="Standard Small 6oz to 12oz")]
        StandardSmall_10ozAndUnder,
        [DisplayOrder(4)]
        [Display(Name="Standard Large 6oz to 12oz")]
        StandardLarge_10ozAndUnder,
        [DisplayOrder(7)]
        [Display(Name="Standard Large 2lb to 3lb")]
        StandardLarge_2lbTo3Lb,
        /// <summary>
        /// Declared near the end but sorts first; inserting members above it would renumber every
        /// later value, so new tiers go at the end.
        /// </summary>
        [DisplayOrder(0)]
        [Display(Name="Standard Small 6oz and under")]
        StandardSmall_6ozAndUnder,
        [DisplayOrder(3)]
        [Display(Name="Standard Large 6oz and under")]
        StandardLarge_6ozAndUnder,
    }
}
