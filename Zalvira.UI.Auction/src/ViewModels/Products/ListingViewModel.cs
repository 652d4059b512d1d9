/*
 * Runs the listing screen. It creates new products with their items and prints a label for each
 * item, or finds an existing product from a scanned item barcode, and then passes that product to
 * a product editor dialog. Scans come from the manual entry view model, the camera scanner or the
 * direct link service's photography event, and each of them ends in ActivateItemEditViewModel.
 * While ProductEditViewModel is non-null, new scans are ignored. When the editor closes, its
 * result decides which summary is shown and whether an item sorting dialog follows. Creating items
 * reads the account settings, so OnLoadDataAsync has to run first.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using Zalvira.UI;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.DirectLink;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels.Sorting;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Categories;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    /// <summary>
    /// Also implements IAuctionServiceClientProvider by returning the injected client from
    /// AuctionServiceClient.
    /// </summary>
    public class ListingViewModel : ViewModel, IAuctionServiceClientProvider
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        private readonly ICategoryTree categoryTree;

        private readonly ILabelPrinter labelPrinter;

        private readonly IAppstate appstate;

        private readonly Models.DirectLink.IDirectLinkService directLinkService;

        private readonly IPresentation presentation;

        /// <summary>
        /// Builds the editor for a product; every call in this class passes false for both flags.
        /// </summary>
        private readonly Func<Product, bool, bool, ProductEditViewModel> viewModelFactory;

        /// <summary>
        /// Builds the sorting dialog from one item and freshly fetched account settings;
        /// ExecuteSortItemAsync throws if this factory is null.
        /// </summary>
        private readonly Func<Item, AuctionAccountSettings, ItemSortingViewModel> itemSortingViewModelFactory;

        public ManualEntryBarcodeViewModel ManualEntryBarcodeViewModel { get; }

        /// <summary>
        /// Non-null only while an editor dialog is open. The scan methods, the photography handler
        /// and the direct link service's IsProductEditorOpen all test it, so a second editor is not
        /// opened.
        /// </summary>
        private ProductEditViewModel _ProductEditViewModel;
        public ProductEditViewModel ProductEditViewModel
        {
            get { return _ProductEditViewModel; }
            set { SetProperty(ref _ProductEditViewModel, value); }
        }

        private ItemSortingViewModel _ItemSortingViewModel;
        public ItemSortingViewModel ItemSortingViewModel
        {
            get { return _ItemSortingViewModel; }
            private set { SetProperty(ref _ItemSortingViewModel, value); }
        }

        /// <summary>
        /// Switches between the default scan view and the new item form. BeginNewItem sets NewItem,
        /// and Back or a non-quick create sets Default again.
        /// </summary>
        private ListingViewModelState _ListingViewModelState;
        public ListingViewModelState ListingViewModelState { get => _ListingViewModelState; set => SetProperty(ref _ListingViewModelState, value); }

        private string _Title;
        /// <summary>
        /// Checked by TitleValidation and by ValidateTitleText, which rejects titles that start
        /// with the item barcode prefix.
        /// </summary>
        [TitleValidation]
        [CustomValidation(typeof(ListingViewModel), nameof(ValidateTitleText))]
        public string Title
        {
            get => _Title;
            set => SetPropertyAndValidate(ref _Title, value);
        }

        private string _ItemBarcodeText;
        public string ItemBarcodeText
        {
            get => _ItemBarcodeText;
            // Stored upper-cased, so "abc-1" is kept as "ABC-1".
            set => SetProperty(ref _ItemBarcodeText, value.ToUpper());
        }

        public IReadOnlyList<Building> OriginOptions { get; private set; }

        private Building _SelectedOriginOption;
        [Required(ErrorMessage = "Origin building is required.")]
        public Building SelectedOriginOption
        {
            get => _SelectedOriginOption;
            set => SetPropertyAndValidate(ref _SelectedOriginOption, value);
        }

        public IReadOnlyList<User> AvailableUsers { get; private set; }

        private User _CreatedBy;
        public User CreatedBy
        {
            get => _CreatedBy;
            set => SetPropertyAndValidate(ref _CreatedBy, value);
        }

        private User _SortedBy;
        public User SortedBy
        {
            get => _SortedBy;
            set => SetPropertyAndValidate(ref _SortedBy, value);
        }

        /// <summary>
        /// Starts as true; OnLoadDataAsync replaces it with the account's AllowSameProductForCopies
        /// setting.
        /// </summary>
        private bool _UseSameProductForAllCopies = true;

        /// <summary>
        /// Number of copies to create. CreateNewItemAsync sets it back to 1 after every validated
        /// attempt, whether that attempt succeeded or threw.
        /// </summary>
        public int Quantity { get; set; } = 1;

        /// <summary>
        /// When true, ResetNewItemPage keeps the chosen origin instead of going back to the
        /// workstation's building.
        /// </summary>
        public bool RememberOriginSelection { get; set; }

        public bool UseSameProductForAllCopies { get => _UseSameProductForAllCopies; set => SetProperty(ref _UseSameProductForAllCopies, value); }

        public bool ShowUserSelection
        {
            get => AuctionAccountSettings?.Auctions_AssignUsersDuringListing ?? false;
        }

        /// <summary>
        /// The same-product option can be changed only in quick create mode, and only when the
        /// account allows it.
        /// </summary>
        public bool UseSameProductForAllCopiesEnabled
        {
            get
            {
                return QuickCreate && AuctionAccountSettings?.AllowSameProductForCopies == true;
            }
        }

        private bool _QuickCreate;
        public bool QuickCreate
        {
            get => _QuickCreate;
            set
            {
                // The enabled state depends on QuickCreate, so it is raised only when the value
                // actually changes.
                if (SetProperty(ref _QuickCreate, value))
                {
                    NotifyPropertyChanged(nameof(UseSameProductForAllCopiesEnabled));
                }

                // Leaving quick create sets UseSameProductForAllCopies back to true when the
                // account allows shared products, so the option reads true while it is disabled.
                if (!QuickCreate)
                {
                    if (AuctionAccountSettings?.AllowSameProductForCopies == true)
                    {
                        UseSameProductForAllCopies = true;
                    }
                }
            }
        }

        private AuctionAccountSettings _AuctionAccountSettings;
        public AuctionAccountSettings AuctionAccountSettings
        {
            get { return _AuctionAccountSettings; }
            private set
            {
                // Both derived flags read these settings, so they are raised on every assignment,
                // even when SetProperty reports no change.
                SetProperty(ref _AuctionAccountSettings, value);
                NotifyPropertyChanged(nameof(UseSameProductForAllCopiesEnabled));
                NotifyPropertyChanged(nameof(ShowUserSelection));
            }
        }

        /// <summary>
        /// Set during load from the token's installed modules. It widens barcode validation, lets
        /// ScanExternalBarcodeAsync proceed and lets the camera accept any code.
        /// </summary>
        public bool AllowExternalBarcodes { get; private set; }

        public IAuctionServiceClient AuctionServiceClient
        {
            get { return auctionServiceClient; }
        }

        private string _SavingStatus;
        public string SavingStatus
        {
            get { return _SavingStatus; }
            set
            {
                SetProperty(ref _SavingStatus, value);
                // Any non-empty status marks the previous listing as complete. Setting the status
                // to empty, as each scan and each new item does, clears that flag.
                PreviousListingComplete = !string.IsNullOrEmpty(value);
            }
        }

        private bool _PreviousListingComplete;
        public bool PreviousListingComplete
        {
            get { return _PreviousListingComplete; }
            set { SetProperty(ref _PreviousListingComplete, value); }
        }

        private Product _Product;
        public Product Product
        {
            get { return _Product; }
            set
            {
                SetProperty(ref _Product, value);
                // A non-null product needs at least one item, because the label reads the barcode
                // of Items.Value[0]. For example, barcode X and title "Lamp" give "X - Lamp".
                ProductLabel = _Product == null ?
                    "" :
                    $"{_Product.Items.Value[0].Barcode.Value} - {_Product.Title}";
            }
        }

        private string _ProductLabel;
        public string ProductLabel { get => _ProductLabel; set => SetProperty(ref _ProductLabel, value); }

        /// <summary>
        /// Accepts a value that parses as an item barcode, or any value when external barcodes are
        /// allowed. The view model is taken from the validation context.
        /// </summary>
        public static ValidationResult ValidateBarcodeText(string value, ValidationContext validationContext)
        {
            ListingViewModel viewModel = (ListingViewModel)validationContext.ObjectInstance;

            bool success = AuctionItemBarcode.TryParse(value, out _);
            if (!(success || viewModel.AllowExternalBarcodes))
            {
                return new ValidationResult("Must be of the format 'NS41-######'");
            }
            return ValidationResult.Success;
        }

        public static ValidationResult ValidateTitleText(string value, ValidationContext validationContext)
        {
            // A null title passes here. Only a title that begins with the item barcode prefix is
            // rejected, because that text names an existing item.
            if (value == null) return ValidationResult.Success;

            bool startsWithCorrectAuctionId = value.StartsWith("NS41-");

            if (startsWithCorrectAuctionId)
            {
                return new ValidationResult("Title should not start with NS41-.  Please go back to edit an existing item");
            }
            return ValidationResult.Success;
        }

        public RelayCommand NewItemCommand { get; }

        public RelayCommand BackCommand { get; }

        public AsyncCommand CreateNewItemCommand { get; }

        public AsyncCommand ScanWithCameraCommand { get; }

        public RelayCommand ViewOnlineCommand { get; }

        public AsyncCommand EditListingCommand { get; }

        public ListingViewModel(
            IAuctionServiceClient auctionServiceClient,
            ICategoryTree categoryTree,
            ILabelPrinter labelPrinter,
            IAppstate appstate,
            Models.DirectLink.IDirectLinkService directLinkService,
            IPresentation presentation,
            Func<Product, bool, bool, ProductEditViewModel> viewModelFactory,
            Func<Item, AuctionAccountSettings, ItemSortingViewModel> itemSortingViewModelFactory)
        {
            this.auctionServiceClient = auctionServiceClient;
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
            this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
            this.directLinkService = directLinkService ?? throw new ArgumentNullException(nameof(directLinkService));
            // This subscription keeps the instance attached to the service until Unload removes
            // the handler.
            directLinkService.ItemScanForPhotography += DirectLinkService_ItemScanForPhotography;
            // Lets the direct link service ask whether an editor is open by checking the same
            // field that guards scans.
            directLinkService.IsProductEditorOpen = () => this.ProductEditViewModel != null;
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.viewModelFactory = viewModelFactory;
            this.itemSortingViewModelFactory = itemSortingViewModelFactory;

            // Passes ScanItemAsync and ScanExternalBarcodeAsync to the manual entry view model as
            // its callbacks.
            ManualEntryBarcodeViewModel = new ManualEntryBarcodeViewModel(null, ScanItemAsync, ScanExternalBarcodeAsync, true);
            NewItemCommand = new RelayCommand(BeginNewItem);
            BackCommand = new RelayCommand(BackCommandExecute);
            CreateNewItemCommand = new AsyncCommand(CreateNewItemAsync);
            // Camera scanning and listing edits cannot run while the view model is busy.
            ScanWithCameraCommand = new AsyncCommand(ScanWithCameraCommandExecuteAsync, () => { return !IsBusy; });
            ViewOnlineCommand = new RelayCommand(ViewOnlineCommandExecute);
            EditListingCommand = new AsyncCommand(EditListingCommandExecuteAsync, () => { return !IsBusy; });
        }

        protected override async Task OnLoadDataAsync()
        {
            // IsBusy stays set until every load below has finished.
            using (var iD = new BusyHold(this))
            {
                // Warehouse nodes are fetched without awaiting, and nothing in this class reads
                // the result.
                RunTaskAndForget(() => auctionServiceClient.GetWarehouseNodesAsync());
                OriginOptions = await this.auctionServiceClient.GetBuildingsAsync(true, true);
                NotifyPropertyChanged(nameof(OriginOptions));

                AvailableUsers = await this.auctionServiceClient.GetUsersAsync(true, false);
                NotifyPropertyChanged(nameof(AvailableUsers));

                // Assigning through the property raises the two flags that depend on these
                // settings.
                AuctionAccountSettings = await auctionServiceClient.GetAccountSettingsAsync(false);

                // Null settings turn the shared-product option off.
                UseSameProductForAllCopies = AuctionAccountSettings?.AllowSameProductForCopies ?? false;

                // Runs after OriginOptions is loaded, because it searches that list.
                SelectWorkstationBuildingAsOrigin();

                // Authenticates only when there is no token yet, so AllowExternalBarcodes can read
                // the installed modules. If the token is still null afterwards, external barcodes
                // stay disallowed.
                if (auctionServiceClient.Neatoken == null)
                {
                    await auctionServiceClient.TryAuthenticateAsync();
                }
                AllowExternalBarcodes = auctionServiceClient.Neatoken?.Info.AppModulesInstalled.Contains(AppModuleType.wh_ExternalBarcodes) == true;
            }
        }

        /// <summary>
        /// Needed when the view is done; without it the direct link service keeps the handler and
        /// still delivers scans to this instance.
        /// </summary>
        public void Unload()
        {
            directLinkService.ItemScanForPhotography -= DirectLinkService_ItemScanForPhotography;
        }

        /// <summary>
        /// Picks the origin whose BuildingID matches the workstation's building, or null when none
        /// matches. With no workstation building, the current selection is left unchanged.
        /// </summary>
        private void SelectWorkstationBuildingAsOrigin()
        {
            if (appstate.WorkstationBuilding != null)
            {
                SelectedOriginOption = OriginOptions.FirstOrDefault(b => b.BuildingID == appstate.WorkstationBuilding.BuildingID);
            }

        }

        /// <summary>
        /// Declared async void because it is an event handler. ScanItemAsync shows and logs its own
        /// errors.
        /// </summary>
        private async void DirectLinkService_ItemScanForPhotography(object sender, AuctionItemBarcode e)
        {
            if (ProductEditViewModel != null) return; //already busy loading the item.

            await ScanItemAsync(this, e);
        }

        /// <summary>
        /// Opens the new item form with an empty status and no leftover validation errors.
        /// </summary>
        private void BeginNewItem()
        {
            ListingViewModelState = ListingViewModelState.NewItem;
            SavingStatus = "";
            ClearValidationErrors();
        }

        private void BackCommandExecute()
        {
            ListingViewModelState = ListingViewModelState.Default;
            ResetNewItemPage();
        }

        /// <summary>
        /// Clears the title and, unless the user chose to remember it, restores the workstation
        /// origin.
        /// </summary>
        private void ResetNewItemPage()
        {
            Title = null;

            if (!RememberOriginSelection)
            {
                SelectWorkstationBuildingAsOrigin();
            }
        }

        private async Task CreateNewItemAsync()
        {
            // Validation runs before the try block, so invalid input returns early and the finally
            // block does not clear the form.
            ValidateProperties();
            if (!ValidationPassed) return;

            try
            {
                using (var busyHold = new BusyHold(this))
                {
                    // With a shared product, a quantity of 3 gives one product with three items;
                    // otherwise it gives three products with one item each.
                    int numberOfProducts = this.UseSameProductForAllCopies ? 1 : this.Quantity;
                    int numberOfItemsPerProduct = this.UseSameProductForAllCopies ? this.Quantity : 1;

                    List<Product> products = new List<Product>();
                    for (int px = 0; px < numberOfProducts; px++)
                    {
                        // Every item starts at the selected origin building. The account's default
                        // padding is read here, so null settings would fail at this point.
                        Product newProduct = new Product()
                        {
                            Title = Title,
                            CreatedBy = CreatedBy?.UserName,
                            SortedBy = SortedBy?.UserName,
                            PackagePadding = AuctionAccountSettings.Listing_DefaultPadding,
                            Quantity = numberOfItemsPerProduct,
                            Items = Enumerable.Range(0, numberOfItemsPerProduct).Select(x => new Item(SelectedOriginOption)).ToList(),
                            Listings = new ObservableCollection<Listing>(),
                            SchedulingProfile = (SchedulingProfile)null,
                        };

                        // The product returned by the service replaces the local one, and labels
                        // are printed for the items as the service returned them.
                        newProduct = await auctionServiceClient.UpdateProductAsync(newProduct, true, false);

                        // Labels print one at a time. A failure leaves this loop and skips any
                        // products not yet created.
                        foreach (var item in newProduct.Items.Value)
                        {
                            await labelPrinter.PrintItemLabelAsync(item);
                        }

                        products.Add(newProduct);
                    }

                    // Only the first product is shown and opened for editing, even when several
                    // were created.
                    Product = products.First();

                    // Quick create stops here and leaves the product label showing. Otherwise the
                    // editor opens, and the form returns to the default state once that call
                    // returns.
                    if (!QuickCreate)
                    {
                        await ActivateItemEditViewModel(Product);
                        ListingViewModelState = ListingViewModelState.Default;
                    }
                }
            }
            finally
            {
                // Runs on success and on failure, so a failed save still clears the title and the
                // quantity.
                Title = String.Empty;
                this.Quantity = 1;
                ResetNewItemPage();
            }
        }

        public async Task ScanItemAsync(object sender, AuctionItemBarcode barcode)
        {
            try
            {
                // Returns silently while an editor is open or while another operation holds the
                // busy state, unlike ScanExternalBarcodeAsync, which shows an alert.
                if (ProductEditViewModel != null || Busy) return;
                using (var busyHold = new BusyHold(this))
                {
                    SavingStatus = "";

                    //Two requests because we want to reduce bandwith.

                    ProductID productID = await auctionServiceClient.GetProductIDByItemBarcodeAsync(barcode);

                    Product product = await auctionServiceClient.GetProductAsync(productID);

                    await ActivateItemEditViewModel(product);
                }
            }
            catch (Exception exc)
            {
                await presentation.ShowAlertAsync(exc);
                LogException(exc);
            }
        }
        public async Task ScanExternalBarcodeAsync(object sender, string barcode)
        {
            try
            {
                // Each rejection is shown with the scanned barcode, including the case where
                // external barcodes are not allowed.
                if (ProductEditViewModel != null || Busy || !AllowExternalBarcodes)
                {
                    await presentation.ShowAlertAsync("Invalid scan! Barcode: " + barcode);
                    return;
                }
                using (var busyHold = new BusyHold(this))
                {
                    SavingStatus = "";
                    // The external code is first resolved to an item. That item's own barcode then
                    // takes the same product lookup path as an item scan.
                    Item item = await auctionServiceClient.GetItemAsync(barcode);
                    var productId = await auctionServiceClient.GetProductIDByItemBarcodeAsync(item.Barcode);
                    var product = await auctionServiceClient.GetProductAsync(productId);
                    await ActivateItemEditViewModel(product);
                }
            }
            catch (Exception exc)
            {
                await presentation.ShowAlertAsync(exc);
                LogException(exc);
            }
        }

        private async Task ScanWithCameraCommandExecuteAsync()
        {
            string productBarcode;
            // When external barcodes are allowed the scanner accepts any code; otherwise it
            // accepts only valid item barcodes.
            if (AllowExternalBarcodes)
            {
                productBarcode = await presentation.NavigateToCameraBarcodeScannerAsync(_ => true);
            }
            else
            {
                productBarcode = await presentation.NavigateToCameraBarcodeScannerAsync(AuctionItemBarcode.IsValid);
            }

            // A parsable item barcode goes straight to ScanItemAsync. Any other code is looked up
            // as an item, and nothing happens when the service returns null.
            if (AuctionItemBarcode.TryParse(productBarcode, out AuctionItemBarcode barcode))
            {
                ItemBarcodeText = barcode.Value;
                await ScanItemAsync(this, barcode);
            }
            else
            {
                Item item = await auctionServiceClient.GetItemAsync(productBarcode);
                if (item != null)
                {
                    ItemBarcodeText = item.Barcode.Value;
                    await ScanItemAsync(this, item.Barcode);
                }
            }
        }

        private void ViewOnlineCommandExecute()
        {
            if (Product == null)
            {
                return;
            }

            // A browser opens for each active listing, so a product with two listings opens two
            // pages. Listings with no URL are skipped.
            foreach (var item in Product.ActiveListings)
            {
                MarketplaceTypes marketplaceType;
                // Fixed price and store listings map to their own marketplace types; auction and
                // any other type use the classic type.
                switch (item.AuctionType)
                {
                    case AuctionTypes.FixedPrice:
                        marketplaceType = MarketplaceTypes.eBay_Fixed;
                        break;
                    case AuctionTypes.Store:
                        marketplaceType = MarketplaceTypes.eBay_Store;
                        break;
                    case AuctionTypes.Auction:
                    default:
                        marketplaceType = MarketplaceTypes.eBay_Classic;
                        break;
                }

                // The marketplace's sandbox flag decides which URL variant the listing returns.
                bool sandboxMode = auctionServiceClient.IsMarketplaceInSandbox(marketplaceType);
                string urlString = item.ListingURL(sandboxMode);

                if (urlString != null)
                {
                    presentation.ShowBrowser(new Uri(urlString));
                }
            }
        }

        private async Task EditListingCommandExecuteAsync()
        {
            using (var busyHold = new BusyHold(this))
            {
                // Requires a current Product. It is reloaded from the service, so the editor
                // starts from the saved state and not from the copy held here.
                Product = await AuctionServiceClient.GetProductAsync(Product.ProductID);
                await ActivateItemEditViewModel(Product);
            }
        }

        /// <summary>
        /// Opens the editor and waits for ShowViewModelAsync. An error the editor reports through
        /// ErrorOccurred during that wait is stored and rethrown here, so it reaches the caller's
        /// error handling.
        /// </summary>
        private async Task ActivateItemEditViewModel(Product product)
        {
            ProductEditViewModel = viewModelFactory.Invoke(product, false, false);
            // The close handler sets ProductEditViewModel back to null, which removes the guard on
            // new scans.
            ProductEditViewModel.DialogCloseRequest += ProductEditViewModel_DialogCloseRequest;
            Exception exceptionCaught = null;
            ProductEditViewModel.ErrorOccurred += (object sender, ExceptionEventArgs e) =>
            {
                exceptionCaught = e.Exception;
                return;
            };

            await presentation.ShowViewModelAsync(ProductEditViewModel);
            // Only the last reported error is rethrown. When no error was reported, the view's
            // error message is cleared.
            if (exceptionCaught != null)
            {
                throw exceptionCaught;
            }
            ErrorMessage = null;
            return;
        }

        /// <summary>
        /// Declared async void as an event handler. It resets the view first. If the editor ended
        /// in submitted-success mode, it keeps the editor's product, and it shows the saving status
        /// only when that product is listed.
        /// </summary>
        private async void ProductEditViewModel_DialogCloseRequest(object sender, DialogResult<bool> e)
        {
            Product = null;
            SavingStatus = "";
            ManualEntryBarcodeViewModel.Reset();

            if (ProductEditViewModel.ProductEditViewModelState == ProductEditViewModelState.SubmittedSuccessMode)
            {
                Product = ProductEditViewModel.Product;

                if (Product.Status == ProductStatus.Listed)
                {
                    SavingStatus = ProductEditViewModel.SavingStatus;
                }
            }

            // Cleared before sorting starts, which removes the editor guard on scans.
            ProductEditViewModel = null;
            // A true dialog result sends the product on to the sorting dialog.
            if (e.Value)
            {
                await ExecuteSortItemAsync(Product);
            }
        }

        /// <summary>
        /// Fetches settings with true, where the load passes false. It builds the sorter for the
        /// product's first item, then waits until the sorter asks to close.
        /// </summary>
        private async Task ExecuteSortItemAsync(Product product)
        {
            if (itemSortingViewModelFactory == null)
            {
                throw new Exception("The itemSortingViewModelFactory is null");
            }
            AuctionAccountSettings settings = await auctionServiceClient.GetAccountSettingsAsync(true);

            ItemSortingViewModel = itemSortingViewModelFactory.Invoke(product.Items.Value.First(), settings);
            ItemSortingViewModel.CloseButtonVisible = true;
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            // Completing the task on close lets the method continue and clear
            // ItemSortingViewModel.
            ItemSortingViewModel.DialogCloseRequest += (sender, e) => { tcs.SetResult(null); };
            await ItemSortingViewModel.LoadDataAsync();

            // The dialog stays assigned until the close request completes the task.
            await tcs.Task;
            ItemSortingViewModel = null;
        }
    }
}
