using Zalvira.UI.Converters;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views.Products
{
    public partial class ProductEditPage : ContentPage
    {
        internal static DataTemplate CreateShortMessageTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Red,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 18
                };
                label.SetBinding(Label.TextProperty, "ShortMessage");
                return label;
            });
        }

        internal static DataTemplate CreateImagePreviewTemplate()
        {
            return new DataTemplate(() => CreatePreviewGrid());
        }

        internal static DataTemplate CreateSelectableImagePreviewTemplate()
        {
            return new DataTemplate(() =>
            {
                var stackLayout = new StackLayout();
                stackLayout.Children.Add(CreatePreviewGrid());

                var checkBox = new CheckBox
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
                stackLayout.Children.Add(checkBox);

                return stackLayout;
            });
        }

        private static Grid CreatePreviewGrid()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var image = new Image
            {
                Margin = new Thickness(0),
                Aspect = Aspect.AspectFit
            };
            image.SetBinding(Image.SourceProperty, new Binding("PreviewImageSource", converter: new ObjectToImageSourceConverter()));
            grid.Children.Add(image);

            var activityIndicator = new ActivityIndicator
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.Blue
            };
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            grid.Children.Add(activityIndicator);

            return grid;
        }
    }
}
