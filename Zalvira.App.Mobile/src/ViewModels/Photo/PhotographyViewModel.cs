/*
 * Drives the item-photography screen. A barcode from the hardware reader, the camera scanner or
 * manual entry goes to one of two ScanItemAsync overloads. Each overload refuses while an upload
 * for the same item is still running. Otherwise it either asks the direct-link service to open the
 * item in the PC editor or opens a StandalonePhotoViewModel, which reports upload jobs back
 * through HandleNewPhotosUploadJob. In direct-link mode with the system camera, a background loop
 * uploads new camera files until OnPostResume or a later scan stops it.
 */
using System;
using System.Collections.Concurrent;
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
using Zalvira.WCF.Core;
using DI = Xamarin.Forms.DependencyService;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class PhotographyViewModel : ViewModelBase_BarcodeReader
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IDirectLinkServiceClient directLinkServiceClient;
        private readonly IPresentationService presentationService;
        private readonly ISettings settings;
        /// <summary>
        /// Replaced with a fresh source at the start of each reader scan. The initial source is
        /// never completed here, so ScanBarcodeTask stays pending until a reader scan has finished.
        /// </summary>
        private TaskCompletionSource<object> tcsScanBarcode = new TaskCompletionSource<object>();

        /// <summary>
        /// Loop flag for RunDirectLinkSystemCameraBackgroundTaskAsync. It is set just before the
        /// loop starts and cleared by OnPostResume.
        /// </summary>
        private bool isDirectLinkSystemCameraRunning = false;
        /// <summary>
        /// The current session's checker. A running loop ends when this no longer matches the
        /// checker it captured.
        /// </summary>
        private SystemCameraChecker directLinkSystemCameraChecker = null;

        /// <summary>
        /// Holds at most one job per barcode, because HandleNewPhotosUploadJob removes any previous
        /// job for that barcode before adding the new one.
        /// </summary>
        private readonly NotifyCollection<PhotosUploadJob> photosUploadJobs = new NotifyCollection<PhotosUploadJob>();
        /// <summary>
        /// Jobs the user has retried at least once. A further tap on a failed job in this list
        /// offers to discard it.
        /// </summary>
        private List<PhotosUploadJob> jobsRetried = new List<PhotosUploadJob>();
        /// <summary>
        /// Captured in the constructor. RemoveJob posts list removals to it, because job
        /// continuations may run on other threads.
        /// </summary>
        private System.Threading.SynchronizationContext synchronizationContext;

        // fields
        private bool _IsGettingItem;
        private string _ItemBarcode;

        public PhotographyViewModel(IAuctionServiceClient auctionServiceClient, IDirectLinkServiceClient directLinkServiceClient, IPresentationService presentationService,
            ISettings settings, BarcodeReader barcodeReader, Func<Task<List<Stream>>> getGalleryImages)
            : base(barcodeReader, presentationService)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.directLinkServiceClient = directLinkServiceClient ?? throw new ArgumentNullException(nameof(directLinkServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            GetGalleryImages = getGalleryImages ?? throw new ArgumentNullException(nameof(getGalleryImages));

            synchronizationContext = SynchronizationContext.Current;

            // Turns settings changes into change notifications for the view model's derived
            // properties. BarcodeEntryMode is raised too, since it depends on both entry modes.
            this.settings.PropertyChanged += (p, e) =>
            {
                if (e.PropertyName == nameof(Settings.IsDirectLinkEnabled))
                {
                    NotifyPropertyChanged(nameof(IsDirectLinkEnabled));
                }
                if (e.PropertyName == nameof(Settings.BluetoothScannerMode) || e.PropertyName == nameof(Settings.ManualEntryMode))
                {
                    NotifyPropertyChanged(nameof(BluetoothScannerMode));
                    NotifyPropertyChanged(nameof(ManualEntryMode));
                    NotifyPropertyChanged(nameof(BarcodeEntryMode));
                }
            };

            RetryFailedJobCommand = AsyncCommand.Create<PhotosUploadJob>((job) => RetryFailedJobCommandExecuteAsync(job));

            // The entry mode is read only once, here. Changing BluetoothScannerMode or
            // ManualEntryMode later does not rebuild ScanItemCommand or create ItemManualEntry.
            if(!BluetoothScannerMode)
            { 
                ScanItemCommand = new AsyncCommand(ScanItemCommandExecuteAsync);
                if(ManualEntryMode)
                {
                    ItemManualEntry = new ManualEntryBarcodeViewModel(null, (sender, barcode) => ScanItemAsync(sender, barcode), null, false);
                }
            }
            else
            {
                ScanItemCommand = new AsyncCommand(() =>
                {
                    // do nothing
                    return Task.CompletedTask;
                }); // not called in this case, everything is handled through the barcode reader
            }

            // With no token yet, authentication starts in the background and is not awaited, so
            // the constructor returns at once. Until it completes, the Photography-module check on
            // plain barcodes sees a null token.
            if (this.auctionServiceClient.Neatoken == null)
            {
                _ = Task.Run(() => this.auctionServiceClient.TryAuthenticateAsync());
            }
        }

        // properties
        public override string Title => "Photography";
        public bool IsGettingItem { get { return _IsGettingItem; } set { SetProperty(ref _IsGettingItem, value); } }
        /// <summary>
        /// Stored in upper case. A null value stays null.
        /// </summary>
        public string ItemBarcode { get { return _ItemBarcode; } set { SetProperty(ref _ItemBarcode, value?.ToUpper()); } }
        /// <summary>
        /// True only when both manual entry and Bluetooth scanner mode are off.
        /// </summary>
        public bool BarcodeEntryMode => !settings.ManualEntryMode && !settings.BluetoothScannerMode;
        public bool ManualEntryMode => settings.ManualEntryMode;
        public bool BluetoothScannerMode => settings.BluetoothScannerMode;
        public bool IsDirectLinkEnabled => settings.IsDirectLinkEnabled;
        public Task ScanBarcodeTask { get => tcsScanBarcode.Task; }
        private Func<Task<List<Stream>>> GetGalleryImages { get; }
        public IReadOnlyNotifyCollection<PhotosUploadJob> PhotosUploadJobs => photosUploadJobs;
        public ManualEntryBarcodeViewModel ItemManualEntry { get; set; }

        /// <summary>
        /// Holds the most recently opened standalone session. Each scan that reaches the standalone
        /// path replaces it.
        /// </summary>
        public StandalonePhotoViewModel standalonePhotoViewModel { get; set; } = null;

        public AsyncCommand ScanItemCommand { get; }
        public AsyncCommand RetryFailedJobCommand { get; }

        /// <summary>
        /// This is an async void event handler, so every exception is caught and reported here.
        /// Parsed auction barcodes go to the typed overload. Other text is looked up as a plain
        /// barcode only when the token lists the Photography module; otherwise the scan is ignored
        /// but still completes the task.
        /// </summary>
        protected override async void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            var tcs = new TaskCompletionSource<object>();
            // Published before any await, so ScanBarcodeTask refers to this scan while it is being
            // processed.
            this.tcsScanBarcode = tcs;
            try
            {
                if (AuctionItemBarcode.TryParse(e.Barcode, out AuctionItemBarcode barcode))
                {
                    await ScanItemAsync(sender, barcode);
                }
                else if (auctionServiceClient.Neatoken != null && auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(AppModuleType.Photography))
                {
                    await ScanItemAsync(sender, e.Barcode);
                }
                tcs.SetResult(null);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync($"An error has occurred while pulling the item. If this error persists, please contact Belrifen support!");
            }
        }

        private async Task ScanItemCommandExecuteAsync()
        {
            // A null result means no barcode was returned. The filter accepts every code.
            var barcode = await presentationService.NavigateToCameraBarcodeScannerAsync(temp => true);
            if (barcode == null) { return; }
            // Same routing as the reader handler: a parseable auction barcode first, then raw text
            // only when the Photography module is installed.
            if (AuctionItemBarcode.TryParse(barcode, out AuctionItemBarcode itemBarcode))
            {
                await ScanItemAsync(this, itemBarcode);
            }
            else if (auctionServiceClient.Neatoken != null && auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(AppModuleType.Photography))
            {
                await ScanItemAsync(this, barcode);
            }
        }


        /// <summary>
        /// Only jobs in the failed state react to a tap. The first retry just records the job. A
        /// later tap on a job already in jobsRetried asks whether to discard it, and choosing
        /// discard removes the job without retrying.
        /// </summary>
        private async Task RetryFailedJobCommandExecuteAsync(PhotosUploadJob job)
        {
            if (job.StatusText == "Failed (Tap to retry)")
            {
                if (jobsRetried.Contains(job))
                {
                    if (await presentationService.ShowAlertYesNoAsync("", "This upload keeps failing. Do you want to discard the changes? You will have to retake photos for this item later if you do.",
                        "Discard changes", "Retry upload"))
                    {
                        RemoveJob(job);
                        return;
                    }
                }

                jobsRetried.Add(job);
                await job.RetryManuallyAsync();
                // After a manual retry, the job stays listed only if it failed again.
                RemoveJobIfNotFailed(job);
            }
        }

        // methods
        public async Task ScanItemAsync(object sender, AuctionItemBarcode barcode)
        {
            // On this typed path, the item is fetched only after the direct-link branch, so direct
            // link is requested without looking the item up. Every exit, including the early
            // returns, passes through finally and clears IsGettingItem.
            try
            {
                // Set before the busy check, so the entry shows the scanned code even when the
                // scan is refused.
                ItemBarcode = barcode.Value;

                // A job for this barcode blocks a new session unless it is in the failed state, so
                // an item whose upload failed can be photographed again.
                var failedJob = photosUploadJobs.FirstOrDefault(j => j.Barcode == barcode);
                if (failedJob != null && failedJob.StatusText != "Failed (Tap to retry)")
                {
                    await presentationService.ShowAlertAsync("Please wait", "Images are currently being uploaded for this item.");
                    return;
                }

                IsGettingItem = true;

                if (settings.IsDirectLinkEnabled)
                {
                    if(string.IsNullOrEmpty(settings.AuctionServiceAddress))
                    {
                        await presentationService.ShowAlertAsync(
                            "Direct Link Configuration",
                            "Direct link mode requires an auction service address. Please set the address in settings or disable direct link");
                        return;
                    }

                    var opened = await directLinkServiceClient.ScanItemForPhotographyAsync(barcode);

                    // Unregistering first stops the handler from being registered twice across
                    // repeated scans. It is added again only when the system camera is launched
                    // below.
                    DI.Get<IMessage>().UnregisterOnPostResumeHandler(OnPostResume);

                    if (!opened)
                    {
                        await presentationService.ShowAlertAsync("Unable to open product editor on PC. Please make sure the editor is closed and try again.");
                        return;
                    }
                    
                    // When App.IsInitialized is false, the in-app direct-link page is used instead
                    // of the system camera.
                    if (settings.UseSystemCamera && App.IsInitialized)
                    {
                        // As in PhotoTaker.LaunchCamera, storage permissions are needed only below
                        // OS major version 13. A refusal returns after the editor has already been
                        // asked to open.
                        if (Xamarin.Essentials.DeviceInfo.Version.Major < 13)
                        {
                            //need to ensure we have read access to the storage directory
                            if (await presentationService.TryCheckRequestPermissionAsync<Xamarin.Essentials.Permissions.StorageRead>("Storage read access denied", "Without read access to external storage, images cannot be transfered from the camera back to Belrifen.") == false)
                            {
                                return;
                            }

                            if (await presentationService.TryCheckRequestPermissionAsync<Xamarin.Essentials.Permissions.StorageWrite>("Storage write access denied", "Without wraite access to external storage, images cannot be automatically delted.") == false)
                            {
                                return;
                            }
                        }

                        // Each session gets a new checker. A loop from an earlier session sees the
                        // reference change and ends at its next round.
                        directLinkSystemCameraChecker = new SystemCameraChecker(settings);
                        // The flag must be set before the loop starts, or its while test would
                        // fail at once.
                        isDirectLinkSystemCameraRunning = true;
                        _ = Task.Run(() => RunDirectLinkSystemCameraBackgroundTaskAsync());

                        // Registered before the camera is launched, so returning to the app clears
                        // the flag and stops polling.
                        DI.Get<IMessage>().RegisterOnPostResumeHandler(OnPostResume);
                        DI.Get<IMessage>().LaunchCameraToTakePhoto();
                    }
                    else
                    {
                        await presentationService.NavigateToModalAsync(new DirectLinkPhotoViewModel(directLinkServiceClient, presentationService), wrapWithHeader: false);
                    }

                    return;
                }

                var item = await auctionServiceClient.GetItemAsync(barcode);

                // An item still inside a container needs explicit confirmation. Cancel ends the
                // scan.
                if (item.ParentContainer != null)
                {
                    if (await presentationService.ShowAlertYesNoAsync("Item in Container", "This item is still in a container. Normally items should be sorted before taking photos.", "Continue anyways", "Cancel") == false)
                        return;
                }

                // HandleNewPhotosUploadJob is passed in so the new session can report its upload
                // job back to this view model.
                standalonePhotoViewModel = new StandalonePhotoViewModel(barcode, item.Product, auctionServiceClient, presentationService, settings, HandleNewPhotosUploadJob, GetGalleryImages);
                await presentationService.NavigateToModalAsync(standalonePhotoViewModel, wrapWithHeader: true);
                await standalonePhotoViewModel.LoadAsync();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync($"An error has occurred while pulling the item. If this error persists, please contact Belrifen support!");
            }
            finally
            {
                IsGettingItem = false;
            }
        }

        /// <summary>
        /// On this plain-text path, the item is fetched first, and a null result ends with an
        /// alert. The item's own Barcode, not the scanned text, is then used for ItemBarcode, the
        /// busy check, direct link and the new session.
        /// </summary>
        public async Task ScanItemAsync(object sender, string barcode)
        {
            Item item;
            try
            {

                item = await auctionServiceClient.GetItemAsync(barcode);
                if (item == null)
                {
                    await presentationService.ShowAlertAsync("", $"\"{barcode}\" is not a valid item barcode.");
                    return;
                }
                else
                {
                    ItemBarcode = item.Barcode.Value;
                }

                var failedJob = photosUploadJobs.FirstOrDefault(j => j.Barcode == item.Barcode);
                if (failedJob != null && failedJob.StatusText != "Failed (Tap to retry)")
                {
                    await presentationService.ShowAlertAsync("Please wait", "Images are currently being uploaded for this item.");
                    return;
                }

                IsGettingItem = true;

                if (settings.IsDirectLinkEnabled)
                {
                    if (string.IsNullOrEmpty(settings.AuctionServiceAddress))
                    {
                        await presentationService.ShowAlertAsync(
                            "Direct Link Configuration",
                            "Direct link mode requires an auction service address. Please set the address in settings or disable direct link");
                        return;
                    }

                    var opened = await directLinkServiceClient.ScanItemForPhotographyAsync(item.Barcode);

                    DI.Get<IMessage>().UnregisterOnPostResumeHandler(OnPostResume);

                    if (!opened)
                    {
                        await presentationService.ShowAlertAsync("Unable to open product editor on PC. Please make sure the editor is closed and try again.");
                        return;
                    }

                    if (settings.UseSystemCamera && App.IsInitialized)
                    {
                        if (Xamarin.Essentials.DeviceInfo.Version.Major < 13)
                        {
                            //need to ensure we have read access to the storage directory
                            if (await presentationService.TryCheckRequestPermissionAsync<Xamarin.Essentials.Permissions.StorageRead>("Storage read access denied", "Without read access to external storage, images cannot be transfered from the camera back to Belrifen.") == false)
                            {
                                return;
                            }

                            if (await presentationService.TryCheckRequestPermissionAsync<Xamarin.Essentials.Permissions.StorageWrite>("Storage write access denied", "Without wraite access to external storage, images cannot be automatically delted.") == false)
                            {
                                return;
                            }
                        }

                        directLinkSystemCameraChecker = new SystemCameraChecker(settings);
                        isDirectLinkSystemCameraRunning = true;
                        _ = Task.Run(() => RunDirectLinkSystemCameraBackgroundTaskAsync());

                        DI.Get<IMessage>().RegisterOnPostResumeHandler(OnPostResume);
                        DI.Get<IMessage>().LaunchCameraToTakePhoto();
                    }
                    else
                    {
                        await presentationService.NavigateToModalAsync(new DirectLinkPhotoViewModel(directLinkServiceClient, presentationService), wrapWithHeader: false);
                    }

                    return;
                }

                if (item.ParentContainer != null)
                {
                    if (await presentationService.ShowAlertYesNoAsync("Item in Container", "This item is still in a container. Normally items should be sorted before taking photos.", "Continue anyways", "Cancel") == false)
                        return;
                }

                standalonePhotoViewModel = new StandalonePhotoViewModel(item.Barcode, item.Product, auctionServiceClient, presentationService, settings, HandleNewPhotosUploadJob, GetGalleryImages);
                await presentationService.NavigateToModalAsync(standalonePhotoViewModel, wrapWithHeader: true);
                await standalonePhotoViewModel.LoadAsync();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync($"An error has occurred while pulling the item. If this error persists, please contact Belrifen support!");
            }
            finally
            {
                IsGettingItem = false;
            }
            return;
        }

        /// <summary>
        /// Keeps one entry per barcode. An older job for the same barcode is removed, which also
        /// drops it from jobsRetried, before the new job is added.
        /// </summary>
        private void HandleNewPhotosUploadJob(PhotosUploadJob photosUploadJob)
        {
            var previousJob = photosUploadJobs.FirstOrDefault(j => j.Barcode == photosUploadJob.Barcode);
            if (previousJob != null)
            {
                RemoveJob(previousJob);
            }

            // ContinueWith runs whether the task succeeded, failed or was canceled. The status
            // text, not the task state, decides whether the job is removed.
            photosUploadJob.Task.ContinueWith(t =>
            {
                RemoveJobIfNotFailed(photosUploadJob);
            });
            photosUploadJobs.Add(photosUploadJob);
        }

        private void RemoveJobIfNotFailed(PhotosUploadJob job)
        {
            // The comparison is on the exact display text. It must match the string tested in
            // RetryFailedJobCommandExecuteAsync and in both ScanItemAsync overloads.
            if (job.StatusText == "Failed (Tap to retry)")
            {
                return;
            }

            RemoveJob(job);
        }

        private void RemoveJob(PhotosUploadJob job)
        {
            // The collection change is posted to the captured context, while jobsRetried is
            // updated immediately on the calling thread.
            synchronizationContext.Post((s) => photosUploadJobs.Remove(job), null);
            jobsRetried.Remove(job);
        }

        /// <summary>
        /// Polls about once a second plus the checker's own time until OnPostResume clears the
        /// flag, or until a later scan replaces the checker, even one that has set the flag again;
        /// any exception ends the loop after an alert.
        /// </summary>
        public async Task RunDirectLinkSystemCameraBackgroundTaskAsync()
        {
            // Captured once, so the loop can tell when a later scan has installed a different
            // checker.
            var checker = directLinkSystemCameraChecker;
            try
            {
                while (isDirectLinkSystemCameraRunning)
                {
                    await Task.Delay(1000);
                    // Tested after the delay, so a replaced loop stops without running another
                    // check.
                    if (checker != directLinkSystemCameraChecker)
                        break;
                    // New files go to AddDirectLinkImage, which catches its own errors, so a
                    // failed upload does not end the loop.
                    await checker.CheckForNewCameraImages(AddDirectLinkImage, 0, 8000);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync(ex);
            }
        }

        /// <summary>
        /// Only clears the loop flag. The loop notices after its current delay or check.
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
        /// Re-reads account settings for each image with useCache false, so resolution and JPEG
        /// quality follow the latest account values. The image is decoded, re-encoded as JPEG and
        /// uploaded. Errors are only logged, so the user sees nothing when an image fails.
        /// </summary>
        private async Task AddDirectLinkImage(Stream imageStream, PhotoType photoType = PhotoType.Thumbnail)
        {
            try
            {
                var accountSettings = await auctionServiceClient.GetAccountSettingsAsync(useCache: false);
                byte[] imageData = ImageUtility.ExportImage(await ImageUtility.DecodeBitmapAsync(imageStream), accountSettings.Images_UploadMaxResolution, SkiaSharp.SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality);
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
