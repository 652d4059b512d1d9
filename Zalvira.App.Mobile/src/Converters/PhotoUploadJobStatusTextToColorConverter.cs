using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvira.App.Mobile.ViewModels.Photo;

namespace Zalvira.App.Mobile.Converters
{
    /// <summary>
    /// Colours an upload or submission job's status text: red when it failed, green when done,
    /// orange when done but the marketplace was not updated, black while it runs.
    /// </summary>
    public class PhotoUploadJobStatusTextToColorConverter : IValueConverter, IMarkupExtension
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value as string)
            {
                case PhotosUploadJob.StatusText_Failed:
                case SellHoundSubmissionJob.StatusText_Failed:
                    return Color.Red;
                case PhotosUploadJob.StatusText_Done_MarketplaceFail:
                    return Color.Orange;
                case PhotosUploadJob.StatusText_Done:
                case SellHoundSubmissionJob.StatusText_Done:
                    return Color.Green;
                default:
                    return Color.Black;
            }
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
