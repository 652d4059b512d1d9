/*
 * Drives the pack-orders screen: an order item barcode is resolved to its order, the order's item
 * statuses are checked, and when packing is allowed the items are shown as PackOrderItemViewModel
 * rows and the pack command becomes usable. Scans arrive from the hardware reader through
 * BarcodeReader_BarcodeRead, from manual entry through ScanTrackableAsync, or from the camera
 * through ScanTrackableWithCamera. The first two share HandleTrackableBarcode, which refuses
 * overlapping scans and writes a scan log entry, and all three paths end in ProcessScan.
 * ProcessScan sets ReadyToPack, PackOrderVisible and PackOrderItemViewModels, and
 * PackOrderCommandExecute later uses PackingEntryBarcode to fetch the same order again and mark it
 * packed.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.Models;
using Zalvira.Biz.Barcodes;
using MivoTec.Common.Auction;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.UI.Commands;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    using Resources = Zalvira.App.Mobile.Properties.Resources;

    /// <summary>
    /// Inherits from the barcode-reader base, which raises BarcodeReader_BarcodeRead and supplies
    /// members used below such as ShowScanBlockingMessageAsync and IsShowingStopMessage.
    /// </summary>
    public class PackOrdersViewModel : ViewModelBase_BarcodeReader
    {
        private readonly IPresentationService presentationService;
        private readonly IAppstate appState;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ISoundPlayer soundPlayer;
        private readonly IBarcodeReader barcodeReader;
        private readonly ISettings settings;
        private readonly IScanLog scanLog;

        /// <summary>
        /// Stays null until a scan succeeds, and is set back to null when a scan shows that the
        /// order can't be packed.
        /// </summary>
        private ObservableCollection<PackOrderItemViewModel> _Results = null;
        /// <summary>
        /// Gets the pack order item view models.
        /// </summary>
        /// <value>The pack order item view models.</value>
        public ObservableCollection<PackOrderItemViewModel> PackOrderItemViewModels
        {
            get => this._Results;
            private set
            {
                // The old collection is captured before SetProperty replaces it, so its rows can
                // be unhooked; otherwise the replaced rows would keep raising
                // Result_PropertyChanged on this view model.
                var oldValue = this._Results;
                // Handlers are rewired only when SetProperty reports a change.
                if (this.SetProperty(ref this._Results, value))
                {
                    //Remove the old Event Handlers
                    if (oldValue != null)
                    {
                        foreach (PackOrderItemViewModel result in oldValue)
                        {
                            result.PropertyChanged -= this.Result_PropertyChanged;
                        }
                    }

                    //Add the new event handlers
                    if (this._Results != null)
                    {
                        foreach (PackOrderItemViewModel result in this._Results)
                        {
                            result.PropertyChanged += this.Result_PropertyChanged;
                        }
                    }
                    // These properties are computed from the collection, so they are raised again
                    // whenever it is swapped, including when it is set to null.
                    this.NotifyPropertyChanged(nameof(this.SelectionSummaryText));
                    this.NotifyPropertyChanged(nameof(this.HasSelectedResults));
                    this.NotifyPropertyChanged(nameof(this.HasMultipleResults));
                }
            }
        }

        public string SelectionSummaryText
        {
            get
            {
                // Returns null when there is no collection or nothing is selected; 3 selected rows
                // give "3 orders selected".
                if (this.PackOrderItemViewModels == null) return null;

                int count = this.PackOrderItemViewModels.Count(x => x.IsSelected);
                if (count == 0)
                {
                    return null;
                }
                else if (count == 1)
                {
                    return "1 order selected";
                }
                else
                {
                    return $"{count} orders selected";
                }
            }
        }

        /// <summary>
        /// Gets barcode scanning entry mode (opposed to other entry modes, such as Manual or Bluetooth).
        /// </summary>
        /// <remarks>For now, this is equivalent to the default behavior of the app.</remarks>
        public bool BarcodeEntryMode => (!settings.ManualEntryMode && !settings.BluetoothScannerMode);

        /// <summary>
        /// Read from settings on every get; the settings handler in the constructor raises these
        /// names again when they change.
        /// </summary>
        public bool ManualEntryMode => settings.ManualEntryMode;
        public bool BluetoothScannerMode => settings.BluetoothScannerMode;

        public bool HasSelectedResults
        {
            get
            {
                ObservableCollection<PackOrderItemViewModel> viewModels = this.PackOrderItemViewModels;
                if (viewModels == null) return false;
                else return viewModels.Count(x => x.IsSelected) > 0;
            }
        }

        /// <summary>
        /// When the collection is null the lifted comparison null &gt; 1 is false, so this yields
        /// false.
        /// </summary>
        public bool HasMultipleResults => this.PackOrderItemViewModels?.Count > 1;

        /// <summary>
        /// Created only when the constructor finds manual entry mode on and Bluetooth mode off;
        /// null otherwise.
        /// </summary>
        public ManualEntryBarcodeViewModel PackingManualEntry { get; }


        /// <summary>
        /// Set by each scan path before ProcessScan runs; PackOrderCommandExecute and the
        /// order-not-found message both read it later, so it must hold the last scanned item.
        /// </summary>
        private AuctionItemBarcode _PackingEntryBarcode;
        /// <summary>
        /// Gets the current AuctionItemBarcode being packed.
        /// </summary>
        public AuctionItemBarcode PackingEntryBarcode
        {
            get => this._PackingEntryBarcode;
            set => SetProperty(ref this._PackingEntryBarcode, value);
        }

        /// <summary>
        /// Cleared at the start of every scan and set by ProcessScan from the exception it catches.
        /// </summary>
        private string _PackingError;
        /// <summary>
        /// Gets or sets error message occured during this Viewmodel.
        /// </summary>
        public string PackingError
        {
            get => _PackingError;
            set => SetProperty(ref _PackingError, value);
        }

        private bool _LoadingOrder = false;
        /// <summary>
        /// Gets whether the app is currently loading Order information.
        /// </summary>
        /// <remarks>Tied to the Loading Overlay on the Page</remarks>
        /// <value><c>true</c> if loading order; otherwise, <c>false</c>.</value>
        public bool LoadingOrder
        {
            get => _LoadingOrder;
            set => SetProperty(ref _LoadingOrder, value);
        }

        /// <summary>
        /// True while HandleTrackableBarcode is processing a scan; CheckCanProcessScanAsync treats
        /// it as busy and refuses new scans.
        /// </summary>
        private bool _IsDoingItemCameraScan = false;
        public bool IsDoingItemScan
        {
            get => _IsDoingItemCameraScan;
            set => SetProperty(ref _IsDoingItemCameraScan, value);
        }

        /// <summary>
        /// Computed by ProcessScan from the item statuses and the partner pack-start checks; it
        /// decides whether rows are built.
        /// </summary>
        private bool _ReadyToPack = false;
        public bool ReadyToPack
        {
            get => _ReadyToPack;
            set => SetProperty(ref _ReadyToPack, value);
        }

        /// <summary>
        /// Becomes true only when ReadyToPack and the auto-pack setting are both true.
        /// </summary>
        private bool _PackOrderVisible = false;
        public bool PackOrderVisible
        {
            get => _PackOrderVisible;
            set => SetProperty(ref _PackOrderVisible, value);
        }

        /// <summary>
        /// Gets command to start an item camera scan immediately.
        /// </summary>
        public AsyncCommand StartItemCameraScanCommand { get; }

        /// <summary>
        /// Gets command to pack orders.
        /// </summary>
        public AsyncCommand PackItem { get; }

        /// <summary>
        /// Task for the current scan.
        /// </summary>
        /// <remarks>Completed Task if no current scan. Currently active only in the BarcodeRead event.</remarks>
        public Task CurrentScanTask { get; private set; } = Task.CompletedTask;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:PackOrdersViewModel"/> class.
        /// </summary>
        public PackOrdersViewModel(
            IPresentationService presentationService,
            IAppstate appState,
            IAuctionServiceClient auctionServiceClient,
            ISettings settings,
            ISoundPlayer soundPlayer,
            IBarcodeReader barcodeReader,
            IScanLog scanLog)
                : base(barcodeReader, presentationService)
        {
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.appState = appState ?? throw new ArgumentNullException(nameof(appState));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.barcodeReader = barcodeReader ?? throw new ArgumentNullException(nameof(barcodeReader));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));

            // A change to either mode setting raises all three mode properties, because
            // BarcodeEntryMode depends on both; the ISettings names match this class's property
            // names, so the view's bindings refresh.
            this.settings.PropertyChanged += (p, e) =>
            {
                if (e.PropertyName == nameof(ISettings.BluetoothScannerMode) || e.PropertyName == nameof(ISettings.ManualEntryMode))
                {
                    this.NotifyPropertyChanged(nameof(ISettings.BluetoothScannerMode));
                    this.NotifyPropertyChanged(nameof(ISettings.ManualEntryMode));
                    this.NotifyPropertyChanged(nameof(this.BarcodeEntryMode));
                }
            };


            // The mode is read once here; the command and manual-entry object chosen now stay as
            // they are if the setting changes later.
            if (!BluetoothScannerMode)
            {
                StartItemCameraScanCommand = new AsyncCommand(ScanTrackableWithCamera);

                if (ManualEntryMode)
                {
                    // Typed values go down the same path as a reader scan, through
                    // ScanTrackableAsync.
                    PackingManualEntry = new ManualEntryBarcodeViewModel(null, (sender, barcode) =>
                    {
                        return ScanTrackableAsync(barcode.Value);
                    }, null, false);
                }
            }
            else
            {
                // In Bluetooth mode the camera command does nothing, but bindings still get a
                // non-null command.
                StartItemCameraScanCommand = new AsyncCommand(() => Task.CompletedTask);
            }

            // Packing can run only when multi-item auto-pack is enabled, and canExecute reads that
            // setting each time it is evaluated.
            PackItem = new AsyncCommand(
                command: PackOrderCommandExecute,
                canExecute: () => settings.AutoPackMultiItemOrders);

            //if auctionServiceClient has no current token, attempt to refresh it
            if (auctionServiceClient.Neatoken == null)
            {
                // Authentication starts in the background without being awaited, so the
                // constructor returns at once; a scan that runs before it finishes sees a null
                // token and skips the server fallback lookup.
                Task.Run(() => auctionServiceClient.TryAuthenticateAsync());
            }
        }

        /// <summary>
        /// The event handler is synchronous, so the scan task is stored in CurrentScanTask instead
        /// of being awaited.
        /// </summary>
        protected override void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            PackingError = null;
            CurrentScanTask = HandleTrackableBarcode(e.Barcode);
        }

        /// <summary>
        /// Clears the last error and tries to locate the item.
        /// </summary>
        /// <returns>The scan item.</returns>
        /// <param name="barcode">Value from barcode scan.</param>
        public async Task ScanTrackableAsync(string barcode)
        {
            PackingError = null;
            await HandleTrackableBarcode(barcode);
        }

        private async Task HandleTrackableBarcode(string barcode)
        {
            // The outer finally writes this entry on every path, including the busy and container
            // rejections, and Message records which path ran; a barcode that parses as an item
            // also gets a second entry from ProcessScan.
            var scanLogEntry = new SqliteScanLogEntry
            {
                Barcode = barcode,
                Context = "Packing",
                Username = auctionServiceClient.Username,
            };
            try
            {
                // Must run before IsDoingItemScan is set below, or every scan would see itself as
                // busy.
                if (!await CheckCanProcessScanAsync())
                {
                    scanLogEntry.Message = "Previous scan in progress";
                    return;
                }

                // Barcodes with this prefix are refused before any lookup, with a message that
                // they belong to a container; ToUpper makes the test case-insensitive.
                if (barcode.ToUpper().StartsWith("NS40"))
                {
                    soundPlayer.PlaySound(Resources.InvalidBarcode);
                    await ShowScanBlockingMessageAsync("Pack Scan Error", $"Only order item barcodes can be scanned for packing. The barcode \"{barcode}\" belongs to a container");
                    scanLogEntry.Message = $"No order item selected";
                    return;
                }

                // Marks the scan as busy; the inner finally clears the flag even when processing
                // throws, so later scans are not blocked.
                IsDoingItemScan = true;
                try
                {
                    try
                    {
                        // The local barcode format is tried first; only item barcodes reach
                        // ProcessScan, and other trackable kinds fall through without an order
                        // lookup.
                        if (AuctionTrackableBarcode.TryParse(barcode, out AuctionTrackableBarcode abarCode))
                        {
                            if (abarCode is AuctionItemBarcode itemBarcode)
                            {
                                PackingEntryBarcode = itemBarcode;
                                await ProcessScan(itemBarcode);
                            }

                            scanLogEntry.Message = $"Order Item \"{barcode}\" scanned";

                        }
                        else if (auctionServiceClient.Neatoken != null && auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(AppModuleType.EBayListing))
                        {
                            // Fallback for values that don't parse: when the token lists the
                            // listing module as installed, the raw value is looked up on the
                            // server and the item's own barcode is processed.
                            var item = await auctionServiceClient.GetItemAsync(barcode);
                            if (item != null)
                            {
                                PackingEntryBarcode = item.Barcode;
                                await ProcessScan(item.Barcode);

                                scanLogEntry.Message = $"Order Item \"{item.Barcode}\" scanned";
                            }
                            else
                            {
                                await ShowInvalidBarcodeAsync();
                            }
                        }
                        else
                        {
                            await ShowInvalidBarcodeAsync();
                        }
                    }
                    catch (Exception e)
                    {
                        // Failures from parsing, the server lookup or the messages shown here play
                        // the error sound, are logged, and are shown to the user; ProcessScan
                        // catches its own exceptions.
                        soundPlayer.PlaySound(Resources.InvalidBarcode);
                        Logger.LogException(e);
                        await ShowScanBlockingMessageAsync("Error", e.Message);

                        scanLogEntry.Message = $"Exception: {e.Message} {e.StackTrace}";
                    }
                }
                finally
                {
                    IsDoingItemScan = false;
                }
            }
            finally
            {
                // Awaited inside finally, so the entry is stored even after an early return or a
                // caught exception.
                await scanLog.InsertLogAsync(scanLogEntry);
            }

            // A local function, so it can capture barcode and scanLogEntry from the enclosing
            // call.
            async Task ShowInvalidBarcodeAsync()
            {
                soundPlayer.PlaySound(Resources.InvalidBarcode);
                await ShowScanBlockingMessageAsync(string.Empty, $"{barcode} is not a valid order item barcode");
                scanLogEntry.Message = "Invalid barcode";
            }
        }





        /// <summary>
        /// Scans the trackable with camera.
        /// </summary>
        /// <returns>The trackable with camera.</returns>
        private async Task ScanTrackableWithCamera()
        {
            // The scanner page is given AuctionTrackableBarcode.IsValid as its check; a null
            // result means the user left without scanning.
            var barcode = await presentationService.NavigateToCameraBarcodeScannerAsync(AuctionTrackableBarcode.IsValid);
            if (barcode == null) return;

            // The camera path skips CheckCanProcessScanAsync, IsDoingItemScan and the log write in
            // HandleTrackableBarcode, so only ProcessScan's entry is written; values that are
            // neither item barcodes nor container barcodes end with no message.
            if (AuctionItemBarcode.TryParse(barcode, out var itemBarcode))
            {
                PackingEntryBarcode = itemBarcode;
                await ProcessScan(itemBarcode);
            }
            else if (barcode.StartsWith("NS40"))
            {
                soundPlayer.PlaySound(Resources.InvalidBarcode);
                await ShowScanBlockingMessageAsync("Packing Scan Error", $"Only order item barcodes can be scanned for packing. The barcode \"{barcode}\" belongs to a container");
            }
        }



        /// <summary>
        /// Packs the order.
        /// </summary>
        /// <returns>The order command execute.</returns>
        private async Task PackOrderCommandExecute()
        {
            // Fetches the order again by PackingEntryBarcode, so the most recent scan decides
            // which order gets packed.
            try
            {
                //Mark all items packed
                var order = await auctionServiceClient.GetOrderByItemIDAsync(PackingEntryBarcode, true);
                // Every item, whatever its current status, is set to Packed with the current user
                // as ShippedBy, and the order's PackedBy is set too, all before a single update
                // call.
                foreach (OrderItem item in order.Items)
                {
                    item.ShippedBy = auctionServiceClient.Username;
                    item.Status = OrderItemStatus.Packed;
                }

                order.PackedBy = auctionServiceClient.Username;
                //Update Order
                await auctionServiceClient.UpdateOrderAsync(order);

                //Update MultiPackOrderItemsView
                foreach (PackOrderItemViewModel item in PackOrderItemViewModels)
                {
                    // Each row shows its packed message before the alert, and after the alert the
                    // pack controls are hidden.
                    item.PackedMessageVisible = true;
                }

                await presentationService.ShowAlertAsync($"All order items for order {order.OrderID} are now marked as packed!");
                ReadyToPack = false;

                //Update ItemViewModels
                foreach (PackOrderItemViewModel vm in PackOrderItemViewModels)
                {
                    vm.PackedMessageVisible = true;
                }

                PackOrderVisible = false;
            }
            catch (Exception e)
            {
                // On failure the exception text is shown and ReadyToPack is cleared;
                // PackOrderVisible is left as it was.
                await presentationService.ShowAlertAsync(e.Message);
                ReadyToPack = false;

                return;
            }
        }

        /// <summary>
        /// Resolves the order for an item barcode and decides whether it can be packed: the
        /// auto-pack setting picks which status rule applies, partner-auction orders get an extra
        /// pack-start step, and on success a row is built for each order item.
        /// </summary>
        private async Task ProcessScan(AuctionItemBarcode barcode)
        {
            PackingError = null;
            var scanLogEntry = new SqliteScanLogEntry
            {
                Barcode = barcode.Value,
                Context = "Packing",
                Username = auctionServiceClient.Username,
            };
            try
            {
                //Clear out order list
                PackOrderItemViewModels?.Clear();

                LoadingOrder = true;
                var order = await auctionServiceClient.GetOrderByItemIDAsync(barcode, true);

                bool isGoodwillFindsOrderItem = (order.AuctionType == AuctionTypes.Goodwill);

                // Starts true; only the auto-pack loop below can set it to false.
                bool bulkItemCheck = true;
                // Without auto-pack, an order is refused here only when every item is already
                // Packed, and mixed statuses pass with bulkItemCheck still true; All is true for
                // an empty Items list, so an order with no items is also reported as fully packed.
                if (settings.AutoPackMultiItemOrders == false)
                {
                    if (order.Items.All(oi => oi.Status == OrderItemStatus.Packed))
                    {
                        soundPlayer.PlaySound(Resources.Error);
                        await presentationService.ShowAlertAsync("All items for this order are packed!");

                        PackOrderItemViewModels = null;
                        return;
                    }
                }

                // With auto-pack, items are checked in order: the first Packed item stops the scan
                // as fully packed, and the first item that is not BeingShipped sets bulkItemCheck
                // to false and ends the loop. For example [BeingShipped, Paid] gives false at the
                // second item, while [Paid, Packed] breaks at Paid and never reports packed.
                foreach (OrderItem item in order.Items)
                {
                    // Handle packing status
                    if (item.Status == OrderItemStatus.Packed && settings.AutoPackMultiItemOrders)
                    {
                        ReadyToPack = false;
                        PackOrderVisible = false;
                        soundPlayer.PlaySound(Resources.Error);
                        await presentationService.ShowAlertAsync("All items for this order are packed!");

                        PackOrderItemViewModels = null;
                        return;
                    }

                    if (item.Status != OrderItemStatus.BeingShipped && settings.AutoPackMultiItemOrders)
                    {
                        bulkItemCheck = false;
                        break;
                    }
                }

                // Goodwill orders skip the status check; the partner checks below can still turn
                // packing off.
                ReadyToPack = bulkItemCheck || isGoodwillFindsOrderItem;
                // With ReadyToPack true but auto-pack off this gives false, so the pack button
                // stays hidden.
                PackOrderVisible = ReadyToPack && settings.AutoPackMultiItemOrders;

                // Cleared before the partner steps; the finally clears it again on every path.
                LoadingOrder = false;

                // The auction-type flag makes an order ReadyToPack even when the BeingShipped loop
                // failed, for example when all its items are Paid, and that order then goes
                // through the pack-start step here.
                if (isGoodwillFindsOrderItem)
                {
                    // When the pack-started flag is unset, the external status update is sent only
                    // if every item is Paid; on success the flag is saved through
                    // UpdateOrderAsync, and the order it returns replaces the local copy.
                    if (!order.GoodwillFindsPackStarted)
                    {
                        // It hasn't been GoodwillFinds GFAPacked, but try to do so now, if possible
                        if (order.Items.All(oi => oi.Status == OrderItemStatus.Paid))
                        {
                            if (!await auctionServiceClient.UpdateGoodwillFindsFO(FulfillmentOrderStatus.GFAPacked, order.ExternalOrderID))
                            {
                                await presentationService.ShowAlertAsync("Unable to notify GoodwillFinds packing has begun for this Order. If this error persists, please contact Belrifen support!");
                                ReadyToPack = false;
                                PackOrderVisible = false;

                                return;
                            }
                            order.GoodwillFindsPackStarted = true;
                            order = await auctionServiceClient.UpdateOrderAsync(order);
                        }
                        else
                        {
                            // Any item that is not Paid refuses packing and clears both flags
                            // before returning.
                            if (order.Items.Any(oi => oi.Status != OrderItemStatus.Paid))
                            {
                                await presentationService.ShowAlertAsync("All GoodwillFinds order items should be in paid status prior to the start of Packing. If you believe you are seeing this message in error, please notify Belrifen support!");
                                ReadyToPack = false;
                                PackOrderVisible = false;

                                return;
                            }
                        }
                    }
                }

                // Rows are built from order.Items, which may come from the order returned by the
                // pack-start update.
                if (ReadyToPack)
                {
                    //Populate OrderItemView and CompleteButton
                    PackOrderItemViewModels = new ObservableCollection<PackOrderItemViewModel>(order.Items.Select(o => new PackOrderItemViewModel(
                        oi: o,
                        presentationService: presentationService,
                        auctionServiceClient: auctionServiceClient,
                        soundPlayer: soundPlayer,
                        scanLog: scanLog,
                        autoPackMultiItems: settings.AutoPackMultiItemOrders))
                                .ToList());

                    soundPlayer.PlaySound(Resources.Cash);
                }
                else
                {
                    // Not ready: the error sound plays, a message is shown, and the rows are set
                    // to null, which also refreshes the summary properties.
                    soundPlayer.PlaySound(Resources.InvalidBarcode);
                    await presentationService.ShowAlertAsync("All items on this order must have a status of Being Picked before this order can be packed!");

                    PackOrderItemViewModels = null;
                }
            }
            catch (NullReferenceException)
            {
                // A NullReferenceException anywhere in the try, for example from a null order or
                // Items list, shows a generic message, and PackingError is not set on this path.
                await presentationService.ShowAlertAsync("An error has occurred while iterating through the order items, If this issue persist, please contact Belrifen support");
                return;
            }
            catch (Exception e)
            {
                //I dont want to hardcode "could not find the order" but I havew no choice since the API doesnt return the
                // correct HTTP Codes and neither is it an idividual exception type
                if (e.Message.Contains("could not find the order"))
                {
                    // Reads PackingEntryBarcode, so callers must set it before calling
                    // ProcessScan, as both scan paths do.
                    PackingError = "No order was found for item " + PackingEntryBarcode.Value +
                        ". If the issue persists please contact Belrifen support.";
                }
                else
                {
                    PackingError = e.Message;
                }

                await presentationService.ShowAlertAsync(PackingError);
            }
            finally
            {
                // Runs on every path, early returns included, so each ProcessScan call writes
                // exactly one entry; that entry holds only barcode, context and user.
                await scanLog.InsertLogAsync(scanLogEntry);
                LoadingOrder = false;
            }
        }

        private async Task<bool> CheckCanProcessScanAsync()
        {
            // Busy while a scan is running or a stop message is up; in that case the method
            // returns whatever ShowScanBlockingMessageAsync reports instead of plain false.
            if (IsDoingItemScan || IsShowingStopMessage)
            {
                soundPlayer.PlaySound(Resources.Error);
                return await ShowScanBlockingMessageAsync("STOP", "You must wait for the current scan to finish processing before scanning something else.");
            }

            return true;
        }

        private void Result_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsSelected changes matter; other row properties such as PackedMessageVisible
            // are ignored.
            if (e.PropertyName == nameof(PackOrderItemViewModel.IsSelected))
            {
                this.NotifyPropertyChanged(nameof(this.SelectionSummaryText));
                this.NotifyPropertyChanged(nameof(this.HasSelectedResults));
                this.NotifyPropertyChanged(nameof(this.HasMultipleResults));
            }
        }
    }
}
