/*
 * One-way converter that joins a collection of enum values into one comma-separated string of
 * their DisplayName results; ProvideValue returns the instance itself, so XAML can use it as a
 * markup extension.
 */
using MivoTec.Common;
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.UI.Converters
{
    public class EnumerableEnumToStringConverter : IMarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumerable = value as IEnumerable;

            // A value that is not a collection yields null; an element that is not an Enum makes
            // Cast throw InvalidCastException during the join.
            if (enumerable != null)
            {
                return String.Join(", ", enumerable.Cast<Enum>()
                                                   .Select(e => e.DisplayName()));
            }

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
