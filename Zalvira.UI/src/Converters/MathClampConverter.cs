/*
 * One-way converter that clamps an int value into a range given as the converter parameter, a
 * string "lower,upper".
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.UI.Converters
{
    public class MathClampConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var param = parameter as string;

            if (param != null)
            {
                string[] intervals = param.Split(',');

                // Anything but exactly two comma-separated parts is rejected; int.Parse accepts
                // surrounding spaces, so "0, 10" works, but text that is not an integer throws
                // FormatException.
                if (intervals.Length != 2)
                {
                    throw new ArgumentException("Must have exactly two integers separated by a comma.", "parameter");
                }

                int lowerbound = int.Parse(intervals[0]);
                int upperbound = int.Parse(intervals[1]);

                // With "0,10", 15 gives 10 and -3 gives 0; if lower exceeds upper, the result is
                // always lower. The (int) cast needs a boxed int.
                return Math.Max(lowerbound, Math.Min(upperbound, (int)value));
            }

            throw new ArgumentException("Must be of type string.", "parameter");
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
