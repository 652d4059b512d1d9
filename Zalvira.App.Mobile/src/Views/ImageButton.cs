using Xamarin.Forms;

namespace Zalvira.App.Mobile.Views
{
    /// <summary>
    /// A large home-page button showing its image above its text.
    /// </summary>
    public class ImageButton : Button
    {
        public ImageButton()
        {
            ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Top, 10);
        }
    }
}
