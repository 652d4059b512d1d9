using Xamarin.Forms;

namespace Zalvira.UI.Auction.Controls
{
    /// <summary>
    /// Button that shows the image file named by Image to the left of its text.
    /// </summary>
    public class LeftImageButton : Button
    {
        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(string), typeof(LeftImageButton),
            propertyChanged: (bindable, oldValue, newValue) => ((LeftImageButton)bindable).ImageSource = (string)newValue);

        public string Image
        {
            get => (string)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public LeftImageButton()
        {
            ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 10);
        }
    }
}
