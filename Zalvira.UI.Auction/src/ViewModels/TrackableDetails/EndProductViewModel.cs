/*
 * Ends a product through the auction service and stores a private note on it.
 * CompleteEndProductAsync ends the product, writes PrivateDescription onto the product the service
 * returns and updates it. It then asks the parent to refresh, alerts the user and closes the
 * dialog. Cancel closes with true, while success closes with false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.ComponentModel.DataAnnotations;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    public class EndProductViewModel : DialogViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        private readonly IPresentation presentation;

        public override string DialogTitle => "End product";

        private Product _Product; 

        public Product Product
        {
            get { return _Product; }
            set { SetProperty(ref _Product, value); }
        }

        #region Item Receiving Inputs

        private string _PrivateDescription;

        [MaxLength(5000, ErrorMessage ="Private description cannot exceed 1000 characters")]
        public string PrivateDescription
        {
            get { return _PrivateDescription; }
            set
            {
                SetPropertyAndValidate(ref _PrivateDescription, value);
            }
        }

        #endregion Item Receiving Inputs

        public AsyncCommand CompleteEndProduct { get; set; }

        public ICommand Cancel { get; }

        #region Constructor

        public EndProductViewModel(Product product, IAuctionServiceClient auctionServiceClient, IPresentation presentation)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new System.ArgumentNullException(nameof(auctionServiceClient));

            this.presentation = presentation ?? throw new System.ArgumentNullException(nameof(presentation));

            Product = product ?? throw new ArgumentNullException(nameof(product));

            CompleteEndProduct = new AsyncCommand(CompleteEndProductAsync);


            Cancel = new RelayCommand(() => OnCloseDialogRequest(true));
        }
        #endregion

        private async Task CompleteEndProductAsync()
        {
            try
            {
                // The busy hold sits inside the try, so it is released before any error alert is
                // shown.
                using (new BusyHold(this))
                {
                    // The reason is always UnknownOrOtherValue. The returned product replaces the
                    // local one, so the update below carries its ended state along with the note
                    // rather than sending the old copy.
                    Product = await auctionServiceClient.EndProductAsync(Product.ProductID, EndListingReasons.UnknownOrOtherValue);

                    Product.PrivateDescription = PrivateDescription;
                    Product = await auctionServiceClient.UpdateProductAsync(Product);

                    await SuggestParentRefreshAsync();

                    await presentation.ShowAlertAsync("Your product has been ended");
                    OnCloseDialogRequest(false);
                } //end "using BusyHold"
            }
            catch(Exception ex)
            {
                // An error whose message contains "Item has bids" is reported and swallowed, and
                // the dialog stays open. Any other error is reported and rethrown with a bare
                // throw, so its stack trace is kept.
                if(ex.Message.Contains("Item has bids"))
                {
                    await presentation.ShowAlertAsync("This product cannot be ended at this time because it has bids. Please retract all bids first and try again.");
                }
                else
                {
                    await presentation.ShowAlertAsync("Could not end the product.");
                    throw;
                }
            }
        }
    }
}
