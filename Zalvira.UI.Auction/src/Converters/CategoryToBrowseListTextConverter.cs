using Zalvira.WCF.Metadata.Biz;
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.UI.Auction.Converters
{
    /// <summary>
    /// converter used to put the " > " at the end of categories
    /// that have children categories so we can differentiate
    /// between a click to choose a parent category and to
    /// navigate into the categories under the parent
    /// </summary>
    public class CategoryToBrowseListTextConverter : IMarkupExtension, IValueConverter
    {
        /// <summary>
        /// Only enabled children count, so a category whose children are all disabled shows its
        /// bare name. The value must be a Category, or the cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var cat = (Category)value;
            if (cat.Children.Where(c => c.Enabled).Count() > 0)
            {
                return cat.Name + " >";
            }
            return cat.Name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; text cannot be turned back into a category.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returning itself lets XAML use the converter inline without declaring it as a resource.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
