using System;
using System.ComponentModel.DataAnnotations;

namespace Zalvira.UI.Auction.Models
{
    public class TitleValidationAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (validationContext == null) throw new ArgumentNullException(nameof(validationContext));

            // A null or non-string value is treated as an empty title and so passes; only the
            // 80-character limit is enforced here.
            if (!(value is string title)) title = string.Empty;
                        
            if (title.Length > 80)
                return new ValidationResult("Title cannot exceed 80 characters");

            return ValidationResult.Success;
        }
    }
}
