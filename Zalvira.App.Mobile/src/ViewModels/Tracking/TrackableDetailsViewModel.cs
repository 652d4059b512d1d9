/*
 * Shows details for a scanned item or container. Barcodes come from the reader event, the camera
 * command or manual entry, and all of them end up in ScanTrackableAsync. That method clears the
 * previous result and then tries, in order, an item barcode, a container barcode, and finally a
 * raw item lookup if the Receiving module is installed. The entry mode is chosen once in the
 * constructor; later settings changes only raise property notifications. BarcodeScanTask lets
 * callers await the latest reader-triggered scan.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Container = Zalvira.WCF.Auction.Biz.Container;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile.ViewModels.Tracking
{
    public class TrackableDetailsViewModel : ViewModelBase_BarcodeReader
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentationService presentationService;
        private readonly ISoundPlayer soundPlayer;
        private readonly ISettings settings;

        private Item _Item;
        private OrderItem _OrderItem;
        private Container _Container;
        private string _TrackableBarcode;
        private string _ImageURL;
        private string _ShelvedBy;
        private string _PhotographedBy;
        private decimal _UnitWeight;
        private bool _UnitWeightVisible;

        public TrackableDetailsViewModel(IAuctionServiceClient auctionServiceClient, IPresentationService presentationService, ISettings settings, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader)
            : base(barcodeReader, presentationService, settings, auctionServiceClient)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));

            // Only the mode flags are re-announced; the commands and ItemManualEntry built below
            // are not rebuilt when settings change.
            this.settings.PropertyChanged += (p, e) =>
            {
                if (e.PropertyName == nameof(ISettings.BluetoothScannerMode) || e.PropertyName == nameof(ISettings.ManualEntryMode))
                {
                    NotifyPropertyChanged(nameof(BluetoothScannerMode));
                    NotifyPropertyChanged(nameof(ManualEntryMode));
                    NotifyPropertyChanged(nameof(BarcodeEntryMode));
                }
            };

            // The settings at construction decide which command and manual-entry model exist for
            // the lifetime of this view model.
            if (!this.BluetoothScannerMode)
            {
                StartCameraScanCommand = new AsyncCommand(this.StartTrackableCameraScanCommandExecuteAsync);

                if (this.ManualEntryMode)
                {
                    // Both callbacks run the same scan on the entered barcode value.
                    ItemManualEntry = new ManualEntryBarcodeViewModel(
                        async (sender, barcode) => await ScanTrackableAsync(barcode.Value),
                        async (sender, barcode) => await ScanTrackableAsync(barcode.Value),
                        null,
                        false);
                }
            }
            else //Bluetooth scanner mode
            {
                // Bluetooth mode gets a no-op command so bindings still have a non-null command.
                StartCameraScanCommand = new AsyncCommand(() => Task.CompletedTask);
            }

            // Authentication runs without being awaited. Until Neatoken is set, the Receiving
            // fallback in ScanTrackableAsync is skipped.
            if (auctionServiceClient.Neatoken == null)
            {
                Task.Run(() => auctionServiceClient.TryAuthenticateAsync());
            }
        }

        public AsyncCommand StartCameraScanCommand { get; }
        public bool BarcodeEntryMode { get { return !this.settings.ManualEntryMode && !this.settings.BluetoothScannerMode; } } //Barcode entry mode is on by default if manual entry and BT scanning are both disabled
        public bool ManualEntryMode { get { return this.settings.ManualEntryMode; } }
        public bool BluetoothScannerMode { get { return this.settings.BluetoothScannerMode; } }
        public ManualEntryBarcodeViewModel ItemManualEntry { get; set; }
        public Item Item { get { return _Item; } private set { this.SetProperty(ref _Item, value, nameof(Item)); } }
        public OrderItem OrderItem { get { return _OrderItem; } private set { this.SetProperty(ref _OrderItem, value, nameof(OrderItem)); } }
        public Container Container { get { return _Container; } private set { this.SetProperty(ref _Container, value, nameof(Container)); } }
        /// <summary>
        /// Stored in upper case, so "ab12" becomes "AB12"; a null value throws in ToUpper.
        /// </summary>
        public string TrackableBarcode { get { return _TrackableBarcode; } set { this.SetProperty(ref _TrackableBarcode, value.ToUpper(), nameof(TrackableBarcode)); } }
        public string ImageURL { get { return _ImageURL; } private set { this.SetProperty(ref _ImageURL, value, nameof(ImageURL)); } }
        public string ShelvedBy { get { return _ShelvedBy; } private set { this.SetProperty(ref _ShelvedBy, value, nameof(ShelvedBy)); } }
        public string PhotographedBy { get { return _PhotographedBy; } private set { this.SetProperty(ref _PhotographedBy, value, nameof(PhotographedBy)); } }
        public decimal UnitWeight { get { return this._UnitWeight; } set { SetProperty(ref _UnitWeight, value, nameof(UnitWeight)); } }
        public bool UnitWeightVisible { get { return this._UnitWeightVisible; } set { SetProperty(ref _UnitWeightVisible, value, nameof(UnitWeightVisible)); } }

        /// <summary>
        /// Null until the first reader event, so BarcodeScanTask can be read only after a scan has
        /// arrived through the reader.
        /// </summary>
        private TaskCompletionSource<object> tcsBarcodeScan;
        public Task BarcodeScanTask => this.tcsBarcodeScan.Task;

        /// <summary>
        /// Each read creates a new completion source before awaiting, so BarcodeScanTask always
        /// refers to the most recent scan. Being async void, a rethrown exception goes to the
        /// synchronization context instead of a caller.
        /// </summary>
        protected override async void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            var tcs = new TaskCompletionSource<object>();
            this.tcsBarcodeScan = tcs;
            try
            {
                await this.ScanTrackableAsync(e.Barcode);
                tcs.SetResult(null);
            }
            catch (Exception ex)
            {
                tcs.SetException(ex);
                throw;
            }
        }

        private async Task ScanTrackableAsync(string barcode)
        {
            try
            {
                using (new BusyHold(this))
                {
                    // Every display field is reset before parsing, so an invalid or failed scan
                    // leaves no data from the previous barcode.
                    TrackableBarcode = barcode;
                    Item = null;
                    OrderItem = null;
                    Container = null;
                    ImageURL = null;
                    ShelvedBy = null;
                    PhotographedBy = null;
                    UnitWeight = 0.00M;
                    UnitWeightVisible = false;

                    // The order matters: a value that parses as an item barcode never reaches the
                    // container or raw-lookup branches.
                    if (AuctionItemBarcode.TryParse(barcode, out AuctionItemBarcode itemBarcode))
                    {
                        var item = await auctionServiceClient.GetItemAsync(itemBarcode);

                        ImageURL = SetTempUriForImageView(item.Product.Images.Value.FirstOrDefault());
                        // UnitWeight is set early but made visible only at the end, once the whole
                        // lookup has succeeded.
                        UnitWeight = item.Product.UnitWeight;

                        var activityLog = await auctionServiceClient.GetActivityLogAsync(item);
                        // ShelvedBy and PhotographedBy are cleared at the top of the scan, so
                        // a log without these actions leaves them empty.
                        ShelvedBy = activityLog.Find(UserActivityItem.Actions.ToteSorted)?.Username;
                        PhotographedBy = activityLog.Find(UserActivityItem.Actions.Photographed)?.Username;

                        // Order items are looked up only for products with listings. Otherwise
                        // OrderItem stays null.
                        if (item.Product.Listings.Value.Count > 0)
                        {
                            var orderItems = await auctionServiceClient.GetOrderItemsAsync(OrderItemFilterMode.All, new InventoryQuery() { SearchQuery = item.Barcode.Value }, 0, int.MaxValue, false);
                            // Takes the order item with the highest OrderID, or null if the search
                            // finds none.
                            OrderItem = orderItems.OrderBy(oi => oi.OrderID).LastOrDefault();
                        }

                        // Item is assigned after the other details, so views bound to it see the
                        // rest already filled.
                        Item = item;
                        UnitWeightVisible = UnitWeight > 0.00M;
                    }
                    else if (AuctionContainerBarcode.TryParse(barcode, out AuctionContainerBarcode containerBarcode))
                    {
                        var container = await auctionServiceClient.GetContainerAsync(containerBarcode, false);
                        var activityLog = await auctionServiceClient.GetActivityLogAsync(container);

                        // For containers, only the first Sorted entry in log order supplies
                        // ShelvedBy; PhotographedBy stays cleared.
                        this.ShelvedBy = activityLog.FirstOrDefault(a => a.Action == UserActivityContainer.Actions.Sorted)?.Username;

                        Container = container;
                    }
                    else if (auctionServiceClient.Neatoken != null && auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(WCF.Core.AppModuleType.Receiving))
                    {
                        var item = await auctionServiceClient.GetItemAsync(barcode);
                        if (item != null)
                        {
                            ImageURL = SetTempUriForImageView(item.Product.Images.Value.FirstOrDefault());
                            UnitWeight = item.Product.UnitWeight;

                            var activityLog = await auctionServiceClient.GetActivityLogAsync(item);
                            ShelvedBy = activityLog.Find(UserActivityItem.Actions.ToteSorted)?.Username;
                            PhotographedBy = activityLog.Find(UserActivityItem.Actions.Photographed)?.Username;

                            if (item.Product.Listings.Value.Count > 0)
                            {
                                var orderItems = await auctionServiceClient.GetOrderItemsAsync(OrderItemFilterMode.All, new InventoryQuery() { SearchQuery = item.Barcode.Value }, 0, int.MaxValue, false);
                                OrderItem = orderItems.OrderBy(oi => oi.OrderID).LastOrDefault();
                            }

                            Item = item;
                            UnitWeightVisible = UnitWeight > 0.00M;
                        }
                        else
                        {
                            // A raw lookup that returns null is treated the same as an unparseable
                            // barcode.
                            soundPlayer.PlaySound(Properties.Resources.InvalidBarcode);
                            await this.presentationService.ShowAlertAsync("", $"{barcode} is not a valid item barcode.");
                        }
                    }
                    else
                    {
                        soundPlayer.PlaySound(Properties.Resources.InvalidBarcode);
                        await this.presentationService.ShowAlertAsync("", $"{barcode} is not a valid item barcode.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown. The fields cleared at the top stay cleared, so no
                // partial result from this scan remains.
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error has occurred while attempting to pull the trackable details. If the issue persists, please contact Neatoscan support!");
            }
        }

        private async Task StartTrackableCameraScanCommandExecuteAsync()
        {
            // The camera scanner checks candidates with AuctionTrackableBarcode.IsValid, and a
            // null or empty result skips the scan.
            var barcode = await this.presentationService.NavigateToCameraBarcodeScannerAsync(AuctionTrackableBarcode.IsValid);
            if (!string.IsNullOrEmpty(barcode))
            {
                await ScanTrackableAsync(barcode);
            }
        }
    }
}
