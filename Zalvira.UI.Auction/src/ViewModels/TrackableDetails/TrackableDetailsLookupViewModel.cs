/*
 * Looks up one item from a search string and shows a read-only TrackableDetailsViewModel for it.
 * ExecuteSearch starts the product query and the order-item query together with the same
 * InventoryQuery and uses only the first element of each list. An order-item match is preferred
 * over a product match; either way the product is fetched again by ID, the child's ErrorOccurred
 * is forwarded to this view model, and the child loads its own data. When neither query returns
 * anything, TrackableDetailsViewModel stays null.
 */
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Categories;
using Zalvira.WCF.Shipping;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    public class TrackableDetailsLookupViewModel : ViewModel
    {
        // Service Dependency
        private readonly IAuctionServiceClient auctionServiceClient;
        /// <summary>
        /// These services are not used here directly; they are passed on to each
        /// TrackableDetailsViewModel that a search creates.
        /// </summary>
        private readonly ICategoryTree categoryTree;

        private readonly IPresentation presentation;
        private readonly IAppstate appstate;

        private readonly IXamlPrinter xamlPrinter;

        // Data Properties

        private String _SearchQuery;
        public String SearchQuery
        {
            get => _SearchQuery;
            set
            {
                SetProperty(ref _SearchQuery, value);
            }
        }

        private TrackableDetailsViewModel _TrackableDetailsViewModel;
        public TrackableDetailsViewModel TrackableDetailsViewModel
        {
            get => _TrackableDetailsViewModel;
            private set => SetProperty(ref _TrackableDetailsViewModel, value);
        }

        //// Commands

        public AsyncCommand Search { get; }

        public RelayCommand ClearBarcode { get; }

        // Constructor

        public TrackableDetailsLookupViewModel(
            IAuctionServiceClient auctionServiceClient,
            ICategoryTree categoryTree,
            IPresentation presentation,
            IAppstate appstate,
            IXamlPrinter xamlPrinter)
        {
            this.auctionServiceClient = auctionServiceClient;
            this.categoryTree = categoryTree;
        
            this.presentation = presentation;
            this.appstate = appstate;

            this.xamlPrinter = xamlPrinter;

            // The predicate lets Search run only while SearchQuery is non-empty.
            this.Search = new AsyncCommand(ExecuteSearch, () => !String.IsNullOrEmpty(SearchQuery));
            // Setting SearchQuery to null also makes the Search predicate false.
            this.ClearBarcode = new RelayCommand(() => SearchQuery = null);
        }

        // Execute Methods

        private async Task ExecuteSearch()
        {
            using (new BusyHold(this))
            {
                // Cleared first so an earlier result is not shown during the search, and nothing
                // is shown when neither query matches.
                this.TrackableDetailsViewModel = null;

                var iq = new InventoryQuery { SearchQuery = SearchQuery };

                // Neither task is awaited yet, so the product and order-item calls run at the same
                // time.
                Task<List<Product>> productsTask = this.auctionServiceClient.GetProductsAsync(
                    ProductFilterMode.All,
                    iq,
                    0, 1);

                Task<List<OrderItem>> orderItemsTask = this.auctionServiceClient.GetOrderItemsAsync(
                    OrderItemFilterMode.All,
                    iq,
                    0, 1,
                    false);

                // Awaited in order, so a failure in the product call surfaces before the
                // order-item result is read.
                var products = await productsTask;
                var orderItems = await orderItemsTask;

                // When both queries match, the order item wins and the product list is ignored.
                if (orderItems.Count > 0)
                {
                    // The product ID is reached through the order item's listing, and the full
                    // product is fetched by that ID.
                    Product product = await this.auctionServiceClient.GetProductAsync(orderItems[0].Listing.Value.Product.Value.ProductID);

                    // This overload also takes the order and order-item IDs, the printer, and
                    // showPII false.
                    this.TrackableDetailsViewModel = new TrackableDetailsViewModel(
                        this.auctionServiceClient, this.categoryTree,
                        product, orderItems[0].OrderID, orderItems[0].OrderItemID,
                        this.presentation,
                        this.appstate,
                        readOnly: true,
                        this.xamlPrinter,
                        showPII: false);
                    // Errors raised by the child are re-raised through this view model's own
                    // ErrorOccurred.
                    this.TrackableDetailsViewModel.ErrorOccurred += this.RaiseErrorOccurredEvent;

                    await this.TrackableDetailsViewModel.LoadDataAsync();
                }
                else if (products.Count > 0)
                {
                    // The product from the search list is not used directly; it is fetched again
                    // by its ID.
                    Product product = await this.auctionServiceClient.GetProductAsync(products[0].ProductID);

                    // This overload takes no order IDs, printer or showPII argument.
                    this.TrackableDetailsViewModel = new TrackableDetailsViewModel(
                        this.auctionServiceClient, this.categoryTree,
                        product,
                        this.presentation,
                        this.appstate,
                        readOnly: true);
                    this.TrackableDetailsViewModel.ErrorOccurred += this.RaiseErrorOccurredEvent;

                    // The child loads inside the busy hold, so this view model stays busy until
                    // the child has finished loading.
                    await this.TrackableDetailsViewModel.LoadDataAsync();
                }
            }
        }
    }
}
