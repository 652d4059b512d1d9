/*
 * One-way converter from a Uri or a stream factory to a Xamarin.Forms image source; null maps to
 * null and any other type throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.UI.Converters
{
	public class ObjectToImageSourceConverter : IValueConverter, IMarkupExtension
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}

			var uriValue = value as Uri;
			if (uriValue != null)
			{
				// With caching off, the image is fetched from the Uri each time rather than from a
				// local cache.
				return new UriImageSource
				{
					CachingEnabled = false,
					Uri = uriValue
				};
			}

			var streamValue = value as Func<Stream>;
			if (streamValue != null)
			{
				// The factory is handed over without being called here; the image source opens the
				// stream itself.
				return ImageSource.FromStream(streamValue);
			}

			throw new NotSupportedException(string.Format("Cannot convert type {0} to Xamarin.Forms.ImageSource", value.GetType()));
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
