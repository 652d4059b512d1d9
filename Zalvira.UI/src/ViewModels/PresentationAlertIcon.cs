/*
 * Alert icons; None is zero and the others have explicit spaced values.
 */
namespace Zalvira.UI.ViewModels
{
    public enum PresentationAlertIcon
    {
        None,
        Error = 0x10,
        Question = 0x20,
        Warning = 0x30,
        Information = 0x40,
    }
}
