using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views
{
    /// <summary>
    /// An entry whose validation error, if any, is shown as ErrorDisplay says.
    /// </summary>
    public class MaterialEntry : Entry
    {
        public static readonly BindableProperty ErrorDisplayProperty =
            BindableProperty.Create(nameof(ErrorDisplay), typeof(ErrorDisplay), typeof(MaterialEntry), ErrorDisplay.Underline);

        public ErrorDisplay ErrorDisplay
        {
            get => (ErrorDisplay)GetValue(ErrorDisplayProperty);
            set => SetValue(ErrorDisplayProperty, value);
        }
    }

    public enum ErrorDisplay
    {
        Underline,
        None
    }
}
