/*
 * Base for category attribute view models: holds the metadata Attribute, exposes its Name, and
 * declares how a subclass turns the user's choice into ProductAttribute entries and loads a saved
 * ProductAttribute back into that choice.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;

using Attribute = Zalvira.WCF.Metadata.Biz.Attribute;

namespace Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes
{
	/// <summary>
	/// Provides common properties for category attribute view models.
	/// </summary>
	public abstract class AttributeViewModel : ViewModel
	{
		public Attribute Attribute { get; }
		public string Name => Attribute.Name;

		public AttributeViewModel(Attribute attribute)
		{
			this.Attribute = attribute ?? throw new ArgumentNullException(nameof(attribute));
		}

		public abstract List<ProductAttribute> GetSelectedProductAttributes();

		public abstract void SelectProductAttribute(ProductAttribute productAttribute);
	}
}
