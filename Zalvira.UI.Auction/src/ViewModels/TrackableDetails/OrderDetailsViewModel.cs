/*
 * Loads and exposes one order for the order tab of a details view. Of the constructor arguments,
 * only the order ID and the service client are kept. OnLoadDataAsync fetches the order by that ID
 * while holding a BusyHold on this view model, then publishes it through Order, which stays null
 * until the fetch completes.
 */
using System;
using System.Threading.Tasks;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    /// <summary>
    /// The order tab of the details dialog: the order that holds the viewed order item, loaded on
    /// LoadDataAsync.
    /// </summary>
    public class OrderDetailsViewModel : ViewModel
    {
        private readonly int orderID;
        private readonly IAuctionServiceClient auctionServiceClient;

        public OrderDetailsViewModel(int orderID, int orderItemID, IAuctionServiceClient auctionServiceClient, IPresentation presentation, IAppstate appstate, IXamlPrinter xamlPrinter, bool readOnly, bool showPII)
        {
            // Stored as given; zero or an unknown ID is only met when GetOrderAsync runs.
            this.orderID = orderID;
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
        }

        private Order _Order;
        public Order Order
        {
            get => _Order;
            private set => SetProperty(ref _Order, value);
        }

        protected override async Task OnLoadDataAsync()
        {
            // The using block disposes the hold even if the fetch throws, and in that case Order
            // keeps its previous value.
            using (new BusyHold(this))
            {
                Order = await auctionServiceClient.GetOrderAsync(orderID);
            }
        }
    }
}
