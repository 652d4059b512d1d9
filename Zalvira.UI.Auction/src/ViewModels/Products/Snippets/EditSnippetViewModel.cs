/*
 * Dialog view model that edits a snippet's name and value, then either saves them through the
 * auction service or restores both. The edits go straight onto the passed SnippetItem. Setting
 * Snippet therefore records its current name and value for Cancel to put back. Save sends the
 * snippet to the service and closes the dialog with the returned object.
 */
using System;
using Zalvira.UI.Auction.ViewModels.Products.Snippets;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.Snippets
{
    public class EditSnippetViewModel : DialogViewModel<SnippetItem>
    {
        #region Fields
        private SnippetItem _Snippet;
        private readonly IAuctionServiceClient auctionServiceClient;
        #endregion

        #region Properties
        private string previousName { get; set; }
        private string previousValue { get; set; }
        public override string DialogTitle
        {
            get { return "Edit Snippet"; }
        }

        public SnippetItem Snippet
        {
            get { return _Snippet; }
            set
            {
                SetProperty(ref _Snippet, value);
                previousName = _Snippet?.Name;
                // Name and value are captured together on every assignment, so a cancel restores
                // both fields as they were when Snippet was last set.
                previousValue = _Snippet?.Value;
            }
        }

        public AsyncCommand Save { get; private set; }
        public AsyncCommand Cancel { get; private set; }
        #endregion

        /// <summary>
        /// Leaves the service client, Snippet and both commands null.
        /// </summary>
        public EditSnippetViewModel() { }
        public EditSnippetViewModel(IAuctionServiceClient auctionServiceClient, SnippetItem snippetItem) : this()
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            Snippet = snippetItem;
            Save = new AsyncCommand(async () =>
            {
                var newSnippet = await this.auctionServiceClient.UpdateSnippetAsync(Snippet);
                // Gives the returned snippet the same Parent as the edited one, so the object
                // handed back to the caller keeps that link.
                newSnippet.Parent = Snippet.Parent;
                OnCloseDialogRequest(false, newSnippet);
            });
            Cancel = new AsyncCommand(async () =>
            {
                //reset to the way it was before
                Snippet.Name = previousName;
                Snippet.Value = previousValue;

                // Closes with true and no result, where Save closes with false and the updated
                // snippet.
                OnCloseDialogRequest(true, null);

            });
        }
    }
}
