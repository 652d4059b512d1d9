/*
 * Collects photos for a caller by three routes and passes each one back through the delegates
 * given to the constructor. LaunchCamera first needs camera permission. It then either starts the
 * device's own camera app, when settings.UseSystemCamera is set, or awaits the custom camera and
 * passes its byte arrays to addImage. Photos from the device camera are not returned by that call:
 * CheckForNewPhotos and CheckForSellHoundPhotos poll the shared SystemCameraChecker for recent
 * files and feed them to addImageAsync. GetImageStreamAsync does the same for gallery streams when
 * a gallery delegate was supplied.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.UI.Auction.Models;
using Zalvira.WCF.Auction.Biz;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class PhotoTaker : Zalvira.UI.Auction.Models.IPhotoTaker
    {
        private readonly IPresentationService presentationService;
        private readonly ISettings settings;
        /// <summary>
        /// Synchronous sink that receives custom-camera photos as raw bytes.
        /// </summary>
        private readonly Action<byte[], PhotoType> addImage;
        /// <summary>
        /// Asynchronous sink shared by the camera-polling and gallery paths. Each stream is awaited
        /// before the next one is passed.
        /// </summary>
        private readonly Func<Stream, PhotoType, Task> addImageAsync;
        /// <summary>
        /// Optional. When it is null, GetImageStreamAsync does nothing.
        /// </summary>
        private readonly Func<Task<List<Stream>>> getGalleryImageAsync;

        /// <summary>
        /// Built once from settings in the constructor and reused by both polling loops.
        /// </summary>
        private SystemCameraChecker systemCameraChecker;

        private readonly ConcurrentQueue<string> newImageFiles = new ConcurrentQueue<string>();

        public PhotoTaker(IPresentationService presentationService, ISettings settings, Action<byte[], PhotoType> addImage, Func<Stream, PhotoType, Task> addImageAsync, Func<Task<List<Stream>>> getGalleryImageAsync = null)
        {
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.addImage = addImage ?? throw new ArgumentNullException(nameof(addImage));
            this.addImageAsync = addImageAsync ?? throw new ArgumentNullException(nameof(addImageAsync));
            // Not checked for null, unlike the other delegates. GetImageStreamAsync tests it
            // before calling it.
            this.getGalleryImageAsync = getGalleryImageAsync;
            this.systemCameraChecker = new SystemCameraChecker(settings);
        }

        public async Task LaunchCamera(string title)
        {
            // A refused camera permission ends the call with nothing launched. The prompt and any
            // failure alert are handled by the presentation service.
            if (await presentationService.TryCheckRequestPermissionAsync<Permissions.Camera>("Camera access denied", "Cannot take photos without access to the camera") == false)
                return;

            if(settings.UseSystemCamera)
            { 
                // Storage read and write permissions are requested only when the OS major version
                // is below 13. From 13 on, the camera is launched without them.
                if (DeviceInfo.Version.Major < 13)
                {
                    //need to ensure we have read access to the storage directory
                    if (await presentationService.TryCheckRequestPermissionAsync<Permissions.StorageRead>("Storage read access denied", "Without read access to external storage, images cannot be transfered from the camera back to Belrifen.") == false)
                        return;

                    if (await presentationService.TryCheckRequestPermissionAsync<Permissions.StorageWrite>("Storage write access denied", "Without wraite access to external storage, images cannot be automatically delted.") == false)
                        return;
                }

                // When App.IsInitialized is false, the method returns without launching anything
                // and without telling the user.
                if (App.IsInitialized)
                {
                    //launch the camera
                    DependencyService.Get<Zalvira.UI.IMessage>().LaunchCameraToTakePhoto();
                }
            }
            else
            {
                var images = await presentationService.TakePhotosWithCustomCameraAsync(title);
                foreach (var image in images)
                {
                    // Custom camera images arrive as bytes and use the synchronous callback; the
                    // type is the caller's to choose.
                    addImage(image, PhotoType.Unknown);
                }
            }
        }

        public async Task CheckForNewPhotos()
        {
            await CheckForNewCameraImagesAsync();
        }

        private async Task CheckForNewCameraImagesAsync()
        {
            // Polls for about 4 seconds, waiting at most 1000 ms per round and never past the
            // deadline; with 4000 ms that is about four checks, each looking back 8000 ms for
            // photos.
            int waitTime = 4000;
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < waitTime)
            {
                // The Math.Min cap shortens the last wait. For example, at 3400 ms elapsed the
                // wait is 600 ms, not 1000 ms.
                await Task.Delay((int)Math.Min(1000, (waitTime - sw.ElapsedMilliseconds)));
                // Awaited, so rounds never overlap. A check that starts just before the deadline
                // still runs to completion, so a slow check stretches the loop.
                await systemCameraChecker.CheckForNewCameraImages(addImageAsync, 0, 8000);
            }
        }

        public async Task CheckForSellHoundPhotos(PhotoType initialImageType)
        {
            await CheckForNewSellHoundImagesAsync(initialImageType);
        }

        /// <summary>
        /// Same 4-second polling as CheckForNewCameraImagesAsync, but it calls the checker's other
        /// scan, which also receives the caller's initialImageType.
        /// </summary>
        private async Task CheckForNewSellHoundImagesAsync(PhotoType initialImageType)
        {
            int waitTime = 4000;
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < waitTime)
            {
                await Task.Delay((int)Math.Min(1000, (waitTime - sw.ElapsedMilliseconds)));
                await systemCameraChecker.CheckForSellHoundCameraImages(addImageAsync, initialImageType, 0, 8000);
            }
        }

        /// <summary>
        /// Asks for the permission only when the current status is not Granted, so an already
        /// granted permission causes no prompt. Returns true only for Granted. For any other final
        /// status it returns false and shows an alert on parentPage, except when the status is
        /// Unknown.
        /// </summary>
        public static async Task<bool> TryCheckRequestPermissionAsync<TPermission>(Page parentPage, string failureTitle, string failureMessage) where TPermission : Xamarin.Essentials.Permissions.BasePlatformPermission, new()
        {
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<TPermission>();
            if (status != Xamarin.Essentials.PermissionStatus.Granted)
            {
                status = await Xamarin.Essentials.Permissions.RequestAsync<TPermission>();
            }

            if (status == Xamarin.Essentials.PermissionStatus.Granted)
            {
                return true;
            }
            else
            {
                if(status!= Xamarin.Essentials.PermissionStatus.Unknown)
                { 
                    await parentPage.DisplayAlert(failureTitle, failureMessage, "OK");
                }
                return false;
            }
        }

        public async Task GetImageStreamAsync()
        {
            // A missing delegate and a null result are both treated as no images.
            List<Stream> streams = getGalleryImageAsync != null ? await getGalleryImageAsync() : null;
            if (streams != null && streams.Count > 0)
            {
                foreach(Stream stream in streams)
                {
                    // Every gallery stream is tagged Thumbnail and handed over one at a time, in
                    // list order.
                    await addImageAsync(stream, PhotoType.Thumbnail);
                }
            }
        }
    }
}
