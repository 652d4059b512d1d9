namespace Zalvira.UI.Auction.ViewModels.Sorting
{
	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Collections.ObjectModel;

	using Zalvira.UI.Auction.ViewModels.Sorting;

	using Zalvira.UI.Commands;
	using Zalvira.WCF.Auction;
	using Zalvira.WCF.Auction.Biz;
	using Zalvira.WCF.Metadata.Categories;
	using Models.LocalPersistence;
	using System.Windows.Input;
	using UI.ViewModels;

	/// <summary>
	/// Dialog that marks an item's product as rejected with a reason and returns the updated item.
	/// </summary>
	public class ItemRejectViewModel : DialogViewModel<Item>
	{
		private readonly Item originalItem;
		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly IPresentation presentation;

		private bool _IsLoading;

		public override string DialogTitle => "Reject Item";

		/// <summary>
		/// Gets or sets the SelectedRejectReason
		/// </summary>
		public RejectReason SelectedRejectReason { get; set; }

		/// <summary>
		/// Gets the RejectReasonOptions
		/// </summary>
		public ObservableCollection<RejectReason> RejectReasonOptions { get; private set; }

		/// <summary>
		/// Gets or sets the RejectReasonComments
		/// </summary>
		public string RejectReasonComments { get; set; }

		/// <summary>
		/// Indicates whether or not the view model is currently loading its data.
		/// </summary>
		public bool IsLoading
		{
			get
			{
				return this._IsLoading;
			}

			set
			{
				this.SetProperty(ref this._IsLoading, value);
			}
		}

		//----------------------------------------------------------------------------------------
        
		/// <summary>
		/// The command to reject the product.
		/// </summary>
		public AsyncCommand RejectCommand { get; }

		/// <summary>
		/// The command to cancel out of the dialog.
		/// </summary>
		public ICommand CancelCommand { get; }

		//----------------------------------------------------------------------------------------

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="item">The initial item being rejected.</param>
		/// <param name="auctionServiceClient">The auction service client being used to communicate with the system.</param>
		/// <param name="presentation">The service to use to control the presentation of UI</param>
		public ItemRejectViewModel(Item item, IAuctionServiceClient auctionServiceClient, IPresentation presentation)
		{
			this.originalItem = item;
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

			//----------------------------------------------------------------------------------------

			this.RejectCommand = new AsyncCommand(this.RejectCommandExecuteAsync, this.RejectCommandCanExecute);
			this.CancelCommand = new RelayCommand(this.CancelCommandExecute);
		}

		/// <summary>
		/// Loads the data for the control
		/// </summary>
		protected override async Task OnLoadDataAsync()
		{
			//----------------------------------------------------------------------------------------

			try
			{
				this.IsLoading = true;

				//----------------------------------------------------------------------------------------

				this.RejectReasonOptions = new ObservableCollection<RejectReason>(
					(await this.auctionServiceClient.GetRejectReasonsAsync(true)).Where(i => i.Enabled));
				// The collection is replaced rather than filled, so the change has to be announced
				// by hand for bound views to see it.
				this.NotifyPropertyChanged(nameof(this.RejectReasonOptions));
			}
			finally
			{
				// Cleared in finally so the busy state cannot stay on when fetching the reasons
				// fails.
				this.IsLoading = false;
			}
		}

		/// <summary>
		/// Determines if the Reject function can execute.
		/// </summary>
		private bool RejectCommandCanExecute()
		{
			// A reason is the only requirement; comments may stay empty.
			return this.SelectedRejectReason != null;
		}

		/// <summary>
		/// Executes the Reject command
		/// </summary>
		private async Task RejectCommandExecuteAsync()
		{
			// Guards direct calls that skip the command's can-execute check.
			if(!this.RejectCommandCanExecute())
			{
				throw new InvalidOperationException("RejectCommand cannot be executed.");
			}

			//----------------------------------------------------------------------------------------

			//If any of the items in the product has a warehouse location, clear it.
			int warehouseItemCount = originalItem.Product.Items.Value.Count(i => i.WarehouseLocation != null);

			// The user is asked only when at least one item has a location; with none, the clear
			// below runs without a prompt.
			if (warehouseItemCount > 0)
			{
				// For example a count of 1 reads "1 item with a warehouse location", 3 reads "3
				// items with warehouse locations".
				string word = (warehouseItemCount == 1) ? "item with a warehouse location" : "items with warehouse locations";

				bool clearWarehouseLocation = await this.presentation.ShowAlertYesNoAsync(
					$"This product has {warehouseItemCount} {word}. Proceed with reject and clear the warehouse location?", false);

				// Declining leaves the product as it was; nothing is saved and the dialog stays
				// open.
				if (!clearWarehouseLocation) return;
			}

			//Set the reason for the rejection and flag the product as rejected.
			this.originalItem.Product.Status = ProductStatus.Rejected;
			this.originalItem.Product.RejectReason = this.SelectedRejectReason;
			this.originalItem.Product.RejectReasonComments = this.RejectReasonComments;

			foreach (Item item in originalItem.Product.Items.Value)
			{
				// Every item of the product is cleared, not just the one being rejected.
				item.WarehouseLocation = null;
			}

			//If the item ID is greater than 0, the item already exists and the relevant update function needs to be called.
			if (this.originalItem.ItemID > 0)
			{
				// A positive ID means the item is already stored, so the change is saved and the
				// server's copy is returned.
				this.OnCloseDialogRequest(false, await this.auctionServiceClient.UpdateProductAsync(this.originalItem, false, false));
			}
			else
			{
				// An unsaved item is handed back as changed locally, leaving storage to the
				// caller.
				this.OnCloseDialogRequest(false, this.originalItem);
			}
		}

		/// <summary>
		/// Executes the Cancel command
		/// </summary>
		private void CancelCommandExecute()
		{
			this.OnCloseDialogRequest(true, null);
		}
	}
}
