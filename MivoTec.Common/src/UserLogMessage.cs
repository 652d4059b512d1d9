/*
 * User session log events for log-in, log-out, failed log-in and lockout, with display names;
 * values run 0 to 3 in declaration order.
 */
using System.ComponentModel.DataAnnotations;

namespace MivoTec.Common
{
    public enum UserLogMessage
    {
        [Display(Name = "Successful Log In")]
        LogInSuccessful,
        [Display(Name = "Successful Log Out")]
        LogOutSuccessful,
        [Display(Name = "Failed Log In")]
        LogInFailed,
        [Display(Name = "Account Locked")]
        AccountLocked
    }
}
