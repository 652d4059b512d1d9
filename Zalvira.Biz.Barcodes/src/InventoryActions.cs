/*
 * Enumerates inventory actions on gaylords and totes, numbered one to eight, with Unknown as minus
 * one; display names label most values.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace Zalvira.Biz.Barcodes
{
    public enum InventoryActions
    {
        [Display(Name = "Unknown")]
        Unknown = -1,
        /// <summary>
        /// Sort is the only value here that carries a description as well as a display name.
        /// </summary>
        [Description("This is for sorting an incoming gaylord into totes.")]
        [Display(Name = "Sort Gaylord")]
        Sort = 1,
        [Display(Name = "Initial Gaylord Weight")]
        InitialWeight = 2,
        [Display(Name = "Empty Gaylord Weight")]
        EmptyWeight = 3,
        [Display(Name = "Open Gaylord")]
        OpenGaylord = 4,
        [Display(Name = "Close Gaylord")]
        CloseGaylord = 5,
        [Display(Name = "Ship Tote")]
        ShipTote = 6,
        [Display(Name = "Weight Tote")]
        WeightTote = 7,
        /// <summary>
        /// CloseTote has no display name attribute, unlike the other values.
        /// </summary>
        CloseTote = 8,
    }
}
