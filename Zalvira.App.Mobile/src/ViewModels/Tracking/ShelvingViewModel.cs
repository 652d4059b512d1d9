/*
 * Runs a shelving screen that assigns scanned items and containers to a warehouse location through
 * the auction service client. A location must be chosen first, from the hardware reader, the
 * camera or manual entry, and later trackable scans are shelved to it. Shelving can also detach
 * the trackable from its parent container and mark in-transit containers as received. The two
 * handlers share the IsDoingLocationScan and IsDoingItemScan busy flags, which
 * CheckCanProcessScanAsync reads so that a scan arriving mid-processing meets a STOP message, and
 * each handler writes a scan log entry in its finally block. A failed trackable scan can be queued
 * into appstate for a background process.
 */
using Zalvira.App.Mobile.Converters;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.Properties;
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.UI.Commands;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Tracking
{
    using Resources = Zalvira.App.Mobile.Properties.Resources;

    public class ShelvingViewModel : ViewModelBase_BarcodeReader
    {
        /// <summary>
        /// HandleTrackableBarcode throws with this text for a zero or negative item ID, and its
        /// catch block tests for the same text so that such scans are not offered for the
        /// background queue.
        /// </summary>
        public const string _invalidScanMessage = "Invalid scan detected! Item ID cannot be 0. If this issue persists, please contact Neatoscan support!";

        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentationService presentationService;
        private readonly ISettings settings;
        private readonly ISoundPlayer soundPlayer;
        private readonly IScanLog scanLog;
        private readonly IAppstate appstate;

        /// <summary>
        /// Cleared on every location change and set after a successful shelve;
        /// HandleWarehouseLocationCheck reads it to warn before leaving a location that received
        /// nothing.
        /// </summary>
        private bool locationHasBeenShelvedTo = false;

        private string _WarehouseLocation;

        private Trackable _Trackable;

        private string _ShelvedMessage;

        private bool _IsDoingWarehouseLocationCameraScan;

        private bool _IsDoingCameraScan;

        private bool _AutoReceiveContainers;
        private bool _ClearTrackablesFromManifest;

        private string _WarehouseBarcodeText;

        private string _TrackableBarcodeText;

        public override string Title => "Shelving";

        /// <summary>
        /// Starts as a completed task so callers can await it before any hardware scan has
        /// happened.
        /// </summary>
        public Task CurrentScanTask { get; private set; } = Task.CompletedTask;

        public string WarehouseLocation
        {
            get => _WarehouseLocation;
            private set => SetProperty(ref _WarehouseLocation, value);
        }

        public Trackable Trackable
        {
            get => _Trackable;
            private set => SetProperty(ref _Trackable, value);
        }

        public string ShelvedMessage
        {
            get => _ShelvedMessage;
            private set => SetProperty(ref _ShelvedMessage, value);
        }

        public bool IsDoingLocationScan
        {
            get => _IsDoingWarehouseLocationCameraScan;
            private set => SetProperty(ref _IsDoingWarehouseLocationCameraScan, value);
        }

        public bool IsDoingItemScan
        {
            get => _IsDoingCameraScan;
            private set => SetProperty(ref _IsDoingCameraScan, value);
        }

        /// <summary>
        /// True only when neither manual entry nor Bluetooth scanner mode is enabled in settings.
        /// </summary>
        public bool BarcodeEntryMode => !settings.ManualEntryMode && !settings.BluetoothScannerMode;

        public bool ManualEntryMode => settings.ManualEntryMode;

        public bool BluetoothScannerMode => settings.BluetoothScannerMode;

        public bool AutoReceiveContainers
        {
            get => _AutoReceiveContainers;
            private set => SetProperty(ref _AutoReceiveContainers, value);
        }
        public bool ClearTrackablesFromManifest
        {
            get => _ClearTrackablesFromManifest;
            private set => SetProperty(ref _ClearTrackablesFromManifest, value);
        }

        public string WarehouseBarcodeText
        {
            get => _WarehouseBarcodeText;
            set => SetProperty(ref _WarehouseBarcodeText, value);
        }

        public string TrackableBarcodeText
        {
            get => _TrackableBarcodeText;
            set => SetProperty(ref _TrackableBarcodeText, value);
        }

        public ManualEntryBarcodeViewModel LocationManualEntry { get; }

        public ManualEntryBarcodeViewModel TrackableManualEntry { get; }

        public AsyncCommand StartWarehouseLocationCameraScanCommand { get; }

        public AsyncCommand StartItemCameraScanCommand { get; }

        public ShelvingViewModel(IAuctionServiceClient auctionServiceClient, IPresentationService presentationService, ISettings settings, ISoundPlayer soundPlayer, BarcodeReader barcodeReader, IScanLog scanLog, IAppstate appstate) : base(barcodeReader, presentationService)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));

            AutoReceiveContainers = this.settings.MarkContainersAsReceivedWhenShelving;
            ClearTrackablesFromManifest = this.settings.RemoveTrackablesFromManifestWhenShelving;
            // Forwards changes to the two settings flags as change notifications for the three
            // derived properties, since those properties read settings directly and have no
            // backing field.
            this.settings.PropertyChanged += (p, e) =>
            {
                if (e.PropertyName == nameof(this.settings.BluetoothScannerMode) || e.PropertyName == nameof(this.settings.ManualEntryMode))
                {
                    NotifyPropertyChanged(nameof(BluetoothScannerMode));
                    NotifyPropertyChanged(nameof(ManualEntryMode));
                    NotifyPropertyChanged(nameof(BarcodeEntryMode));
                }
            };

            // The command set is fixed here from the modes at construction and is not rebuilt if
            // the settings change later.
            if (!BluetoothScannerMode)
            {
                StartWarehouseLocationCameraScanCommand = new AsyncCommand(ScanWarehouseLocationWithCameraAsync, () => !IsDoingLocationScan);
                StartItemCameraScanCommand = new AsyncCommand(ScanTrackableWithCamera, () => !IsDoingItemScan);

                // The manual entry view models are created only in this branch and stay null
                // otherwise.
                if (ManualEntryMode)
                {
                    // The location entry passes null for its first two handlers and wires only the
                    // third to the location handler.
                    LocationManualEntry = new ManualEntryBarcodeViewModel(null, null, (sender, barcode) => HandleWarehouseLocationBarcode(barcode));
                    // Both handlers pass the barcode's Value to the trackable handler, so either
                    // entry path shelves the same way.
                    TrackableManualEntry = new ManualEntryBarcodeViewModel((sender, barcode) => HandleTrackableBarcode(barcode.Value), (sender, barcode) => HandleTrackableBarcode(barcode.Value));
                }
            }
            else
            {
                // In Bluetooth mode both commands are no-ops, because scans arrive through
                // BarcodeReader_BarcodeRead instead.
                StartWarehouseLocationCameraScanCommand = new AsyncCommand(() => Task.CompletedTask);
                StartItemCameraScanCommand = new AsyncCommand(() => Task.CompletedTask);
            }

            // Authentication is started without being awaited, so the constructor returns before
            // it completes.
            if (auctionServiceClient.Neatoken == null)
            {
                Task.Run(() => auctionServiceClient.TryAuthenticateAsync());
            }
        }

        /// <summary>
        /// Sorts a hardware scan into a location or a trackable and stores the resulting task in
        /// CurrentScanTask, because this event handler cannot await.
        /// </summary>
        protected override void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
		{
            ShelvedMessage = null;
            // For example "w12" becomes "W12" and counts as a location, and "A`B" counts as one
            // because of the backtick, while "12345" goes to the trackable handler.
            var isLocationBarcode = e.Barcode.ToUpper().StartsWith("W", true, null) || e.Barcode.Contains("`");
            if (!isLocationBarcode) // location barcodes start with w
            {
                CurrentScanTask = HandleTrackableBarcode(e.Barcode);
            }
            else
            {
                // Clears the trackable text so the previous item's barcode does not stay on screen
                // beside the new location.
                TrackableBarcodeText = string.Empty;
                CurrentScanTask = HandleWarehouseLocationBarcode(e.Barcode);
            }
        }

        private async Task ScanWarehouseLocationWithCameraAsync()
        {
            // The validator accepts any value, so every camera read is sent to the location
            // handler; a null result means the scan was cancelled.
            var result = await presentationService.NavigateToCameraBarcodeScannerAsync(value => true);
            if (result == null)
            {
                return;
            }

            await HandleWarehouseLocationBarcode(result);
        }

        /// <summary>
        /// Replaces the current location with the one the service resolves for the barcode. It
        /// resets the shown trackable and the shelved-to flag, and it logs the outcome whether the
        /// barcode is valid, invalid or fails.
        /// </summary>
        private async Task HandleWarehouseLocationBarcode(string barcode)
        {
            // Runs before the busy check, so the unshelved-location warning can appear even when
            // another scan is in progress, and a "No" skips logging entirely.
            if (!await HandleWarehouseLocationCheck())
            {
                return;
            }

            var scanLogEntry = new SqliteScanLogEntry
            {
                Barcode = barcode,
                Context = "Shelving",
                Username = auctionServiceClient.Username
            };

            // Stays false when the busy check refuses the scan, and the finally block uses it to
            // leave the running scan's state alone.
            bool canProcess = false;
            try
            {
                canProcess = await CheckCanProcessScanAsync();
                if (!canProcess)
                {
                    scanLogEntry.Message = "Previous scan in progress";
                    return;
                }

                IsDoingLocationScan = true;
                try
                {
                    // The old location is cleared before the service call, so if the lookup fails
                    // or throws no location remains selected and trackable scans are refused.
                    WarehouseLocation = null;
                    WarehouseBarcodeText = barcode;
                    Trackable = null;
                    locationHasBeenShelvedTo = false;
                    string warehousePath = await auctionServiceClient.GetWarehousePathAsync(barcode);

                    // A null or empty path from the service marks the barcode as an unknown
                    // location.
                    if (string.IsNullOrEmpty(warehousePath))
                    {
                        WarehouseBarcodeText = null;
                        // The flag is dropped before the blocking message so that the dialog is
                        // not shown while the screen still reports a scan in progress.
                        IsDoingLocationScan = false;
                        soundPlayer.PlaySound(Resources.InvalidBarcode);
                        await ShowScanBlockingMessageAsync("", $"The barcode \"{barcode}\" is not a valid warehouse location.");
                        scanLogEntry.Message = $"Not a valid warehouse location";
                    }
                    else
                    {
                        WarehouseLocation = warehousePath;
                        soundPlayer.PlaySound(Resources.Cash);
                        scanLogEntry.Message = $"Selected location is now {WarehouseLocation}";
                    }
                }
                catch (Exception ex)
                {
                    soundPlayer.PlaySound(Resources.InvalidBarcode);

                    Logger.LogException(ex);

                    await ShowScanBlockingMessageAsync("Error", ex.Message);
                    scanLogEntry.Message = $"Exception: {ex.Message} {ex.StackTrace}";
                }
            }
            finally
            {
                await scanLog.InsertLogAsync(scanLogEntry);

                // A refused scan leaves the running scan's flag and text alone.
                if (canProcess)
                    IsDoingLocationScan = false;

                // The reader buffer is cleared even for a refused scan, so the characters of a
                // rejected read do not join the next one.
                barcodeReader.ClearBuffer();

                // In Bluetooth mode the entry text is emptied after each handled scan, so the
                // field is ready for the next scanner input.
                if (canProcess && BluetoothScannerMode)
                    WarehouseBarcodeText = string.Empty;
            }
        }

        /// <summary>
        /// Returns true straight away unless a location is selected that has not yet been shelved
        /// to; in that case it asks Yes/No and returns the answer.
        /// </summary>
        private async Task<bool> HandleWarehouseLocationCheck()
        {
            if (WarehouseLocation != null && !locationHasBeenShelvedTo)
            {
                soundPlayer.PlaySound(Resources.InvalidBarcode);
                // The converter is called directly to turn the stored path into the shorter text
                // shown in the warning.
                string trimmedPath = (string)new WarehousePathToFriendlyConverter().Convert(WarehouseLocation, typeof(string), null, CultureInfo.CurrentCulture);
                return await ShowScanBlockingMessageAsync("Warning", $"No items have been shelved to the previous location:\n{trimmedPath}\n\nAre you sure you want to move to the next location?", "Yes", "No");
            }

            return true;
        }

        private async Task ScanTrackableWithCamera()
        {
            // Unlike the location scan, the camera accepts only values that
            // AuctionTrackableBarcode.IsValid passes.
            var result = await presentationService.NavigateToCameraBarcodeScannerAsync(AuctionTrackableBarcode.IsValid);
            if (result == null)
            {
                return;
            }

            await HandleTrackableBarcode(result);
        }

        /// <summary>
        /// Shelves one scanned trackable to the selected location. Parsed item and container
        /// barcodes use the typed service calls. Other barcodes fall back to an item lookup only
        /// when the installed modules include POC. Failures other than the invalid-ID case can be
        /// queued for the background process.
        /// </summary>
        private async Task HandleTrackableBarcode(string barcode)
        {
            var scanLogEntry = new SqliteScanLogEntry
            {
                Barcode = barcode,
                Context = "Shelving",
                Username = auctionServiceClient.Username
            };

            bool canProcess = false;
            try
            {
                canProcess = await CheckCanProcessScanAsync();
                if (!canProcess)
                {
                    scanLogEntry.Message = "Previous scan in progress";
                    return;
                }

                // This check comes after the busy check but before the busy flag is set, so the
                // early return leaves IsDoingItemScan untouched.
                if (string.IsNullOrEmpty(WarehouseLocation))
                {
                    soundPlayer.PlaySound(Resources.InvalidBarcode);
                    await ShowScanBlockingMessageAsync("", "Please scan a warehouse location first.");
                    scanLogEntry.Message = "No location selected";
                    return;
                }

                IsDoingItemScan = true;
                try
                {
                    TrackableBarcodeText = barcode;
                    Trackable = null;

                    // Barcodes starting with "4000" skip the typed parse and go to the lookup
                    // branch below, as do barcodes that fail to parse.
                    if (!barcode.StartsWith("4000") && AuctionTrackableBarcode.TryParse(barcode, out var barcodeResult))
                    {
                        if (barcodeResult is AuctionItemBarcode itemId)
                        {
                            // The throw lands in this method's own catch block, which shows
                            // ex.Message and then skips the queue offer because the text matches
                            // the constant.
                            if(itemId.ItemID <= 0)
                            {
                                throw new InvalidOperationException(_invalidScanMessage);
                            }

                            Item item = await auctionServiceClient.SetItemWarehouseLocationAsync(itemId, WarehouseLocation);
                            Trackable = item;

                            // The manifest update runs after the location is saved, and its own
                            // errors are caught inside HandleManifestUpdate, so a manifest failure
                            // still leaves the item shelved.
                            if (ClearTrackablesFromManifest)
                            {
                                await HandleManifestUpdate(itemId);
                            }

                            ShelvedMessage = "Item Shelved";
                        }
                        else if (barcodeResult is AuctionContainerBarcode containerId)
                        {
                            var container = new AuctionContainerBarcodePayload()
                            {
                                Barcode = containerId,
                                WarehouseLocation = WarehouseLocation
                            };

                            Container savedContainer = await auctionServiceClient.SetContainerWarehouseLocation(container);
                            Trackable = savedContainer;

                            if (ClearTrackablesFromManifest)
                            {
                                await HandleManifestUpdate(containerId);
                            }

                            ShelvedMessage = "Container Shelved";

                            // Auto-receive needs a workstation building; without one the method
                            // alerts and returns before the success sound and log message,
                            // although the container is already shelved.
                            if (AutoReceiveContainers)
                            {
                                Building currentBuilding = appstate.WorkstationBuilding;
                                if (currentBuilding != null)
                                {
                                    Container containerToUpdate = await auctionServiceClient.GetContainerAsync(containerId, false);

                                    // Only containers that are currently in transit are changed; a
                                    // missing container or one with any other status is left as it
                                    // is.
                                    if (containerToUpdate != null && containerToUpdate.ContainerStatus == ContainerStatus.InTransit)
                                    {
                                        containerToUpdate.ContainerStatus = ContainerStatus.Received;
                                        containerToUpdate.CurrentBuilding = currentBuilding;
                                        await auctionServiceClient.UpdateContainerAsync(containerToUpdate);
                                    }
                                }
                                else
                                {
                                    await presentationService.ShowAlertAsync("You must first select a valid workstation building before shelving with the AutoReceive feature. If this issue persists please contact Neatoscan support!");
                                    return;
                                }
                            }
                        }

                        // Reached after both item and container shelving, and marks the location
                        // as used for HandleWarehouseLocationCheck.
                        locationHasBeenShelvedTo = true;
                        soundPlayer.PlaySound(Resources.Cash);
                        scanLogEntry.Message = $"Shelved to \"{WarehouseLocation}\"";
                    }
                    else
                    {
                        // The fallback looks the raw barcode up as an item only when a token is
                        // present and lists the POC module; otherwise the barcode is reported
                        // invalid.
                        if (auctionServiceClient.Neatoken != null && auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(AppModuleType.POC))
                        {
                            Item item = await auctionServiceClient.GetItemAsync(scanLogEntry.Barcode);
                            // Both a missing item and one with ItemID 0 count as invalid.
                            if(item != null && item?.ItemID != 0)
                            {
                                Item savedItem = await auctionServiceClient.SetItemWarehouseLocationAsync(item.Barcode, WarehouseLocation);
                                Trackable = savedItem;

                                if (ClearTrackablesFromManifest)
                                {
                                    await HandleManifestUpdate(item.Barcode);
                                }

                                ShelvedMessage = "Item Shelved";
                            }
                            else
                            {
                                await ShowInvalidBarcodeMessageAsync(scanLogEntry);
                            }
                        }
                        else
                        {
                            await ShowInvalidBarcodeMessageAsync(scanLogEntry);
                        }
                    }
                }
                catch (Exception ex)
                {
                    soundPlayer.PlaySound(Resources.InvalidBarcode);

                    Logger.LogException(ex);

                    await ShowScanBlockingMessageAsync("Error", ex.Message);
                    scanLogEntry.Message = $"Exception: {ex.Message} {ex.StackTrace}";

                    // Identifies the invalid-ID exception by message text, so changing either the
                    // constant or the throw breaks this match.
                    bool isInvalidScan = ex.Message.Contains(_invalidScanMessage);
                    if (isInvalidScan == false)
                    {
                        if (await presentationService.ShowAlertYesNoAsync($"Would you like to queue this shelving action to the background process? This may be necessary if you are experiencing connection issues."))
                        {
                            if(AuctionTrackableBarcode.TryParse(barcode, out var tb))
                            {
                                var shelvingData = new CachedShelvingPayload
                                {
                                    trackableBarcode = tb,
                                    WarehouseLocation = WarehouseLocation
                                };

                                // The queue is copied, extended and assigned back whole, so the
                                // change goes through the appstate setter instead of mutating the
                                // existing collection in place.
                                var cachedShelving = new Queue<CachedShelvingPayload>(appstate.CachedShelvingActions);
                                cachedShelving.Enqueue(shelvingData);
                                appstate.CachedShelvingActions = cachedShelving;
                                await presentationService.ShowAlertAsync("Queued Shelving", $"Shelving action has been queued for {shelvingData.trackableBarcode.Value}.");
                            }
                            else
                            {
                                await presentationService.ShowAlertAsync("Invalid barcode", $"An Invalid barcode cannot be used to queue shelving.");
                            }
                        }
                    }
                }
            }
            finally
            {
                await scanLog.InsertLogAsync(scanLogEntry);
                // The busy flag is cleared only by the call that set it, so a scan refused during
                // a running one cannot unlock it early.
                if (canProcess)
                    IsDoingItemScan = false;

                barcodeReader.ClearBuffer();

                if (canProcess && BluetoothScannerMode)
                {
                    TrackableBarcodeText = string.Empty;
                }
            }

            // Local helper shared by both invalid branches; it captures the outer barcode for the
            // message and writes the result into the given log entry.
            async Task ShowInvalidBarcodeMessageAsync(SqliteScanLogEntry entry)
            {
                soundPlayer.PlaySound(Resources.InvalidBarcode);
                await ShowScanBlockingMessageAsync("", $"{barcode} is not a valid item barcode");
                entry.Message = "Invalid barcode";
            }
        }

        /// <summary>
        /// Detaches a shelved item or container from its parent container, then recounts that
        /// parent. Any failure is caught here and shown as an alert, so it never reaches
        /// HandleTrackableBarcode's catch or its queue offer.
        /// </summary>
        private async Task HandleManifestUpdate(AuctionTrackableBarcode trackableBarcode)
        {
            try
            {
                if(trackableBarcode is AuctionItemBarcode itemBarcode)
                {
                    Item i = await auctionServiceClient.GetItemAsync(itemBarcode);

                    if (i != null)
                    {
                        // The parent's barcode is read before ParentContainer is nulled, since it
                        // could not be found once the update has been saved.
                        AuctionContainerBarcode containerBarcode = i.ParentContainer?.Barcode;

                        i.ParentContainer = null;
                        await auctionServiceClient.UpdateItemAsync(i);

                        if (containerBarcode != null)
                        {
                            await UpdateContainerLooseItemCount(containerBarcode);
                        }
                    }
                }
                else if (trackableBarcode is AuctionContainerBarcode containerBarcode)
                {
                    Container c = await auctionServiceClient.GetContainerAsync(containerBarcode);
                    if (c != null)
                    {
                        AuctionContainerBarcode parentContainerBarcode = c.ParentContainer?.Barcode;
                        c.ParentContainer = null;
                        await auctionServiceClient.UpdateContainerAsync(c);
                        if (parentContainerBarcode != null)
                        {
                            await UpdateContainerLooseItemCount(parentContainerBarcode);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The alert names the trackable, and nothing here undoes the shelving that has
                // already completed.
                await presentationService.ShowAlertAsync($"The manifest update failed while shelving {trackableBarcode.Value}. If this error persists, please contact support.");
            }
        }

        /// <summary>
        /// Returns true when nothing is in progress. When a scan or a STOP message is active it
        /// returns the result of the STOP message rather than a fixed false.
        /// </summary>
        private async Task<bool> CheckCanProcessScanAsync()
        {
            if (IsDoingLocationScan || IsDoingItemScan || IsShowingStopMessage)
            {
                soundPlayer.PlaySound(Resources.InvalidBarcode);
                return await ShowScanBlockingMessageAsync("STOP", "You must wait for the current scan to finish processing before scanning something else.");
            }

            return true;
        }

        /// <summary>
        /// Re-reads the container and its contents after a child has been removed and stores the
        /// matching status.
        /// </summary>
        private async Task UpdateContainerLooseItemCount(AuctionContainerBarcode containerBarcode)
        {
            Container freshContainer = await auctionServiceClient.GetContainerAsync(containerBarcode);
            var containerContents = await auctionServiceClient.GetContainerContentsAsync(containerBarcode);

            // For example, a count of 0 sets Empty and a count of 3 sets Shelved; null contents
            // also give Shelved because null == 0 is false.
            freshContainer.ContainerStatus = (containerContents?.Count == 0) ? ContainerStatus.Empty : ContainerStatus.Shelved;
            await auctionServiceClient.UpdateContainerAsync(freshContainer);
        }
    }
}
