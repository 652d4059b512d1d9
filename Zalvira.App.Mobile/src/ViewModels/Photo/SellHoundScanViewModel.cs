/*
 * Receives item barcodes from the hardware reader, the camera scanner command or the manual entry
 * model, and sends each to ScanItemAsync. In direct link mode, the direct link service is asked to
 * scan the item. Photos are then taken either in a modal or with the system camera, while a
 * background loop polls for new camera images and uploads them. Otherwise the item is fetched from
 * the auction service and a standalone photo model is shown. That model hands photo upload and
 * submission jobs back through two callbacks. Finished jobs are removed on the captured
 * synchronization context; failed ones stay until the user taps to retry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using Zalvira.UI;
using Zalvira.UI.Auction;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.UI.Commands;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.DirectLink;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class SellHoundScanViewModel : ViewModelBase_BarcodeReader
    {
        public override string Title => "SellHound Photography";


        public bool IsGettingItem
        {
            get => _IsGettingItem;
            set => SetProperty(ref _IsGettingItem, value);
        }
        private bool _IsGettingItem;

        public string ItemBarcode
        {
            get => _ItemBarcode;
            // Stored in upper case. A null value stays null.
            set => SetProperty(ref _ItemBarcode, value?.ToUpper());
        }
        private string _ItemBarcode;

        /// <summary>
        /// True only when neither manual entry nor Bluetooth scanner mode is on. It is read live
        /// from settings, so the UI learns of changes only through the notifications relayed in the
        /// constructor.
        /// </summary>
        public bool BarcodeEntryMode
        {
            get
            {
                return !settings.ManualEntryMode && !settings.BluetoothScannerMode;
            }
        }

        public bool ManualEntryMode
        {
            get
            {
                return settings.ManualEntryMode;
            }
        }

        public bool BluetoothScannerMode
        {
            get
            {
                return settings.BluetoothScannerMode;
            }
        }


        public bool IsDirectLinkEnabled => settings.IsDirectLinkEnabled;


        public Task ScanBarcodeTask => tcsScanBarcode.Task;
        /// <summary>
        /// Each hardware read installs a new source and completes it when that read's handling
        /// ends. ScanBarcodeTask therefore follows whichever read is current at the moment it is
        /// read.
        /// </summary>
        private TaskCompletionSource<object> tcsScanBarcode = new TaskCompletionSource<object>();


        // There are no publically available constructors to create an IReadOnlyNotifyCollection,
        // so we cannot use it in dependency injection. That's what we need it for, to publically
        // expose our private NotifyCollection.
        public IReadOnlyNotifyCollection<PhotosUploadJob> PhotosUploadJobs => photosUploadJobs;
        private readonly NotifyCollection<PhotosUploadJob> photosUploadJobs = new NotifyCollection<PhotosUploadJob>();

        public IReadOnlyNotifyCollection<SellHoundSubmissionJob> SubmissionJobs => submissionJobs;
        private readonly NotifyCollection<SellHoundSubmissionJob> submissionJobs = new NotifyCollection<SellHoundSubmissionJob>();

        public SellHoundStandalonePhotoViewModel standalonePhotoViewModel { get; set; }

        public ManualEntryBarcodeViewModel ItemManualEntry { get; set; }


        public AsyncCommand ScanItemCommand { get; }
        public AsyncCommand RetryFailedJobCommand { get; }


        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IDirectLinkServiceClient directLinkServiceClient;
        private readonly IPresentationService presentationService;
        private readonly ISettings settings;

        /// <summary>
        /// Stop flag for the polling loop. It is set before the loop starts, and OnPostResume
        /// clears it.
        /// </summary>
        private bool isDirectLinkSystemCameraRunning;
        private SystemCameraChecker directLinkSystemCameraChecker;

        private List<PhotosUploadJob> jobsRetried = new List<PhotosUploadJob>();
        /// <summary>
        /// Records submissions that were retried once, so that tapping a job that fails again
        /// offers to discard it.
        /// </summary>
        private List<SellHoundSubmissionJob> submissionsRetried = new List<SellHoundSubmissionJob>();

        private readonly SynchronizationContext synchronizationContext;

        
        public SellHoundScanViewModel(
            IAuctionServiceClient auctionServiceClient,
            IDirectLinkServiceClient directLinkServiceClient,
            IPresentationService presentationService,
            BarcodeReader barcodeReader,
            ISettings settings
        ) 
            : base(barcodeReader, presentationService)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.directLinkServiceClient = directLinkServiceClient ?? throw new ArgumentNullException(nameof(directLinkServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            // Captured on the constructing thread. Job removals triggered from task continuations
            // are posted back to it.
            synchronizationContext = SynchronizationContext.Current;

            // Refresh button visibility on IsDirectLinkEnabled property changes
            this.settings.PropertyChanged += delegate (object p, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == nameof(this.settings.IsDirectLinkEnabled))
                    NotifyPropertyChanged(nameof(IsDirectLinkEnabled));

                if (e.PropertyName == nameof(this.settings.BluetoothScannerMode) || e.PropertyName == nameof(this.settings.ManualEntryMode))
                {
                    NotifyPropertyChanged(nameof(BluetoothScannerMode));
                    NotifyPropertyChanged(nameof(ManualEntryMode));
                    NotifyPropertyChanged(nameof(BarcodeEntryMode));
                }
            };
            

            // Which ScanItemCommand is built depends on the mode at construction time. In
            // Bluetooth mode it does nothing, and a later settings change does not rebuild it.
            RetryFailedJobCommand = AsyncCommand.Create<SellHoundSubmissionJob>(RetryFailedJobCommandExecuteAsync);

            if (!BluetoothScannerMode)
            {
                ScanItemCommand = new AsyncCommand(ScanItemCommandExecuteAsync);
                if (ManualEntryMode)
                {
                    // Barcodes typed into the manual entry model go straight to ScanItemAsync.
                    ItemManualEntry = new ManualEntryBarcodeViewModel(null, (sender, barcode) => ScanItemAsync(sender, barcode), null);
                }
            }
            else
            {
                ScanItemCommand = new AsyncCommand(() => Task.CompletedTask);
            }
        }


        /// <summary>
        /// Exceptions are caught here because an async void handler cannot pass them to the reader.
        /// A barcode that is not an item barcode is ignored, yet the completion source still
        /// succeeds.
        /// </summary>
        protected override async void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            var tcs = new TaskCompletionSource<object>();
            tcsScanBarcode = tcs;

            try
            {
                if (AuctionItemBarcode.TryParse(e.Barcode, out AuctionItemBarcode barcode))
                    await ScanItemAsync(sender, barcode);

                tcs.SetResult(null);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);

                Logger.LogException(ex);

                await presentationService.ShowAlertAsync("An error has occurred while pulling the item. If this error persists, please contact Neatoscan support!");
            }
        }


        private async Task ScanItemCommandExecuteAsync()
        {
            // The scanner filters candidates with AuctionItemBarcode.IsValid and returns the raw
            // string, which is why it is parsed again below.
            string barcodeValue = await presentationService.NavigateToCameraBarcodeScannerAsync(AuctionItemBarcode.IsValid);

            // Opertion cancelled
            if (barcodeValue is null)
                return;

            if (AuctionItemBarcode.TryParse(barcodeValue, out AuctionItemBarcode barcode))
                await ScanItemAsync(this, barcode);
            else
                await presentationService.ShowAlertAsync(string.Empty, $"\"{barcodeValue}\" is not a valid item barcode.");
        }


        /// <summary>
        /// Acts only on submission jobs whose status text equals the failure text; other taps do
        /// nothing. The first tap retries and records the job. A later tap on a job that still
        /// fails asks first. Discard removes the job; Retry upload tries again. After a retry, the
        /// job is removed unless it failed again.
        /// </summary>
        private async Task RetryFailedJobCommandExecuteAsync(SellHoundSubmissionJob job)
        {
            if (job.StatusText == "SellHound submission was not successful (Tap to retry)")
            {
                if (submissionsRetried.Contains(job))
                {
                    if (await presentationService.ShowAlertYesNoAsync(string.Empty, "This upload keeps failing. Do you want to discard the changes? You will have to retake photos for this item later if you do.", "Discard changes", "Retry upload"))
                    {
                        RemoveJob(job);
                        return;
                    }
                }

                submissionsRetried.Add(job);

                await job.RetryManuallyAsync();

                RemoveJobIfNotFailed(job);
            }
        }


        /// <summary>
        /// Any exception is caught here, logged and shown as an alert. Whatever the outcome, the
        /// finally block clears IsGettingItem.
        /// </summary>
        public async Task ScanItemAsync(object sender, AuctionItemBarcode barcode)
        {
            try
            {
                ItemBarcode = barcode.Value;

                // An upload job for the same barcode blocks a new scan while it runs. Once its
                // status is the failure text, the scan proceeds.
                var existingJob = photosUploadJobs.FirstOrDefault(j => j.Barcode == barcode);
                if (existingJob != null)
                {
                    if (existingJob.StatusText != "Failed (Tap to retry)")
                    {
                        await presentationService.ShowAlertAsync("Please wait", "Images are currently being uploaded for this item.");
                        return;
                    }
                }
                IsGettingItem = true;
                if (settings.IsDirectLinkEnabled)
                {
                    // Direct link mode cannot continue without an auction service address.
                    if (string.IsNullOrEmpty(settings.AuctionServiceAddress))
                    {
                        await presentationService.ShowAlertAsync("Direct Link Configuration", "Direct link mode requires an auction service address. Please set the address in settings or disable direct link");
                        return;
                    }

                    bool hasItem = await directLinkServiceClient.ScanItemForPhotographyAsync(barcode);


                    // Added ond 01/28/2021 in case they come back from the camma but the front-end doesn't hit the bakcground task
                    DependencyService.Get<IMessage>().UnregisterOnPostResumeHandler(OnPostResume);


                    // In direct link mode, UI is in front screen, not in mobile app
                    if (!hasItem)
                    {
                        await presentationService.ShowAlertAsync("Unable to open product editor on PC. Please make sure the editor is closed and try again.");
                        return;
                    }



                    // The system camera is used only when the setting is on and the app is
                    // initialized. Otherwise the direct link photo model opens as a modal.
                    if(settings.UseSystemCamera && App.IsInitialized)
                    {
                        // On OS major versions below 13, storage read and write permission are
                        // requested first. Either denial ends the scan before the camera starts.
                        if (DeviceInfo.Version.Major < 13)
                        {
                           if( !await presentationService.TryCheckRequestPermissionAsync<Permissions.StorageRead>(
                                        "Storage read access denied",
                                        "Without read access to external storage, images cannot be transfered from the camera back to Neatoscan.")
                            )
                            return;

                            if (!await presentationService.TryCheckRequestPermissionAsync<Permissions.StorageWrite>(
                                    "Storage write access denied", 
                                    "Without wraite access to external storage, images cannot be automatically delted.")
                                ) 
                                return;
                        }

                        // A new checker is built for each scan. The flag is set before the polling
                        // task starts, so the loop does not exit at once. The resume handler is
                        // registered before the camera is launched, so returning to the app stops
                        // the loop.
                        directLinkSystemCameraChecker = new SystemCameraChecker(settings);
                        isDirectLinkSystemCameraRunning = true;
                        _ = Task.Run(RunDirectLinkSystemCameraBackgroundTaskAsync);

                        DependencyService.Get<IMessage>().RegisterOnPostResumeHandler(OnPostResume);

                        DependencyService.Get<IMessage>().LaunchCameraToTakePhoto();

                    }

                    else
                        await presentationService.NavigateToModalAsync(new DirectLinkPhotoViewModel(directLinkServiceClient, presentationService), wrapWithHeader: false);
                }

                else
                {
                    // The product data is loaded and the initial photos are captured before
                    // navigating. A failure in either step reaches the catch block below, and the
                    // modal is never shown.
                    var item = await auctionServiceClient.GetItemAsync(barcode);

                    if (item.ParentContainer != null)
                    {
                        if (!await presentationService.ShowAlertYesNoAsync("Item in Container", "This item is still in a container. Normally items should be sorted before taking photos.", "Continue anyways", "Cancel"))
                            return;
                    }

                    standalonePhotoViewModel = new SellHoundStandalonePhotoViewModel(barcode, item.Product, auctionServiceClient, presentationService, settings, HandleNewPhotosUploadJob, HandleSubmissionJob);

                    await standalonePhotoViewModel.LoadSellHoundProductDataAsync();

                    await standalonePhotoViewModel.CaptureInitialPhotosAsync();

                    await presentationService.NavigateToModalAsync(standalonePhotoViewModel, wrapWithHeader: true);
                }
                
            }

            catch(Exception ex)
            {
                Logger.LogException(ex);
                // Exceptions whose message matches one of these exact texts get a specific alert.
                // All others are shown through the general exception alert.
                if (ex.Message == "Loding Error")
                {
                    await presentationService.ShowAlertAsync("An error has occurred while loading the existing images. If this error persists, please contact Neatoscan support!");
                }
                else if (ex.Message == "Initial Image Capture")
                {
                    await presentationService.ShowAlertAsync("An error has occurred duriong the initial image capture process. If this error persists, please contact Neatoscan support!");
                }
                else
                {
                    await presentationService.ShowAlertAsync(ex);
                }
            }
            finally
            {
                IsGettingItem = false;
            }
        }

        /// <summary>
        /// Jobs are matched by barcode. For a repeat, the older job's list entry and retry record
        /// are dropped. The continuation removes the job when its task ends, unless its status is
        /// the failure text.
        /// </summary>
        private void HandleSubmissionJob(SellHoundSubmissionJob submissionJob)
        {
            // If an existing job is currently executing for the same item, cancel/delete it
            var existingJob = submissionJobs.FirstOrDefault(j => j.Barcode == submissionJob.Barcode);
            if (existingJob != null)
                RemoveJob(existingJob);



            submissionJob.Task.ContinueWith(t => RemoveJobIfNotFailed(submissionJob));

            submissionJobs.Add(submissionJob);
        }

        /// <summary>
        /// Same replacement and removal rules as for submission jobs, applied to photo upload jobs.
        /// </summary>
        private void HandleNewPhotosUploadJob(PhotosUploadJob photosUploadJob)
        {
            // If an existing job is currently executing for the same item, cancel/delete it
            var existingJob = photosUploadJobs.FirstOrDefault(j => j.Barcode == photosUploadJob.Barcode);
            if (existingJob != null)
                RemoveJob(existingJob);



            photosUploadJob.Task.ContinueWith(t => RemoveJobIfNotFailed(photosUploadJob));

            photosUploadJobs.Add(photosUploadJob);
        }
        /// <summary>
        /// Failure is recognized only by exact status text. A failed job stays listed so it can be
        /// tapped for a retry.
        /// </summary>
        private void RemoveJobIfNotFailed(PhotosUploadJob job)
        {
            if (job.StatusText == "Failed (Tap to retry)")
            {
                return;
            }

            RemoveJob(job);
        }

        private void RemoveJobIfNotFailed(SellHoundSubmissionJob job)
        {
            if (job.StatusText == "SellHound submission was not successful (Tap to retry)")
            {
                return;
            }

            RemoveJob(job);
        }

        private void RemoveJob(PhotosUploadJob job)
        {
            // Continuations run outside the UI thread, so the removal from the bound collection is
            // posted to the captured context. The retry record is removed right away.
            synchronizationContext.Post((s)
                => photosUploadJobs.Remove(job),
                null);

            jobsRetried.Remove(job);
        }

        private void RemoveJob(SellHoundSubmissionJob job)
        {
            synchronizationContext.Post((s)
                => submissionJobs.Remove(job),
                null);

            submissionsRetried.Remove(job);
        }


        /// <summary>
        /// Polls once a second until the flag is cleared. Clearing it takes effect only after the
        /// current delay and check finish. Any exception ends the loop and is shown as an alert.
        /// </summary>
        public async Task RunDirectLinkSystemCameraBackgroundTaskAsync()
        {
            try
            {
                while (isDirectLinkSystemCameraRunning)
                {
                    await Task.Delay(1000);

                    // Timeout set to 8 seconds
                    await directLinkSystemCameraChecker.CheckForNewCameraImages(AddDirectLinkImage, 0, 8000);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync(ex);
            }
        }


        /// <summary>
        /// Only clears the stop flag. The loop then exits after its current iteration.
        /// </summary>
        private async void OnPostResume()
        {
            try
            {
                isDirectLinkSystemCameraRunning = false;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync(ex);
            }
        }


        /// <summary>
        /// Passed to the checker as its image callback. Each image is decoded and re-encoded as
        /// JPEG with the account's maximum resolution and quality, then uploaded over direct link.
        /// Errors are only logged, so one bad image does not end the polling loop.
        /// </summary>
        private async Task AddDirectLinkImage(Stream imageStream, PhotoType photoType)
        {
            try
            {
                var accountSettings = await auctionServiceClient.GetAccountSettingsAsync(true);

                var bitmap = await ImageUtility.DecodeBitmapAsync(imageStream);

                byte[] imageData = ImageUtility.ExportImage(
                        bitmap,
                        maxResolution: accountSettings.Images_UploadMaxResolution,
                        format: SkiaSharp.SKEncodedImageFormat.Jpeg,
                        quality: accountSettings.Images_UploadJpegQuality
                );

                var productImageData = new ProductImageData("jpg", imageData);

                await directLinkServiceClient.UploadListingImageDataAsync(productImageData);
            }

            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
