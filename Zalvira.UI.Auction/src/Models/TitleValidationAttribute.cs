/*
 * A validation attribute that fails when a string is longer than Product.MaxTitleLength and
 * returns Product's error message. Every other value passes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.Models
{
    public class TitleValidationAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (validationContext == null) throw new ArgumentNullException(nameof(validationContext));

            // Null or any non-string value becomes an empty title, so it passes with length zero.
            if (!(value is string title)) title = string.Empty;
                        
            if (title.Length > Product.MaxTitleLength)
                return new ValidationResult(Product.MaxTitleLengthErrorMessage);

            return ValidationResult.Success;
        }
    }
}
