using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views
{
    /// <summary>
    /// A menu entry with an on/off switch.
    /// </summary>
    public class SwitchMenuItem : MenuItemBase
    {
        public SwitchMenuItem(string title, ImageSource iconImageSource) : base(title, iconImageSource)
        {
        }

        public bool IsToggled { get; set; }
    }
}
