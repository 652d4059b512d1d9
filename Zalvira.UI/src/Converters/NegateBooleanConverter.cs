/*
 * Flips a bound bool in both directions, so a two-way binding is inverted on the way in and on the
 * way out. ProvideValue returns the instance itself, letting XAML use it as a markup extension.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.UI.Converters
{
    /// <summary>
    /// Inverts a bool, both ways.
    /// </summary>
    public class NegateBooleanConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for null or any non-bool value, such as an unset nullable.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
