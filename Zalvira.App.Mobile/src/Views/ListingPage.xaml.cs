/*
 * Runs the listing screen: on each appearance it starts the view model's data load, shows or hides
 * the search bars and image button according to the scanner settings, and subscribes to the shared
 * barcode reader until the page disappears. Each scan is first parsed as an auction item barcode.
 * If that fails, and the client's token lists the Auction module, the raw text is looked up
 * through the service instead. Either path sets the view model's barcode text and then calls
 * ScanItemAsync.
 */
using System;
using Zalvira.UI;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.WCF.Auction.Biz;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingPage : ContentPage
    {
        /// <summary>
        /// Resolved once in the constructor and reused for every subscribe and unsubscribe pair.
        /// </summary>
        private readonly IBarcodeReader barcodeReader;
        private readonly ISettings settings;

        public ListingPage()
        {
            InitializeComponent();

            this.barcodeReader = DependencyService.Get<IBarcodeReader>();
            this.settings = DependencyService.Get<ISettings>();
        }

		/// <summary>
		/// LoadDataAsync is not awaited, so the visibility setup and event subscription run while
		/// the load is still in progress.
		/// </summary>
		protected override void OnAppearing()
		{
            ((ListingViewModel)this.BindingContext).LoadDataAsync();

            // Bluetooth mode is checked first, so it wins when both flags are set. With neither
            // flag set, both the search bar and the image button are shown.
            if(this.settings.BluetoothScannerMode)
            {
                this._listingSearchBar.IsVisible = true;
                this._listingSearchBar_ManualEntry.IsVisible = false;
                this._listingPageImageButton.IsVisible = false;
            }
            else if(this.settings.ManualEntryMode)
            {
                this._listingSearchBar.IsVisible = false;
                this._listingSearchBar_ManualEntry.IsVisible = true;
                this._listingPageImageButton.IsVisible = true;
            }
            else
            {
                this._listingSearchBar.IsVisible = true;
                this._listingSearchBar_ManualEntry.IsVisible = false;
                this._listingPageImageButton.IsVisible = true;
            }

            // Paired with the removal in OnDisappearing, so the handler is attached once per
            // appearance and scans are ignored while the page is hidden.
            this.barcodeReader.BarcodeRead += this.BarcodeReader_BarcodeRead;

            base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
            this.barcodeReader.BarcodeRead -= this.BarcodeReader_BarcodeRead;
            base.OnDisappearing();
		}

		private async void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            var viewModel = (ListingViewModel)this.BindingContext;

            // A failed parse only reaches the service lookup when a token exists and includes the
            // Auction module; otherwise the scan is dropped.
            if(Zalvira.Biz.Barcodes.AuctionItemBarcode.TryParse(e.Barcode, out var barcode))
            {
                viewModel.ItemBarcodeText = ((Zalvira.Biz.Barcodes.AuctionBarcode)barcode).Value;

                await viewModel.ScanItemAsync(this, barcode);
            }
            else if(viewModel.AuctionServiceClient.Neatoken != null && viewModel.AuctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(WCF.Core.AppModuleType.Auction))
            {
                var item = await viewModel.AuctionServiceClient.GetItemAsync(e.Barcode);

                // An unknown barcode returns null from the lookup and leaves the view model
                // unchanged.
                if(item != null)
                {
                    viewModel.ItemBarcodeText = ((Zalvira.Biz.Barcodes.AuctionBarcode)item.Barcode).Value;

                    await viewModel.ScanItemAsync(this, item.Barcode);
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = (ListingViewModel)this.BindingContext;

            // In NewItem state, back returns the page to Default instead of leaving it; returning
            // true consumes the press.
            if(viewModel.ListingViewModelState == ListingViewModelState.NewItem)
            {
                viewModel.BackCommand.Execute();

                return true;
            }

            return base.OnBackButtonPressed();
        }
    }
}
