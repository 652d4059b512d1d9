/*
 * Single-choice attribute editor limited to the attribute's listed values, shown in Options with a
 * leading blank entry. SelectedOption is validated on every assignment against the first
 * validation rule, and a saved ProductAttribute is mapped back by matching its value to an option
 * key.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

using Zalvira.Biz.Common;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Core;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes
{
	/// <summary>
	/// Enforces real-time validation on a selection from a fixed list of options.
	/// </summary>
	public class FixedSingleSelectAttributeViewModel : AttributeViewModel
	{
		public FixedSingleSelectAttributeViewModel(Attribute attribute) : base(attribute)
		{
			this.ValidateProperty(nameof(SelectedOption));

			this.Options = attribute.Values.Select(v => new KeyValueOption<string>(v.Value, v.Value)).ToObservableCollection();
			// Index 0 is a blank entry built from an empty string and null; its Value is null or
			// empty either way, so picking it fails the required check.
			this.Options.Insert(0, new KeyValueOption<string>(string.Empty, null));
		}

		public ObservableCollection<KeyValueOption<string>> Options { get; set; }

		private KeyValueOption<string> _SelectedOption;

		[CustomValidation(typeof(FixedSingleSelectAttributeViewModel), "ValidateSelectedValue")]
		public KeyValueOption<string> SelectedOption
		{
			get { return this._SelectedOption; }
			set { SetPropertyAndValidate(ref this._SelectedOption, value); }
		}

		public static ValidationResult ValidateSelectedValue(KeyValueOption<string> value, ValidationContext validationContext)
		{
			var viewModel = (FixedSingleSelectAttributeViewModel)validationContext.ObjectInstance;

			if (viewModel.Attribute.ValidationRules[0].MinValues > 0)
			{
				if (string.IsNullOrEmpty(viewModel.SelectedOption?.Value))
				{
					return new ValidationResult(viewModel.Attribute.Name + " is required");
				}
			}

			// The free-text length check matches the editable single-select validator; e.g.
			// MaxLength 10 with an 11-character option value is rejected.
			if (viewModel.Attribute.ValidationRules[0].SelectionMode == SelectionModeCodeType.FreeText)
			{
				if (!string.IsNullOrEmpty(viewModel.SelectedOption?.Value))
				{
					if (viewModel.SelectedOption?.Value.Length > viewModel.Attribute.ValidationRules[0].MaxLength)
					{
						return new ValidationResult($"{viewModel.Attribute.Name} exceeds {viewModel.Attribute.ValidationRules[0].MaxLength} characters");
					}
				}
			}

			return ValidationResult.Success;
		}

		public override List<ProductAttribute> GetSelectedProductAttributes()
		{
			// A null SelectedOption still yields one entry, with a null value.
			return new List<ProductAttribute>(){
				new ProductAttribute(this.Attribute.AttributeID, this.Name, this.SelectedOption?.Value)
			};
		}

		public override void SelectProductAttribute(ProductAttribute productAttribute)
		{
			this.SetSelectedOptionFromKey(productAttribute.Value);
		}

		/// <summary>
		/// When no option key equals key, FirstOrDefault returns null and SelectedOption is
		/// cleared, which then fails validation if a value is required.
		/// </summary>
		private void SetSelectedOptionFromKey(string key)
		{
			this.SelectedOption = this.Options
				.FirstOrDefault(kvo => kvo.Key == key);
		}
	}
}
