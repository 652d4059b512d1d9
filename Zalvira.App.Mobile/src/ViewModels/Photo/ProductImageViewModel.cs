/*
 * Holds one product image for viewing and editing. It is either server bytes shown as they are, or
 * a decoded bitmap that the rotations replace. Each new bitmap disposes the one before it, sets
 * IsModified, and rebuilds a downscaled JPEG preview on the main thread. The rotations first fetch
 * and decode the full-resolution image by ProductImageID when only the server bytes were loaded,
 * then clear IsModified, so a download alone does not count as an edit. After Dispose, reading
 * Bitmap or ImageSource throws ObjectDisposedException.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using SkiaSharp;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public sealed class ProductImageViewModel : ViewModelBase, IDisposable
    {
        public override string Title => "Product Image";


        // For downsampling full res images on the main thread
        public int MaxPreviewResolution => 250000;



        private SKBitmap _Bitmap;
        public SKBitmap Bitmap
        {
            get
            {
                if (isDisposed) throw new ObjectDisposedException(nameof(ProductImageViewModel));

                return _Bitmap;
            }

            private set
            {
                // Null is rejected, so Dispose has to clear the backing field directly instead of
                // going through this setter.
                if (value is null) throw new ArgumentNullException(nameof(value));

                // The old instance is captured before SetProperty overwrites the field. It is
                // disposed only after the swap, and only when a different bitmap replaced it.
                bool oldBitmapNeedsToBeDisposed = false;
                SKBitmap oldBitmap = _Bitmap;

                if (_Bitmap != null && _Bitmap != value)
                    oldBitmapNeedsToBeDisposed = true;

                if (SetProperty(ref _Bitmap, value))
                {
                    IsModified = true;

                    // The queued work reads _Bitmap when it runs, not when it was queued. If two
                    // assignments happen first, it encodes the newer one. The null check covers a
                    // Dispose that ran in between.
                    BeginInvokeOnMainThread(() =>
                    {
                        if (_Bitmap != null)
                        {
                            byte[] imageData = ImageUtility.ExportImage(_Bitmap, maxResolution: MaxPreviewResolution, format: SKEncodedImageFormat.Jpeg, quality: 100);
                            // A factory is stored instead of a stream, so each consumer gets a new
                            // MemoryStream at position zero over the same preview bytes.
                            ImageSource = new Func<Stream>(() => new MemoryStream(imageData));
                        }
                    });
                }

                if (oldBitmapNeedsToBeDisposed)
                    oldBitmap.Dispose();
            }
        }


        private object _ImageSource;
        public object ImageSource
        {
            get
            {
                if (isDisposed) throw new ObjectDisposedException(nameof(ProductImageViewModel));

                return _ImageSource;
            }

            private set
            {
                SetProperty(ref _ImageSource, value);
            }
        }


        /// <summary>
        /// Set to true by every bitmap change. Only a full-resolution download clears it again.
        /// </summary>
        public bool IsModified { get; private set; }


        // Original ProductImage from auction server
        public ProductImage ProductImage { get; private set; }

        
        private readonly IAuctionServiceClient auctionServiceClient;
        private bool isDisposed;




        public ProductImageViewModel(IAuctionServiceClient auctionServiceClient)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
        }



        /// <summary>
        /// Sets only ImageSource and never Bitmap, so the first rotation afterwards downloads the
        /// full-resolution image. With useS3 the bytes come from the service by FileName. Otherwise
        /// an HTTP GET of ThumbnailOrImageUrl is tried first.
        /// </summary>
        public async Task LoadExistingImageAsync(ProductImage productImage, bool useS3 = false)
        {
            ProductImage = productImage ?? throw new ArgumentNullException(nameof(productImage));

            byte[] imageData;
            if (useS3)
            {
                imageData = await auctionServiceClient.GetS3Image(ProductImage.FileName);
            }

            else
            {
                try
                {
                    imageData = await Zalvira.Biz.Common.HttpClientHelper.Current.GetByteArrayAsync(ProductImage.ThumbnailOrImageUrl);
                }

                catch (Exception ex)
                {
                    // Only a failure whose message matches this exact text switches to the service
                    // fetch. Every other exception is rethrown.
                    if (ex.Message == "Response status code does not indicate success: 404 (Not Found).")
                    {
                        imageData = await auctionServiceClient.GetS3Image(ProductImage.FileName);
                        // Changes the caller's ProductImage instance itself, because the property
                        // holds the same reference that was passed in.
                        ProductImage.ImageUrl = null;
                    }

                    else
                    {
                        throw ex;
                    }
                }
            }
            

            ImageSource = new Func<Stream>(() => new MemoryStream(imageData));
        }



        /// <summary>
        /// Replaces ProductImage with a new empty instance, so nothing points back to a previously
        /// loaded server image.
        /// </summary>
        public void LoadFromNewData(SKBitmap imageData)
        {
            Bitmap = imageData ?? throw new ArgumentNullException("imageData was not provided");

            ProductImage = new ProductImage();
        }



        public async Task LoadFromNewDataAsync(Stream stream)
        {
            if (stream is null)
                throw new ArgumentException("stream was not provided!");

            Bitmap = await ImageUtility.DecodeBitmapAsync(stream);

            ProductImage = new ProductImage();
        }



        /// <summary>
        /// Runs only when no bitmap exists yet, which is the case after LoadExistingImageAsync. The
        /// decode runs on the thread pool. IsModified is cleared afterwards because the Bitmap
        /// setter has just set it.
        /// </summary>
        private async Task LoadFullResolutionImageIfNotLoaded()
        {
            if (Bitmap is null)
            {
                byte[] imageData = await auctionServiceClient.GetProductImageDataAsync(ProductImage.ProductImageID);

                // SKBitmap.Decode returns null for data it cannot decode, and the setter then
                // throws ArgumentNullException.
                Bitmap = await Task.Run(() => SKBitmap.Decode(imageData));

                IsModified = false;
            }
        }



        /// <summary>
        /// Example: a 400x300 source gives a 300x400 target. With Translate(300,0) followed by
        /// RotateDegrees(90), a source point (x,y) lands at (300-y, x). So (0,0) goes to (300,0)
        /// and (400,300) goes to (0,400), which fills the target exactly.
        /// </summary>
        public async Task RotateRightAsync()
        {
            await LoadFullResolutionImageIfNotLoaded();

            SKBitmap rotated = null;

            await Task.Run(() =>
            {
                rotated = new SKBitmap(Bitmap.Height, Bitmap.Width, isOpaque: false);

                using (var canvas = new SKCanvas(rotated))
                {
                    canvas.Translate(rotated.Width, 0);
                    canvas.RotateDegrees(90);
                    canvas.DrawBitmap(Bitmap, new SKPoint());
                }
            });

            // The assignment disposes the unrotated bitmap and queues a new preview.
            Bitmap = rotated;
        }



        /// <summary>
        /// For the same 400x300 source, Translate(0,400) followed by RotateDegrees(270) maps (x,y)
        /// to (y, 400-x). So (0,0) goes to (0,400) and (400,300) goes to (300,0).
        /// </summary>
        public async Task RotateLeftAsync()
        {
            await LoadFullResolutionImageIfNotLoaded();

            SKBitmap rotated = null;

            await Task.Run(() =>
            {
                rotated = new SKBitmap(Bitmap.Height, Bitmap.Width, isOpaque: false);

                using (var canvas = new SKCanvas(rotated))
                {
                    canvas.Translate(0, rotated.Height);
                    canvas.RotateDegrees(270);
                    canvas.DrawBitmap(Bitmap, new SKPoint());
                }
            });

            
            Bitmap = rotated;
        }



        /// <summary>
        /// The Bitmap getter is used while isDisposed is still false, so it does not throw. The
        /// field is then nulled directly because the setter rejects null.
        /// </summary>
        public void Dispose()
        {
            if (!isDisposed)
            {
                Bitmap?.Dispose();
                _Bitmap = null;
                ImageSource = null;
                isDisposed = true;
            }
        }
    }
}
