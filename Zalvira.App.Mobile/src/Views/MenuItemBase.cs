using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views
{
    /// <summary>
    /// An entry of the flyout menu: its title and icon.
    /// </summary>
    public abstract class MenuItemBase
    {
        protected MenuItemBase(string title, ImageSource iconImageSource)
        {
            Title = title;
            IconImageSource = iconImageSource;
        }

        public string Title { get; }

        public ImageSource IconImageSource { get; }
    }
}
