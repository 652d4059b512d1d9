/*
 * Builds and edits the photo set for one product, then hands it off as an upload job. LoadAsync
 * fills Images from the product's existing pictures. New photos arrive through a PhotoTaker that
 * calls back into AddImage and AddImageAsync. The user can delete, reorder or rotate entries.
 * Submitting exports modified bitmaps, starts a PhotosUploadJob, passes it to the injected
 * callback, pops the page and runs Cleanup. SystemCameraChecker keeps a time cursor and a list of
 * seen file IDs, so that repeated scans for newly created camera files add each file ID once per
 * instance.
 */
using Microsoft.AppCenter.Crashes;
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Auction;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class StandalonePhotoViewModel : ViewModelBase
    {
        //
        // Fields
        //

        readonly IAuctionServiceClient auctionServiceClient;
        readonly IPresentationService presentationService;
        readonly ISettings settings;
        /// <summary>
        /// Receives the finished upload job from SubmitCommand; the view model only passes it on.
        /// </summary>
        readonly Action<PhotosUploadJob> handleNewPhotosUploadJob;
        readonly IPhotoTaker photoTaker;

        //
        // Properties
        //
        public override string Title => "Create Listing";

        /// <summary>
        /// Barcode if barcode scanning is being used. Can be null.
        /// </summary>
        public AuctionItemBarcode Barcode { get; }


        /// <summary>
        /// This product cannot be null. It can be a new product, or a preexisting product.
        /// </summary>
        public Product Product { get; }

        /// <summary>
        /// Indicates whether this viewmodel is active. If not true, it means cleanup has been called and the entering of the
        /// model should be ignored.
        /// </summary>
        public bool StandaloneModelIsEnabled { get; set; }

        /// <summary>
        /// Observable collection of images
        /// </summary>
        public ObservableCollection<ProductImageViewModel> Images { get; } = new ObservableCollection<ProductImageViewModel>();

        /// <summary>
        /// All four commands are disabled while IsBusy is true; ShowImageDetailsCommand also
        /// requires that the tapped image is not busy.
        /// </summary>
        public AsyncCommand AddCommand { get; }
        public AsyncCommand GetGalleryImageCommand { get; }
        public AsyncCommand SubmitCommand { get; }
        public AsyncCommand ShowImageDetailsCommand { get; }


        //
        // Constructor
        //

        public StandalonePhotoViewModel(AuctionItemBarcode barcode, Product product, IAuctionServiceClient auctionServiceClient, IPresentationService presentationService, ISettings settings, Action<PhotosUploadJob> handleNewPhotosUploadJob, Func<Task<List<Stream>>> getGalleryImages)
        {
            //
            // Setup data
            //
            this.Barcode = barcode;
            // Product is required; Barcode may be null, so it alone is not checked.
            this.Product = product ?? throw new ArgumentNullException(nameof(product));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.handleNewPhotosUploadJob = handleNewPhotosUploadJob ?? throw new ArgumentNullException(nameof(handleNewPhotosUploadJob));
            // PhotoTaker gets this view model's AddImage and AddImageAsync as callbacks, so photos
            // it obtains can be added to Images.
            photoTaker = new PhotoTaker(presentationService, settings, AddImage, AddImageAsync, getGalleryImages);

            //
            // Register for post resume (so system camera can take pics when camera is springboarded into)
            //
            if (settings.UseSystemCamera && App.IsInitialized)
            {
                // Registered only when the system camera setting is on and the app is initialized;
                // Cleanup unregisters it, so a discarded page stops reacting to resumes.
                DependencyService.Get<IMessage>().RegisterOnPostResumeHandler(HandlePostResume);
            }

            //
            // Setup commands
            //

            //set up commands
            AddCommand = new AsyncCommand(AddCommandExecuteAsync, () => !IsBusy);
            GetGalleryImageCommand = new AsyncCommand(GetGalleryImageAsync, () => !IsBusy);
            SubmitCommand = new AsyncCommand(SaveChangesCommandExecuteAsync, () => !IsBusy);
            ShowImageDetailsCommand = AsyncCommand.Create<ProductImageViewModel>(ShowImageDetailsCommandExecuteAsync, (vm) => !IsBusy && !vm.IsBusy);

            // Set last, once commands exist; Cleanup turns it off again.
            StandaloneModelIsEnabled = true;
        }



        //
        // Command execution
        //

        //confirm with the user if they are sure they want to go back
        internal async Task<bool> HandleBackButtonPressedAsync()
        {
            // While busy, back is refused without prompting and false is returned. Otherwise the
            // user's answer is returned, and a yes also releases the images and the resume
            // handler.
            if (IsBusy) return false;

            var yes = await presentationService.ShowAlertYesNoAsync("Discard changes?");
            if (yes)
            {
                Cleanup();
            }
            return yes;
        }

        public async Task LoadAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    // Each lambda runs synchronously up to its first await, so Images.Add happens
                    // in Product.Images order even though the loads then finish concurrently. For
                    // example, pictures A, B and C appear as A, B, C whichever download completes
                    // first.
                    await Task.WhenAll(
                        Product.Images.Value.Select(async pi =>
                        {
                            var vm = new ProductImageViewModel(auctionServiceClient);
                            Images.Add(vm);

                            //don't need to load web image if we already have a picture for it
                            bool useStale = string.IsNullOrEmpty(pi.ImageUrl);
                            // An image with no URL has nothing to fetch, so the loader is told to
                            // use the data the ProductImage already holds.
                            await vm.LoadExistingImageAsync(pi, useStale);
                        }));
                }
            }
            catch (Exception ex)
            {
                // A failure in any of the parallel loads ends up here; after the alert the page is
                // popped.
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error occurred loading the existing images. If the error persists, please contact Belrifen support!");
                await presentationService.PopAnyAsync();
            }
        }

        /// <summary>
        /// This is async void because it is a resume callback with no caller awaiting it. Every
        /// exception must be caught here, since none can reach a caller.
        /// </summary>
        private async void HandlePostResume()
        {
            try
            {
                using (new BusyHold(this))
                {
                    await photoTaker.CheckForNewPhotos();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error occurred loading the images from the device. If the error persists, please contact Belrifen support!");
            }
        }

        async Task AddCommandExecuteAsync()
        {
            try
            {
                if (Product == null) throw new InvalidOperationException("Product is null on the view model.");

                // The product title is passed to the camera launch.
                await photoTaker.LaunchCamera(Product.Title);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error occurred using the device camera. If the error persists, please contact Belrifen support!");
            }
        }

        async Task GetGalleryImageAsync()
        {
            try
            {
                // Uses the gallery function that was handed to PhotoTaker in the constructor.
                await photoTaker.GetImageStreamAsync();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error occurred using the device gallery. If the error persists, please contact Belrifen support!");
            }
        }

        async Task SaveChangesCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                // Only LiveUnPhotographed and LiveInsufficientPhotos move to LivePhotography; any
                // other status is left unchanged.
                if (Product.Status == ProductStatus.LiveUnPhotographed || Product.Status == ProductStatus.LiveInsufficientPhotos)
                {
                    Product.Status = ProductStatus.LivePhotography;
                }

                //clear any pictures
                Product.Images.Value.Clear();


                // The product's own image list has just been emptied; the job instead receives one
                // PhotosUploadJobPhoto per entry in Images, in display order.
                PhotosUploadJob photoUploadJob;
                AuctionAccountSettings settings;
                try
                {
                    // The returned maximum resolution and JPEG quality drive the export below.
                    settings = await auctionServiceClient.GetAccountSettingsAsync(true);
                    var accountSettings = settings;

                    photoUploadJob = PhotosUploadJob.StartNew(auctionServiceClient,
                        this.Barcode,
                        this.Product,
                        this.Images.SelectToList(x =>
                        {
                            // Only modified images are re-encoded as JPEG with the account's
                            // resolution and quality. Unmodified ones carry a null payload plus
                            // their existing ProductImage. For example, three images with only the
                            // second rotated yield null, bytes, null.
                            var image = x.IsModified ? ImageUtility.ExportImage(x.Bitmap, accountSettings.Images_UploadMaxResolution, SkiaSharp.SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality) : null;
                            return new PhotosUploadJobPhoto(x.IsModified, image, x.ProductImage);
                        }));
                    //all done, let them handle it
                    handleNewPhotosUploadJob(photoUploadJob);
                }
                finally
                {
                    // Runs even if the settings call or job creation throws, so the page is popped
                    // and the images disposed; the exception still propagates out of the command.
                    await presentationService.PopAnyAsync();
                    Cleanup();
                }

            }
        }

        async Task ShowImageDetailsCommandExecuteAsync(ProductImageViewModel imageViewModel)
        {
            // Cancel, or any answer not in the list, matches no branch and leaves the images
            // unchanged.
            var option = await presentationService.ShowActionSheetAsync("Image", "Cancel", null, "Delete", "Move Up", "Move Down", "Rotate Right", "Rotate Left");
            if (option == "Delete")
            {
                Images.Remove(imageViewModel);
            }
            else if (option == "Move Up")
            {
                var index = Images.IndexOf(imageViewModel);
                // Clamped, so Move Up on the first item becomes Move(0, 0), which changes nothing.
                Images.Move(index, Math.Max(0, index - 1));
            }
            else if (option == "Move Down")
            {
                var index = Images.IndexOf(imageViewModel);
                // With 4 images, Move Down at index 3 becomes Move(3, 3), leaving the order
                // unchanged.
                Images.Move(index, Math.Min(Images.Count - 1, index + 1));
            }
            else if (option == "Rotate Right")
            {
                // Holding busy during rotation blocks the other commands until it finishes.
                using (new BusyHold(this))
                {
                    await imageViewModel.RotateRightAsync();
                }
            }
            else if (option == "Rotate Left")
            {
                using (new BusyHold(this))
                {
                    await imageViewModel.RotateLeftAsync();
                }
            }
        }



        public void AddImage(byte[] data, PhotoType phototype = PhotoType.Default)
        {
            var vm = new ProductImageViewModel(auctionServiceClient);
            // Decodes the raw bytes synchronously, then appends the image at the end of the list.
            vm.LoadFromNewData(SkiaSharp.SKBitmap.Decode(data));
            Images.Add(vm);
        }

        public async Task AddImageAsync(Stream stream, PhotoType photoType = PhotoType.Default)
        {
            var vm = new ProductImageViewModel(auctionServiceClient);
            // Loads before adding, so the entry appears only once the stream has been read.
            await vm.LoadFromNewDataAsync(stream);
            Images.Add(vm);
        }

        /// <summary>
        /// Disposes each image before clearing the list, marks the model inactive and drops the
        /// resume handler. Called after a confirmed back press and after submit.
        /// </summary>
        void Cleanup()
        {
            foreach (var item in Images)
            {
                item.Dispose();
            }
            Images.Clear();
            StandaloneModelIsEnabled = false;

            if (Zalvira.App.Mobile.App.IsInitialized)
            {
                DependencyService.Get<IMessage>().UnregisterOnPostResumeHandler(HandlePostResume);
            }
        }
    }

    /// <summary>
    /// Scans for camera files created since the previous scan. Both scan methods share the time
    /// cursor and the set of IDs already handed out.
    /// </summary>
    public class SystemCameraChecker
    {
        //
        // Fields
        //
        readonly ISettings settings;

        //initialize to now, ignore all files before this timestamp since we know they're from previous sessions
        DateTime lastChecked = DateTime.UtcNow;
        /// <summary>
        /// Holds the IDs already passed to addImageAsync. Each scan looks back past lastChecked, so
        /// the same file can be listed again, and this list stops it from being added twice.
        /// </summary>
        readonly List<string> existingImages = new List<string>();

        //
        // Constructor
        //
        public SystemCameraChecker(ISettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }


        //
        // Methods
        //

        public async Task CheckForNewCameraImages(Func<Stream, PhotoType, Task> addImageAsync, int delayMs, int searchBackExtensionMs)
        {
            // A zero or negative delay scans immediately.
            if (delayMs > 0)
            {
                await Task.Delay(delayMs);
            }

            //get the list of last modified files, extending search back to find some we might have missed
            var currentCheck = lastChecked.AddMilliseconds(-searchBackExtensionMs);
            // The file query runs on a thread-pool thread. For example, lastChecked 12:00:10.000
            // with searchBackExtensionMs 3000 searches from 12:00:07.000, overlapping the previous
            // window by three seconds.
            var files = await Task.Run(() => { return DependencyService.Get<ICameraFileChecker>().GetFilesCreatedAfter(currentCheck); });
            //update our last modified
            lastChecked = DateTime.UtcNow;

            //at most do 30 per check to prevent a runaway process
            foreach (var file in files.Take(30))
            {
                // Files seen in an earlier scan, by either method, are skipped.
                if (!existingImages.Contains(file.ID))
                {
                    existingImages.Add(file.ID);
                    await addImageAsync(file.OpenStream(), PhotoType.Default);

                    //if commanded to, delete the source file
                    if (settings.AutoDeleteImagesFromStorage)
                    {
                        // Deletion happens only after the image has been added.
                        file.DeleteSource();
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as above, but capped at 3 files, and it tags the new images with a sequence of
        /// photo types.
        /// </summary>
        public async Task CheckForSellHoundCameraImages(Func<Stream, PhotoType, Task> addImageAsync, PhotoType initialImageType, int delayMs, int searchBackExtensionMs)
        {
            if (delayMs > 0)
            {
                await Task.Delay(delayMs);
            }

            //get the list of last modified files, extending search back to find some we might have missed
            var currentCheck = lastChecked.AddMilliseconds(-searchBackExtensionMs);
            var files = await Task.Run(() => { return DependencyService.Get<ICameraFileChecker>().GetFilesCreatedAfter(currentCheck); });
            //update our last modified
            lastChecked = DateTime.UtcNow;

            //at most do 3 per check to prevent a runaway process
            foreach (var file in files.Take(3))
            {
                if (!existingImages.Contains(file.ID))
                {
                    existingImages.Add(file.ID);
                    // The current tag applies to this file; the switch below picks the tag for the
                    // next new file.
                    await addImageAsync(file.OpenStream(), initialImageType);

                    //cycle through the photo types to tag the following images
                    switch(initialImageType)
                    {
                        // Starting from Standard, three new files are tagged Standard,
                        // ListingImage1, CloseUp1Image. Any other starting type, including
                        // CloseUp1Image, stays the same for every file in this call.
                        case PhotoType.Standard: initialImageType = PhotoType.ListingImage1; break;
                        case PhotoType.ListingImage1: initialImageType = PhotoType.CloseUp1Image; break;
                    }

                    //if commanded to, delete the source file
                    if (settings.AutoDeleteImagesFromStorage)
                    {
                        // Deletion happens only after the image has been added.
                        file.DeleteSource();
                    }
                }
            }
        }
    }

}
