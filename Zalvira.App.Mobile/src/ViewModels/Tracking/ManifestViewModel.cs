/*
 * Shows the contents of one container as selectable elements and shelves the selected ones to a
 * scanned warehouse location. Scans of element barcodes select the matching entry. Any other scan,
 * camera result or manual entry is treated as a location and goes through
 * HandleWarehouseLocationBarcode, which looks up the location, moves each selected item or
 * container there on the server, then reloads the contents through RefreshManifestOrNotify.
 * IsDoingLocationCameraScan is the busy flag these paths share: it is raised while a location is
 * processed, and CheckCanProcessScanAsync refuses new location scans while it is set. When the
 * container becomes empty the user is offered to retire it, and leaving while contents remain
 * marks it InProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.ObjectModel;
using MoreLinq;
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Container = Zalvira.WCF.Auction.Biz.Container;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.Properties;

namespace Zalvira.App.Mobile.ViewModels.Tracking
{
    using Resources = Zalvira.App.Mobile.Properties.Resources;

    public class ManifestViewModel : ViewModelBase_BarcodeReader
    {
        #region Fields
        private readonly IAuctionServiceClient serviceClient;
        private readonly ISettings settings;
        private readonly ISoundPlayer soundPlayer;
        private readonly IPresentationService presentation;
        private readonly IScanLog scanLog;
        private readonly IAppstate appstate;
        private String _ManifestHeader;
        private ObservableCollection<ManifestElement> _ContainerContents;
        private String _WarehouseLocation;
        private String _WarehouseBarcodeText;
        private AuctionContainerBarcode _ContainerBarcode;
        private Boolean _IsDoingWarehouseLocationCameraScan;
        private Boolean _BluetoothScannerMode;
        private Boolean _BarcodeEntryMode;
        private Boolean _ManualEntryMode;
        #endregion

        #region Public Methods
        public Action<bool> OnWarehouseScanComplete { get; set; }

        public override String Title => "Manifest";

        public String ManifestHeader
        {
            get => _ManifestHeader;
            private set => SetProperty(ref _ManifestHeader, value);
        }

        public ObservableCollection<ManifestElement> ContainerContents
        {
            get => _ContainerContents;
            private set => SetProperty(ref _ContainerContents, value);
        }

        public String WarehouseLocation
        {
            get => _WarehouseLocation;
            set => SetProperty(ref _WarehouseLocation, value);
        }

        public String WarehouseBarcodeText
        {
            get => _WarehouseBarcodeText;
            set => SetProperty(ref _WarehouseBarcodeText, value);
        }

        public AuctionContainerBarcode ContainerBarcode
        {
            get => _ContainerBarcode;
            private set => SetProperty(ref _ContainerBarcode, value);
        }

        public Boolean IsDoingLocationCameraScan
        {
            get => _IsDoingWarehouseLocationCameraScan;
            private set => SetProperty(ref _IsDoingWarehouseLocationCameraScan, value);
        }

        /// <summary>
        /// True when at least one element is selected. It is re-raised by each element's selection
        /// callback and after every location scan, so shelving controls follow the selection.
        /// </summary>
        public Boolean ReadyToShelve
        {
            get
            {
                var selectedElements = ContainerContents.Where(e => e.IsSelected).ToList();
                if (selectedElements.Count() > 0)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// The Bluetooth and manual entry flags are loaded from settings in the constructor before
        /// its checks on them. The settings handler below only re-raises their notices.
        /// </summary>
        public Boolean BluetoothScannerMode 
        { 
            get => this._BluetoothScannerMode; 
            set => SetProperty(ref this._BluetoothScannerMode, value); 
        }
        public Boolean BarcodeEntryMode
        {
            get => this._BarcodeEntryMode;
            set => SetProperty(ref this._BarcodeEntryMode, value);
        }
        public Boolean ManualEntryMode
        {
            get => this._ManualEntryMode;
            set => SetProperty(ref this._ManualEntryMode, value);
        }
        #endregion

        #region Commands
        public ManualEntryBarcodeViewModel WarehouseManualEntry { get; }
        public AsyncCommand StartLocationCameraScanCommand { get; }
        public AsyncCommand WarehouseEntryCommand { get; }
        #endregion

        /// <summary>
        /// Holds the task of the latest location scan started from the hardware reader, whose event
        /// handler cannot await it. It starts as a completed task, so it is never null.
        /// </summary>
        public Task CurrentScanTask { get; private set; } = Task.CompletedTask;

        #region Constructors
        public ManifestViewModel(IEnumerable<Trackable> trackables,
                                 AuctionContainerBarcode containerBarcode,
                                 IAuctionServiceClient serviceClient, 
                                 ISettings settings, 
                                 ISoundPlayer soundPlayer, 
                                 IBarcodeReader barcodeReader, 
                                 IPresentationService presentation,
                                 IScanLog scanLog,
                                 IAppstate appstate) 
            : base(barcodeReader, presentation)
        {
            // The reader is checked here, but it has already been passed to the base constructor
            // before this check runs.
            if (trackables == null)
                throw new ArgumentNullException(nameof(trackables));

            if (barcodeReader == null)
                throw new ArgumentNullException(nameof(barcodeReader));

            this.ContainerBarcode = containerBarcode ?? throw new ArgumentNullException(nameof(containerBarcode));
            this.serviceClient = serviceClient ?? throw new ArgumentNullException(nameof(serviceClient));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));
            this.appstate = appstate ?? throw new ArgumentException(nameof(appstate));
            this.ManifestHeader = $"Container Manifest\n{containerBarcode}";

            // Forwards a change of either scanning setting as notices for all three mode
            // properties, so views re-read them.
            settings.PropertyChanged += (p, e) =>
            {
                if (e.PropertyName == nameof(settings.BluetoothScannerMode) ||
                    e.PropertyName == nameof(settings.ManualEntryMode))
                {
                    NotifyPropertyChanged(nameof(BluetoothScannerMode));
                    NotifyPropertyChanged(nameof(ManualEntryMode));
                    NotifyPropertyChanged(nameof(BarcodeEntryMode));
                }
            };

            this.BluetoothScannerMode = settings.BluetoothScannerMode;
            this.ManualEntryMode = settings.ManualEntryMode;

            // The command setup is chosen once, from the mode read at construction. A later
            // settings change raises notices but does not replace these get-only commands.
            if (!BluetoothScannerMode)
            {
                this.StartLocationCameraScanCommand = new AsyncCommand(ScanLocationWithCameraAsync);

                if (ManualEntryMode)
                {
                    // Manual entries go through the same location handler as scans.
                    // WarehouseManualEntry stays null in Bluetooth mode or when manual entry is
                    // off.
                    this.WarehouseManualEntry = new ManualEntryBarcodeViewModel(null, null, (sender, barcode) => { return this.HandleWarehouseLocationBarcode(barcode, true); });
                }
            }
            else
            {
                // In Bluetooth mode the camera command still exists, but it completes at once
                // without scanning.
                this.StartLocationCameraScanCommand = new AsyncCommand(() => { return Task.CompletedTask; });
            }

            // Elements start unselected, and each gets ReadyToShelveNotification as its selection
            // callback.
            List<ManifestElement> elements = new List<ManifestElement>();

            foreach (Trackable t in trackables)
            {
                elements.Add(new ManifestElement(t, ReadyToShelveNotification));
            }

            this.ContainerContents = new ObservableCollection<ManifestElement>(elements);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Uppercases the scan, then splits on prefix. Barcodes starting with either prefix below
        /// only select a matching element, and anything else is processed as a warehouse location.
        /// </summary>
        protected override void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            var barcode = e.Barcode.ToUpper();

            if (barcode.StartsWith("NS40") || barcode.StartsWith("NS41"))
            {
                if (ContainerContents != null && ContainerContents.Count() > 0)
                {
                    using (var hold = new BusyHold(this))
                    {
                        // The match uses exact string equality, and a scan with no match changes
                        // nothing. A repeated scan keeps the element selected, because only true
                        // is ever assigned here.
                        var match = this.ContainerContents.Where(c => c.Barcode == barcode).FirstOrDefault();
                        if (match != null)
                            match.IsSelected = true;

                        barcodeReader.ClearBuffer();
                    }
                }
            }
            else
            {
                // The handler is not awaited here; its task is kept in CurrentScanTask instead.
                this.CurrentScanTask = this.HandleWarehouseLocationBarcode(barcode, true);
            }
        }

        private async Task ScanLocationWithCameraAsync()
        {
            // The validator accepts every value, so any scanned code is returned. A null result
            // means no barcode came back, and nothing is done.
            var barcode = await presentation.NavigateToCameraBarcodeScannerAsync((value) => { return true; });

            if (barcode == null)
                return;

            await HandleWarehouseLocationBarcode(barcode, true);
        }

        /// <summary>
        /// Shelves the selected elements to the location named by the barcode. It requires a
        /// workstation building; without one, only an alert is shown and nothing is logged.
        /// </summary>
        private async Task HandleWarehouseLocationBarcode(String barcode, Boolean checkReload = true)
        {
            if (appstate.WorkstationBuilding != null)
            {
                var scanLogEntry = new SqliteScanLogEntry
                {
                    Barcode = barcode,
                    Context = "Shelving By Manifest",
                    Username = serviceClient.Username
                };

                // canProcess is declared outside the try so the finally block knows whether this
                // call raised the busy flag.
                Boolean canProcess = false;
                try
                {
                    // When the scan is refused, the blocking message's own result decides whether
                    // processing continues.
                    canProcess = await CheckCanProcessScanAsync();
                    if (canProcess)
                    {
                        try
                        {
                            // The location is cleared and the busy flag raised before the server
                            // call, so CheckCanProcessScanAsync rejects overlapping scans while
                            // the lookup runs.
                            this.WarehouseLocation = null;
                            this.WarehouseBarcodeText = barcode;
                            this.IsDoingLocationCameraScan = true;

                            var location = await serviceClient.GetWarehousePathAsync(barcode);

                            // A null or empty path means the barcode is not a location. The busy
                            // state is reset here, and the finally block still writes the log
                            // entry.
                            if (String.IsNullOrEmpty(location))
                            {
                                this.WarehouseBarcodeText = null;
                                this.IsDoingLocationCameraScan = false;
                                soundPlayer.PlaySound(Resources.InvalidBarcode);
                                await this.ShowScanBlockingMessageAsync(String.Empty, $"The barcode \"{barcode}\" is not a valid warehouse location.");
                                scanLogEntry.Message = "Not a valid warehouse location";
                                return;
                            }

                            this.WarehouseLocation = location;

                            // The selection is taken once here, after the lookup. Its count feeds
                            // both the summary alert and the log message.
                            var selectedElements = ContainerContents.Where(e => e.IsSelected).ToList();
                            foreach (ManifestElement element in selectedElements)
                            {
                                Trackable t = element.Trackable;
                                if (t is Item item)
                                {
                                    // An exception thrown here or by any server call lands in the
                                    // inner catch and is shown as an alert. Elements handled
                                    // earlier in the loop keep their new location, because nothing
                                    // is reverted.
                                    if (item.ItemID <= 0)
                                    {
                                        throw new InvalidOperationException("Invalid item detected! Item ID cannot be 0. If this issue persists, please contact Belrifen support!");
                                    }

                                    // For an item, the steps are: set its location by barcode,
                                    // load its product, move an Initial product to Suspended,
                                    // detach the matching item from its parent container, stamp
                                    // the workstation building on it, then save the product.
                                    await serviceClient.SetItemWarehouseLocationAsync(item.Barcode, WarehouseLocation);

                                    var product = await serviceClient.GetProductAsync(item.Product.ProductID);

                                    if (product.Status == ProductStatus.Initial)
                                    {
                                        product.Status = ProductStatus.Suspended;
                                    }

                                    // Both lookups find the item by ItemID inside the freshly
                                    // loaded product, so the saved product carries these changes
                                    // on the server's copy.
                                    product.Items.Value.Where(i => i.ItemID == item.ItemID).FirstOrDefault().ParentContainer = null;
                                    product.Items.Value.Where(i => i.ItemID == item.ItemID).FirstOrDefault().CurrentBuilding = appstate.WorkstationBuilding;

                                    await serviceClient.UpdateProductAsync(product, true, false);
                                }
                                else
                                {
                                    if (t is Container container)
                                    {
                                        // The container is re-read from the server and updated,
                                        // and only then given the location, using the barcode of
                                        // the copy the update returned. The building is stamped
                                        // only when the status was Initial, while the parent link
                                        // is always cleared.
                                        var localContainer = await serviceClient.GetContainerAsync(container.Barcode);
                                        if (localContainer.ContainerStatus == ContainerStatus.Initial)
                                        {
                                            localContainer.ContainerStatus = ContainerStatus.Suspended;
                                            localContainer.CurrentBuilding = this.appstate.WorkstationBuilding;
                                        }

                                        localContainer.ParentContainer = null;

                                        localContainer = await serviceClient.UpdateContainerAsync(localContainer);

                                        await serviceClient.SetContainerWarehouseLocation(new AuctionContainerBarcodePayload { Barcode = localContainer.Barcode, WarehouseLocation = WarehouseLocation });
                                    }
                                }
                            }

                            // Example: with two elements selected and location path L, this reads
                            // "The 2 selected manifest elements were shelved to L".
                            await presentation.ShowAlertAsync($"The {selectedElements.Count} selected manifest elements were shelved to {WarehouseLocation}");

                            await RefreshManifestOrNotify(scanLogEntry, selectedElements.Count);
                        }
                        catch (Exception ex)
                        {
                            await presentation.ShowAlertAsync($"An error has occurred while hanlding the location barcode: {ex.Message}");
                        }
                    }
                }
                finally
                {
                    // Runs on every path once the building check has passed, including a refused
                    // scan, so each attempt leaves a log entry.
                    await this.scanLog.InsertLogAsync(scanLogEntry);

                    NotifyPropertyChanged("ReadyToShelve");
                    barcodeReader.ClearBuffer();
                    // The busy state is reset only if this call passed the check. A refused scan
                    // leaves the flag alone, because the scan that raised it is still running.
                    if (canProcess)
                    {
                        this.WarehouseBarcodeText = String.Empty;
                        this.IsDoingLocationCameraScan = false;
                    }
                }
            }
            else
            {
                await this.presentation.ShowAlertAsync("You must first select a valid workstation building before Shelving by Manifest. If this issue persists please contact Belrifen support!");
            }
        }

        /// <summary>
        /// Refuses a new location while one is being processed or while IsShowingStopMessage is
        /// set, playing the invalid sound first.
        /// </summary>
        private async Task<Boolean> CheckCanProcessScanAsync()
        {
            if (this.IsDoingLocationCameraScan || this.IsShowingStopMessage)
            {
                this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                return await ShowScanBlockingMessageAsync("STOP", "You must wait for the current scan to finish processing before scanning something else.");
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Passed to every element as its selection callback.
        /// </summary>
        private void ReadyToShelveNotification()
        {
            NotifyPropertyChanged("ReadyToShelve");
        }

        /// <summary>
        /// Reloads the container's contents from the server after shelving. The collection is
        /// rebuilt from fresh data, so shelved elements drop out and every selection resets to
        /// false.
        /// </summary>
        private async Task RefreshManifestOrNotify(SqliteScanLogEntry logEntry, int elementCount)
        {
            List<Trackable> locations = await serviceClient.GetContainerContentsAsync(ContainerBarcode);
            if (locations?.Count == 0)
            {
                ContainerContents.Clear();

                if (await presentation.ShowAlertYesNoAsync(ContainerBarcode.Value, "All trackables contained in this manifest have been shelved! Would you like to retire the container?", image: PresentationAlertIcon.Question))
                {
                    // Retiring re-reads the container and changes only its status. A failed update
                    // is reported as an alert and does not propagate out of this method.
                    Container localContainer = await serviceClient.GetContainerAsync(ContainerBarcode);
                    localContainer.ContainerStatus = ContainerStatus.Retired;

                    try
                    {
                        await serviceClient.UpdateContainerAsync(localContainer);
                    }
                    catch (Exception)
                    {
                        await presentation.ShowAlertAsync("An error has prevented the container status from being updated. If the issue persists, please contact Belrifen support.");
                    }
                }
            }
            else
            {
                // Example: three elements shelved to path L log the message: Shelved 3 manifest
                // items to "L".
                soundPlayer.PlaySound(Resources.Cash);
                logEntry.Message = $"Shelved {elementCount} manifest items to \"{WarehouseLocation}\"";
                List<ManifestElement> elements = new List<ManifestElement>();

                foreach (Trackable t in locations)
                {
                    elements.Add(new ManifestElement(t, ReadyToShelveNotification));
                }

                ContainerContents = new ObservableCollection<ManifestElement>(elements);
            }
        }

        /// <summary>
        /// When the screen is left with elements still listed, the container is set to InProcess on
        /// the server. With an emptied list nothing is changed, and any failure is shown as an
        /// alert instead of propagating.
        /// </summary>
        public override async Task OnBackButtonPressedAsync()
        {
            try
            {
                if (ContainerContents?.Count > 0)
                {
                    var container = await serviceClient.GetContainerAsync(ContainerBarcode);
                    container.ContainerStatus = ContainerStatus.InProcess;
                    await serviceClient.UpdateContainerAsync(container);
                }
            }
            catch (Exception)
            {
                await presentation.ShowAlertAsync(ContainerBarcode.Value, "An error occurred while trying to suspend the container.");
            }
        }
        #endregion
    }
}
