/*
 * Snippet selection dialog that shows one snippet folder as a single-root tree and closes through
 * the Close command.
 */
using System.Collections.Generic;

using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products.Snippets
{
	public class SnippetViewModel : DialogViewModel<SnippetItem>
	{
		private readonly IPresentation presentation;
		private readonly IAuctionServiceClient auctionServiceClient;

		public override string DialogTitle { get { return "Snippet Selection"; } }

		private IReadOnlyList<SnippetFolderTreeItemViewModel> _Root;

		public IReadOnlyList<SnippetFolderTreeItemViewModel> Root
		{
			get { return this._Root; }
			set { this.SetProperty(ref this._Root, value); }
		}

		public RelayCommand Close
		{
			get;
			private set;
		}

		private SnippetFolder _SnippetFolder;

		public SnippetFolder SnippetFolder
		{
			get { return this._SnippetFolder; }
			set
			{
				// Root is rebuilt on each assignment: null clears the tree, otherwise a new folder
				// node is made with the stored service client and presentation.
				this.SetProperty(ref this._SnippetFolder, value);

				if (value == null)
				{
					this.Root = null;
					return;
				}

				this.Root = new List<SnippetFolderTreeItemViewModel>
				{
					new SnippetFolderTreeItemViewModel(this.SnippetFolder, this.auctionServiceClient, this.presentation)
				};
			}
		}

		public SnippetViewModel() : base()
		{
			// Close ends the dialog with true and no result, the same arguments the eBay search
			// dialog's cancel uses.
			this.Close = new RelayCommand(param =>
			{
				base.OnCloseDialogRequest(true, null);
			});
		}

		public SnippetViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation, SnippetFolder snippetFolder) : this()
		{
			// These are set before SnippetFolder because its setter passes them to the root node;
			// assigning the folder first would give that node nulls.
			this.auctionServiceClient = auctionServiceClient;
			this.presentation = presentation;
			this.SnippetFolder = snippetFolder;
		}
	}
}
