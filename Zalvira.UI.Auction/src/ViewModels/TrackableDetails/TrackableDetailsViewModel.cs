/*
 * Backs a details dialog for one trackable, which is either a container or an item. The Trackable
 * constructor picks child view models by the trackable's runtime type, the product overload adds
 * an authentication order child, and the order overload adds order details and opens on the Order
 * tab. OnLoadDataAsync then loads whichever children exist, one after another under a busy hold.
 * Property setters guard tabs that have no data, start the product history fetch lazily, filter
 * history and refresh listing error messages on selection. Commands send listing status changes,
 * external ID overrides and SGW image, recycle and description actions to the auction service
 * client, most followed by a parent refresh; images can also be saved to disk or combined into one
 * new uploaded image.
 */
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Shipping;
using Zalvira.WCF.Metadata.Categories;
using MivoTec.Common;
using MivoTec.Common.Auction;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using MoreLinq.Extensions;
using System.Net;
using Zalvira.WCF.Core;
using System.Diagnostics;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    // View model for viewing details including images and text for an inventory item.
    public partial class TrackableDetailsViewModel : DialogViewModel
    {
        /// <summary>
        /// Tab positions compared by the ActiveTabIndex setter, which sends tabs with nothing to
        /// show back to TabIndex_Details.
        /// </summary>
        public const int TabIndex_Details = 0;
        public const int TabIndex_Items = 1;
        public const int TabIndex_Listings = 2;
        public const int TabIndex_Order = 3;
        public const int TabIndex_Authenticaions = 4;
        public const int TabIndex_History = 5;
        public const int TabIndex_SellHoundMessages = 6;

        /// <summary>
        /// Kept for the commands and lazy loads that run after construction; trackable is read
        /// again in OnLoadDataAsync for the container history lookup by TrackableID.
        /// </summary>
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;
        private readonly Trackable trackable;

        private int _ActiveTabIndex;
        private string _HistoryResultsQuery;
        private History _SelectedHistoryItem;

        private List<ImageViewModel> _ProductImagesCollection;

        /// <summary>
        /// Backing field for Listings; the getter stores an empty list in place of null, so readers
        /// of Listings never get null.
        /// </summary>
        private List<Listing> _Listings;
        private Listing _SelectedListing;

        private string _AdditionalDetails;

        /// <summary>
        /// Stored already sorted by the ListingErrorMessages setter.
        /// </summary>
        private List<ListingErrorMessage> _ListingErrorMessages;


        /// <summary>
        /// Builds the child view models by the trackable's runtime type: a Container gets container
        /// and items views, and an Item gets product, items, images, listings and, where available,
        /// profile actions and SellHound messages. Any other trackable type gets only the commands.
        /// Nothing is fetched here; the children load their data in OnLoadDataAsync.
        /// </summary>
        public TrackableDetailsViewModel(IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree, Trackable trackable, IPresentation presentation,  IAppstate appstate, bool readOnly)
        {
            this.auctionServiceClient = auctionServiceClient;
            this.trackable = trackable;
            this.presentation = presentation;
            this.ReadOnly = readOnly;

            HistoryResults = new NotifyTask<List<History>>();
            // History is fetched later, so this handler re-raises FilteredHistoryResults once the
            // task succeeds; the filtered list then appears without the query having to change.
            PropertyBinding.SetHandler(HistoryResults, nameof(HistoryResults.IsSuccessfullyCompleted), () => NotifyPropertyChanged(nameof(FilteredHistoryResults)));

            // Container
            if (trackable is Container)
            {
                var container = trackable as Container;
                ContainerDetailsViewModel = new ContainerDetailsViewModel(auctionServiceClient, container, presentation);
                // The first item builds the ItemsDetailsViewModel from its product, and each later
                // index i appends the container view model's entry at the same index i, so that
                // list must have an entry for every index of container.Items. An empty Items list
                // leaves ItemsDetailsViewModel null.
                if (container.Items != null)
                {
                    // Copy container items into the items list.
                    try
                    {
                        for (var i = 0; i < container.Items.Count; i++)
                        {
                            if (i == 0)
                            {
                                ItemsDetailsViewModel = new ItemsDetailsViewModel(container.Items[i].Product, auctionServiceClient, presentation, true);
                            }
                            else
                            {
                                ItemsDetailsViewModel.ItemDetailsViewModels.Add(ContainerDetailsViewModel.ItemDetailsViewModels[i]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        // Any failure is rethrown as a plain Exception carrying only the original
                        // message, so constructing the dialog fails.
                        throw new Exception($"The following error has occurred while loading the container items:\t{ex.Message}");
                    }
                }
            }
            // Individual item.
            else if (trackable is Item)
            {
                var item = trackable as Item;
                ProductDetailsViewModel = new ProductDetailsViewModel(item.Product, auctionServiceClient, categoryTree, presentation, readOnly);
                // The Listings setter sorts by ListingID descending, so SelectedListing starts as
                // the listing with the highest ID, or null when there are none; that assignment
                // also starts the error message refresh.
                Listings = ProductDetailsViewModel.Product.Listings.Value.ToList();
                SelectedListing = Listings.FirstOrDefault();

                ItemsDetailsViewModel = new ItemsDetailsViewModel(item.Product, auctionServiceClient, presentation, readOnly);
                RegisterChildViewModel(ProductDetailsViewModel);
                // Child errors are passed on through this dialog's own error event.
                ProductDetailsViewModel.ErrorOccurred += (sender, e) => { RaiseErrorOccurredEvent(e.Exception); };

                // Set images.
                ProductImagesCollection = item.Product.Images.Value.Select(i => new ImageViewModel(i, false)).ToList();

                // Set action viewmodels for the action panel if listing profile is available.
                if (item.Product.ListingProfile.HasValue && item.Product.ListingProfile.Value != null)
                {
                    // Each action of the listing profile becomes one
                    // ListingProfileActionViewModel; without a profile ActionViewModels stays null
                    // and the SelectedListing setter skips highlighting.
                    IEnumerable<ListingProfileActionViewModel> listingProfileActionViewModels = item.Product.ListingProfile.Value.Actions.Select(lpa => new ListingProfileActionViewModel(lpa, this.auctionServiceClient, this.presentation));
                    this.ActionViewModels = new ObservableCollection<ListingProfileActionViewModel>(listingProfileActionViewModels);
                }

                // The SellHound view model exists only when the product has a SellHoundID and the
                // app state reports SellHound in use; otherwise the setter of ActiveTabIndex keeps
                // redirecting that tab to Details.
                if (!string.IsNullOrEmpty(item.Product.SellHoundID) && appstate.UsingSellHound)
                {
                    this.SellHoundMessagesViewModel = new SellHoundMessagesViewModel(item.Product, this.auctionServiceClient, this.presentation);
                }
            }

            CloseCommand = new RelayCommand(CloseCommandExecute);

            ViewListingCommand = new RelayCommand(ViewListingExecute);
            // Listing commands cast their command parameter to Listing, so the view must bind the
            // target listing as the parameter.
            CopyListingErrorMessageCommand = new RelayCommand(param => CopyListingErrorMessageCommandExecute((ListingErrorMessage)param));
            // The seven status commands differ only in the ListingStatus they pass to
            // ChangeListingStatusAsync.
            SetListingStatusToCreated = new AsyncCommand(param => ChangeListingStatusAsync((Listing)param, ListingStatus.Created));
            SetListingStatusToWaitingToBeListed = new AsyncCommand(param => ChangeListingStatusAsync((Listing)param, ListingStatus.WaitingToBeListed));
            SetListingStatusToListed = new AsyncCommand(param => ChangeListingStatusAsync((Listing)param, ListingStatus.Listed));
            SetListingStatusToWaitingToBeEdited = new AsyncCommand(param => ChangeListingStatusAsync((Listing)param, ListingStatus.WaitingToBeEdited));
            SetListingStatusToEnded = new AsyncCommand(param => ChangeListingStatusAsync((Listing)param, ListingStatus.Ended));
            SetListingStatusToError = new AsyncCommand(param => ChangeListingStatusAsync((Listing)param, ListingStatus.Error));
            SetListingStatusToWaitingToBeEnded = new AsyncCommand(param => ChangeListingStatusAsync((Listing)param, ListingStatus.WaitingToBeEnded));

            ReplaceAllImagesOnSGW = new AsyncCommand(param => ReplaceAllImagesOnSGWAsync((Listing)param));
            ReAddAllImagesOnSGW = new AsyncCommand(param => ReAddAllImagesOnSGWAsync((Listing)param));
            RecycleOnSGW = new AsyncCommand(param => RecycleOnSGWAsync(((Listing)param)));
            OverrideExternalID = new AsyncCommand(param => OverrideExternalIDForListingAsync((Listing)param));
            AddAdditionalDetailsOnSGW = new AsyncCommand(param => AddAdditionalDetailsOnSGWExecute((Listing)param));

            SubmitImageToAuthenticationService = AsyncCommand.Create<ImageViewModel>(SubmitImageToAuthenticationServiceExecute);
            SaveImageToDisk = AsyncCommand.Create<ImageViewModel>(SaveImageToDiskExecute);
            CombineSelectedImagesCommand = new AsyncCommand(CombineSelectedImagesExecute);
            // The History copy commands expect the History row as parameter; the date is copied
            // converted to local time.
            CopyDate = new RelayCommand(param => SetClipboard((param as History).DateRecorded.ToLocalTime()));
            CopyMessage = new RelayCommand(param => SetClipboard((param as History).Message));
            CopyUsername = new RelayCommand(param => SetClipboard((param as History).Username));

        }

        /// <summary>
        /// Builds the dialog from the product's first item, so Items must hold at least one entry
        /// or First throws, then adds the authentication order child that
        /// SubmitImageToAuthenticationServiceExecute needs.
        /// </summary>
        public TrackableDetailsViewModel(IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree, Product product, IPresentation presentation, IAppstate appstate, bool readOnly) : this(auctionServiceClient, categoryTree, product.Items.Value.First(), presentation, appstate, readOnly)
        {
            this.AuthenticateCreateOrderViewModel = new AuthenticateCreateOrderViewModel(product, auctionServiceClient, presentation, readOnly);
            RegisterChildViewModel(AuthenticateCreateOrderViewModel);
            AuthenticateCreateOrderViewModel.ErrorOccurred += (sender, e) => { RaiseErrorOccurredEvent(e.Exception); };
        }

        /// <summary>
        /// Chains through the product overload, then adds order details and opens on the Order tab;
        /// the tab is set only after OrderDetailsViewModel exists, since the setter would otherwise
        /// redirect it to Details.
        /// </summary>
        public TrackableDetailsViewModel(IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree, Product product, int orderID, int orderItemID, IPresentation presentation, IAppstate appstate, bool readOnly, IXamlPrinter xamlPrinter, bool showPII = true) : this(auctionServiceClient, categoryTree, product, presentation, appstate, readOnly)
        {
            this.OrderDetailsViewModel = new OrderDetailsViewModel(orderID, orderItemID, auctionServiceClient, presentation, appstate, xamlPrinter, readOnly, showPII);
            RegisterChildViewModel(this.OrderDetailsViewModel);
            this.OrderDetailsViewModel.ErrorOccurred += (sender, e) => { RaiseErrorOccurredEvent(e.Exception); };

            ActiveTabIndex = TabIndex_Order;
        }

        public static void Show(IPresentation presentation, IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree, Trackable trackable, IAppstate appstate, bool readOnly)
        {
            // The argument array follows the parameter order of the Trackable constructor.
            presentation.ShowViewModel<TrackableDetailsViewModel>(new object[] { auctionServiceClient, categoryTree, trackable, presentation, appstate, readOnly});
        }

        public static void Show(IPresentation presentation, IAuctionServiceClient auctionServiceClient, ICategoryTree categoryTree, Product product, IAppstate appstate, bool readOnly)
        {
            // The argument array follows the parameter order of the product constructor without
            // order details.
            presentation.ShowViewModel<TrackableDetailsViewModel>(new object[] { auctionServiceClient, categoryTree, product, presentation, appstate, readOnly});
        }

        /// <summary>
        /// Tabs with nothing to show fall back to Details: Listings with no listing, Order without
        /// order details, and SellHound messages without that child. Choosing History starts the
        /// product history fetch once, only when no task has completed or is running and a product
        /// is shown; a container's history is loaded in OnLoadDataAsync instead.
        /// </summary>
        public int ActiveTabIndex
        {
            get { return _ActiveTabIndex; }
            set
            {
                // For example, setting 2 while Listings is empty stores 0 and raises the change
                // for 0, so a view bound to this property jumps back to the first tab.
                if (value == TabIndex_Listings && !ListingExists)
                {
                    SetProperty(ref _ActiveTabIndex, TabIndex_Details);
                    return;
                }
                else if (value == TabIndex_Order && OrderDetailsViewModel == null)
                {
                    SetProperty(ref _ActiveTabIndex, TabIndex_Details);
                    return;
                }
                else if (value == TabIndex_SellHoundMessages && SellHoundMessagesViewModel == null)
                {
                    SetProperty(ref _ActiveTabIndex, TabIndex_Details);
                    return;
                }
                else if (value == TabIndex_History)
                {
                    if (!HistoryResults.IsCompleted && !HistoryResults.IsRunning && ProductDetailsViewModel != null)
                    {
                        // Task.Run starts the service call on the thread pool, and HistoryResults
                        // tracks its state; its completion triggers the handler registered in the
                        // constructor.
                        HistoryResults.WatchTask(Task.Run(() => auctionServiceClient.GetProductHistoryCompleteAsync(ProductDetailsViewModel.Product.ProductID)));
                    }
                }

                SetProperty(ref _ActiveTabIndex, value);
            }
        }

        public ContainerDetailsViewModel ContainerDetailsViewModel { get; }
        public ProductDetailsViewModel ProductDetailsViewModel { get; }
        public ItemsDetailsViewModel ItemsDetailsViewModel { get; set; }

        public OrderDetailsViewModel OrderDetailsViewModel { get; }
        public ImagesPickerViewModel ImagesPickerViewModel { get; private set; }
        public AuthenticateCreateOrderViewModel AuthenticateCreateOrderViewModel { get; }
        public SellHoundMessagesViewModel SellHoundMessagesViewModel { get; }

        public NotifyTask<List<History>> HistoryResults { get; }
        public NotifyTask<List<AuthenticateOrder>> AuthenticateOrderResults { get; }
        public string HistoryResultsQuery
        {
            get { return _HistoryResultsQuery; }
            set
            {
                // FilteredHistoryResults is re-raised only when the query text actually changed.
                if (SetProperty(ref _HistoryResultsQuery, value))
                    NotifyPropertyChanged(nameof(FilteredHistoryResults));
            }
        }

        /// <summary>
        /// Returns null until the history task succeeds, and the full list when the query is empty.
        /// Otherwise the query is lower-cased and split on spaces, a %20 inside a term becomes a
        /// literal space, and terms starting with ^ become exclusions with all carets removed. The
        /// Where is deferred, so it runs again each time the result is enumerated.
        /// </summary>
        public IEnumerable<History> FilteredHistoryResults
        {
            get
            {
                if (!HistoryResults.IsSuccessfullyCompleted) return null;

                if (string.IsNullOrEmpty(HistoryResultsQuery))
                    return HistoryResults.Result;

                var parts = HistoryResultsQuery.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(p => p.Replace("%20", " ")).ToArray();

                var includeParts = parts.Where(p => !p.StartsWith("^")).ToArray();
                var excludeParts = parts.Where(p => p.StartsWith("^")).Select(p => p.Replace("^", "")).ToArray();

                // For example, the query "Price ^admin" keeps rows whose text contains "price" and
                // not "admin", and "new%20listing" matches only the phrase "new listing".
                return HistoryResults.Result.Where(h =>
                {
                    // Message and username are compared together, joined by a space; a null in
                    // either counts as empty text.
                    var compareString = (h.DisplayMessage?.ToLower() ?? "") + " " + (h.Username?.ToLower() ?? "");

                    // Exclusions are checked first, so a row that matches any exclusion is dropped
                    // even if it matches every inclusion; with only exclusions given, every row
                    // not excluded is kept.
                    if (excludeParts.Any(p => compareString.Contains(p))) return false;
                    if (includeParts.Length == 0) return true;

                    return includeParts.All(p => compareString.Contains(p));
                });
            }
        }

        public History SelectedHistoryItem
        {
            get { return _SelectedHistoryItem; }
            set { SetProperty(ref _SelectedHistoryItem, value); }
        }

        // Gets or sets the collection of image objects for the product.
        public List<ImageViewModel> ProductImagesCollection
        {
            get { return _ProductImagesCollection; }
            set { SetProperty(ref _ProductImagesCollection, value); }
        }

        // Gets or sets the collection of active listing objects for the currently selected product.
        public List<Listing> Listings
        {
            get
            {
                // The empty list is stored, not just returned, so later reads get the same
                // instance.
                if (this._Listings == null)
                {
                    _Listings = new List<Listing>();
                }
                return _Listings;
            }
            set
            {
                // Incoming lists are replaced by a new list ordered by ListingID descending, so
                // the caller's list is not the one stored; null is stored as is and turned into an
                // empty list by the getter.
                if (value != null)
                    value = value.OrderByDescending(i => i.ListingID).ToList();
                SetProperty(ref _Listings, value);
                // ListingExists and IsCurrentlyListed are computed from the listings, so both are
                // re-raised on every assignment, whether or not the value changed.
                NotifyPropertyChanged(nameof(ListingExists));
                NotifyPropertyChanged(nameof(IsCurrentlyListed));
            }
        }

        // Gets or sets the currently selected listing object.
        public Listing SelectedListing
        {
            get { return _SelectedListing; }
            set
            {
                // Raises the flags that depend on the selection, then starts the error message
                // reload without awaiting it, so the setter returns before the messages arrive.
                SetProperty(ref _SelectedListing, value);
                NotifyPropertyChanged("IsCurrentlyListed");
                NotifyPropertyChanged("CanAddDescriptionToSGW");

                RunTaskAndForget(RefreshListingErrorMessages);

                // At most one action stays highlighted: all are cleared, then the one whose
                // ListingProfileActionID equals the listing's is set. A listing with ID 0
                // highlights the first action instead, and a null selection or an unmatched ID
                // leaves none highlighted.
                if (ActionViewModels != null)
                {
                    foreach (var item in ActionViewModels)
                    {
                        item.HighlightedAction = false;
                    }

                    var vm = ActionViewModels.FirstOrDefault(i => i.ListingProfileActionID == SelectedListing?.ListingProfileActionID);
                    if (SelectedListing?.ListingProfileActionID == 0)
                    {
                        vm = ActionViewModels.FirstOrDefault();
                    }

                    if (vm != null)
                    {
                        vm.HighlightedAction = true;
                    }
                }
                
            }
        }

        public string AdditionalDetails
        {
            // The getter returns null for empty text and trimmed text otherwise; the setter trims
            // before storing, so it needs a non-null value.
            get { return string.IsNullOrEmpty(_AdditionalDetails) ? null : _AdditionalDetails.Trim(); }
            set { SetProperty(ref _AdditionalDetails, value.Trim()); }
        }

        public ObservableCollection<ListingProfileActionViewModel> ActionViewModels { get; }

        public bool ListingExists
        {
            get { return Listings != null && Listings.Count > 0; }
        }

        /// <summary>
        /// Listings are kept in ListingID-descending order, so this returns the listed entry with
        /// the highest ID, or null when none has status Listed.
        /// </summary>
        public Listing ActiveListing
        {
            get
            {
                if (Listings == null)
                    return null;

                foreach (var listing in Listings)
                    if (listing.ListingStatus == ListingStatus.Listed)
                        return listing;

                return null;
            }
        }

        public List<ListingErrorMessage> ListingErrorMessages
        {
            get { return _ListingErrorMessages; }
            set
            {
                // Newest ErrorDate comes first; messages with the same date are ordered by
                // SeverityCode, highest first.
                if (value != null)
                    value = value.OrderByDescending(i => i.ErrorDate).ThenByDescending(i => i.SeverityCode).ToList();

                SetProperty(ref _ListingErrorMessages, value);
            }
        }

        public bool ReadOnly { get; }

        // Gets a bool value determining if additional description details can be added to the SGW listing.

        public bool CanAddDescriptionToSGW
        {
            get
            {
                if (SelectedListing?.ListingStatus == ListingStatus.Listed && SelectedListing?.AuctionType == AuctionTypes.eBayFixedPrice)
                {
                    return true;
                }
                return false;
            }
        }

        // Gets a bool value determining it the listing appears to be currently listed.
        public bool IsCurrentlyListed
        {
            get
            {
                if (SelectedListing?.ExternalListingID == null)
                    return false;
                return true;
            }
        }

        // Gets the title that is displayed for this viewmodel.
        public override string DialogTitle
        {
            get
            {
                if (ProductDetailsViewModel != null)
                    return "Item Details";
                else if (ContainerDetailsViewModel != null)
                    return "Container Details";
                else
                    return "Details";
            }
        }

        /// <summary>
        /// Status overrides are offered only while the service client reports that it is
        /// impersonating.
        /// </summary>
        public bool CanOverrideStatues
        {
            get { return auctionServiceClient.IsImpersonating(); }
        }

        public RelayCommand CloseCommand { get; }
        public RelayCommand ViewListingCommand { get; }
        public RelayCommand CopyListingErrorMessageCommand { get; }
        public AsyncCommand SetListingStatusToCreated { get; }
        public AsyncCommand SetListingStatusToWaitingToBeListed { get; }
        public AsyncCommand SetListingStatusToListed { get; }
        public AsyncCommand SetListingStatusToWaitingToBeEdited { get; }
        public AsyncCommand SetListingStatusToEnded { get; }
        public AsyncCommand SetListingStatusToError { get; }
        public AsyncCommand SetListingStatusToWaitingToBeEnded { get; }
        public AsyncCommand ReplaceAllImagesOnSGW { get; }
        public AsyncCommand ReAddAllImagesOnSGW { get; }
        public AsyncCommand RecycleOnSGW { get; }
        public AsyncCommand OverrideExternalID { get; }
        public AsyncCommand AddAdditionalDetailsOnSGW { get; }
        public AsyncCommand SubmitImageToAuthenticationService { get; }
        public AsyncCommand SaveImageToDisk { get; }
        public RelayCommand CopyDate { get; }
        public RelayCommand CopyMessage { get; }
        public RelayCommand CopyUsername { get; }
        public AsyncCommand CombineSelectedImagesCommand { get; }

        /// <summary>
        /// Children load one after another inside a single busy hold, in a fixed order, and any
        /// child that was not created is skipped. Only the container path loads history here, by
        /// TrackableID; items load product history when the History tab is chosen.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            using (new BusyHold(this))
            {
                if (ProductDetailsViewModel != null)
                    await ProductDetailsViewModel.LoadDataAsync();

                if (SellHoundMessagesViewModel != null)
                    await SellHoundMessagesViewModel.LoadDataAsync();

                if (ItemsDetailsViewModel != null)
                    await ItemsDetailsViewModel.LoadDataAsync();

                if (OrderDetailsViewModel != null)
                    await OrderDetailsViewModel.LoadDataAsync();

                if (ContainerDetailsViewModel != null)
                {
                    await ContainerDetailsViewModel.LoadDataAsync();
                    await HistoryResults.WatchTaskAsync(Task.Run(() => auctionServiceClient.GetHistoryAsync(trackable.TrackableID)));
                }
            }
        }

        // Submit the currently selected image to the authentication service in SGW.
        protected async Task SubmitImageToAuthenticationServiceExecute(object param)
        {
            try
            {
                var vm = param as ImageViewModel;
                if (vm != null)
                {
                    using (new BusyHold(this))
                    {
                        await AuthenticateCreateOrderViewModel.SubmitAdditionalImage(vm.Image);
                    }
                }
                else
                {
                    throw new Exception("An error has occured while attempting to submit image to authentication sevice. If this error persists, please contact Belrifen support.");
                }
            }
            catch (Exception exc)
            {
                await presentation.ShowAlertAsync(exc.Message);
            }
        }

        // Save image to local library.
        protected async Task SaveImageToDiskExecute(object param)
        {
            byte[] data = null;
            try
            {
                var vm = param as ImageViewModel;

                if (vm != null)
                {
                    using (new BusyHold(this))
                    {
                        using (WebClient client = new WebClient())
                        {
                            var imageBytes = new List<byte[]>();

                            if (vm.Image.ImageUrl == null)
                                imageBytes.Add(await client.DownloadDataTaskAsync(ConfigurationManager.AppSettings["S3UrlPrefix"] + auctionServiceClient.Neatoken.ClientUserName.ToLower().Trim() + "/" + vm.Image.FileName));
                            else
                                imageBytes.Add(await client.DownloadDataTaskAsync(vm.Image.ImageUrl));

                            // The one download is gathered in a list and read back as its first
                            // entry.
                            data = imageBytes.First();
                        }
                        await presentation.SaveImageDialog(data);
                    }
                }
            }
            catch (Exception exc)
            {
                await presentation.ShowAlertAsync(exc.Message);
            }
        }

        /// <summary>
        /// Replaces the error list for the selected listing; with no selection the previous list is
        /// left as it was.
        /// </summary>
        protected async Task RefreshListingErrorMessages()
        {
            if (SelectedListing != null)
            {
                ListingErrorMessages = await auctionServiceClient.GetListingErrorMessages(SelectedListing.ListingID);
            }
        }

        protected override async Task OnSuggestRefreshAsync()
        {
            // Refresh suggestions from children are passed on to the parent.
            await base.SuggestParentRefreshAsync();
        }

        /// <summary>
        /// The clipboard write is started but not awaited, so the command returns at once.
        /// </summary>
        private void SetClipboard(object param) => Xamarin.Essentials.Clipboard.SetTextAsync(param?.ToString());

        private void CopyListingErrorMessageCommandExecute(ListingErrorMessage message) => SetClipboard(message?.ShortMessage);

        private void CloseCommandExecute(object param)
        {
            OnCloseDialogRequest(false);
        }

        /// <summary>
        /// Does nothing without an external listing ID. An eBayAuction listing is checked against
        /// the auction marketplace's sandbox flag and any other type against the fixed-price one; a
        /// non-null URL from ListingURL is passed to Process.Start.
        /// </summary>
        private void ViewListingExecute(object param)
        {
            if (SelectedListing?.ExternalListingID == null) return;
            var marketplaceType = SelectedListing.AuctionType == AuctionTypes.eBayAuction ? MarketplaceTypes.eBayAuction : MarketplaceTypes.eBayFixedPrice;
            var sandbox = auctionServiceClient.IsMarketplaceInSandbox(marketplaceType);

            string url = SelectedListing.ListingURL(sandbox);
            if (url != null)
            {
                Process.Start(url);
            }
        }

        /// <summary>
        /// Combines exactly 2 or 4 selected images into one JPEG, uploads it as a new product
        /// image, drops the originals from the product's image list, saves the product and asks the
        /// parent to refresh. The user must confirm first, and each image is resized to the
        /// account's maximum upload resolution before layout.
        /// </summary>
        private async Task CombineSelectedImagesExecute()
        {
            // Get the selected images.
            var selectedImages = ProductImagesCollection.Where(i => i.IsSelected).Select(i => i.Image).ToList();

            // Verify that the correct number of images are selected.
            if (selectedImages.Count != 2 && selectedImages.Count != 4)
            {
                await presentation.ShowAlertAsync("Please select 2 or 4 images");
                return;
            }

            if (!await presentation.ShowAlertYesNoAsync("This will combine these images into one.  The original images will be deleted.  Are you sure?")) return;

            using (new BusyHold(this))
            {
                var accountSettings = await auctionServiceClient.GetAccountSettingsAsync(true);
                var originalImage = new ProductImage() { ProductID = ProductDetailsViewModel.Product.ProductID };

                using (WebClient client = new WebClient())
                {
                    var imageBytes = new List<byte[]>();
                    var image = new List<SKBitmap>();

                    // Get each image and download the byte data.
                    for (int i = 0; i < selectedImages.Count; i++)
                    {
                        // Images without a URL are fetched from the address built from the
                        // S3UrlPrefix setting and user name, as in SaveImageToDiskExecute.
                        if (string.IsNullOrEmpty(selectedImages[i].ImageUrl))
                            imageBytes.Add(await client.DownloadDataTaskAsync(ConfigurationManager.AppSettings["S3UrlPrefix"] + auctionServiceClient.Neatoken.ClientUserName.ToLower().Trim() + "/" + selectedImages[i].FileName));
                        else
                            imageBytes.Add(await client.DownloadDataTaskAsync(selectedImages[i].ImageUrl));

                        var bitmap = ImageUtility.ResizeBitmap(SKBitmap.Decode(imageBytes[i]), accountSettings.Images_UploadMaxResolution);
                        image.Add(bitmap);
                    }

                    // Create canvas size.
                    var targetWidth = 0;
                    var targetHeight = 0;
                    var maxWidth = 0;
                    var maxHeight = 0;

                    switch (selectedImages.Count)
                    {
                        case 2:
                            targetWidth = image[0].Width + image[1].Width;
                            targetHeight = Math.Max(image[0].Height, image[1].Height);
                            break;
                        case 4:
                            maxWidth = Math.Max(Math.Max(Math.Max(image[0].Width, image[1].Width), image[2].Width), image[3].Width);
                            maxHeight = Math.Max(Math.Max(Math.Max(image[0].Height, image[1].Height), image[2].Height), image[3].Height);
                            targetWidth = maxWidth * 2;
                            targetHeight = maxHeight * 2;
                            break;
                        default:
                            // The count check at the start keeps this branch from being reached.
                            throw new Exception($"Image count {selectedImages.Count}");
                    }

                    // Create a new canvas.
                    using (SKBitmap bitmap = new SKBitmap(targetWidth, targetHeight))
                    {
                        using (SKCanvas canvas = new SKCanvas(bitmap))
                        {
                            switch (selectedImages.Count)
                            {
                                case 2:
                                    // Both images are top-aligned and the second starts at the
                                    // first's width, so a shorter image leaves blank space below
                                    // it.
                                    canvas.DrawBitmap(image[0], new SKPoint(0, 0));
                                    canvas.DrawBitmap(image[1], new SKPoint(image[0].Width, 0));
                                    break;
                                case 4:
                                    // Each image is centred in its cell by adding half the cell's
                                    // spare width and height, with integer division, to the cell's
                                    // corner. For example, a 600x400 image in the top-right cell
                                    // of 800x600 cells is drawn at (800 + 100, 100) = (900, 100).
                                    var centerImage0OffsetX = Math.Max(maxWidth - image[0].Width, 0) / 2;
                                    var centerImage0OffsetY = Math.Max(maxHeight - image[0].Height, 0) / 2;
                                    var centerImage1OffsetX = maxWidth + Math.Max(maxWidth - image[1].Width, 0) / 2;
                                    var centerImage1OffsetY = Math.Max(maxHeight - image[1].Height, 0) / 2;
                                    var centerImage2OffsetX = Math.Max(maxWidth - image[2].Width, 0) / 2;
                                    var centerImage2OffsetY = maxHeight + Math.Max(maxHeight - image[2].Height, 0) / 2;
                                    var centerImage3OffsetX = maxWidth + Math.Max(maxWidth - image[3].Width, 0) / 2;
                                    var centerImage3OffsetY = maxHeight + Math.Max(maxHeight - image[3].Height, 0) / 2;

                                    canvas.DrawBitmap(image[0], new SKPoint(centerImage0OffsetX, centerImage0OffsetY));
                                    canvas.DrawBitmap(image[1], new SKPoint(centerImage1OffsetX, centerImage1OffsetY));
                                    canvas.DrawBitmap(image[2], new SKPoint(centerImage2OffsetX, centerImage2OffsetY));
                                    canvas.DrawBitmap(image[3], new SKPoint(centerImage3OffsetX, centerImage3OffsetY));
                                    break;
                                default:
                                    throw new Exception($"Image count {selectedImages.Count}");
                            }

                            // Encoded with the account's JPEG quality setting.
                            var jpgBytes = bitmap.Encode(SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality).ToArray();
                            var data = new ProductImageData("jpg", jpgBytes);

                            var newImage = new ProductImage();
                            // The payload's image carries only the ProductID; the returned image
                            // is added to the product's list before the originals are removed.
                            newImage = await auctionServiceClient.UploadProductImageAsync(new UploadImagePayload { Image = originalImage, Data = data });
                            ProductDetailsViewModel.Product.Images.Value.Add(newImage);
                        }
                    }
                }

                // Remove the combined images.
                foreach (var image in selectedImages)
                {
                    ProductDetailsViewModel.Product.Images.Value.Remove(image);
                }

                await auctionServiceClient.UpdateProductAsync(ProductDetailsViewModel.Product, false, false);
                await SuggestParentRefreshAsync();
            }
        }

        /// <summary>
        /// Writes the new status onto the listing in memory and saves the listing's whole product;
        /// every SetListingStatusTo command runs through here.
        /// </summary>
        private async Task ChangeListingStatusAsync(Listing listing, ListingStatus listingStatus)
        {
            using (new BusyHold(this))
            {
                listing.ListingStatus = listingStatus;
                await auctionServiceClient.UpdateProductAsync(listing.Product.Value, false, false);
                await SuggestParentRefreshAsync();
            }
        }

        /// <summary>
        /// The prompt opens with the current external ID; a null result leaves the listing
        /// untouched. Unlike status changes, the third UpdateProductAsync argument is true here.
        /// </summary>
        private async Task OverrideExternalIDForListingAsync(Listing listing)
        {
            var result = presentation.ShowTextboxPrompt("Override External ID", "Please enter a new value for the external ID.  (You should only change this if you know what you are doing.)", listing.ExternalListingID);
            if (result != null)
            {
                using (new BusyHold(this))
                {
                    listing.ExternalListingID = result;
                    await auctionServiceClient.UpdateProductAsync(listing.Product.Value, false, true);
                    await SuggestParentRefreshAsync();
                }
            }
        }

        /// <summary>
        /// Prompts with the current AdditionalDetails as default text. The service is called only
        /// for a non-null answer on a Listed listing; otherwise nothing happens and no alert is
        /// shown.
        /// </summary>
        private async Task AddAdditionalDetailsOnSGWExecute(Listing listing)
        {
            var result = presentation.ShowTextboxPrompt("Add Additional Details for SGW Listing", "Please enter any additional details for this listing.", AdditionalDetails);
            var message = string.Empty;
            if (result != null && listing.ListingStatus == ListingStatus.Listed)
            {
                using (new BusyHold(this))
                {
                    // ExternalListingID is parsed as an int, so a non-numeric ID throws
                    // FormatException here.
                    var success = await auctionServiceClient.AddAdditionalDetailsSGWAsync(listing.ListingID, int.Parse(listing.ExternalListingID), result);

                    // Only the exact reply "Success" counts as success; any other reply gives the
                    // error alert.
                    if (success == "Success")
                    {
                        message = "The marketplace description details have been updated!";
                    }
                    else
                    {
                        message = "An error occurred while updating the marketplace description.";
                    }
                }
                await presentation.ShowAlertAsync(message);
            }
        }

        /// <summary>
        /// Each SGW command awaits the service call, then shows a fixed confirmation inside the
        /// busy hold; failures are not caught in these methods.
        /// </summary>
        private async Task ReplaceAllImagesOnSGWAsync(Listing listing)
        {
            using (new BusyHold(this))
            {
                await auctionServiceClient.ReplaceAllImagesOnSGW(listing, listing.Product.Value);
                await presentation.ShowAlertAsync("Done");
            }
        }

        private async Task ReAddAllImagesOnSGWAsync(Listing listing)
        {
            using (new BusyHold(this))
            {
                await auctionServiceClient.ReAddAllImagesOnSGW(listing, listing.Product.Value);
                await presentation.ShowAlertAsync("Done");
            }
        }

        private async Task RecycleOnSGWAsync(Listing listing)
        {
            using (new BusyHold(this))
            {
                // The recycle request is always sent with "n/a" and false as its last two
                // arguments.
                await auctionServiceClient.RecycleOnSGWAsync(listing, "n/a", false);
                await presentation.ShowAlertAsync("Done");
            }
        }
    }
}
