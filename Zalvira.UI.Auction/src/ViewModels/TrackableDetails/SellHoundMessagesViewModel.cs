/*
 * Shows the SellHound message thread for one product and lets the user post to it. Loading goes
 * through OnLoadDataAsync: it prepares the SellHound service on the auction client, then fetches
 * messages by the product's SellHoundID on a background task and publishes them, newest first,
 * through the NotifyTask the view binds to. Sending posts NewMessage, clears it only when the
 * service reports success, and reloads the thread either way. The NewMessage setter keeps
 * SendEnabled in step, and the copy commands put one message's date, text or sender on the
 * clipboard.
 */
using Zalvira.TP.SellHound;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Shipping;
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    public class SellHoundMessagesViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;

        private Product _Product;
        public Product Product
        {
            get => _Product;
            set => SetProperty(ref _Product, value);
        }

        private SellHoundMessage _SelectedSellHoundMessage;
        public SellHoundMessage SelectedSellHoundMessage
        {
            get => _SelectedSellHoundMessage;
            set
            {
                SetProperty(ref _SelectedSellHoundMessage, value);
            }
        }

        /// <summary>
        /// Starts as an empty instance made in the constructor; OnLoadDataAsync hands each new
        /// fetch to this same instance through WatchTaskAsync instead of assigning a new one.
        /// </summary>
        private NotifyTask<System.Collections.ObjectModel.ObservableCollection<SellHoundMessage>> _SellHoundMessageResults;
        public NotifyTask<System.Collections.ObjectModel.ObservableCollection<SellHoundMessage>> SellHoundMessageResults
        {
            get => _SellHoundMessageResults;
            set => SetProperty(ref _SellHoundMessageResults, value);
        }

        private bool _SendEnabled;
        public bool SendEnabled
        {
            get => _SendEnabled;
            set => SetProperty(ref _SendEnabled, value);
        }

        private string _NewMessage;
        public string NewMessage
        {
            get => _NewMessage;
            set
            {
                SetProperty(ref _NewMessage, value);
                // Recomputed on every set, so null or "" gives false and "hi" gives true; the
                // clear after a successful send therefore turns SendEnabled off again.
                SendEnabled = !String.IsNullOrEmpty(_NewMessage);
            }
        }

        // Commands
        public AsyncCommand RefreshMessages { get; }
        public AsyncCommand SendMessage { get; }

        public RelayCommand CopyDate { get; }
        public RelayCommand CopyMessage { get; }
        public RelayCommand CopyUsername { get; }

        public SellHoundMessagesViewModel(Product product, IAuctionServiceClient auctionServiceClient, IPresentation presentation)
        {
            this.Product = product ?? throw new ArgumentNullException(nameof(product));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));


            // Refresh uses the same load path as the initial load, so it gets the same busy
            // marking and error alert.
            this.RefreshMessages = new AsyncCommand(async () =>
            {
                await OnLoadDataAsync();
            });

            this.SendMessage = new AsyncCommand(SendMessageExecuteAsync);

            // The date is converted to local time before it becomes text; each copy command casts
            // its parameter to SellHoundMessage.
            CopyDate = new RelayCommand(param => SetClipboard((param as SellHoundMessage).DateRecorded.ToLocalTime()));
            CopyMessage = new RelayCommand(param => SetClipboard((param as SellHoundMessage).Message));
            CopyUsername = new RelayCommand(param => SetClipboard((param as SellHoundMessage).Sender));

            this.SellHoundMessageResults = new NotifyTask<System.Collections.ObjectModel.ObservableCollection<SellHoundMessage>>();
        }

        protected override async Task OnLoadDataAsync()
        {

            // An exception from service creation or from the fetch that reaches this try is shown
            // as an alert with the product ID and the exception message, and is not rethrown.
            try
            {
                // The view model is marked busy for the whole load, and the hold is disposed on
                // exit even when an exception leaves the block.
                using (new ViewModel.BusyHold(this))
                {
                    // Attempt to ensure service is loaded, may have to do it again ..
                    await this.auctionServiceClient.CreateSellHoundService();

                    // The fetch and sort run on a thread-pool thread via Task.Run, and the
                    // NotifyTask reports that task's state to the view.
                    await this.SellHoundMessageResults.WatchTaskAsync(Task.Run(async () =>
                    {
                        var messages = await auctionServiceClient.GetSellHoundMessages(Product.SellHoundID);

                        // A null reply becomes an empty collection; otherwise messages are sorted
                        // by DateRecorded descending, so messages at 09:00 and 10:00 are listed
                        // 10:00 first.
                        var result = messages == null ?
                        new System.Collections.ObjectModel.ObservableCollection<SellHoundMessage>() :
                        new System.Collections.ObjectModel.ObservableCollection<SellHoundMessage>(messages).OrderByDescending(m => m.DateRecorded).ToObservableCollection();

                        return result;
                    }));
                }

            }
            catch (Exception e)
            {
                await presentation.ShowAlertAsync($"An error has occurred while attemping to retrieve SellHound Message for Product {Product.ProductID}. If this error persists please contact Belrifen support.\n{e.Message}");
            }
        }

        private async Task SendMessageExecuteAsync()
        {
            // Empty text sends nothing and also skips the reload.
            if (!String.IsNullOrEmpty(this.NewMessage))
            {
                var result = await auctionServiceClient.SendSellHoundMessage(this.Product.SellHoundID, NewMessage);
                
                // On a false result the typed text is kept, so the user can send it again.
                if(!result)
                {
                    await presentation.ShowAlertAsync("Message delivery failed, please try again. If the issue persists, please contact support.");
                }
                else
                {
                    this.NewMessage = string.Empty;
                }
                // The thread reloads after success and after failure, so it shows what the server
                // actually holds.
                await OnLoadDataAsync();
            }
        }

        private void SetClipboard(Object param)
        {
            // A null parameter passes null text to the clipboard call.
            Clipboard.SetTextAsync(param?.ToString());
        }

    }
}
