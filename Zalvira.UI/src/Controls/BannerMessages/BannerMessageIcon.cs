/*
 * Icon choices for a banner message: success, info, warning, error.
 */
namespace Zalvira.UI.Controls.BannerMessages
{
    public enum BannerMessageIcon
    {
        Success,
        Info,
        Warning,
        Error
    }
}
