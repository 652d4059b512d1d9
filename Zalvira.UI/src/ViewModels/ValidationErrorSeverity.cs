/*
 * Severity of a validation error; Error is the zero default value.
 */
namespace Zalvira.UI.ViewModels
{
    public enum ValidationErrorSeverity
    {
        Error,
        Warning
    }
}
