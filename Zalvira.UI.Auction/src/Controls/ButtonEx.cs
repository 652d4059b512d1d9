using Xamarin.Forms;

namespace Zalvira.UI.Auction.Controls
{
    /// <summary>
    /// The app's plain button.
    /// </summary>
    public class ButtonEx : Button
    {
    }
}
