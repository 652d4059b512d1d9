/*
 * Chooses one of three templates for a category attribute view model by the item's runtime type.
 * The templates are plain settable properties, so a template left unassigned yields null for its
 * type. A null item gets no template, and any other type throws.
 */
using System;
using Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes;
using Xamarin.Forms;

namespace Zalvira.UI.Auction.Views.Products.CategoryAttributes
{
    /// <summary>
    /// Picks the template for an attribute view model by its type.
    /// </summary>
    public class CategoryAttributeDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditableMultiSelectAttributeTemplate { get; set; }
        public DataTemplate EditableSingleSelectAttributeTemplate { get; set; }
        public DataTemplate FixedSingleSelectAttributeTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            switch (item)
            {
                // Handled first, so a null item returns no template instead of reaching the
                // exception below.
                case null:
                    return null;
                // Cases are tested in order, so if one attribute view model type derived from
                // another, the first matching case would win.
                case EditableMultiSelectAttributeViewModel _:
                    return EditableMultiSelectAttributeTemplate;
                case EditableSingleSelectAttributeViewModel _:
                    return EditableSingleSelectAttributeTemplate;
                case FixedSingleSelectAttributeViewModel _:
                    return FixedSingleSelectAttributeTemplate;
                // A new attribute view model type needs its own case and template property here,
                // or it throws at selection time.
                default:
                    throw new ArgumentException($"Could not handle item of type {item.GetType()}", nameof(item));
            }
        }
    }
}
