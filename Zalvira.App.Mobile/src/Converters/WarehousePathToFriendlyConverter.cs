using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvira.WCF.Warehouse;

namespace Zalvira.App.Mobile.Converters
{
    /// <summary>
    /// Shows a tab-delimited warehouse path as "A - B - 3"; delimiters at either end are dropped
    /// and null stays null.
    /// </summary>
    public class WarehousePathToFriendlyConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as string)?.Trim(WarehouseNodeRow.delimiter).Replace(WarehouseNodeRow.delimiter.ToString(), " - ");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
