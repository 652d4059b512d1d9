/*
 * Runs a shelf audit screen: the user scans a warehouse location, the view model loads the items
 * the server records there, and each item scanned afterwards is either confirmed against that list
 * or shelved to the location. Hardware reads enter through BarcodeReader_BarcodeRead, and camera
 * and manual entry come through the commands and entry view models; all of them end in
 * HandleWarehouseLocationBarcode or HandleTrackableBarcode. Those two handlers share the busy
 * flags checked by CheckCanProcessScanAsync, the resolved WarehouseLocation, the raw
 * WarehouseBarcodeText used to reload it, and the Items and PriorItems lists whose confirmation
 * state survives reloads. Marking an item missing or purged changes the product on the server and
 * then reloads the location without asking. Each handler call writes one scan log entry in its
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.Properties;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;

namespace Zalvira.App.Mobile.ViewModels.Tracking
{
    using Resources = Zalvira.App.Mobile.Properties.Resources;

    /// <summary>
    /// This class provides a view model for the Shelving Audit view.
    /// </summary>
    public class ShelvingAuditViewModel : ViewModelBase_BarcodeReader
    {
        /// <summary>
        /// Used for every server call; it also supplies Username for scan log entries and Neatoken,
        /// whose installed modules decide whether barcodes that do not parse are looked up on the
        /// server.
        /// </summary>
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentationService presentationService;
        private readonly ISoundPlayer soundPlayer;
        /// <summary>
        /// The mode properties below read these flags live, and the constructor reads them once to
        /// choose which commands and manual entry models to build.
        /// </summary>
        private readonly ISettings settings;
        /// <summary>
        /// Receives one entry for each call of either scan handler, written from their finally
        /// blocks.
        /// </summary>
        private readonly IScanLog scanLog;

        /// <summary>
        /// Gets the title to show (for use in navigation bars, etc).
        /// </summary>
        public override string Title => "Shelving Audit";

        /// <summary>
        /// Gets a value indicating whether the current location should be
        /// entered by scanning a barcode (rather than manual entry).
        /// </summary>
        public bool BarcodeEntryMode => !settings.ManualEntryMode && !settings.BluetoothScannerMode;

        /// <summary>
        /// Gets a value indicating whether current barcodes should be
        /// entered by manual entry rather than barcode.
        /// </summary>
        public bool ManualEntryMode => settings.ManualEntryMode;

        /// <summary>
        /// Gets a value indicating whether the auditing is performed
        /// by a bluetooth scanner.
        /// </summary>
        public bool BluetoothScannerMode => settings.BluetoothScannerMode;

        /// <summary>
        /// Gets a value indicating whether to show the camera scanner for
        /// scanning trackable items.
        /// </summary>
        public bool ShowTrackableCameraScanner => this.WarehouseLocation != null && !this.settings.BluetoothScannerMode;

        /// <summary>
        /// Contains the string that represents the current warehouse location.
        /// </summary>
        private string _WarehouseLocation;
        /// <summary>
        /// Holds the path returned by GetWarehousePathAsync, not the scanned barcode. It is null
        /// from the moment a new location scan is processed until that scan resolves, and it stays
        /// null after an invalid one.
        /// </summary>
        public string WarehouseLocation
        {
            get
            {
                return _WarehouseLocation;
            }
            set
            {
                this.SetProperty(ref this._WarehouseLocation, value, nameof(WarehouseLocation));

                // Only a non-null value re-raises ShowTrackableCameraScanner, which is derived
                // from this property.
                if (this._WarehouseLocation != null)
                {
                    this.NotifyPropertyChanged(nameof(this.ShowTrackableCameraScanner));
                }
            }
        }

        /// <summary>
        /// Contains a value indicating the warehouse barcode text.
        /// </summary>
        private string _WarehouseBarcodeText;
        /// <summary>
        /// Holds the raw location barcode, not the resolved path. The reloads after shelving and
        /// after marking an item missing pass it back into HandleWarehouseLocationBarcode, and
        /// HandleTrackableBarcode refuses item scans while it is empty.
        /// </summary>
        public string WarehouseBarcodeText
        {
            get
            {
                return this._WarehouseBarcodeText;
            }
            set
            {
                // Stored uppercased, so "w12" becomes "W12"; a null value passes through as null
                // because of the null-conditional call.
                this.SetProperty(ref _WarehouseBarcodeText, value?.ToUpper(), nameof(WarehouseBarcodeText));
            }
        }

        /// <summary>
        /// Contains a value indicating the barcode text
        /// of a scanned trackable item.
        /// </summary>
        private string _TrackableBarcodeText;
        public string TrackableBarcodeText
        {
            get
            {
                return this._TrackableBarcodeText;
            }

            set
            {
                // Uppercased like WarehouseBarcodeText, and set from the raw barcode at the start
                // of each trackable scan that gets past the guards.
                this.SetProperty(ref this._TrackableBarcodeText, value.ToUpper(), nameof(TrackableBarcodeText));
            }
        }

        /// <summary>
        /// Contains a value indicating the items
        /// assigned to the prior scanned location.
        /// </summary>
        private ObservableCollection<Item> _PriorItems;
        /// <summary>
        /// Snapshot of Items, taken whenever an item is confirmed and before an item is marked
        /// missing. The same-location reload in HandleWarehouseLocationBarcode copies IsConfirmed
        /// and DisplayControls from it, matching by barcode.
        /// </summary>
        public ObservableCollection<Item> PriorItems
        {
            get
            {
                return this._PriorItems;
            }
            set
            {
                this.SetProperty(ref this._PriorItems, value, nameof(PriorItems));
            }
        }

        /// <summary>
        /// Contains a value indicating the items
        /// assigned to the scanned location.
        /// </summary>
        private ObservableCollection<Item> _Items;
        /// <summary>
        /// Items at the selected location, minus those whose order item is Packed or Shipped. It is
        /// cleared while a load runs and replaced with a new collection after every load.
        /// </summary>
        public ObservableCollection<Item> Items
        {
            get
            {
                return this._Items;
            }
            set
            {
                this.SetProperty(ref this._Items, value, nameof(Items));
            }
        }

        /// <summary>
        /// Private backing for SelectedItem.
        /// </summary>
        private Item _SelectedItem;

        /// <summary>
        /// Holds the currently selected item.
        /// </summary>
        public Item SelectedItem
        {
            get
            {
                return this._SelectedItem;
            }

            set
            {
                // Turns EnableControls off on the outgoing item before the swap and on for the
                // incoming item after it. Through this setter at most one item has its controls
                // enabled, and setting the same item again leaves it enabled.
                if (this._SelectedItem != null)
                {
                    this._SelectedItem.EnableControls = false;
                }

                this.SetProperty(ref this._SelectedItem, value, nameof(this.SelectedItem));

                if (this._SelectedItem != null)
                {
                    this._SelectedItem.EnableControls = true;
                }
            }
        }

        /// <summary>
        /// Contains a value indicating the Trackable that was most
        /// recently scanned/shelved.
        /// </summary>
        private Trackable _Trackable;
        /// <summary>
        /// Result of the last shelving call, for either an item or a container. It is cleared when
        /// a new location is selected and at the start of each processed trackable scan.
        /// </summary>
        public Trackable Trackable
        {
            get
            {
                return _Trackable;
            }
            private set
            {
                this.SetProperty(ref this._Trackable, value, nameof(this.Trackable));
            }
        }

        /// <summary>
        /// Contains the message shown after a trackable has been
        /// scanned and shelved successfully.
        /// </summary>
        private string _ShelvedMessage;
        /// <summary>
        /// Set to the result text after a successful item or container shelving, and cleared at the
        /// start of every hardware barcode read.
        /// </summary>
        public string ShelvedMessage
        {
            get
            {
                return this._ShelvedMessage;
            }
            private set
            {
                this.SetProperty(ref this._ShelvedMessage, value, nameof(this.ShelvedMessage));
            }
        }

        /// <summary>
        /// Gets a value indicating the command to execute when marking the selected item as missing.
        /// </summary>
        public AsyncCommand MarkAsMissingCommand { get; }

        /// <summary>
        /// Contains a value indicating whether a warehouse location scan is being processed.
        /// </summary>
        private bool _IsDoingWarehouseLocationCameraScan;
        /// <summary>
        /// Busy flag for location loads. CheckCanProcessScanAsync refuses new scans while it is
        /// true, and the handler's inner finally clears it again.
        /// </summary>
        public bool IsDoingWarehouseLocationCameraScan
        {
            get
            {
                return this._IsDoingWarehouseLocationCameraScan;
            }
            private set
            {
                this.SetProperty(ref this._IsDoingWarehouseLocationCameraScan, value, nameof(this.IsDoingWarehouseLocationCameraScan));
            }
        }

        /// <summary>
        /// Contains a value indicating whether an item scan is being processed.
        /// </summary>
        private bool _IsDoingCameraScan;
        /// <summary>
        /// Busy flag for trackable scans. It is set just before the shelving work, cleared in that
        /// method's inner finally, and also checked by CheckCanProcessScanAsync.
        /// </summary>
        public bool IsDoingItemCameraScan
        {
            get
            {
                return this._IsDoingCameraScan;
            }
            private set
            {
                this.SetProperty(ref this._IsDoingCameraScan, value, nameof(this.IsDoingItemCameraScan));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the manual entry location barcode view model.
        /// </summary>
        public ManualEntryBarcodeViewModel LocationManualEntry { get; set; }

        /// <summary>
        /// Holds a value indicating the manual entry trackable barcode view model.
        /// </summary>
        public ManualEntryBarcodeViewModel TrackableManualEntry { get; set; }

        /// <summary>
        /// Gets a value indicating the command to execute when scanning a warehouse location.
        /// </summary>
        public AsyncCommand StartWarehouseLocationCameraScanCommand { get; }

        /// <summary>
        /// Gets a value indicating the command to execute when scanning a trackable item.
        /// </summary>
        public AsyncCommand StartItemCameraScanCommand { get; }

        /// <summary>
        /// Gets a value indicating the current task that's processing any scans performed (if any)
        /// </summary>
        public Task CurrentScanTask { get; private set; } = Task.CompletedTask;

        /// <summary>
        /// Initializes a new instance of the ShelvingAuditViewModel.
        /// </summary>
        public ShelvingAuditViewModel(
            IAuctionServiceClient auctionServiceClient,
            IPresentationService presentationService,
            ISettings settings,
            ISoundPlayer soundPlayer,
            BarcodeReader barcodeReader,
            IScanLog scanLog)
            : base(barcodeReader, presentationService, settings, auctionServiceClient)
        {
            // Each dependency is required; a null argument throws ArgumentNullException before
            // this constructor subscribes to settings or builds any command.
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));

            // Changes to either mode setting are forwarded as change notifications for all three
            // mode properties, since BarcodeEntryMode depends on both flags.
            this.settings.PropertyChanged += (object p, PropertyChangedEventArgs e) =>
                {
                    if (e.PropertyName == nameof(ISettings.BluetoothScannerMode) ||
                        e.PropertyName == nameof(ISettings.ManualEntryMode))
                    {
                        this.NotifyPropertyChanged(nameof(BluetoothScannerMode));
                        this.NotifyPropertyChanged(nameof(ManualEntryMode));
                        this.NotifyPropertyChanged(nameof(BarcodeEntryMode));
                    }
                };

            // The mode is read only once, here. Commands and manual entry models are built for the
            // mode in force at construction, and a later change of BluetoothScannerMode does not
            // rebuild them.
            if (!this.BluetoothScannerMode)
            {

                this.StartWarehouseLocationCameraScanCommand = new AsyncCommand(this.ScanWarehouseLocationWithCameraAsync);
                // Item camera scanning can execute only once a location has been resolved into
                // WarehouseLocation.
                this.StartItemCameraScanCommand = new AsyncCommand(this.ScanTrackableWithCamera, () => !string.IsNullOrEmpty(this.WarehouseLocation));

                // Outside manual entry mode, LocationManualEntry and TrackableManualEntry stay
                // null.
                if (this.ManualEntryMode)
                {
                    // Location manual entry supplies only the third callback, which handles the
                    // entered barcode as a location with the reload prompt enabled.
                    this.LocationManualEntry = new ManualEntryBarcodeViewModel(
                        null,
                        null,
                        async (sender, barcode) => await this.HandleWarehouseLocationBarcode(barcode, true),
                        false);

                    // Both supplied callbacks pass the entered value to the trackable handler, so
                    // either entry event shelves or confirms the item.
                    this.TrackableManualEntry = new ManualEntryBarcodeViewModel(
                        async (sender, barcode) => await this.HandleTrackableBarcode(barcode.Value),
                        async (sender, barcode) => await this.HandleTrackableBarcode(barcode.Value),
                        null,
                        false);
                }
            }
            else
            {
                // In bluetooth mode both commands exist, but they complete at once without
                // scanning.
                this.StartWarehouseLocationCameraScanCommand = new AsyncCommand(()=> Task.CompletedTask);
                this.StartItemCameraScanCommand = new AsyncCommand(() => Task.CompletedTask);
            }

            // Mark-as-missing is built in every mode.
            this.MarkAsMissingCommand = new AsyncCommand(this.MarkAsMissingCommandAsync);

            // When no token is held, authentication starts on the thread pool and is not awaited.
            // While Neatoken is null, HandleTrackableBarcode rejects every barcode that does not
            // parse as a trackable barcode, because its lookup branch needs a token.
            if (this.auctionServiceClient.Neatoken == null)
            {
                Task.Run(() => this.auctionServiceClient.TryAuthenticateAsync());
            }
        }

        /// <summary>
        /// Handles barcode reads.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event arguments.</param>
        protected override void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            // Every hardware read clears the previous shelving message first, whatever the barcode
            // turns out to be.
            this.ShelvedMessage = null;

            // Warehouse locations start with 'W' or contain a '`'.
            var barcode = e.Barcode.ToUpper();
            // The uppercased copy is used only for this test; the handlers receive e.Barcode
            // unchanged. For example, "w-12" and "A`3" go to the location handler, while "123456"
            // goes to the trackable handler.
            if (barcode.StartsWith("W", StringComparison.OrdinalIgnoreCase)
                || barcode.Contains("`"))
            {
                // This event handler returns void, so the scan's task is kept in CurrentScanTask
                // instead of being awaited here.
                this.CurrentScanTask = this.HandleWarehouseLocationBarcode(e.Barcode, true);
            }
            else
            {
                this.CurrentScanTask = this.HandleTrackableBarcode(e.Barcode);
            }
        }

        /// <summary>
        /// Handles warehouse barcodes.
        /// </summary>
        /// <param name="barcode">The barcode to handle.</param>
        /// <param name="checkReload">Check to see if we need to reload the current location if yes.</param>
        /// <returns>The task to await.</returns>
        private async Task HandleWarehouseLocationBarcode(string barcode, bool checkReload = true)
        {
            // The entry is filled in as the scan progresses and written in the outer finally. A
            // log row is therefore written even when the scan is blocked or fails, and in the
            // blocked case Message is never set.
            var scanLogEntry = new SqliteScanLogEntry
            {
                Barcode = barcode,
                Context = "Shelving Audit",
                Username = this.auctionServiceClient.Username,
            };

            try
            {
                // When this returns false the scan is dropped, and only the log entry is written.
                if (await this.CheckCanProcessScanAsync())
                {
                    try
                    {

                        // Get the warehouse path.
                        string warehouseLocation = await this.auctionServiceClient.GetWarehousePathAsync(barcode).ConfigureAwait(true);

                        // Handle previous scan location and always scanning same location.
                        if (!string.IsNullOrEmpty(warehouseLocation) && warehouseLocation == this.WarehouseLocation)
                        {
                            // The same location was scanned again, so its list is reloaded in
                            // place and confirmation state is kept from PriorItems. With
                            // checkReload the user must agree first; callers that pass false
                            // reload without a prompt.
                            bool doReloadWarehouseLocation = false;
                            List<Item> itemsToExclude = new List<Item>();

                            // The error sound marks a repeat scan before the reload prompt
                            // appears.
                            if (checkReload)
                            {
                                // Check to see if they really want to rescan.
                                this.soundPlayer.PlaySound(Resources.Error);
                                doReloadWarehouseLocation = await this.presentationService.ShowAlertYesNoAsync(
                                    $@"Shelving Audit - {this.WarehouseLocation}",
                                    $@"Are you sure you want to reload the audit list for this location?",
                                    PresentationAlertIcon.Information).ConfigureAwait(true);
                            }
                            

                            // Only a declined prompt returns early. With checkReload false,
                            // doReloadWarehouseLocation stays false but the reload still goes
                            // ahead. On this return the inner finally clears the busy flag and the
                            // log entry is written with no message.
                            if (!doReloadWarehouseLocation && checkReload)
                            {
                                return;
                            }

                            // From here until the inner finally, CheckCanProcessScanAsync refuses
                            // any other scan.
                            this.IsDoingWarehouseLocationCameraScan = true;

                            // Play a sound.
                            this.soundPlayer.PlaySound(Resources.Cash);

                            // Update the scan log entry
                            scanLogEntry.Message = $@"Rescanning location {this.WarehouseLocation}";

                            // Reset the items.
                            if (this.Items?.Count > 0) this.Items.Clear();

                            // Get the items at this location.
                            InventoryQuery query = new InventoryQuery()
                            {
                                WarehouseLocation = this.WarehouseLocation,
                                IncludeProductListings = true,
                                IncludeProductImages = true,
                                SortWarehouseLocation = SortDirection.Ascending
                            };

                            // Uses the path already held in WarehouseLocation, which equals the
                            // path just resolved for this barcode.
                            var itemsOnShelf = await this.auctionServiceClient.GetItemsAsync(query).ConfigureAwait(true);

                            // Each item costs one order lookup, awaited in turn, so a shelf of n
                            // items makes n extra server calls before the list is shown.
                            foreach(var item in itemsOnShelf)
                            {
                                Order itemOrder;
                                // ConfigureAwait(true) to stay on the UI thread.
                                try
                                {
                                    itemOrder = await auctionServiceClient.GetOrderByItemIDAsync(item.Barcode, false).ConfigureAwait(true);
                                }
                                catch (Exception ex)
                                {
                                    // Any failure of the order lookup is treated as the item
                                    // having no order, so the item stays in the list.
                                    itemOrder = null;
                                }
                               

                                // Items whose matching order item is Packed or Shipped are left
                                // out of the audit. Any other status, or no order at all, keeps
                                // the item.
                                if (itemOrder != null)
                                {
                                    OrderItem itemOrderOrderItem = itemOrder.Items.Where(oi => oi.ItemID == item.ItemID).FirstOrDefault();

                                    if (itemOrderOrderItem.Status == OrderItemStatus.Packed || itemOrderOrderItem.Status == OrderItemStatus.Shipped)
                                    {
                                        // Excluded items are collected and removed after the loop,
                                        // so itemsOnShelf is not changed while the foreach is
                                        // enumerating it. The continue skips image and state setup
                                        // for them.
                                        itemsToExclude.Add(item);
                                        continue;
                                    }
                                }

                                // Passes the product's first image, or the default value when
                                // there are no images, to the base class helper.
                                item.ImageURL = SetTempUriForImageView(item.Product.Images.Value.FirstOrDefault());

                                if (PriorItems != null)
                                {
                                    // State carries over by barcode. For example, if PriorItems
                                    // holds A confirmed and B unconfirmed, a reload returning A, B
                                    // and a new C gives A confirmed with controls hidden, and B
                                    // and C unconfirmed with controls shown.
                                    Item previousItem = PriorItems.Where(i => i.Barcode == item.Barcode).FirstOrDefault();
                                    item.IsConfirmed = previousItem != null ? previousItem.IsConfirmed : false;
                                    item.DisplayControls = previousItem != null ? previousItem.DisplayControls : true;
                                }
                                else
                                {
                                    // Without a snapshot, every item starts unconfirmed with its
                                    // controls shown.
                                    item.DisplayControls = true;
                                    item.IsConfirmed = false;
                                }
                            }

                            if (itemsToExclude.Count > 0) 
                            {
                                foreach (var itemExclude in itemsToExclude)
                                {
                                    itemsOnShelf.Remove(itemExclude);
                                }
                            }

                        
                            // Update the list of items.
                            this.Items = new ObservableCollection<Item>(itemsOnShelf);

                            // Returning here skips the new-location path below. The inner finally
                            // clears the busy flag, and the outer finally logs the rescan message.
                            return;
                        }

                        // Reset the warehouse location (so the controls are hidden) and the
                        // current item.
                        this.WarehouseLocation = null;
                        // The raw barcode is stored before validation so a later reload can
                        // resolve the same location again; an invalid barcode clears it again
                        // below.
                        this.WarehouseBarcodeText = barcode;
                        this.Trackable = null;

                        // Perform the long running tasks in the background.
                        this.IsDoingWarehouseLocationCameraScan = true;
                        List<Item> itemsToExcludeDoShelf = new List<Item>();

                        // Check for null.
                        if (string.IsNullOrEmpty(warehouseLocation))
                        {
                            // Clearing the barcode text makes HandleTrackableBarcode refuse item
                            // scans until a valid location is scanned. WarehouseLocation is
                            // already null from above.
                            this.WarehouseBarcodeText = null;

                            this.IsDoingWarehouseLocationCameraScan = false;
                            
                            this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                            await this.ShowScanBlockingMessageAsync(string.Empty, $"The barcode \"{barcode}\" is not a valid warehouse location.").ConfigureAwait(true);

                            scanLogEntry.Message = $@"Not a valid warehouse location";

                            return;
                        }

                        // The resolved path is published only at this point, which also raises the
                        // change notification for ShowTrackableCameraScanner.
                        this.WarehouseLocation = warehouseLocation;

                        // Play a sound.
                        this.soundPlayer.PlaySound(Resources.Cash);

                        // Update the scan log entry
                        scanLogEntry.Message = $@"Selected location is now {this.WarehouseLocation}";

                        // Clears the old location's list so it is not shown while the new one
                        // loads.
                        if (this.Items?.Count > 0) this.Items.Clear();

                        // Get the items at this location.
                        InventoryQuery queryInventory = new InventoryQuery()
                        {
                            WarehouseLocation = this.WarehouseLocation,
                            IncludeProductListings = true,
                            IncludeProductImages = true,
                            SortWarehouseLocation = SortDirection.Ascending
                        };

                        var itemOnShelf = await this.auctionServiceClient.GetItemsAsync(queryInventory).ConfigureAwait(true);

                        // Same order filtering as in the reload path, but PriorItems is not
                        // consulted here. Every kept item starts unconfirmed with its controls
                        // shown, and no confirmations from an earlier location carry over.
                        foreach (var item in itemOnShelf)
                        {
                            Order itemOrder;
                            // ConfigureAwait(true) to stay on the UI thread.
                            try
                            {
                                itemOrder = await auctionServiceClient.GetOrderByItemIDAsync(item.Barcode, false).ConfigureAwait(true);
                            }
                            catch (Exception ex)
                            {
                                itemOrder = null;
                            }


                            if (itemOrder != null)
                            {
                                OrderItem itemOrderOrderItem = itemOrder.Items.Where(oi => oi.ItemID == item.ItemID).FirstOrDefault();

                                if (itemOrderOrderItem.Status == OrderItemStatus.Packed || itemOrderOrderItem.Status == OrderItemStatus.Shipped)
                                {
                                    itemsToExcludeDoShelf.Add(item);
                                    continue;
                                }
                            }

                            item.ImageURL = SetTempUriForImageView(item.Product.Images.Value.FirstOrDefault());
                            item.IsConfirmed = false;
                            item.DisplayControls = true;
                        }

                        if (itemsToExcludeDoShelf.Count > 0)
                        {
                            foreach (var itemExclude in itemsToExcludeDoShelf)
                            {
                                itemOnShelf.Remove(itemExclude);
                            }
                        }

                        // Update the list of items.
                        this.Items = new ObservableCollection<Item>(itemOnShelf);
                    }
                    catch (Exception ex)
                    {
                        // Any failure in path resolution, item loading or the prompt ends here:
                        // error sound, log, blocking message, and the exception text with its
                        // stack trace in the scan log.
                        this.soundPlayer.PlaySound(Resources.InvalidBarcode);

                        Logger.LogException(ex);
                        await this.ShowScanBlockingMessageAsync("Error", ex.Message).ConfigureAwait(true);

                        scanLogEntry.Message = $@"Exception: {ex.Message} {ex.StackTrace}";
                    }
                    finally
                    {
                        this.IsDoingWarehouseLocationCameraScan = false;
                    }
                }
            }
            finally
            {
                await this.scanLog.InsertLogAsync(scanLogEntry);
            }
        }

        /// <summary>
        /// Handles trackable barcodes.
        /// </summary>
        /// <param name="barcode">The barcode to handle.</param>
        /// <returns>The task to await.</returns>
        private async Task HandleTrackableBarcode(string barcode)
        {
            var refreshLocation = true;

            // Uses the context "Shelving", unlike the "Shelving Audit" context of the location
            // handler, so entries from the two handlers differ by Context.
            var scanLogEntry = new SqliteScanLogEntry
            {
                Barcode = barcode,
                Context="Shelving",
                Username = this.auctionServiceClient.Username,
            };

            try
            {
                // A blocked scan is logged with a message and, unlike in the location handler,
                // skips the reload.
                if (!await this.CheckCanProcessScanAsync())
                {
                    scanLogEntry.Message = "Previous scan in progress";
                    refreshLocation = false;
                    return;
                }

                // The gate is WarehouseBarcodeText, not WarehouseLocation. It is set as soon as a
                // location scan is processed and cleared only when that location proves invalid.
                if (string.IsNullOrEmpty(this.WarehouseBarcodeText))
                {
                    this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                    await this.ShowScanBlockingMessageAsync(string.Empty, $"Please scan a warehouse location first.").ConfigureAwait(true);

                    scanLogEntry.Message = "No location selected";
                    refreshLocation = false;
                    return;
                }

                this.IsDoingItemCameraScan = true;
                try
                {
                    try
                    {
                        this.TrackableBarcodeText = barcode;

                        // Reset the current item.
                        this.Trackable = null;

                        // Check the barcode.
                        if (!barcode.StartsWith("4000") && AuctionTrackableBarcode.TryParse(barcode, out var trackableBarcode))
                        {
                            // Barcodes starting with "4000" skip this branch and go to the server
                            // lookup below. Only item barcodes can match the list; a container
                            // barcode leaves matchingitem null and is shelved further down.
                            Item matchingitem = this.Items.Where(i => trackableBarcode is AuctionItemBarcode scannedItemBarcode && i.Barcode == scannedItemBarcode).FirstOrDefault();

                            if (matchingitem != null)
                            {
                                // Selecting the match enables its controls through the
                                // SelectedItem setter before it is confirmed.
                                SelectedItem = this.Items.Where(i => i.Barcode == matchingitem.Barcode).FirstOrDefault();
                                // MarkAsConfirmedExecute is async void, so it is not awaited; this
                                // method goes on to play the sound and log while any completion
                                // alert may still be pending.
                                this.MarkAsConfirmedExecute();
                                refreshLocation = false;
                            }
                            else if (trackableBarcode is AuctionItemBarcode itemBarcode)
                            {
                                // An item barcode with an ItemID of 0 or below throws. The catch
                                // below reports it, and the reload still runs because
                                // refreshLocation is still true.
                                if (itemBarcode.ItemID <= 0)
                                {
                                    throw new InvalidOperationException("Invalid scan detected! Item ID cannot be 0. If this issue persists, please contact Neatoscan support!");
                                }

                                // An item not in the audit list is moved to this location on the
                                // server. The reload in the finally then asks whether to rebuild
                                // the list from the server.
                                this.Trackable = await auctionServiceClient.SetItemWarehouseLocationAsync(itemBarcode, WarehouseLocation);
                                this.ShelvedMessage = $@"Item Shelved";
                            }
                            else if (trackableBarcode is AuctionContainerBarcode containerBarcode)
                            {
                                // Containers are shelved with a payload that carries both the
                                // barcode and the current location path.
                                AuctionContainerBarcodePayload payload = new AuctionContainerBarcodePayload()
                                {
                                    Barcode = containerBarcode,
                                    WarehouseLocation = WarehouseLocation
                                };

                                this.Trackable = await auctionServiceClient.SetContainerWarehouseLocation(payload);
                                this.ShelvedMessage = $@"Container Shelved";
                            }

                            // Play a sound.
                            this.soundPlayer.PlaySound(Resources.Cash);

                            // Update the scan log entry
                            scanLogEntry.Message = $@"{trackableBarcode.Barcode1D} shelved to ""{WarehouseLocation}""";
                            // Returns after logging. The finally then writes the log entry and
                            // reloads, unless the scan was a confirmation.
                            return;
                        }

                        // If the app modules installed contains Manage module then search for the barcode.
                        if (auctionServiceClient.Neatoken != null && auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(AppModuleType.Manage))
                        {
                            // Reached for "4000" barcodes and for barcodes that do not parse, but
                            // only when the token lists the Manage module. The server resolves the
                            // raw barcode to an item.
                            var item = await auctionServiceClient.GetItemAsync(barcode);
                            
                            if (item != null)
                            {
                                // An item with an ItemID of 0 counts as not found.
                                if (item?.ItemID != 0)
                                {
                                    // Same confirm-or-shelve choice as the parsed branch, but it
                                    // matches on the barcode the server returned rather than on
                                    // the scanned text.
                                    Item matchingitem = this.Items.Where(i => i.Barcode == item.Barcode).FirstOrDefault();

                                    if (matchingitem != null)
                                    {
                                        SelectedItem = this.Items.Where(i => i.Barcode == matchingitem.Barcode).FirstOrDefault();
                                        this.MarkAsConfirmedExecute();
                                        refreshLocation = false;
                                    }
                                    else
                                    {
                                        this.Trackable = await auctionServiceClient.SetItemWarehouseLocationAsync(item.Barcode, WarehouseLocation);
                                        this.ShelvedMessage = $@"Item Shelved";
                                    }

                                    // Play a sound.
                                    this.soundPlayer.PlaySound(Resources.Cash);

                                    // Update the scan log entry
                                    scanLogEntry.Message = $@"{item.Barcode} shelved to ""{WarehouseLocation}""";
                                }
                                else
                                {
                                    await ProcessInvalidBarcode();
                                }
                            }
                            else
                            {
                                await ProcessInvalidBarcode();
                            }
                        }
                        else
                        {
                            // Without a token or the Manage module, every barcode that failed to
                            // parse is rejected here.
                            await ProcessInvalidBarcode();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from shelving or parsing are reported and logged, but
                        // refreshLocation is left true, so the finally still reloads.
                        this.soundPlayer.PlaySound(Resources.InvalidBarcode);

                        Logger.LogException(ex);
                        await this.ShowScanBlockingMessageAsync("Error", ex.Message).ConfigureAwait(true);

                        scanLogEntry.Message = $@"Exception: {ex.Message} {ex.StackTrace}";
                    }
                }
                finally
                {
                    // This is cleared before the outer finally runs, so the reload there can pass
                    // CheckCanProcessScanAsync.
                    this.IsDoingItemCameraScan = false;
                }
            }
            finally
            {
                // The log entry is written before the reload, so the reload's own log entry
                // follows this one.
                await this.scanLog.InsertLogAsync(scanLogEntry);

                // Refresh the entire location
                if (refreshLocation)
                {
                    // This runs on every exit from the method except the early returns for a
                    // blocked scan or no selected location, and a confirmation against the
                    // current list. WarehouseBarcodeText resolves to the current location, so the
                    // reload goes through the same-location branch and asks the user before
                    // reloading.
                    await this.HandleWarehouseLocationBarcode(this.WarehouseBarcodeText, true);
                }
            }

            // A local function, so it can set Message on this call's scanLogEntry and use its
            // barcode. It leaves refreshLocation unchanged, so an invalid barcode is still
            // followed by the reload prompt.
            async Task ProcessInvalidBarcode()
            {
                this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                await this.ShowScanBlockingMessageAsync(string.Empty, $@"{barcode} is not a valid item barcode").ConfigureAwait(true);

                scanLogEntry.Message = $@"Invalid barcode";
            }
        }

        /// <summary>
        /// Scans a warehouse barcode with the camera.
        /// </summary>
        /// <returns>The task to await.</returns>
        private async Task ScanWarehouseLocationWithCameraAsync()
        {
            // Any decoded value is accepted as a location. A null result ends the method without
            // handling anything.
            string data = await this.presentationService.NavigateToCameraBarcodeScannerAsync(p=>true);

            if (data == null)
            {
                return;
            }

            // Goes straight to the location handler with the reload prompt enabled, bypassing the
            // "W" or backtick test used for hardware reads.
            await this.HandleWarehouseLocationBarcode(data, true).ConfigureAwait(true);
        }

        /// <summary>
        /// Scans a trackable barcode with the camera.
        /// </summary>
        /// <returns>The task to await.</returns>
        private async Task ScanTrackableWithCamera()
        {
            // The scanner is given AuctionTrackableBarcode.IsValid as its filter, unlike the
            // location scan, which accepts any value.
            string data = await this.presentationService.NavigateToCameraBarcodeScannerAsync(AuctionTrackableBarcode.IsValid);

            if (data == null)
            {
                return;
            }

            // Camera trackable scans skip the ShelvedMessage reset that hardware reads perform.
            await this.HandleTrackableBarcode(data).ConfigureAwait(true);
        }




        /// <summary>
        /// Executes the mark as missing command.
        /// </summary>
        private async Task MarkAsMissingCommandAsync()
        {
            // A selection is required; without one an alert is shown and nothing changes.
            if (SelectedItem == null)
            {
                await this.presentationService.ShowAlertAsync("You must first select an item to mark as missing!").ConfigureAwait(true);
                return;
            }

            await MarkAsMissingCommandExecute(SelectedItem);
        }

        /// <summary>
        ///  Gets the mark as confirmed command.
        /// </summary>
        public ICommand MarkAsConfirmedCommand => new RelayCommand(this.MarkAsConfirmedExecute, () => true);

        /// <summary>
        /// Mark the current item as confirmed.
        /// </summary>
        public async void MarkAsConfirmedExecute()
        {
            // Called from the command and from HandleTrackableBarcode after it selects a matching
            // item.
            if (SelectedItem == null)
            {
                await this.presentationService.ShowAlertAsync("You must first select an item to mark as confirmed!").ConfigureAwait(true);
                return;
            }

            // Hidden controls together with IsConfirmed is the state that the same-location reload
            // restores from PriorItems.
            SelectedItem.DisplayControls = false;
            SelectedItem.IsConfirmed = true;

            // The snapshot is taken after the change, so a later same-location reload keeps this
            // confirmation.
            PriorItems = new ObservableCollection<Item>(Items);

            // Completion requires every item in Items to be confirmed; with three items, for
            // example, the alert appears on the third confirmation.
            if (Items.All(i => i.IsConfirmed))
            {
                this.soundPlayer.PlaySound(Resources.Cash);
                await this.presentationService.ShowAlertAsync($@"The Audit for Warehouse Location {WarehouseLocation} is now complete!").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Checks if we can scan.
        /// </summary>
        /// <returns>A value indicating whether the scan can be processed.</returns>
        private async Task<bool> CheckCanProcessScanAsync()
        {
            // IsShowingStopMessage comes from the base class, and any one of the three flags
            // blocks the scan.
            if (this.IsDoingWarehouseLocationCameraScan || this.IsDoingItemCameraScan || this.IsShowingStopMessage)
            {
                this.soundPlayer.PlaySound(Resources.Error);
                // The result of the blocking message becomes the answer, so whether a blocked scan
                // goes ahead depends on what ShowScanBlockingMessageAsync returns.
                return await this.ShowScanBlockingMessageAsync("STOP", "You must wait for the current scan to finish processing before scanning something else.").ConfigureAwait(true);
            }
            return true;
        }

    
        /// <summary>
        /// Mark a tracker as missing (i.e. set its quantity to 0).
        /// </summary>
        /// <param name="item">The item to mark as missing.</param>
        private async Task MarkAsMissingCommandExecute(Item item)
        {
            bool deleteProduct = false;

            // Yes takes the purge path; no takes the mark-missing path.
            deleteProduct = await presentationService.ShowAlertYesNoAsync(
                $@"Shelving Audit - {this.WarehouseLocation}",
                $@"Do you want to purge this item from the system completely?",
                PresentationAlertIcon.Information).ConfigureAwait(true);

            // PriorItems is copied from Items before any server change, so the prompt-free reload
            // at the end of each branch keeps the existing confirmations.
            try
            {
                //Set the list of Prior Item in case we need to revert 
                PriorItems = new ObservableCollection<Item>(Items);

                if (deleteProduct)
                {

                    Order itemOrder;
                    // ConfigureAwait(true) to stay on the UI thread.
                    try
                    {
                        // The second argument is true here, while the list loads pass false.
                        itemOrder = await auctionServiceClient.GetOrderByItemIDAsync(item.Barcode, true).ConfigureAwait(true);
                    }
                    catch (Exception ex) when (ex.Message.Contains("could not find the order"))
                    {
                        // Only "no unshipped order" counts as no order. Any other failure reaches
                        // the catch below, so the item is not purged without the order check.
                        itemOrder = null;
                    }


                    // Purging is refused when the item's order item is Paid, Packed, Shipped or
                    // InvoiceSent. The alert is shown and nothing changes on the server.
                    if (itemOrder != null)
                    {
                        OrderItem itemOrderOrderItem = itemOrder.Items.Where(i => i.ItemID == item.ItemID).FirstOrDefault();

                        if (itemOrderOrderItem.Status == OrderItemStatus.Paid ||
                            itemOrderOrderItem.Status == OrderItemStatus.Packed ||
                            itemOrderOrderItem.Status == OrderItemStatus.Shipped ||
                            itemOrderOrderItem.Status == OrderItemStatus.InvoiceSent)
                        {
                            await this.presentationService.ShowAlertAsync($@"Shelving Audit - {this.WarehouseLocation}", $@"This item has an order item status of {itemOrderOrderItem.Status} and cannot be purged.").ConfigureAwait(true);
                            return;
                        }
                    }
                    

                    // The product is fetched fresh from the server rather than taken from
                    // item.Product, so the quantity and status checks use current data.
                    var freshProductToPurge = await auctionServiceClient.GetProductAsync(item.Product.ProductID);

                    // Products with a quantity above 1 are refused. The throw lands in the outer
                    // catch, which shows the generic error.
                    if (freshProductToPurge.Quantity > 1)
                    {
                        throw new Exception("Multi-quantity products require special handling. Cannot mark as missing!");
                    }

                    // The status decides the path. The listed statuses are purged directly, Active
                    // is ended first, and AwaitingListing, Canceled, CampaignHold and any other
                    // status return without changes or a message.
                    switch (freshProductToPurge.Status)
                    {
                        case ProductStatus.Saved:
                        case ProductStatus.Verified:
                        case ProductStatus.AwaitingPayment:
                        case ProductStatus.AwaitingDelivery:
                        case ProductStatus.Purged:
                        case ProductStatus.InWarehouse:
                        case ProductStatus.Sold:
                        case ProductStatus.PendingPurchase:
                        case ProductStatus.Reserved:
                        case ProductStatus.PendingDelivery:
                        case ProductStatus.Excluded:
                        case ProductStatus.Missing:
                        case ProductStatus.Returned:
                            {
                                // All listings are marked Purged and saved first. The product
                                // returned by that update replaces the local copy before the
                                // second update.
                                foreach (Listing l in freshProductToPurge.Listings.Value)
                                {
                                    l.ListingStatus = ListingStatus.Purged;
                                }

                                freshProductToPurge = await this.auctionServiceClient.UpdateProductAsync(freshProductToPurge, true, false).ConfigureAwait(true);

                                freshProductToPurge.Status = ProductStatus.Purged;

                                // The first item is taken off its shelf by setting an empty
                                // location on the server, and the returned item replaces the local
                                // one before its flags are set.
                                freshProductToPurge.Items.Value[0] = await this.auctionServiceClient.SetItemWarehouseLocationAsync(freshProductToPurge.Items.Value[0].Barcode, string.Empty);
                                freshProductToPurge.Items.Value[0].UpdateLoactionHistoryIfAltered = false;
                                freshProductToPurge.Items.Value[0].Status = ItemStatus.Purged;

                                // Quantity drops by one, for example from 1 to 0; quantities above
                                // 1 were refused earlier.
                                freshProductToPurge.Quantity--;

                                await this.auctionServiceClient.UpdateProductAsync(freshProductToPurge, true, false).ConfigureAwait(true);

                                // Reloads with checkReload false, which takes the same-location
                                // branch without a prompt as long as WarehouseBarcodeText still
                                // resolves to WarehouseLocation.
                                await HandleWarehouseLocationBarcode(WarehouseBarcodeText, false);

                                break;
                            }
                        // Active products are ended on the server and then fetched again, so the
                        // later update builds on the ended copy. Listings are not marked Purged on
                        // this path.
                        case ProductStatus.Active:
                            {
                                //End the item if its active.
                                await this.auctionServiceClient.EndProductAsync(freshProductToPurge.ProductID, EndListingReasons.NotAvailable).ConfigureAwait(true);

                                //Get a fresh copy.

                                freshProductToPurge = await auctionServiceClient.GetProductAsync(item.Product.ProductID).ConfigureAwait(true);

                                freshProductToPurge.Status = ProductStatus.Purged;

                                freshProductToPurge.Items.Value[0] = await this.auctionServiceClient.SetItemWarehouseLocationAsync(freshProductToPurge.Items.Value[0].Barcode, string.Empty);
                                freshProductToPurge.Items.Value[0].UpdateLoactionHistoryIfAltered = false;
                                freshProductToPurge.Items.Value[0].Status = ItemStatus.Purged;

                                freshProductToPurge.Quantity--;

                                await this.auctionServiceClient.UpdateProductAsync(freshProductToPurge, true, false).ConfigureAwait(true);

                                await HandleWarehouseLocationBarcode(WarehouseBarcodeText, false);

                                break;
                            }
                        //If the status is in certain conditions just move forward.
                        case ProductStatus.AwaitingListing:
                        case ProductStatus.Canceled:
                        case ProductStatus.CampaignHold:
                        default:
                            return;
                    }

                }
                else
                {

                    // The missing path repeats the fresh fetch and the quantity check, but it
                    // skips the order check.
                    var freshProduct = await auctionServiceClient.GetProductAsync(item.Product.ProductID);

                    if (freshProduct.Quantity > 1)
                    {
                        throw new Exception("Multi-quantity products require special handling. Cannot mark as missing!");
                    }

                    // Nothing changes when the product carries no items, or when its status is not
                    // one of the cases below.
                    if (freshProduct.Items.HasValue)
                    {
                        switch (freshProduct.Status)
                        {
                            case ProductStatus.Saved:
                            case ProductStatus.Verified:
                            case ProductStatus.AwaitingPayment:
                            case ProductStatus.AwaitingDelivery:
                            case ProductStatus.Purged:
                            case ProductStatus.InWarehouse:
                            case ProductStatus.Sold:
                            case ProductStatus.PendingPurchase:
                            case ProductStatus.Reserved:
                            case ProductStatus.PendingDelivery:
                            case ProductStatus.Excluded:
                            case ProductStatus.Missing:
                            case ProductStatus.Returned:
                            {
                                // Same steps as the purge path, except that the product becomes
                                // Missing and its listings are left as they are; the item itself
                                // is still set to ItemStatus.Purged.
                                freshProduct.Status = ProductStatus.Missing;

                                freshProduct.Items.Value[0] = await this.auctionServiceClient.SetItemWarehouseLocationAsync(freshProduct.Items.Value[0].Barcode, string.Empty);
                                freshProduct.Items.Value[0].UpdateLoactionHistoryIfAltered = false;
                                freshProduct.Items.Value[0].Status = ItemStatus.Purged;

                                freshProduct.Quantity--;

                                await this.auctionServiceClient.UpdateProductAsync(freshProduct, true, false).ConfigureAwait(true);

                                // Reloads without a prompt, as in the purge path.
                                await HandleWarehouseLocationBarcode(WarehouseBarcodeText, false);
                                break;
                            }
                            case ProductStatus.Active:
                            {
                                //End the item if its active.
                                await this.auctionServiceClient.EndProductAsync(freshProduct.ProductID, EndListingReasons.NotAvailable).ConfigureAwait(true);

                                //Get a fresh copy.

                                freshProduct = await auctionServiceClient.GetProductAsync(item.Product.ProductID).ConfigureAwait(true);

                                // Ended and fetched again as in the purge path, then marked
                                // Missing.
                                freshProduct.Status = ProductStatus.Missing;

                                freshProduct.Items.Value[0] = await this.auctionServiceClient.SetItemWarehouseLocationAsync(freshProduct.Items.Value[0].Barcode, string.Empty);
                                freshProduct.Items.Value[0].UpdateLoactionHistoryIfAltered = false;
                                freshProduct.Items.Value[0].Status = ItemStatus.Purged;

                                freshProduct.Quantity--;

                                await this.auctionServiceClient.UpdateProductAsync(freshProduct, true, false).ConfigureAwait(true);

                                await HandleWarehouseLocationBarcode(WarehouseBarcodeText, false);

                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the quantity refusal, ends here with a generic message.
                // PriorItems has already been replaced, and any server updates made before the
                // failure remain.
                this.soundPlayer.PlaySound(Resources.InvalidBarcode);

                Logger.LogException(ex);
                await this.ShowScanBlockingMessageAsync("Error", $@"An error occurred while attempting to mark this this trackable as missing. If the error persists, please contact Neatoscan support!").ConfigureAwait(true);
            }
        }
    }
}
