/*
 * Single-value attribute editor that offers the attribute's values as suggestions while accepting
 * any text in SelectedValue. Every assignment to SelectedValue is validated against the first
 * validation rule: a required check when MinValues is above zero, and a length cap in free-text
 * mode.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Core;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes
{
	/// <summary>
	/// Represents an attribute that has "real-time" validation and the option of offering
	/// existing selectable values and allow the user to enter custom values.
	/// </summary>
	public class EditableSingleSelectAttributeViewModel : AttributeViewModel
	{
		private string _SelectedValue;

		public EditableSingleSelectAttributeViewModel(Attribute attribute) : base(attribute)
		{
			// Validation reads only SelectedValue and the attribute, so it can run before Values
			// is filled.
			ValidateProperty(nameof(SelectedValue));

			this.Values = attribute.Values.Select(v => v.Value).ToObservableCollection();
		}
		
		public ObservableCollection<string> Values { get; set; }

		[CustomValidation(typeof(EditableSingleSelectAttributeViewModel), "ValidateSelectedValue")]
		public string SelectedValue
		{
			get { return this._SelectedValue; }
			set { SetPropertyAndValidate(ref this._SelectedValue, value); }
		}

		public static ValidationResult ValidateSelectedValue(string value, ValidationContext validationContext)
		{
			var viewModel = (EditableSingleSelectAttributeViewModel)validationContext.ObjectInstance;

			// required fields
			if (viewModel.Attribute.ValidationRules[0].MinValues > 0
				&& string.IsNullOrWhiteSpace(viewModel.SelectedValue))
			{
				return new ValidationResult(viewModel.Attribute.Name + " is required");
			}

			// Only free-text mode is length-checked; e.g. MaxLength 20 and a 25-character value
			// gives "<Name> exceeds 20 characters".
			if (viewModel.Attribute.ValidationRules[0].SelectionMode == SelectionModeCodeType.FreeText
				&& !string.IsNullOrWhiteSpace(viewModel.SelectedValue))
			{
				if (viewModel.SelectedValue.Length > viewModel.Attribute.ValidationRules[0].MaxLength)
				{
					return new ValidationResult($"{viewModel.Attribute.Name} exceeds {viewModel.Attribute.ValidationRules[0].MaxLength} characters");
				}
			}

			return ValidationResult.Success;
		}

		/// <summary>
		/// Always returns one entry, carrying a null or blank value when nothing is entered.
		/// </summary>
		public override List<ProductAttribute> GetSelectedProductAttributes()
		{
			return new List<ProductAttribute>(){
				new ProductAttribute(this.Attribute.AttributeID, this.Name, SelectedValue)
			};
		}

		public override void SelectProductAttribute(ProductAttribute productAttribute)
		{
			this.SelectedValue = productAttribute.Value;
		}
	}
}
