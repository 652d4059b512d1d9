/*
 * Builds list cells in code for a photo page whose XAML is loaded at construction. Both template
 * factories produce the same cell: an image bound to the item's ImageSource through a converter,
 * with a busy spinner stacked over it. A long press on the image runs the page view model's
 * ShowImageDetailsCommand, passing the item.
 */
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.App.Mobile.ViewModels.Sellhound;
using Zalvira.App.Mobile.Views.Sellhound;
using Zalvira.TP.SellHound.BL.Feed;
using Zalvira.TP.SellHound.Model;
using Zalvira.TP.SellHound.Model.Feed;
using Zalvira.TP.SellHound.Model.Photo;
using Zalvira.UI.Controls;
using Zalvira.UI.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Encoding = System.Text.Encoding;

namespace Zalvira.App.Mobile.Views.Photo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SellHoundStandalonePhotoPage : ContentPage
    {
        public SellHoundStandalonePhotoPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateFirstPhotoCellTemplate()
        {
            // The lambda runs once per realized cell, so every cell gets its own controls.
            return new DataTemplate(() => CreatePhotoCell());
        }

        private DataTemplate CreateSecondPhotoCellTemplate()
        {
            return new DataTemplate(() => CreatePhotoCell());
        }

        private ViewCell CreatePhotoCell()
        {
            var image = new ImageWithLongPressGesture();
            image.SetBinding(Image.SourceProperty, new Binding("ImageSource", converter: new ObjectToImageSourceConverter()));
            // The source is the page because the cell's context is the item, while the command
            // sits on the page's BindingContext.
            image.SetBinding(ImageWithLongPressGesture.LongTapCommandProperty, new Binding("BindingContext.ShowImageDetailsCommand", source: this));
            // "." passes the whole bound item, not one property.
            image.SetBinding(ImageWithLongPressGesture.LongTapCommandParameterProperty, new Binding("."));

            var busyIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.Blue
            };
            busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

            var grid = new Grid();
            grid.Children.Add(image);
            // Added after the image in the same grid cell, so the spinner draws on top of it.
            grid.Children.Add(busyIndicator);

            return new ViewCell { View = grid };
        }
    }
}
