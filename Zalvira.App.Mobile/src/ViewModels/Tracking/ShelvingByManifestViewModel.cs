/*
 * Starts shelving by manifest. A scanned, camera-read or manually entered container barcode is
 * checked, the container and its contents are loaded, and a non-empty container is opened on the
 * manifest screen along with this screen's services and reader. HandleContainerBarcode is the
 * single path for all three inputs. IsDoingContainerCameraScan is its busy flag, and both
 * CheckCanProcessScanAsync and the camera command consult it, so overlapping scans are refused.
 * The mode properties read the settings on every get, and a settings handler re-raises them when
 * either mode changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel;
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

    public class ShelvingByManifestViewModel : ViewModelBase_BarcodeReader
    {
        #region Fields
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentationService presentationService;
        private readonly ISettings settings;
        private readonly ISoundPlayer soundPlayer;
        private readonly IScanLog scanLog;
        private readonly IAppstate appstate;
        private bool _IsDoingContainerCameraScan;
        private string _ContainerBarcodeText;
        private Container _CurrentContainer;
        #endregion Fields

        #region Public Methods
        public Action<bool> OnContainerScanComplete { get; set; }

        public override String Title => "Shelving by Manifest";

        public bool IsDoingContainerCameraScan
        {
            get => _IsDoingContainerCameraScan;
            private set => SetProperty(ref _IsDoingContainerCameraScan, value);
        }

        public string ContainerBarcodeText
        {
            get => _ContainerBarcodeText;
            set => SetProperty(ref _ContainerBarcodeText, value);
        }

        /// <summary>
        /// Plain barcode entry applies only when neither manual entry nor Bluetooth scanning is on.
        /// </summary>
        public Boolean BarcodeEntryMode
        {
            get => !settings.ManualEntryMode && !settings.BluetoothScannerMode;
        }

        public Boolean ManualEntryMode
        {
            get => settings.ManualEntryMode;
        }

        public Boolean BluetoothScannerMode
        {
            get => settings.BluetoothScannerMode;
        }

        public Container CurrentContainer
        {
            get => _CurrentContainer;
            set => base.SetProperty(ref _CurrentContainer, value);
        }
        #endregion Public Methods

        #region Commands
        public ManualEntryBarcodeViewModel ContainerManualEntry { get; }
        public AsyncCommand StartContainerCameraScanCommand { get; }
        #endregion Commands

        public AsyncCommand ContainerEntryCommand { get; }
        public Task CurrentScanTask { get; private set; } = Task.CompletedTask;

        #region Constructors
        public ShelvingByManifestViewModel(IAuctionServiceClient auctionServiceClient, IPresentationService presentationService, ISettings settings, ISoundPlayer soundPlayer, IScanLog scanLog, IAppstate appstate, BarcodeReader barcodeReader)
            : base(barcodeReader, presentationService)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.settings = settings ?? throw new ArgumentException(nameof(settings));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));

            // Re-raises all three mode notices, since they are computed from settings and hold no
            // state of their own.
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

            // The commands are chosen once, from the mode at construction. In Bluetooth mode the
            // camera command does nothing and ContainerManualEntry stays null.
            if (!BluetoothScannerMode)
            {
                // The camera command can execute only while no container scan is being processed.
                this.StartContainerCameraScanCommand = new AsyncCommand(ScanContainerWithCamera, () => { return !IsDoingContainerCameraScan; });

                if (ManualEntryMode)
                {
                    // Manual entry hands over a barcode object, so its Value is passed on as the
                    // string to handle.
                    this.ContainerManualEntry = new ManualEntryBarcodeViewModel((sender, barcode) => { return this.HandleContainerBarcode(barcode.Value); }, null, null);
                }
            }
            else
            {
                this.StartContainerCameraScanCommand = new AsyncCommand(() => { return Task.CompletedTask; });
            }
        }
        #endregion Constructors

        #region Private Methods
        protected override void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            // Not awaited in the event handler; the task is kept in CurrentScanTask.
            this.CurrentScanTask = this.HandleContainerBarcode(e.Barcode);
        }

        private async Task ScanContainerWithCamera()
        {
            // IsValid filters camera results to trackable barcodes, and null means none was
            // returned.
            var barcode = await presentationService.NavigateToCameraBarcodeScannerAsync(AuctionTrackableBarcode.IsValid);

            if (barcode == null)
                return;

            await HandleContainerBarcode(barcode);
        }

        /// <summary>
        /// Handles one container barcode. Without a workstation building, only an alert is shown.
        /// </summary>
        private async Task HandleContainerBarcode(string barcode)
        {
            if (appstate.WorkstationBuilding != null)
            {
                var scanLogEntry = new SqliteScanLogEntry
                {
                    Barcode = barcode,
                    Context = "Shelving By Manifest",
                    Username = auctionServiceClient.Username
                };

                if (!await this.CheckCanProcessScanAsync())
                {
                    scanLogEntry.Message = "Previous scan in progress";
                    return;
                }

                // Only barcodes starting with this prefix pass, compared case-sensitively on the
                // raw string. A rejected barcode plays the invalid sound and shows a blocking
                // message.
                if (String.IsNullOrEmpty(barcode) || !barcode.StartsWith("NS40"))
                {
                    this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                    await ShowScanBlockingMessageAsync(String.Empty, "Please scan a container first.");
                    scanLogEntry.Message = "No container barcode scanned";
                    return;
                }

                try
                {
                    // The flag is raised before any server call, so the camera command and
                    // CheckCanProcessScanAsync refuse overlapping scans. The finally block lowers
                    // it.
                    this.IsDoingContainerCameraScan = true;
                    var containerContents = new List<Trackable>();
                    this.ContainerBarcodeText = barcode;
                    this.CurrentContainer = null;

                    // A barcode that fails to parse becomes a FormatException for the first catch.
                    // One that parses to a non-container barcode leaves the try without any
                    // message.
                    if (AuctionTrackableBarcode.TryParse(barcode, out AuctionTrackableBarcode trackableBarcode))
                    {
                        if (trackableBarcode is AuctionContainerBarcode auctionContainerBarcode)
                        {
                            this.CurrentContainer = await this.auctionServiceClient.GetContainerAsync(auctionContainerBarcode);
                            // The contents are requested with the barcode of the container as the
                            // server returned it.
                            containerContents = await this.auctionServiceClient.GetContainerContentsAsync(this.CurrentContainer.Barcode);

                            if (containerContents?.Count() > 0)
                            {
                                // Only an Initial container is moved to Suspended and stamped with
                                // the workstation building. The copy the update returns replaces
                                // CurrentContainer.
                                if (this.CurrentContainer.ContainerStatus == ContainerStatus.Initial)
                                {
                                    this.CurrentContainer.ContainerStatus = ContainerStatus.Suspended;
                                    this.CurrentContainer.CurrentBuilding = appstate.WorkstationBuilding;
                                    this.CurrentContainer = await this.auctionServiceClient.UpdateContainerAsync(this.CurrentContainer);
                                }

                                // The manifest screen receives the container's barcode, its
                                // contents and this screen's services. The busy flag stays raised
                                // until this navigation call completes.
                                await this.presentationService.NavigateToShelvingByManifestViewModelAsync(
                                    containerContents,
                                    this.CurrentContainer.Barcode,
                                    this.auctionServiceClient,
                                    this.settings,
                                    this.soundPlayer,
                                    this.barcodeReader,
                                    this.scanLog,
                                    this.appstate);
                            }
                            else
                            {
                                // A container with a null or zero-count content list only triggers
                                // this alert.
                                await this.presentationService.ShowAlertAsync($"Empty Manifest", $"The Manifest for container {this.CurrentContainer.Barcode.Value} has already been cleared!");
                            }
                        }
                    }
                    else
                        throw new FormatException("Invalid Container Barcode");
                }
                catch (FormatException ex)
                {
                    // Format errors get a message about container barcodes, while any other
                    // exception shows its own message. Both catches log the exception and write
                    // its message and stack trace to the scan entry.
                    this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                    Logger.LogException(ex);
                    await ShowScanBlockingMessageAsync(ex.Message, "You man only scan container barcodes at this screen. Please scan or enter a valid container barcode.");
                    scanLogEntry.Message = $"Exception: {ex.Message} {ex.StackTrace}";
                }
                catch (Exception ex)
                {
                    this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                    Logger.LogException(ex);
                    await ShowScanBlockingMessageAsync("Error", ex.Message);
                    scanLogEntry.Message = $"Exception: {ex.Message} {ex.StackTrace}";
                }
                finally
                {
                    // Runs after every path through the try, so each processed scan is logged, the
                    // reader buffer cleared and the busy state reset.
                    await this.scanLog.InsertLogAsync(scanLogEntry);
                    this.barcodeReader.ClearBuffer();
                    this.ContainerBarcodeText = String.Empty;
                    this.IsDoingContainerCameraScan = false;
                }
            }
            else
            {
                await this.presentationService.ShowAlertAsync("You must first select a valid workstation building before Shelving by Manifest. If this issue persists please contact Belrifen support!");
            }
        }

        /// <summary>
        /// While a container scan is processing or IsShowingStopMessage is set, the invalid sound
        /// plays and the blocking message's result decides whether to proceed.
        /// </summary>
        private async Task<Boolean> CheckCanProcessScanAsync()
        {
            if (this.IsDoingContainerCameraScan || this.IsShowingStopMessage)
            {
                this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                return await ShowScanBlockingMessageAsync("STOP", "You must wait for the current scan to finish processing before scanning another contianer.");
            }
            else
            {
                return true;
            }
        }
        #endregion Private Methods
    }
}
