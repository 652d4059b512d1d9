/*
 * Enumerates auction actions; some values carry display names or descriptions, and Missing has
 * neither attribute.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.Biz.Barcodes
{
    public enum AuctionActions
    {
        [Display(Name = "Unknown")]
        Unknown = -1,
        [Description("This is for opening a gaylord for adding items.")]
        [Display(Name = "Open Gaylord")]
        OpenGaylord = 1,
        [Display(Name = "Close Gaylord")]
        CloseGaylord = 2,
        Missing = 3,
    }
}
