/*
 * Submits one product's photos and condition details to SellHound through the auction service,
 * then hands the same photos to a separate upload job. StartNew builds the job and starts
 * StartAsync without awaiting it. Callers follow Progress and StatusText through PropertyChanged
 * and await Task, which is backed by a completion source that is replaced on each manual retry.
 * StartAsync reads account settings, turns each photo group into base64 strings for the post and
 * sends it. On success it writes the listing ID, statuses and dimensions onto the product and
 * saves it, then queues the photos for upload and runs the clean-up callback.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using Zalvira.TP.SellHound;
using Zalvira.UI.Auction;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Xamarin.Essentials;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class SellHoundSubmissionJob : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every job and used only to number fallback titles; it advances only when a
        /// product has no title.
        /// </summary>
        public static int SubmissionCount;

        public event PropertyChangedEventHandler PropertyChanged;

        private decimal _Progress;

        public string Title { get; }

        /// <summary>
        /// A fraction from 0 to 1 that StartAsync raises in fixed steps: 0.1 per photo group up to
        /// 0.5, 0.6 after a submission that does not throw, and 1 at the end.
        /// </summary>
        public decimal Progress
        {
            get
            {
                return _Progress;
            }
            private set
            {
                // The event fires only on a real change, so setting the same step twice raises
                // nothing.
                if (value != _Progress)
                {
                    _Progress = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Progress)));
                }
            }
        }

        public AuctionItemBarcode Barcode { get; }

        private Product Product;
      
        private IAuctionServiceClient auctionServiceClient;

        private IReadOnlyList<ProductImageViewModel> CoverImages;

        private IReadOnlyList<ProductImageViewModel> BackImages;

        private IReadOnlyList<ProductImageViewModel> TagImages;

        private IReadOnlyList<ProductImageViewModel> DetailImages;

        private IReadOnlyList<ProductImageViewModel> BlemishImages;

        /// <summary>
        /// Receives the photos upload job that StartAsync starts near the end of each attempt.
        /// </summary>
        private Action<PhotosUploadJob> HandlePhotosUploadJob;

        /// <summary>
        /// Runs only when the attempt ends with StatusText_Done.
        /// </summary>
        private Action CleanUp;

        private string Condition;

        private string Department;

        private string Description;

        private decimal UnitWeight;

        private decimal UnitLength;

        private decimal UnitWidth;

        private decimal UnitHeight;

        private decimal PackagePadding;

        private ShippingBox ShippingBox;

        /// <summary>
        /// Completed by StartAsync; RetryManuallyAsync swaps in a fresh one, so Task always
        /// reflects the latest attempt.
        /// </summary>
        private TaskCompletionSource<object> tcs;

        public const string StatusText_Uploading = "Submitting to SellHound...";
        /// <summary>
        /// StartAsync compares StatusText against this exact value to decide whether to run the
        /// clean-up callback.
        /// </summary>
        public const string StatusText_Done = "SellHound submission was successful!";
        public const string StatusText_Failed = "SellHound submission was not successful (Tap to retry)";

        private string _StatusText;

        public string StatusText
        {
            get
            {
                return _StatusText;
            }
            private set
            {
                if (value != _StatusText)
                {
                    _StatusText = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StatusText)));
                }
            }
        }

        /// <summary>
        /// Counts automatic retries across recursive StartAsync calls; only RetryManuallyAsync
        /// resets it.
        /// </summary>
        int timesRetried;

        public static SellHoundSubmissionJob StartNew(IAuctionServiceClient serviceClient, Product product, AuctionItemBarcode barcode, decimal unitWeight, decimal unitLength, decimal unitWidth, decimal unitHeight, decimal packagePadding, ShippingBox shippingBox, IReadOnlyList<ProductImageViewModel> coverImages, 
        IReadOnlyList<ProductImageViewModel> backImages, IReadOnlyList<ProductImageViewModel> tagImages, IReadOnlyList<ProductImageViewModel> detailImages, IReadOnlyList<ProductImageViewModel> blemishImages, 
        string condition, string department, string description, Action<PhotosUploadJob> handleNewPhotosUploadJob, Action cleanUp)
        {
            // The completion source is set here because the constructor leaves it unset and
            // StartAsync completes it.
            var job = new SellHoundSubmissionJob(serviceClient, product, barcode, unitWeight, unitLength, unitWidth, unitHeight, packagePadding, shippingBox, coverImages, backImages, tagImages, detailImages, blemishImages, 
                condition, department, description, handleNewPhotosUploadJob, cleanUp)
            {
                tcs = new TaskCompletionSource<object>()
            };
            // Not awaited: it runs synchronously up to its first await, setting Progress to 0 and
            // the uploading text, then the job is returned while the work continues.
            job.StartAsync();
            return job;
        }

        public SellHoundSubmissionJob(IAuctionServiceClient serviceClient, Product product, AuctionItemBarcode barcode, decimal unitWeight, decimal unitLength, decimal unitWidth, decimal unitHeight, decimal packagePadding, ShippingBox shippingBox, IReadOnlyList<ProductImageViewModel> coverImages, 
            IReadOnlyList<ProductImageViewModel> backImages, IReadOnlyList<ProductImageViewModel> tagImages, IReadOnlyList<ProductImageViewModel> detailImages, IReadOnlyList<ProductImageViewModel> blemishImages, 
            string condition, string department, string description, Action<PhotosUploadJob> handleNewPhotosUploadJob, Action cleanUp)
        {
            // Product, client, condition, handler, barcode and the cover, back and tag lists are
            // required; department, description and the detail and blemish lists may be null.
            Product = product ?? throw new ArgumentNullException(nameof(product));
            auctionServiceClient = serviceClient ?? throw new ArgumentNullException(nameof(serviceClient));
            Condition = condition ?? throw new ArgumentNullException(nameof(condition));
            HandlePhotosUploadJob = handleNewPhotosUploadJob ?? throw new ArgumentNullException(nameof(handleNewPhotosUploadJob));
            Barcode = barcode ?? throw new ArgumentNullException(nameof(barcode));
            CoverImages = coverImages ?? throw new ArgumentNullException(nameof(coverImages));
            BackImages = backImages ?? throw new ArgumentNullException(nameof(backImages));
            TagImages = tagImages ?? throw new ArgumentNullException(nameof(tagImages));
            Department = department ?? default;
            DetailImages = detailImages ?? default;
            BlemishImages = blemishImages ?? default;
            Description = description ?? default;
            UnitWeight = unitWeight;
            UnitLength = unitLength;
            UnitWidth = unitWidth;
            UnitHeight = unitHeight;
            PackagePadding = packagePadding;
            ShippingBox = shippingBox;
            // With an empty product title and SubmissionCount at 3, Title becomes "Submission Job
            // #3" and the counter moves to 4.
            Title = string.IsNullOrEmpty(product.Title) ? string.Format("Submission Job #{0}", SubmissionCount++) : product.Title;
            CleanUp = cleanUp;
        }

        async Task StartAsync()
        {
            bool listingCreated = false;
            try
            {
                Progress = 0m;
                StatusText = StatusText_Uploading; 
                var accountSettings = await auctionServiceClient.GetAccountSettingsAsync(true);
                var photoUploadJobs = new List<PhotosUploadJobPhoto>();

                SellHoundCreatePostDatum sellHoundPost = new SellHoundCreatePostDatum();
                if (CoverImages.Count > 0)
                {
                    // Only the first cover image is sent. A modified image is re-encoded as JPEG
                    // at the account's maximum resolution and quality. An unmodified one, or an
                    // export that yields null, falls back to downloading its thumbnail URL.
                    byte[] exportedImage = CoverImages.First().IsModified ? (ImageUtility.ExportImage(CoverImages.FirstOrDefault().Bitmap, accountSettings.Images_UploadMaxResolution, SkiaSharp.SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality)) : default(byte[]);
                    if (exportedImage == null)
                    {
                        HttpClient client = HttpClientHelper.httpClient;
                        Uri requestUri = new Uri(CoverImages.First().ProductImage.ThumbnailUrl);
                        exportedImage = await client.GetByteArrayAsync(requestUri);
                    }
                    string imageString = Convert.ToBase64String(exportedImage);

                    sellHoundPost.cover = imageString;
                    // Each photo is queued with its modified flag and the bytes already obtained,
                    // so the later upload job needs no second export or download.
                    photoUploadJobs.Add(new PhotosUploadJobPhoto(CoverImages.FirstOrDefault().IsModified, exportedImage, CoverImages.FirstOrDefault().ProductImage));
                }
                Progress = 0.1m;

                // Back and tag images follow the same export-or-download rule, each stored at the
                // same index in the post's array as in its source list.
                for (int i = 0; i < BackImages.Count; i++)
                {
                    byte[] exportedImage = BackImages[i].IsModified ? (ImageUtility.ExportImage(BackImages[i].Bitmap, accountSettings.Images_UploadMaxResolution, SkiaSharp.SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality)) : default(byte[]);
                    if (exportedImage == null)
                        exportedImage = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(BackImages[i].ProductImage.ThumbnailUrl));
                    string imageString = Convert.ToBase64String(exportedImage);
                    sellHoundPost.back[i] = imageString;
                    photoUploadJobs.Add(new PhotosUploadJobPhoto(BackImages[i].IsModified, exportedImage, BackImages[i].ProductImage));
                }
                Progress = 0.2m;

                for (int i = 0; i < TagImages.Count; i++)
                {
                    byte[] exportedImage = TagImages[i].IsModified ? (ImageUtility.ExportImage(TagImages[i].Bitmap, accountSettings.Images_UploadMaxResolution, SkiaSharp.SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality)) : default(byte[]);
                    if (exportedImage == null)
                        exportedImage = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(TagImages[i].ProductImage.ThumbnailUrl));
                    string imageString = Convert.ToBase64String(exportedImage);
                    sellHoundPost.tag[i] = imageString;
                    photoUploadJobs.Add(new PhotosUploadJobPhoto(TagImages[i].IsModified, exportedImage, TagImages[i].ProductImage));
                }
                Progress = 0.3m;

                // The null check sits in the loop condition because the constructor accepts null
                // detail and blemish lists; a null list is simply skipped.
                for (int i = 0; DetailImages != null && i < DetailImages.Count; i++)
                {
                    byte[] exportedImage = DetailImages[i].IsModified ? (ImageUtility.ExportImage(DetailImages[i].Bitmap, accountSettings.Images_UploadMaxResolution, SkiaSharp.SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality)) : default(byte[]);
                    if (exportedImage == null)
                        exportedImage = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(DetailImages[i].ProductImage.ThumbnailUrl));
                    string imageString = Convert.ToBase64String(exportedImage);
                    sellHoundPost.detail[i] = imageString;
                    photoUploadJobs.Add(new PhotosUploadJobPhoto(DetailImages[i].IsModified, exportedImage, DetailImages[i].ProductImage));
                }
                Progress = 0.4m;

                for (int i = 0; BlemishImages != null && i < BlemishImages.Count; i++)
                {
                    byte[] exportedImage = BlemishImages[i].IsModified ? (ImageUtility.ExportImage(BlemishImages[i].Bitmap, accountSettings.Images_UploadMaxResolution, SkiaSharp.SKEncodedImageFormat.Jpeg, accountSettings.Images_UploadJpegQuality)) : default(byte[]);
                    if (exportedImage == null)
                        exportedImage = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(BlemishImages[i].ProductImage.ThumbnailUrl));
                    string imageString = Convert.ToBase64String(exportedImage);
                    sellHoundPost.blemish[i] = imageString;
                    photoUploadJobs.Add(new PhotosUploadJobPhoto(BlemishImages[i].IsModified, exportedImage, BlemishImages[i].ProductImage));
                }
                Progress = 0.5m;

                // "Pre-owned" maps to type "2" and "New" to type "1", both dated with today's
                // local date as yyyy-MM-dd. Any other value leaves conditions unset. An empty or
                // null description is sent as an empty string.
                switch (Condition)
                {
                    case "Pre-owned":
                        sellHoundPost.conditions = new CreatePostConditions
                        {
                            made_at = DateTime.Now.ToString("yyyy'-'MM'-'dd"),
                            type = "2",
                            descriptions = !string.IsNullOrEmpty(Description) ? Description : ""
                        };
                        break;
                    case "New":
                        sellHoundPost.conditions = new CreatePostConditions
                        {
                            made_at = DateTime.Now.ToString("yyyy'-'MM'-'dd"),
                            type = "1",
                            descriptions = !string.IsNullOrEmpty(Description) ? Description : ""
                        };
                        break;
                }

                sellHoundPost.gender = Department;
                sellHoundPost.work_shop = "2";
                // The SKU is the barcode value of the product's first item when Items has a value;
                // otherwise it is sent empty.
                sellHoundPost.sku = Product.Items.HasValue ? Product.Items.Value.First().Barcode.Value : string.Empty;

                try
                {
                    bool persist = true;
                    // An empty result sets the failed status and ends the loop, as does a non-empty
                    // ID or an exception.
                    while (persist)
                    {
                        var createListingResult = await auctionServiceClient.CreateListingUsingSellHound(sellHoundPost);
                        if (!string.IsNullOrEmpty(createListingResult))
                        {
                            persist = false;
                            listingCreated = true;

                            // A non-empty result is the SellHound listing ID. The product is moved
                            // into review and receives the measured dimensions and box before it
                            // is saved.
                            Product.SellHoundID = createListingResult;
                            Product.SellHoundStatus = SellHoundStatus.InReview;
                            Product.Status = ProductStatus.Incomplete;
                            Product.IncompleteSubStatus = ProductIncompleteSubStatus.DescriptionsReview;
                            // The condition text is derived back from the type code, so "1" gives
                            // "New" and anything else gives "Pre-owned".
                            Product.Condition = sellHoundPost.conditions.type == "1" ? "New" : "Pre-owned";
                            Product.UnitWeight = UnitWeight;
                            Product.UnitLength = UnitLength;
                            Product.UnitWidth = UnitWidth;
                            Product.UnitHeight = UnitHeight;
                            Product.PackagePadding = PackagePadding;
                            Product.ShippingBoxID = ShippingBox?.ShippingBoxId;

                            // The product is replaced by the instance the service returns, so
                            // clearing images and starting the upload job below act on the saved
                            // product.
                            Product = await auctionServiceClient.UpdateProductAsync(Product, true, false);

                            StatusText = StatusText_Done;
                        }
                        else
                        {
                            persist = false;
                            StatusText = StatusText_Failed;
                        }
                    }
                    // This step is skipped when the call or the save throws, so Progress stays at
                    // 0.5 in that case.
                    Progress = 0.6m;
                }
                catch (Exception)
                {
                    StatusText = StatusText_Failed;
                }
                // Drops the post and its base64 image strings once the submission has been
                // attempted.
                sellHoundPost = null;

                // Runs whether or not the submission succeeded. The job adds every kept photo back,
                // so replaced or deleted ones leave the product.
                Product.Images.Value.Clear();
                // The queued photos follow the order cover, back, tag, detail, then blemish,
                // matching the order in which they were collected.
                var photosUploadJob = PhotosUploadJob.StartNew(auctionServiceClient, Barcode, Product, photoUploadJobs);

                HandlePhotosUploadJob(photosUploadJob);

                // A failed submission keeps the photos, so a retry can send them again.
                if (StatusText == StatusText_Done)
                    CleanUp();

                Progress = 1m;
                // Task completes normally whenever this point is reached, even after a failed
                // submission; StatusText carries the outcome. TrySetResult does nothing if the
                // source has already finished.
                tcs.TrySetResult(null);
            }
            catch (Exception ex)
            {
                // Reached by failures outside the submission call: settings, export, download, or
                // starting and handing on the upload. Each retry restarts the whole job, including
                // re-reading settings and re-exporting images; no automatic retry follows once the
                // listing was created, so it is not submitted twice.
                Progress = 0m;
                if (timesRetried < 2 && !listingCreated)
                {
                    for (int i = 0; i < 5; i++)
                    {
                        // This counts down once per second, "Retrying in 5..." through "Retrying
                        // in 1...", for about five seconds before the next attempt.
                        StatusText = $"Retrying in {5 - i}...";
                        await Task.Delay(1000);
                    }
                    timesRetried += 1;
                    // The nested call completes the completion source itself, so this frame
                    // returns at once and does not set it a second time.
                    await StartAsync();
                    return;
                }
                // After two automatic retries, or at once when the listing was already created, the
                // error is logged and Task faults.
                Logger.LogException(ex, null);
                StatusText = StatusText_Failed;
                tcs.TrySetException(ex);
            }
        }

        /// <summary>
        /// Faults once the automatic retries are used up, or at once when a step after the
        /// listing's creation fails.
        /// </summary>
        public Task Task
        {
            get
            {
                return tcs.Task;
            }
        }

        /// <summary>
        /// Starts a fresh attempt with a full allowance of two automatic retries. The returned task
        /// ends when that attempt and its retries finish; the outcome is read from Task and
        /// StatusText.
        /// </summary>
        public async Task RetryManuallyAsync()
        {
            timesRetried = 0;
            // A new source is needed because the previous one may already hold a result or an
            // exception; awaiters of the old Task keep that old outcome.
            tcs = new TaskCompletionSource<object>();
            await StartAsync();
        }
    }
}
