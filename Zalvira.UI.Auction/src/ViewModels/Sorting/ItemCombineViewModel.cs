namespace Zalvira.UI.Auction.ViewModels.Sorting
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel.DataAnnotations;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Input;

	using Zalvira.Biz.Barcodes;
	using Zalvira.UI.Auction.Models;
	using Zalvira.UI.Auction.Models.LocalPersistence;
	using Zalvira.UI.Commands;
	using Zalvira.UI.ViewModels;
	using Zalvira.WCF.Auction;
	using Zalvira.WCF.Auction.Biz;
	using Zalvira.WCF.Core;

	/// <summary>
	/// Carries the combined item and the refreshed source items back to the caller when the combine
	/// dialog closes without cancelling.
	/// </summary>
	public class ItemCombineResult
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="newItem">The combined item</param>
		/// <param name="sourceItems">The items that were combined</param>
		public ItemCombineResult(Item newItem, IReadOnlyList<Item> sourceItems)
		{
			this.NewItem = newItem;
			this.SourceItems = sourceItems;
		}

		/// <summary>
		/// The new item that came out of combining the items.
		/// </summary>
		public Item NewItem { get; }

		/// <summary>
		/// The items that were combined.
		/// </summary>
		public IReadOnlyList<Item> SourceItems { get; }
	}

	/// <summary>
	/// Provides a view model for handling the combine UI
	/// </summary>
	public class ItemCombineViewModel : DialogViewModel<ItemCombineResult>, IAuctionServiceClientProvider
	{
		/// <summary>
		/// The service used to communicate with the service
		/// </summary>
		private readonly IAuctionServiceClient auctionServiceClient;

		private readonly IAppstate appstate;
		private readonly ILabelPrinter labelPrinter;

		/// <summary>
		/// Used to indicate if the items have actually been combined.
		/// </summary>
		private bool _IsCombined;

		/// <summary>
		/// The newly combined item
		/// </summary>
		private Item resultItem;

		/// <summary>
		/// The newly given title to the new product.
		/// </summary>
		private string _NewTitle;

		/// <summary>
		/// The currently selected item.
		/// </summary>
		private Item _SelectedItemToCombine;

		/// <summary>
		/// Constructor
		/// </summary>
		public ItemCombineViewModel(Item initialItem, IAuctionServiceClient auctionServiceClient, IAppstate appstate, ILabelPrinter labelPrinter)
		{
			// The dialog always starts with the item it was opened from, so the first entry
			// supplies building, padding and container for the new item.
			this.ItemsToCombine = new ObservableCollection<Item>
			{
				initialItem
			};

			this.CombineCommand = new AsyncCommand(this.CombineCommandExecuteAsync, this.CombineCommandCanExecute);
			this.RemoveItemCommand = new RelayCommand(param => this.RemoveItem((Item)param));
			this.CancelCommand = new RelayCommand(this.CancelCommandExecute);
			this.DoneCommand = new AsyncCommand(this.DoneCommandExecuteAsync);
			this.ReprintCommand = new RelayCommand(async param =>
			{
				// Before a combine, resultItem is still null when this runs.
				await this.labelPrinter.PrintItemLabelAsync(this.resultItem);
			});

			this.auctionServiceClient = auctionServiceClient;
			this.appstate = appstate;
			this.labelPrinter = labelPrinter;
		}

		/// <summary>
		/// The title to show for the dialog.
		/// </summary>
		public override string DialogTitle => "Combine Items";

		/// <summary>
		/// Indicates whether or not the items were combined already
		/// </summary>
		public bool IsCombined
		{
			get
			{
				return this._IsCombined;
			}

			private set
			{
				this.SetProperty(ref this._IsCombined, value);
			}
		}

		/// <summary>
		/// The new item title
		/// </summary>
		[Required(AllowEmptyStrings = false, ErrorMessage = "Title is required")]
		[TitleValidation]
		public string NewTitle
		{
			get
			{
				return this._NewTitle;
			}

			set
			{
				this.SetPropertyAndValidate(ref this._NewTitle, value);
			}
		}

		/// <summary>
		/// Gets or sets an item that is currently selected
		/// </summary>
		public Item SelectedItemToCombine
		{
			get
			{
				return this._SelectedItemToCombine;
			}

			set
			{
				this.SetProperty(ref this._SelectedItemToCombine, value);
			}
		}

		/// <summary>
		/// The items to combine
		/// </summary>
		public ObservableCollection<Item> ItemsToCombine { get; set; }

		/// <summary>
		/// Gets the auction service client being used
		/// </summary>
		public IAuctionServiceClient AuctionServiceClient
		{
			get
			{
				return this.auctionServiceClient;
			}
		}

		/// <summary>
		/// The command to do the combine
		/// </summary>
		public AsyncCommand CombineCommand { get; }

		/// <summary>
		/// The command to remove an item
		/// </summary>
		public ICommand RemoveItemCommand { get; }

		/// <summary>
		/// The command to cancel a combination
		/// </summary>
		public ICommand CancelCommand { get; }

		/// <summary>
		/// The command to finalize a combination
		/// </summary>
		public AsyncCommand DoneCommand { get; }

		/// <summary>
		/// The command to undo a combine
		/// </summary>
		public ICommand UndoCommand { get; }

		/// <summary>
		/// The command to reprint a label
		/// </summary>
		public ICommand ReprintCommand { get; }

		/// <summary>
		/// Takes a scanned barcode and scans an item if that means adding it to the combine list.
		/// </summary>
		/// <param name="barcode"></param>
		/// <returns></returns>
		public async Task ScanItemAsync(AuctionItemBarcode barcode)
		{
			if (!this.IsCombined)
			{
				// Scans are ignored once combined, so the list sent to the server matches what was
				// printed; duplicate scans are not filtered.
				this.ItemsToCombine.Add(await this.auctionServiceClient.GetItemAsync(barcode));
			}
		}

		/// <summary>
		/// Remoes an item from the combined list
		/// </summary>
		/// <param name="param"></param>
		private void RemoveItem(Item param)
		{
			this.ItemsToCombine.Remove(param);
		}

		/// <summary>
		/// Executes the Combine operation
		/// </summary>
		private async Task CombineCommandExecuteAsync()
		{
			// Stops before any service call when the title is missing or fails title validation.
			if (!this.ValidateProperty(nameof(this.NewTitle)))
			{
				return;
			}

			// The new item takes its origin building, package padding and parent container from
			// the first listed item only.
			this.resultItem = await this.auctionServiceClient.CombineItemsAsync(
				this.ItemsToCombine.Select(i => i.Barcode).ToList(),
				new Item(this.ItemsToCombine[0].OriginBuilding)
				{
					Product = new Product
					{
						Title = this.NewTitle,
						PackagePadding = this.ItemsToCombine[0].Product.PackagePadding,
					},
				},
				this.ItemsToCombine[0].ParentContainer);

			// The label prints before IsCombined is set, so a print failure leaves the dialog able
			// to combine again.
			await this.labelPrinter.PrintItemLabelAsync(this.resultItem);

			this.IsCombined = true;
		}

		/// <summary>
		/// Determines if the Combine method can be called
		/// </summary>
		/// <returns>true if can execute</returns>
		private bool CombineCommandCanExecute()
		{
			// At least two items are needed for a combine; one item alone leaves the command
			// disabled.
			return this.ItemsToCombine.Count > 1;
		}

		/// <summary>
		/// Executes the cancel command
		/// </summary>
		private void CancelCommandExecute(object param)
		{
			// A cancel returns no result, even if a combine has already gone through on the
			// server.
			this.OnCloseDialogRequest(true, null);
		}

		/// <summary>
		/// Executes the done command
		/// </summary>
		/// <param name="param"></param>
		private async Task DoneCommandExecuteAsync(object param)
		{
			//query to update the original items information
			List<Item> originalItems = await this.auctionServiceClient.GetItemsAsync(new InventoryQuery
			{
				ItemIDs = ItemsToCombine.SelectToList(i => i.ItemID),
				IncludeProductItems = true
			}, 0, int.MaxValue);

			// The source items are re-read from the service so the caller gets their state after
			// the combine, not the copies held here.
			this.OnCloseDialogRequest(false, new ItemCombineResult(this.resultItem, originalItems));
		}
	}
}
