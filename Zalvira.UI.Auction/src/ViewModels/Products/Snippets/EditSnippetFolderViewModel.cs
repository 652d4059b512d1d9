/*
 * Dialog view model that edits a snippet folder's name, then either saves it through the auction
 * service or puts the old name back. The edits go straight onto the folder object that was passed
 * in. Setting Folder therefore records its current name so that Cancel can restore it. Save sends
 * the folder to the service and closes the dialog with the object the service returns.
 */
using System;
using Zalvira.UI.Auction.ViewModels.Products.Snippets;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.Snippets
{
    public class EditSnippetFolderViewModel : DialogViewModel<SnippetFolder>
    {
        #region Fields
        private SnippetFolder _Folder;
        private readonly IAuctionServiceClient auctionServiceClient;
        #endregion

        #region Properties
        private string previousName { get; set; }
        public override string DialogTitle
        {
            get { return "Edit Snippet Folder"; }
        }

        public SnippetFolder Folder
        {
            get { return _Folder; }
            set
            {
                SetProperty(ref _Folder, value);
                // Taken on every assignment, including the one in the constructor, so Cancel
                // restores the name the folder had when it was last set.
                previousName = _Folder?.Name;
            }
        }

        public AsyncCommand Save { get; private set; }
        public AsyncCommand Cancel { get; private set; }
        #endregion

        /// <summary>
        /// Leaves the service client, Folder and both commands null.
        /// </summary>
        public EditSnippetFolderViewModel() { }
        public EditSnippetFolderViewModel(IAuctionServiceClient auctionServiceClient, SnippetFolder snippetFolder) : this()
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            Folder = snippetFolder;
            Save = new AsyncCommand(async () =>
            {
                var newFolder = await this.auctionServiceClient.UpdateSnippetFolderAsync(Folder);
                // Gives the returned folder the same Parent as the edited one, so the object
                // handed back to the dialog's caller keeps that link.
                newFolder.Parent = Folder.Parent;
                OnCloseDialogRequest(false, newFolder);
            });
            Cancel = new AsyncCommand(async () =>
            {
                //reset to the way it was before
                Folder.Name = previousName;

                // Closes with true and no result, where Save closes with false and the updated
                // folder.
                OnCloseDialogRequest(true, null);
            });
        }
    }
}
