/*
 * Turns a bound DateTime into local-time text for display. Anything that is not a DateTime,
 * including null, becomes null. Converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.UI.Converters
{
    /// <summary>
    /// Shows a UTC DateTime as text in the device's local time. Null gives null.
    /// </summary>
    public class UtcToLocalDateTimeStringConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime dateTime)
                return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToLocalTime().ToString(culture);

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
