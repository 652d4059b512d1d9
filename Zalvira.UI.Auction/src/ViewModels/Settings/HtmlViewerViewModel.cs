namespace Zalvira.UI.Auction.ViewModels.Settings
{
    using Zalvira.UI.ViewModels;

    /// <summary>
    /// View model for displaying HTML content.
    /// </summary>
    public class HtmlViewerViewModel : DialogViewModel
    {
        /// <inheritdoc/>
        public override string DialogTitle => "HTML Preview";

        /// <summary>
        /// The HTML to render in the view.
        /// </summary>
        public string Html { get; }

        public HtmlViewerViewModel(string html)
        {
            // The HTML is stored as given, with no null check.
            Html = html;
        }
    }
}
