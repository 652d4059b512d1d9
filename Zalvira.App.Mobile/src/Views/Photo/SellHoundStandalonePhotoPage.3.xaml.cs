/*
 * Builds the row template for a photo list: each row shows the item's image with a spinner over it
 * while the item is busy, and a long press sends the row's item to a command on the page's binding
 * context.
 */
using Zalvira.UI.Controls;
using Zalvira.UI.Converters;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Photo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundStandalonePhotoPage : ContentPage
    {
        private DataTemplate CreatePhotoTemplate()
        {
            // The factory overload calls CreatePhotoCell for every cell it builds, so each row
            // gets its own controls and bindings.
            return new DataTemplate(CreatePhotoCell);
        }

        private ViewCell CreatePhotoCell()
        {
            var image = new ImageWithLongPressGesture();
            image.SetBinding(Image.SourceProperty, new Binding("ImageSource", converter: new ObjectToImageSourceConverter()));
            // Binding to the page rather than the row item makes the command come from the page's
            // BindingContext, while the "." binding below passes the row item itself as the
            // parameter.
            image.SetBinding(ImageWithLongPressGesture.LongTapCommandProperty, new Binding("BindingContext.ShowImageDetailsCommand", source: this));
            image.SetBinding(ImageWithLongPressGesture.LongTapCommandParameterProperty, new Binding("."));

            var busyIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.Blue
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

            // With no rows or columns defined, both children share the same cell, and the
            // indicator is added later so it draws over the image.
            var grid = new Grid();
            grid.Children.Add(image);
            grid.Children.Add(busyIndicator);

            return new ViewCell { View = grid };
        }
    }
}
