/*
 * Runs a modal sorting screen. A container barcode or security seal opens a container, and its
 * contents are fetched from the auction service and split into pending, missing, confirmed and
 * unexpected lists. Later scans of items or nested containers move entries between those lists.
 * Scanning an expected item or container hands it to a child item- or container-sorting view model
 * built by the injected factories. Their callback or event writes the result back into the lists
 * and clears the child, which re-enables the commands gated on both children being null.
 * OnLoadDataAsync fills the origin buildings and account settings that new-item creation and the
 * item-sorting factory read.
 */
using Zalvira.Biz;
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Auction.Controls;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.Auction.ViewModels.TrackableDetails;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Warehouse.Biz;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.UI.Auction.ViewModels.Sorting
{
	/// <summary>
	/// The view model for sorting products or containers.
	/// </summary>
	public partial class SortingViewModel : ViewModel, IAuctionServiceClientProvider
	{
		#region Fields

		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly IAppstate appstate;
		private readonly WCF.Metadata.Categories.ICategoryTree categoryTree;
		private readonly IPresentation presentation;
		private readonly ILabelPrinter labelPrinter;
		private readonly Func<Container, ContainerSortingViewModel> containerSortingViewModelFactory;
		/// <summary>
		/// Builds the per-item child from the scanned item, the account settings loaded in
		/// OnLoadDataAsync, and the HandleItemSorted callback that files the sorted result back
		/// into the lists.
		/// </summary>
		private readonly Func<Item, AuctionAccountSettings, Func<ItemSortedEventArgs, Task>, ItemSortingViewModel> itemSortingViewModelFactory;
		/// <summary>
		/// Null until OnLoadDataAsync finishes; until then UseSameProductForAllCopiesEnabled reads
		/// false.
		/// </summary>
		private AuctionAccountSettings accountSettings;
		private bool _IsLoadingContainer;
		private bool _IsLoadingTrackable;
		/// <summary>
		/// Defaults to true, so a new listing creates one product holding every copy unless the
		/// user switches it off.
		/// </summary>
		private bool _UseSameProductForAllCopies = true;

		/// <summary>
		/// While this is null, a container scan opens that container. Once it is set, container
		/// scans are treated as nested content.
		/// </summary>
		private Container _ActiveContainer;
		/// <summary>
		/// Entries move between the four lists through RemoveTrackable, which matches on
		/// TrackableID, followed by an Add to the target list.
		/// </summary>
		private ObservableCollection<Trackable> _ContentsPending;
		private ObservableCollection<Trackable> _ContentsMissing;
		private ObservableCollection<Trackable> _ContentsUnexpected;
		private ObservableCollection<Trackable> _ContentsConfirmed;
		/// <summary>
		/// While either child view model is set, the finish and mark commands cannot execute.
		/// </summary>
		private ItemSortingViewModel _ItemSortingViewModel;
		private ContainerSortingViewModel _ContainerSortingViewModel;
		private ListingViewModelState _ListingViewModelState;

		private Building _SelectedOriginOption;
		private string _Title;

		#endregion Fields

		#region Constructors

		public SortingViewModel(IAuctionServiceClient auctionServiceClient, IAppstate appstate, WCF.Metadata.Categories.ICategoryTree categoryTree, IPresentation presentation, ILabelPrinter labelPrinter, Func<Container, ContainerSortingViewModel> containerSortingViewModelFactory, Func<Item, AuctionAccountSettings, Func<ItemSortedEventArgs, Task>, ItemSortingViewModel> itemSortingViewModelFactory)
		{
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
			this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
			this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
			this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));

			this.containerSortingViewModelFactory = containerSortingViewModelFactory ?? throw new ArgumentNullException(nameof(containerSortingViewModelFactory));
			this.itemSortingViewModelFactory = itemSortingViewModelFactory ?? throw new ArgumentNullException(nameof(itemSortingViewModelFactory));

			// The container entry box sends typed barcodes to ScanContainerAsync and typed seal
			// numbers to LookupSecuritySealAsync. It has no item handler.
			ActiveContainerManualBarcodeEntryViewModel = new ManualEntryBarcodeViewModel(
				(sender, barcode) => ScanContainerAsync(sender, barcode),
				null,
				(sender, securitySeal) => LookupSecuritySealAsync(sender, securitySeal),
				true //embedded mode allows input into this text box at all times.
				);

			// The content entry box accepts both container and item barcodes, so nested containers
			// and items can be scanned into the active container.
			ContentManualBarcodeEntryViewModel = new ManualEntryBarcodeViewModel(
				(sender, barcode) => ScanContainerAsync(sender, barcode),
				(sender, barcode) => ScanItemAsync(sender, barcode),
				null,
				true //embedded mode allows input into this text box at all times.
				);

			SuspendSortingCommand = new AsyncCommand(SuspendSortingCommandExecuteAsync);
			// CanExecute is false while an item or nested container is being sorted, so the
			// container cannot be closed mid-sort.
			FinishContainerCommand = new AsyncCommand(FinishContainerCommandExecuteAsync, () => ItemSortingViewModel == null && ContainerSortingViewModel == null);

			TrackableViewDetailsCommand = AsyncCommand.Create((Trackable t) => TrackableViewDetailsCommandExecuteAsync(t));
			// The same child-is-null gate applies to both mark-missing commands and to
			// mark-pending.
			TrackableMarkMissingCommand = AsyncCommand.Create((Trackable t) => TrackableMarkMissingCommandExecute(t), (Trackable t) => ItemSortingViewModel == null && ContainerSortingViewModel == null);
			TrackableMarkMissingAndRemoveCommand = AsyncCommand.Create((Trackable t) => TrackableMarkMissingAndRemoveCommandExecute(t), (Trackable t) => ItemSortingViewModel == null && ContainerSortingViewModel == null);
			TrackableMarkPendingCommand = AsyncCommand.Create((Trackable t) => TrackableMarkPendingCommandExecuteAsync(t), (Trackable t) => ItemSortingViewModel == null && ContainerSortingViewModel == null);
			TrackablePrintCommand = AsyncCommand.Create((Trackable t) => TrackablePrintCommandExecuteAsync(t));

			// Lets a tap on a list entry act like scanning its barcode.
			CheckInTrackableCommand = AsyncCommand.Create((Trackable t) => ScanTrackableAsync(t));

			CopyTextCommand = new RelayCommand((param) =>
			{
				CopyTextCommandExecute(param);
			});

			AddNewItem = new RelayCommand(ExecuteAddNewItem);
			CreateNewItem = new AsyncCommand(CreateNewItemAsync);
			// Closing the panel clears the title and restores the workstation origin unless the
			// selection is remembered.
			CloseAddNewItem = new RelayCommand(() =>
			{
				ListingViewModelState = ListingViewModelState.Default;
				ResetNewItemPage();
			});
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Allows hooking up the same service client when opening a context menu sheet with options for suspending, closing, or canceling sorting.
		/// </summary>
		public IAuctionServiceClient AuctionServiceClient => auctionServiceClient;

		/// <summary>
		/// Indicates if the view should show additional notice user they should wait during loading.
		/// </summary>
		public bool IsLoadingActiveContainer
		{
			// ScanContainerAsync and LookupSecuritySealAsync check this flag and drop scans while
			// a container is opening, so a double scan cannot open two containers.
			get => _IsLoadingContainer;
			private set { SetProperty(ref _IsLoadingContainer, value); }
		}

		public bool IsLoadingTrackable
		{
			get => _IsLoadingTrackable;
			set { SetProperty(ref _IsLoadingTrackable, value); }
		}

		public Container ActiveContainer
		{
			get => _ActiveContainer;
			set { SetProperty(ref _ActiveContainer, value); }
		}

		/// <summary>
		/// Gets the contents that are pending to be scanned as available in the active lot.
		/// </summary>
		public ObservableCollection<Trackable> ContentsPending
		{
			// The getter lazily creates the list. After ClearScreen sets it to null, bindings
			// re-read it and receive a fresh empty collection; the same holds for the other three
			// lists.
			get
			{
				if (_ContentsPending == null)
				{
					_ContentsPending = new ObservableCollection<Trackable>();
				}

				return _ContentsPending;
			}
			private set { SetProperty(ref _ContentsPending, value); }
		}

		public ObservableCollection<Trackable> ContentsMissing
		{
			get
			{
				if (_ContentsMissing == null)
				{
					_ContentsMissing = new ObservableCollection<Trackable>();
				}

				return _ContentsMissing;
			}
			private set { SetProperty(ref _ContentsMissing, value); }
		}

		public ObservableCollection<Trackable> ContentsUnexpected
		{
			get
			{
				if (_ContentsUnexpected == null)
				{
					_ContentsUnexpected = new ObservableCollection<Trackable>();
				}

				return _ContentsUnexpected;
			}
			private set { SetProperty(ref _ContentsUnexpected, value); }
		}

		public ObservableCollection<Trackable> ContentsConfirmed
		{
			get
			{
				if (_ContentsConfirmed == null)
				{
					_ContentsConfirmed = new ObservableCollection<Trackable>();
				}

				return _ContentsConfirmed;
			}
			private set { SetProperty(ref _ContentsConfirmed, value); }
		}

		public ManualEntryBarcodeViewModel ActiveContainerManualBarcodeEntryViewModel { get; }
		public ManualEntryBarcodeViewModel ContentManualBarcodeEntryViewModel { get; }

		public ItemSortingViewModel ItemSortingViewModel
		{
			get => _ItemSortingViewModel;
			private set { SetProperty(ref _ItemSortingViewModel, value); }
		}

		public ContainerSortingViewModel ContainerSortingViewModel
		{
			get => _ContainerSortingViewModel;
			private set { SetProperty(ref _ContainerSortingViewModel, value); }
		}

		public ListingViewModelState ListingViewModelState
		{
			get => _ListingViewModelState;
			set { SetProperty(ref _ListingViewModelState, value); }
		}

		/// <summary>
		/// Filled by OnLoadDataAsync, which raises its change notification by hand because the
		/// setter does not.
		/// </summary>
		public IReadOnlyList<Building> OriginOptions { get; private set; }



		[Required(ErrorMessage = "Origin building is required.")]
		public Building SelectedOriginOption
		{
			get => _SelectedOriginOption;
			// SetPropertyAndValidate re-runs the Required check each time the selection changes.
			set { SetPropertyAndValidate(ref _SelectedOriginOption, value); }
		}

		public bool RememberOriginSelection { get; set; } //this is intentionally a simple bindable property 

		[TitleValidation]
		[CustomValidation(typeof(ListingViewModel), nameof(ListingViewModel.ValidateTitleText))]
		public string Title
		{
			get => _Title;
			set { SetPropertyAndValidate(ref _Title, value); }
		}

		public int Quantity { get; set; } = 1; //this is intentionally a simple bindable property 

		public bool UseSameProductForAllCopies
		{
			get => _UseSameProductForAllCopies;
			set { SetProperty(ref _UseSameProductForAllCopies, value); }
		}

		public bool UseSameProductForAllCopiesEnabled
		{
			// Stays false until account settings load; OnLoadDataAsync raises the notification for
			// it afterwards.
			get => accountSettings?.AllowSameProductForCopies ?? false;
		}

		#endregion Properties

		#region Commands

		public RelayCommand CopyTextCommand { get; }

		public AsyncCommand CheckInTrackableCommand { get; }

		public AsyncCommand SuspendSortingCommand { get; }
		public AsyncCommand FinishContainerCommand { get; }

		public AsyncCommand TrackableViewDetailsCommand { get; }
		public AsyncCommand TrackableMarkMissingCommand { get; }

		public AsyncCommand TrackableMarkMissingAndRemoveCommand { get; set; }
		public AsyncCommand TrackableMarkPendingCommand { get; }
		public AsyncCommand TrackablePrintCommand { get; }

		public RelayCommand AddNewItem { get; }
		public AsyncCommand CreateNewItem { get; }
		public RelayCommand CloseAddNewItem { get; }

		#endregion Commands

		#region Trackable Scan Async Methods

		/// <summary>
		/// Scans the given trackable as either a container or an item into the active container.
		/// </summary>
		/// <param name="trackable"></param>
		/// <returns></returns>
		private async Task ScanTrackableAsync(Trackable trackable)
		{
			// A trackable that is neither an item nor a container is ignored.
			if (trackable is Item)
			{
				await ScanItemAsync(this, (trackable as Item).Barcode);
			}
			else if (trackable is Container)
			{
				await ScanContainerAsync(this, (trackable as Container).Barcode);
			}
		}

		/// <summary>
		/// As this is modal, any inputs from deeper in the shell/navigation stack should be ignored.
		/// </summary>
		private bool CanProcessScan(object sender)
		{
			//determine if the sender is authorized to operate

			//if keyboard identification is turned on, ignore any check and allow this receive any input, because we are expecting the appstate bound buttons to deal with the tap (which calls scan)
			//and the global keyboard listener to process input
			if (appstate.IsEnabledKeyboardIdentification)
			{ 
				// Keyboard identification bypasses the sender check entirely.
				return true;
			}
			//if they had their manual box expanded they should be the only ones allowed to drive requests. otherwise it should be encompassing views that handle input.
			else if (ActiveContainerManualBarcodeEntryViewModel.IsExpanded)
			{
				// The container box is checked first, so if both boxes are expanded only the
				// container box and this view model are accepted.
				return sender == this || sender == ActiveContainerManualBarcodeEntryViewModel;
			}
			else if (ContentManualBarcodeEntryViewModel.IsExpanded)
			{
				return sender == this || sender == ContentManualBarcodeEntryViewModel;
			}

			// When no manual box is expanded, any sender may drive a scan.
			return true;
		}

		public async Task ScanContainerAsync(object sender, AuctionContainerBarcode barcode)
		{
			// Scans are also dropped while a container is loading, so a second scan cannot start
			// another open.
			if (IsLoadingActiveContainer || !CanProcessScan(sender))
			{
				return;
			}

			// The workstation building must exist, have a non-empty friendly name and be enabled,
			// because a received container's CurrentBuilding is set to it below.
			if (appstate.WorkstationBuilding == null || string.IsNullOrEmpty(appstate.WorkstationBuilding.FriendlyName) || !appstate.WorkstationBuilding.Enabled)
			{
				await presentation.ShowAlertAsync("A valid workstation building must be set in the workstation settings to sort a container.");
				return;
			}

			// Without an active container the barcode opens a container. With one, the else branch
			// treats it as a nested container scanned as content.
			if (ActiveContainer == null) //requires a container barcode to open the container and start sorting.
			{
				try
				{
					IsLoadingActiveContainer = true;

					Container container;

					try
					{
						container = await auctionServiceClient.GetContainerAsync(barcode);
					}
					catch (System.ServiceModel.FaultException ex)
					{
						// Only the service's not-found fault becomes an alert. Other faults
						// propagate, and the outer finally still clears the loading flag.
						if (ex.Message.Contains("No container found with"))
						{
							await presentation.ShowAlertAsync(string.Format("No container found with barcode {0}", barcode));
							return;
						}
						else
						{
							throw;
						}
					}

					//verify we can actually sort this
					if (container.ParentContainer != null && container.ContainerStatus != ContainerStatus.Sorted)
					{
						// Reached only when the container has a parent and is not Sorted. A
						// container without a parent, or one already Sorted, passes regardless of
						// status.
						await presentation.ShowAlertAsync($"Container is still unsorted inside another container.  Please sort container {container.ParentContainer.Barcode.Barcode1D} before attempting to sort {barcode.Barcode1D}.");
						return;
					}

					try
					{
						// Contents are fetched before ActiveContainer is set, so if this call
						// throws, no container is opened and only an alert is shown.
						var containerContents = await auctionServiceClient.GetContainerContentsAsync(barcode);

						ActiveContainer = container;

						// SortContents appends to the current lists rather than replacing them.
						SortContents(containerContents);

						// Received becomes Sorted and is placed in the workstation building. Any
						// other status except Sorted and Closed becomes Sorting. Sorted and Closed
						// containers are not sent to the service. The service's returned copy
						// replaces the local container.
						if (ActiveContainer.ContainerStatus == ContainerStatus.Received)
						{
							ActiveContainer.ContainerStatus = ContainerStatus.Sorted;
							ActiveContainer.CurrentBuilding = appstate.WorkstationBuilding;
							ActiveContainer = await AuctionServiceClient.UpdateContainerAsync(ActiveContainer);
						}
						else if (ActiveContainer.ContainerStatus != ContainerStatus.Sorted && ActiveContainer.ContainerStatus != ContainerStatus.Closed)
						{
							ActiveContainer.ContainerStatus = ContainerStatus.Sorting;
							ActiveContainer = await auctionServiceClient.UpdateContainerAsync(ActiveContainer);
						}
					}
					catch (Exception ex)
					{
						await presentation.ShowAlertAsync(string.Format("Unable to retrieve the container contents:\n\n{0}", ex.Message));
					}
				}
				finally
				{
					IsLoadingActiveContainer = false;
				}
			}
			else
			{
				try
				{
					IsLoadingTrackable = true;
					// The active container's own barcode cannot be scanned as its own content.
					if (ActiveContainer.Barcode == barcode)
					{
						await presentation.ShowAlertAsync($"{barcode} is the active container and cannot be scanned in this context.");
						return;
					}

					var container = await auctionServiceClient.GetContainerAsync(barcode);

					// Nested containers follow the same expected/unexpected path as items.
					ContentWasScanned(container);
				}
				finally
				{
					IsLoadingTrackable = false;
				}
			}
		}

		/// <summary>
		/// Looks up a container by its security seal number and scans it.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="securitySeal"></param>
		public async Task LookupSecuritySealAsync(object sender, string securitySeal)
		{
			if (IsLoadingActiveContainer || !CanProcessScan(sender))
			{
				return;
			}

			try
			{
				// Resolves the seal to a container, then reuses ScanContainerAsync with the same
				// sender, so the same gating and open-or-scan logic applies.
				var container = await auctionServiceClient.GetContainerBySecuritySealAsync(securitySeal);
				await ScanContainerAsync(sender, container.Barcode);
			}
			catch (System.ServiceModel.FaultException ex)
			{
				if (ex.Message.Contains("No container found with"))
				{
					await presentation.ShowAlertAsync("No container found with with barcode or security seal " + securitySeal);
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Takes a list of contents from a container and sorts the list by Missing, Confirmed, and Pending (unsorted).
		/// </summary>
		private void SortContents(List<Trackable> contents)
		{
			// Items are filed by product status and containers by container status. Confirmed or
			// Sorted go to confirmed, Missing goes to missing, and anything else goes to pending.
			// A trackable that is neither type is not listed.
			foreach (Trackable trackable in contents)
			{
				Item item = trackable as Item;
				//go where they belong based on status
				if (item != null)
				{
					switch (item.Product.Status)
					{
						case ProductStatus.Confirmed:
							ContentsConfirmed.Add(trackable);
							break;

						case ProductStatus.Missing:
							ContentsMissing.Add(trackable);
							break;

						default:
							ContentsPending.Add(trackable);
							break;
					}
				}

				Container container = trackable as Container;

				if (container != null)
				{
					switch (container.ContainerStatus)
					{
						case ContainerStatus.Sorted:
							ContentsConfirmed.Add(trackable);
							break;

						case ContainerStatus.Missing:
							ContentsMissing.Add(trackable);
							break;

						default:
							ContentsPending.Add(trackable);
							break;
					}
				}
			}
		}

		/// <summary>
		/// Attempts to scan the given barcode as item to be sorted in the active container.
		/// </summary>
		/// <param name="barcode"></param>
		/// <returns></returns>
		public async Task ScanItemAsync(object sender, AuctionItemBarcode barcode)
		{
			// Item scans need an open container; without one they are dropped silently.
			if (ActiveContainer == null || !CanProcessScan(sender))
			{
				return;
			}

			try
			{
				IsLoadingTrackable = true;
				// The status is captured before ContentWasScanned, which flips a Sorted container
				// to Sorting on the first expected item. Only that transition is pushed to the
				// service here.
				var preScanStatus = ActiveContainer.ContainerStatus;

				var item = await auctionServiceClient.GetItemAsync(barcode);

				ContentWasScanned(item);

				//if we are now considered sorting, update track status
				if (preScanStatus == ContainerStatus.Sorted && ActiveContainer.ContainerStatus == ContainerStatus.Sorting)
				{
					await auctionServiceClient.UpdateContainerAsync(ActiveContainer);
				}
			}
			finally
			{
				IsLoadingTrackable = false;
			}
		}

		/// <summary>
		/// Handles a trackable coming from any number of methods to sort it.
		/// </summary>
		/// <param name="trackable"></param>
		private void ContentWasScanned(Trackable trackable)
		{
			if (trackable == null)
			{
				throw new ArgumentNullException(nameof(trackable));
			}

			//is it expected to be scanned at all, or is it unexpected?
			if (ContentsMissing.FindById(trackable.TrackableID) == null && ContentsPending.FindById(trackable.TrackableID) == null)
			{
				// The alert is not awaited, so the unexpected entry is listed without waiting for
				// the user to dismiss it.
				_ = presentation.ShowAlertAsync($"Unexpected content '{trackable.DisplayID}' is not supposed to be in the active container.");

				//only add unexpected content once.
				if (ContentsUnexpected.FindById(trackable.TrackableID) == null)
				{
					ContentsUnexpected.Add(trackable);
				}
			}
			else if (trackable is Container)
			{
				// Each new child gets its own subscription. The handler clears
				// ContainerSortingViewModel once the container is received.
				ContainerSortingViewModel = containerSortingViewModelFactory((Container)trackable);
				ContainerSortingViewModel.ContainerReceived += ContainerSortingViewModel_ContainerRecieved;
			}
			else if (trackable is Item)
			{
				// HandleItemSorted treats null arguments as a dismissal that only clears the
				// child. Otherwise it refiles the sorted items.
				ItemSortingViewModel = itemSortingViewModelFactory((Item)trackable, accountSettings, HandleItemSorted);
				ItemSortingViewModel.ItemTitleChanged += HandleItemTitleChanged;

				//if the container is sorted, we're reopening it to sort through it. the first item we scan must put the container in sorting status.
				ActiveContainer.ContainerStatus = ActiveContainer.ContainerStatus == ContainerStatus.Sorted ? ContainerStatus.Sorting : ActiveContainer.ContainerStatus;
			}
		}

		#endregion Trackable Scan Async Methods

		#region Command Methods

		private void ClearScreen()
		{
			// Nulling the lists raises change notifications, and the lazy getters then supply
			// fresh empty collections.
			ActiveContainer = null;
			ContentsPending = null;
			ContentsMissing = null;
			ContentsConfirmed = null;
			ContentsUnexpected = null;
			ItemSortingViewModel = null;
			ContainerSortingViewModel = null;
		}

		/// <summary>
		/// The clipboard write is started but not awaited; a null parameter passes null text.
		/// </summary>
		private void CopyTextCommandExecute(object param) => Xamarin.Essentials.Clipboard.SetTextAsync(param?.ToString());

		private void ExecuteAddNewItem()
		{
			ListingViewModelState = ListingViewModelState.NewItem;
			// Clears errors left over from a previous attempt before the form is shown.
			ClearValidationErrors();
		}

		private async Task CreateNewItemAsync()
		{
			// Runs the attribute validators: the origin is required, and the title has its own
			// checks.
			ValidateProperties();

			if (!ValidationPassed)
			{
				return;
			}

			// Example: with Quantity 3 and same-product on, one product with 3 items is created.
			// With it off, three products with one item each are created.
			var numberOfProducts = UseSameProductForAllCopies ? 1 : Quantity;
			var numberOfItemsPerProduct = UseSameProductForAllCopies ? Quantity : 1;

			var products = new List<Product>();

			for (var px = 0; px < numberOfProducts; px++)
			{
				// Each new item takes the selected origin building and is parented to the active
				// container.
				var product = new Product
				{
					Title = Title,
					PackagePadding = accountSettings.Listing_DefaultPadding,
					Quantity = numberOfItemsPerProduct,
					Items = Enumerable.Range(0, numberOfItemsPerProduct).Select(x => new Item(SelectedOriginOption)
					{
						ParentContainer = ActiveContainer
					}).ToList()
				};

				// Each product is saved before the next one is built. Its labels print from the
				// items the service returns.
				product = await auctionServiceClient.UpdateProductAsync(product, true);

				foreach (var item in product.Items.Value)
				{
					await labelPrinter.PrintItemLabelAsync(item);
				}

				products.Add(product);
			}

			//mark the new items pending in the active container
			foreach (var item in products.SelectMany(p => p.Items.Value))
			{
				// Marking pending re-saves each new item with Pending status and adds it to the
				// pending list, so it waits for a scan like the other contents.
				await TrackableMarkPendingCommandExecuteAsync(item);
			}

			ListingViewModelState = ListingViewModelState.Default;
			ResetNewItemPage();
		}

		private async Task SuspendSortingCommandExecuteAsync()
		{
			if (await presentation.ShowAlertYesNoAsync($"Suspending the active container allows sorting to be resumed later. The remaining {ContentsPending.Count} pending contents will still be considered inside the active container.\n\nProceed with suspending the active container?"))
			{
				// The status becomes Suspended only if sorting has begun or something is
				// confirmed. Otherwise the container is saved with its current status. Either way
				// the screen is cleared.
				if (ActiveContainer.ContainerStatus == ContainerStatus.Sorting || ContentsConfirmed.Count > 0)
				{
					ActiveContainer.ContainerStatus = ContainerStatus.Suspended;
				}

				await auctionServiceClient.UpdateContainerAsync(ActiveContainer);
				ClearScreen();
			}
		}

		private async Task FinishContainerCommandExecuteAsync()
		{
			// Only pending entries block closing; missing and unexpected entries do not.
			if (ContentsPending.Count > 0)
			{
				await presentation.ShowAlertAsync("Cannot close the active container because there are still pending contents.");
				return;
			}

			ActiveContainer.ContainerStatus = ContainerStatus.Closed;
			await auctionServiceClient.UpdateContainerAsync(ActiveContainer);

			ClearScreen();
		}

		private async Task TrackableViewDetailsCommandExecuteAsync(Trackable trackable)
		{
			Trackable result;
			// BusyHold covers only the refetch; the details view opens after it is released.
			using (new BusyHold(this))
			{
				if (trackable is Item)
				{
					result = await AuctionServiceClient.GetItemAsync((trackable as Item).Barcode);
				}
				else if (trackable is Container)
				{
					result = await AuctionServiceClient.GetContainerAsync((trackable as Container).Barcode);
				}
				else
				{
					throw new Exception("Trackable is not an item or a container.");
				}
			}

			//cross dependant composition, so that the main shell app can show regardless of platform the inventory view for drilling in from this modal view.
			TrackableDetailsViewModel.Show(presentation, auctionServiceClient, categoryTree, result, appstate, true);
		}

		private async Task TrackableMarkMissingCommandExecute(Trackable trackable)
		{
			await TrackableMarkMissingAndRemoveCommandExecute(trackable, false);
		}

		private async Task TrackableMarkMissingAndRemoveCommandExecute(Trackable trackable)
		{
			await TrackableMarkMissingAndRemoveCommandExecute(trackable, true);
		}

		/// <summary>
		/// Reloads the trackable so the change applies to the service's latest copy.
		/// removeFromParent also detaches it from its container. Items are saved through their
		/// product, with the reject reason fields cleared.
		/// </summary>
		private async Task TrackableMarkMissingAndRemoveCommandExecute(Trackable trackable, bool removeFromParent)
		{
			using (new BusyHold(this))
			{
				//refresh the item or container so we have the most recent version of it
				if (trackable is Item)
				{
					var item = (trackable as Item).Barcode;
					var itemResult = await auctionServiceClient.GetItemAsync(item);

					if (removeFromParent)
					{
						itemResult.ParentContainer = null;
					}

					itemResult.Product.Status = ProductStatus.Missing;
					itemResult.Product.RejectReason = null;
					itemResult.Product.RejectReasonComments = null;

					trackable = await auctionServiceClient.UpdateProductAsync(itemResult);
				}
				else if (trackable is Container)
				{
					var container = (trackable as Container).Barcode;
					var containerResult = await auctionServiceClient.GetContainerAsync(container);

					if (removeFromParent)
					{
						containerResult.ParentContainer = null;
					}

					containerResult.ContainerStatus = ContainerStatus.Missing;
					trackable = await auctionServiceClient.UpdateContainerAsync(containerResult);
				}

				// The saved copy replaces any entry with the same ID and is placed in the missing
				// list.
				RemoveTrackable(trackable);
				ContentsMissing.Add(trackable);

				//clear before the next item or container's view model is entered
				ItemSortingViewModel = null;
			}
		}

		/// <summary>
		/// Unlike the missing path, this updates the passed object directly without reloading it,
		/// and parents it to the active container. Products become Pending and containers become
		/// Received.
		/// </summary>
		private async Task TrackableMarkPendingCommandExecuteAsync(object param)
		{
			using (new BusyHold(this))
			{
				Trackable trackable = (Trackable)param;
				if (trackable is Item)
				{
					var item = (trackable as Item);
					item.Product.Status = ProductStatus.Pending;
					item.Product.RejectReason = null;
					item.Product.RejectReasonComments = null;
					item.ParentContainer = ActiveContainer;
					trackable = await auctionServiceClient.UpdateProductAsync(item);
				}
				else if (trackable is Container)
				{
					var container = (trackable as Container);
					container.ContainerStatus = ContainerStatus.Received;
					container.ParentContainer = ActiveContainer;
					trackable = await auctionServiceClient.UpdateContainerAsync(container);
				}

				// Any earlier entry with the same ID is removed first, so the trackable ends up
				// only in the pending list.
				RemoveTrackable(trackable);
				ContentsPending.Add(trackable);
			}
		}

		private async Task TrackablePrintCommandExecuteAsync(Trackable param)
		{
			using (new BusyHold(this))
			{
				// Anything that is neither a container nor an item prints nothing.
				if (param is Container container)
				{
					await labelPrinter.PrintContainerLabelAsync(container);
				}
				else if (param is Item item)
				{
					await labelPrinter.PrintItemLabelAsync(item);
				}
			}
		}

		#endregion Command Methods

		#region Helper Methods

		protected override async Task OnLoadDataAsync()
		{
			using (new BusyHold(this))
			{
				// The warehouse node request is fired without awaiting, and its result is not used
				// here.
				RunTaskAndForget(() => auctionServiceClient.GetWarehouseNodesAsync(true));

				OriginOptions = await auctionServiceClient.GetBuildingsAsync();
				// Both loads finish before the notifications and the origin preselection below.
				accountSettings = (await auctionServiceClient.GetAccountSettingsAsync());

				NotifyPropertyChanged(nameof(OriginOptions));
				NotifyPropertyChanged(nameof(UseSameProductForAllCopiesEnabled));
				
				SelectWorkstationBuildingAsOrigin();
			}
		}

		private void SelectWorkstationBuildingAsOrigin()
		{
			if (appstate.WorkstationBuilding != null)
			{
				// If no building matches the workstation building's ID, the selection becomes null
				// and the Required check fails.
				SelectedOriginOption = OriginOptions.FirstOrDefault(b => b.BuildingID == appstate.WorkstationBuilding.BuildingID);
			}
		}

		/// <summary>
		/// Event handler, hence async void. A received nested container is marked Sorted, detached
		/// from its parent, placed in the workstation building, saved and moved to confirmed.
		/// Clearing the child re-enables the gated commands.
		/// </summary>
		private async void ContainerSortingViewModel_ContainerRecieved(object sender, ContainerRecievedEventArgs e)
		{
			e.Container.ContainerStatus = ContainerStatus.Sorted;
			e.Container.ParentContainer = null;
			e.Container.CurrentBuilding = appstate.WorkstationBuilding;
			await auctionServiceClient.UpdateContainerAsync(e.Container);
			RemoveTrackable(e.Container);

			ContentsConfirmed.Add(e.Container);

			ContainerSortingViewModel = null;
		}

		private void HandleItemTitleChanged(ItemTitleChangedEventArgs e)
		{
			// Searches pending, confirmed, missing, then unexpected. Only the first match has its
			// product title updated, keeping the list entry in step with the edit made in the
			// child.
			var trackable = ContentsPending.FirstOrDefault(t => t.TrackableID == e.Item.TrackableID);

			if (trackable == null)
			{
				trackable = ContentsConfirmed.FirstOrDefault(t => t.TrackableID == e.Item.TrackableID);
			}

			if (trackable == null)
			{
				trackable = ContentsMissing.FirstOrDefault(t => t.TrackableID == e.Item.TrackableID);
			}

			if (trackable == null)
			{
				trackable = ContentsUnexpected.FirstOrDefault(t => t.TrackableID == e.Item.TrackableID);
			}

			if (trackable != null)
			{
				((Item)trackable).Product.Title = e.Item.Product.Title;
			}
		}

		private Task HandleItemSorted(ItemSortedEventArgs e)
		{
			if (e == null)
			{
				ItemSortingViewModel = null;
				return Task.CompletedTask;
			}

			// Source items are removed from whichever list holds them. Confirmed items that are
			// unparented or belong to the active container are then filed: Pending to pending,
			// Missing to missing, anything else to confirmed. Items parented to another container
			// are no longer listed.
			foreach (Item oldItem in e.SourceItems)
			{
				RemoveTrackable(oldItem);
			}

			foreach (Item newItem in e.ConfirmedItems.Where(i => i.ParentContainer == null || i.ParentContainer.ContainerID == ActiveContainer.ContainerID))
			{
				switch (newItem.Product.Status)
				{
					case ProductStatus.Pending:
						ContentsPending.Add(newItem);
						break;

					case ProductStatus.Missing:
						ContentsMissing.Add(newItem);
						break;

					default:
						ContentsConfirmed.Add(newItem);
						break;
				}
			}

			ItemSortingViewModel = null;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Checks if the user entered an existing item title instead of a new one. displaying an error if so.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="validationContext"></param>
		/// <returns></returns>
		public static ValidationResult ValidateTitleText(string value, ValidationContext validationContext)
		{
			// A null title passes this check.
			if (value == null)
			{
				return ValidationResult.Success;
			}

			// A case-sensitive prefix check. Any title starting with this prefix fails with the
			// message below.
			if (value.StartsWith("NS41-"))
			{
				return new ValidationResult("Title should not start with NS41-.  Please go back to edit an existing item");
			}

			return ValidationResult.Success;
		}

		private void RemoveTrackable(Trackable trackable)
		{
			// Matches on TrackableID, not reference, so a different object with the same ID is
			// found. It stops after removing from the first list that holds a match, checking
			// missing, pending, confirmed, then unexpected.
			if (ContentsMissing.FirstOrDefault(t => t.TrackableID == trackable.TrackableID) is Trackable missingTrackable && ContentsMissing.Remove(missingTrackable))
			{
				//the lookup was successful
			}
			else if (ContentsPending.FirstOrDefault(t => t.TrackableID == trackable.TrackableID) is Trackable pendingTrackable && ContentsPending.Remove(pendingTrackable))
			{
				//the lookup was successful
			}
			else if (ContentsConfirmed.FirstOrDefault(t => t.TrackableID == trackable.TrackableID) is Trackable confirmedTrackable && ContentsConfirmed.Remove(confirmedTrackable))
			{
				//the lookup was successful
			}
			else if (ContentsUnexpected.FirstOrDefault(t => t.TrackableID == trackable.TrackableID) is Trackable unexpectedTrackable && ContentsUnexpected.Remove(unexpectedTrackable))
			{
				//the lookup was successful
			}
		}

		private void ResetNewItemPage()
		{
			// Only the title is cleared; Quantity and the same-product choice carry over to the
			// next entry.
			Title = null;

			if (!RememberOriginSelection)
			{
				//if we are not remembering their selection, then go back to workstation building.
				SelectWorkstationBuildingAsOrigin();
			}
		}

		#endregion Helper Methods
	}
}
