namespace Zalvira.UI.ViewModels
{
    /// <summary>
    /// Pairs validation error severity and messaging.
    /// Contains validation error properties and all of its components.
    /// </summary>
    public class ValidationError
    {
        /// <summary>
        /// Validation errors severity
        /// </summary>
        public ValidationErrorSeverity Severity { get; set; }
        /// <summary>
        /// Validation error messaging property.
        /// </summary>
        public string Message { get; set; }
    }
}
