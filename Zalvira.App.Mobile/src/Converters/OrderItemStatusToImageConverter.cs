/*
 * Turns a bound order item status into the image that shows it, for one-way bindings in views.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.App.Mobile.Converters
{
    /// <summary>
    /// Gives the status icon of an order item, e.g. "orderitem_status_paid.png"; canceled has a gif.
    /// </summary>
    public class OrderItemStatusToImageConverter : IValueConverter
    {
        /// <summary>
        /// One shared instance serves every binding, since the converter keeps no state.
        /// </summary>
        public static OrderItemStatusToImageConverter Instance { get; } = new OrderItemStatusToImageConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or any value that is not an OrderItemStatus gives no image.
            if (!(value is OrderItemStatus status))
                return null;

            // Other statuses build the file name from the lowercased enum member name, so each
            // member needs a matching bundled image.
            return ImageSource.FromFile(status == OrderItemStatus.Canceled
                ? "orderitem_status_canceled.gif"
                : $"orderitem_status_{status.ToString().ToLowerInvariant()}.png");
        }

        /// <summary>
        /// Binding back from an image to a status is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
