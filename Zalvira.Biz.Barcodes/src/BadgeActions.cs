/*
 * Enumerates badge scan actions, log in and log out, with display names.
 */
using System.ComponentModel.DataAnnotations;

namespace Zalvira.Biz.Barcodes
{
    public enum BadgeActions
    {
        [Display(Name = "Unknown")]
        Unknown = -1,
        [Display(Name = "Log Out")]
        LogOut = 8,
        [Display(Name = "Log In")]
        LogIn = 9,
    }
}
