namespace Zalvira.UI.Auction.ViewModels.Sorting
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;

	using Zalvira.UI.Auction.Models;
	using Zalvira.UI.Auction.Models.LocalPersistence;

	using Zalvira.UI.Auction.ViewModels.TrackableDetails;
	using Zalvira.UI.Commands;
	using Zalvira.WCF.Auction;
	using Zalvira.WCF.Auction.Biz;
	using Zalvira.WCF.Metadata.Categories;
	using UI.ViewModels;

	/// <summary>
	/// The event arguments for the item sorted event
	/// </summary>
	public sealed class ItemSortedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="sourceItems"></param>
		/// <param name="confirmedItems"></param>
		public ItemSortedEventArgs(IReadOnlyList<Item> sourceItems, IReadOnlyList<Item> confirmedItems)
		{
			// Both lists are required, so callers must pass empty lists rather than null.
			SourceItems = sourceItems ?? throw new ArgumentNullException(nameof(sourceItems));
			ConfirmedItems = confirmedItems ?? throw new ArgumentNullException(nameof(confirmedItems));
		}

		/// <summary>
		/// The lone items that were sorted
		/// </summary>
		public IReadOnlyList<Item> SourceItems { get; }

		/// <summary>
		/// The confirmed lone items
		/// </summary>
		public IReadOnlyList<Item> ConfirmedItems { get; }
	}

	/// <summary>
	/// Provides event arguments for the change item title event.
	/// </summary>
	public sealed class ItemTitleChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="item">The item whose title changed</param>
		public ItemTitleChangedEventArgs(Item item)
		{
			this.Item = item ?? throw new ArgumentNullException(nameof(item));
		}

		/// <summary>
		/// Gets the Item
		/// </summary>
		public Item Item { get; }
	}

	/// <summary>
	/// The view model for sorting a single item
	/// </summary>
	public partial class ItemSortingViewModel : DialogViewModel, IAuctionServiceClientProvider
	{
		private readonly IAuctionServiceClient auctionServiceClient;

		private readonly ILabelPrinter labelPrinter;

		private readonly IAppstate appstate;

		private readonly ICategoryTree categoryTree;

		/// <summary>
		/// Called after every sorting action; cancel passes it null instead of event arguments.
		/// </summary>
		private readonly Func<ItemSortedEventArgs, Task> handleItemSortedAsync;

		private readonly IPresentation presentation;

		//--------------------------------------------------------------------------------------------

		private Item _CurrentItem;

		private string _Title;

		private bool _ItemTitleEditMode;

		private bool _CloseButtonVisible;

		//--------------------------------------------------------------------------------------------

		/// <summary>
		/// Gets or sets the CurrentItem
		/// </summary>
		public Item CurrentItem
		{
			get
			{
				return this._CurrentItem;
			}

			set
			{
				this.SetProperty(ref this._CurrentItem, value);
			}
		}

		/// <summary>
		/// Gets the dialog title
		/// </summary>
		public override string DialogTitle => "Sort Item";

		/// <summary>
		/// Gets or sets the Title
		/// </summary>
		[TitleValidation]
		public string Title
		{
			get
			{
				return this._Title;
			}

			set
			{
				this.SetPropertyAndValidate(ref this._Title, value);
			}
		}

		/// <summary>
		/// Gets or sets the ItemTitleEditMode
		/// </summary>
		public bool ItemTitleEditMode
		{
			get
			{
				return this._ItemTitleEditMode;
			}

			set
			{
				this.SetProperty(ref this._ItemTitleEditMode, value);
			}
		}

		public bool CloseButtonVisible
		{
			get
			{
				return this._CloseButtonVisible;
			}
			set
			{
				this.SetProperty(ref this._CloseButtonVisible, value);
			}
		}

		/// <summary>
		/// Gets the AccountSettings
		/// </summary>
		public AuctionAccountSettings AccountSettings { get; }

		/// <summary>
		/// Gets the AuctionServiceClient
		/// </summary>
		public IAuctionServiceClient AuctionServiceClient
		{
			get
			{
				return this.auctionServiceClient;
			}
		}

		/// <summary>
		/// Command used to view the details for the item.
		/// </summary>
		public RelayCommand ViewDetailsCommand { get; }

		/// <summary>
		/// Gets the CopyTextCommand
		/// </summary>
		public RelayCommand CopyTextCommand { get; }

		/// <summary>
		/// Gets the SellOutletCommand
		/// </summary>
		public AsyncCommand SellOutletCommand { get; }

		/// <summary>
		/// Gets the SellLotCommand
		/// </summary>
		public AsyncCommand SellLotCommand { get; }

		/// <summary>
		/// Gets the BotiqueCommand
		/// </summary>
		public AsyncCommand BotiqueCommand { get; }

		/// <summary>
		/// Gets the MoveToContainerCommand
		/// </summary>
		public AsyncCommand MoveToContainerCommand { get; }

		/// <summary>
		/// Gets the SellOnlineCommand
		/// </summary>
		public AsyncCommand SellOnlineCommand { get; }

		/// <summary>
		/// Gets the CancelSortingCommand
		/// </summary>
		public AsyncCommand CancelSortingCommand { get; }

		/// <summary>
		/// Gets the OutletCommand
		/// </summary>
		public AsyncCommand OutletCommand { get; }

		public AsyncCommand RejectCommand { get; }

		public AsyncCommand CombineCommand { get; }

		public AsyncCommand SplitCommand { get; }

		public RelayCommand ReprintLabelCommand { get; }
		public RelayCommand EditLabelTitleCommand { get; }
		public AsyncCommand SaveEditLabelTitleCommand { get; }
		public RelayCommand CancelEditLabelTitleCommand { get; }
		public Action<ItemTitleChangedEventArgs> ItemTitleChanged { get; internal set; }
		public RelayCommand CloseCommand { get; }

		//--------------------------------------------------------------------------------------------

		/// <summary>
		/// Sorts the item passed in
		/// </summary>
		/// <param name="item"></param>
		/// <param name="accountSettings"></param>
		/// <param name="presentation"></param>
		public ItemSortingViewModel(Item item, IAuctionServiceClient auctionServiceClient, ILabelPrinter labelPrinter, IAppstate appstate, ICategoryTree categoryTree,
			IPresentation presentation, AuctionAccountSettings accountSettings, Func<ItemSortedEventArgs, Task> handleItemSortedAsync)
		{
			this.auctionServiceClient = auctionServiceClient;
			this.labelPrinter = labelPrinter;
			this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
			this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
			this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
			this.AccountSettings = accountSettings ?? throw new ArgumentNullException(nameof(accountSettings));
			this.handleItemSortedAsync = handleItemSortedAsync ?? throw new ArgumentNullException(nameof(handleItemSortedAsync));

			this.CurrentItem = item;

			// Title is an editable copy; the product title changes only when the edit is saved.
			this.Title = this.CurrentItem.Product.Title;

			this.ViewDetailsCommand = new RelayCommand(this.ViewDetailsCommandExecute);
			this.CopyTextCommand = new RelayCommand(param => this.CopyTextCommandExecute(param));
			this.SellOutletCommand = new AsyncCommand(param => this.RaiseSingleItemSortedAsync(ProductStatus.Outlet));
			this.SellLotCommand = new AsyncCommand(param => this.RaiseSingleItemSortedAsync(ProductStatus.LotSale));
			this.RejectCommand = new AsyncCommand(this.RejectCommandExecuteAsync);
			this.BotiqueCommand = new AsyncCommand(param => this.RaiseSingleItemSortedAsync(ProductStatus.Boutique));
			this.MoveToContainerCommand = new AsyncCommand(this.MoveToContainerCommandExecuteAsync);
			this.SellOnlineCommand = new AsyncCommand(param => this.RaiseSingleItemSortedAsync(ProductStatus.Listed));
			this.CancelSortingCommand = new AsyncCommand(this.CancelSortingCommandAsync);
			
			this.CombineCommand = new AsyncCommand(this.CombineCommandExecute);
			this.SplitCommand = new AsyncCommand(this.SplitCommandExecute);
			this.ReprintLabelCommand = new RelayCommand(this.ReprintLabelCommandExecute);
			this.EditLabelTitleCommand = new RelayCommand(this.EditLabelTitleCommandExecute);
			this.CancelEditLabelTitleCommand = new RelayCommand(this.CancelEditLabelTitleCommandExecute);
			this.SaveEditLabelTitleCommand = new AsyncCommand(this.SaveEditLabelTitleCommandExecute);
			this.CloseCommand = new RelayCommand(this.CloseCommandExecute);
		}

		/// <summary>
		/// Executes the Close command
		/// </summary>
		private void CloseCommandExecute()
		{
			this.OnCloseDialogRequest(true);
		}

		/// <summary>
		/// Saves the updated title from the edit title text box
		/// </summary>
		/// <returns></returns>
		private async Task SaveEditLabelTitleCommandExecute()
		{
			// The saved item replaces CurrentItem, so later actions work on the server's version.
			this.CurrentItem.Product.Title = this.Title;
			this.CurrentItem = await this.auctionServiceClient.UpdateProductAsync(
				this.CurrentItem,
				true,
				false);
			this.ItemTitleChanged?.Invoke(new ItemTitleChangedEventArgs(this.CurrentItem));

			this.ItemTitleEditMode = false;
		}
		
		/// <summary>
		/// Edits the title text box
		/// </summary>
		/// <param name="obj"></param>
		private void CancelEditLabelTitleCommandExecute(object obj)
		{
			// Restores the title text from the product, dropping unsaved edits.
			this.Title = this.CurrentItem.Product.Title;
			this.ItemTitleEditMode = false;
		}

		/// <summary>
		/// Setups the title text editor
		/// </summary>
		/// <param name="obj"></param>
		private void EditLabelTitleCommandExecute(object obj)
		{
			this.ItemTitleEditMode = true;
		}

		private void CopyTextCommandExecute(object param) => Xamarin.Essentials.Clipboard.SetTextAsync(param?.ToString());

		/// <summary>
		/// Executes the command to view the item's details
		/// </summary>
		/// <param name="param"></param>
		private void ViewDetailsCommandExecute(object param)
		{
			TrackableDetailsViewModel.Show(
				this.presentation,
				this.AuctionServiceClient,
				this.categoryTree,
				this.CurrentItem,
				this.appstate,
				true);
		}

		/// <summary>
		/// Executes the logic for the Reject command
		/// </summary>
		private async Task RejectCommandExecuteAsync()
		{
			//----------------------------------------------------------------------------------------

			//Get the results from the ItemRejectViewModel dialog box, which will give us the info we need to Reject the product.
			var result = this.presentation.ShowViewModel<ItemRejectViewModel, Item>(this.CurrentItem, this.auctionServiceClient, this.presentation);

			//If the user clicks OK, then we can finalize the change
			if (result.WasCanceled == false)
			{
				// The dialog returns the rejected item, saved by the service if it already
				// existed.
				this.CurrentItem = result.Value;
				// Rejected is applied only if the status rule allows it; reject data is kept
				// because the status is Rejected.
				await this.RaiseSingleItemSortedAsync(ProductStatus.Rejected);
			}
		}

		/// <summary>
		/// Executes the logic for the combine function
		/// </summary>
		private async Task CombineCommandExecute()
		{
			var result = this.presentation.ShowViewModel<ItemCombineViewModel, ItemCombineResult>(
				this.CurrentItem,
				this.AuctionServiceClient,
				this.appstate,
				this.labelPrinter);

			//only do processing if the user completed the task of combining
			if (!result.WasCanceled)
			{
				this.CurrentItem = result.Value.NewItem;

				// Sold, donated, collection-event and damaged products keep their status after a
				// combine.
				if (this.CanChangeProductStatusToSorted(this.CurrentItem.Product))
				{
					this.CurrentItem.Product.Status = ProductStatus.Sorted;
				}

				this.CurrentItem.ParentContainer = null;

				this.CurrentItem = await this.auctionServiceClient.UpdateProductAsync(this.CurrentItem, false, false);

				// update the all of the source items to be sorted/published and remove a possible container
				var updatedSourceItems = new List<Item>();
				foreach (Item item in result.Value.SourceItems)
				{
					// The new item may share a barcode with a source item; that one is skipped so
					// it is not marked published over the sorted result.
					if (item.Barcode != this.CurrentItem.Barcode)
					{
						item.ParentContainer = null;
						item.CurrentBuilding = this.appstate.WorkstationBuilding;

						// Source items are saved one by one, so a failure partway leaves earlier
						// ones already updated.
						item.Product.Status = ProductStatus.Published;
						updatedSourceItems.Add(
							await this.auctionServiceClient.UpdateProductAsync(item, true, false));
					}
				}

				await this.handleItemSortedAsync(new ItemSortedEventArgs(
					updatedSourceItems,
					new List<Item>
					{
						this.CurrentItem
					}));
				this.OnCloseDialogRequest(false);
			}
		}

		/// <summary>
		/// Executes the task of canceling the sorting for the individual item.
		/// </summary>
		private async Task CancelSortingCommandAsync()
		{
			// A null argument tells the handler that sorting was cancelled rather than finished.
			await this.handleItemSortedAsync(null);

			this.OnCloseDialogRequest(false);
		}

		/// <summary>
		/// Executes the split
		/// </summary>
		private async Task SplitCommandExecute()
		{
			var result = this.presentation.ShowViewModel<ItemSplitViewModel, List<Item>>(
				this.CurrentItem,
				this.AuctionServiceClient,
				this.labelPrinter,
				this.presentation);

			if (!result.WasCanceled)
			{
				// The item is re-read because the split dialog may have changed it on the server.
				this.CurrentItem = await this.auctionServiceClient.GetItemAsync(this.CurrentItem.Barcode);
				this.CurrentItem.ParentContainer = null;
				this.CurrentItem.Product.Status = ProductStatus.Published;
				this.CurrentItem = await this.auctionServiceClient.UpdateProductAsync(this.CurrentItem, false, false);

				await this.handleItemSortedAsync(new ItemSortedEventArgs(
					new List<Item> { this.CurrentItem}
					, result.Value));
				this.OnCloseDialogRequest(false);
			}
		}

		/// <summary>
		/// Executes the reprint command
		/// </summary>
		/// <param name="param"></param>
		private async void ReprintLabelCommandExecute(object param)
		{
			try
			{
				await this.labelPrinter.PrintItemLabelAsync(this.CurrentItem);
			}
			catch (Exception ex)
			{
				await this.presentation.ShowAlertAsync(ex);
			}
		}

		/// <summary>
		/// Indicates whether or not the product can be changed to Sorted status.
		/// </summary>
		/// <param name="product"></param>
		/// <returns></returns>
		private bool CanChangeProductStatusToSorted(Product product)
		{
			// These four statuses are final; any other status can be replaced by a sorting choice.
			if (product.Status != ProductStatus.Sold &&
				product.Status != ProductStatus.Donated &&
				product.Status != ProductStatus.CollectionEvent &&
				product.Status != ProductStatus.Damaged)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Raises the ItemSortedEvent using the current item as the source.
		/// </summary>
		/// <param name="newStatus">The new status to apply to the current item. If null, the status will remain unchanged.</param>
		private async Task RaiseSingleItemSortedAsync(ProductStatus? newStatus)
		{
			if (this.CanChangeProductStatusToSorted(this.CurrentItem.Product))
			{
				// newStatus is assumed non-null; a null value would throw here whenever the status
				// may change.
				this.CurrentItem.Product.Status = newStatus.Value;
			}

			// Reject data is wiped for any non-rejected outcome, including a product whose final
			// status was kept.
			if (this.CurrentItem.Product.Status != ProductStatus.Rejected)
			{
				this.CurrentItem.Product.RejectReason = null;
				this.CurrentItem.Product.RejectReasonComments = null;
			}

			// A sorted item leaves its container and is placed in the workstation's building
			// before saving.
			this.CurrentItem.ParentContainer = null;
			this.CurrentItem.CurrentBuilding = this.appstate.WorkstationBuilding;

			this.CurrentItem = await this.auctionServiceClient.UpdateProductAsync(this.CurrentItem, false, false);

			var singleItemSortedEvent = new List<Item>
			{
				this.CurrentItem
			};

			// The same single-item list serves as both source and confirmed items.
			await this.handleItemSortedAsync(new ItemSortedEventArgs(singleItemSortedEvent, singleItemSortedEvent));
			this.OnCloseDialogRequest(false);
		}

		/// <summary>
		/// Executes the transfer command
		/// </summary>
		private async Task MoveToContainerCommandExecuteAsync()
		{
			var result = this.presentation.ShowViewModel<OpenContainerViewModel, Container>(
				this.auctionServiceClient);

			if (!result.WasCanceled)
			{
				this.CurrentItem.ParentContainer = result.Value;

				// Only the item is saved here, and the returned value is not used, so status and
				// building stay unchanged.
				await this.auctionServiceClient.UpdateItemAsync(this.CurrentItem);

				var items = new List<Item>
				{
					this.CurrentItem
				};

				await this.handleItemSortedAsync(new ItemSortedEventArgs(items, items));
				this.OnCloseDialogRequest(false);
			}
		}
	}
}
