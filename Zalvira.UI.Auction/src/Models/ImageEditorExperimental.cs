/*
 * Holds one decoded SkiaSharp bitmap for editing and keeps a regenerated PNG preview of it in a
 * change-notifying property. Load or LoadAsync must run first to set the bitmap. The rotate
 * methods then swap in a new bitmap and refresh the preview, and the export methods encode
 * whatever bitmap is current. Dispose releases the bitmap.
 */
using Zalvira.WCF.Core;
using SkiaSharp;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.Models
{
    public sealed class ImageEditorExperimental : Poco, IImageEditor, IDisposable
    {
        private byte[] _PreviewImageData;

        public byte[] PreviewImageData
        {
            get => _PreviewImageData;
            private set => SetProperty(ref _PreviewImageData, value);
        }

        private SKBitmap bitmap;

        public ImageEditorExperimental() : base(true)
        {
        }

        public void Load(byte[] imageData)
        {
            bitmap = SKBitmap.Decode(imageData);
            PreviewImageData = ImageUtility.ExportImage(bitmap, 250000, SKEncodedImageFormat.Png, 100);
        }

        public async Task LoadAsync(Stream stream)
        {
            bitmap = await ImageUtility.DecodeBitmapAsync(stream);
            PreviewImageData = ImageUtility.ExportImage(bitmap, 250000, SKEncodedImageFormat.Png, 100);
        }

        public async Task RotateLeftAsync()
        {
            byte[] previewImageData = null;

            await Task.Run(() =>
            {
                // Width and height swap for a quarter turn. The canvas is translated by the new
                // height, which is the source width W, and rotated 270 degrees, so a source point
                // (x, y) lands at (y, W - x). The source top-left therefore ends at the
                // bottom-left, which is a counterclockwise turn.
                var newBitmap = new SKBitmap(bitmap.Height, bitmap.Width);

                using (var canvas = new SKCanvas(newBitmap))
                {
                    canvas.Translate(0, newBitmap.Height);
                    canvas.RotateDegrees(270);
                    canvas.DrawBitmap(bitmap, 0, 0);
                }

                // The old bitmap is disposed and replaced here.
                bitmap.Dispose();
                bitmap = newBitmap;
                previewImageData = ImageUtility.ExportImage(bitmap, 250000, SKEncodedImageFormat.Png, 100);
            });

            // The preview is assigned after the await, outside Task.Run, so the property change is
            // raised on the caller's context rather than on the worker thread.
            PreviewImageData = previewImageData;
        }

        public async Task RotateRightAsync()
        {
            byte[] previewImageData = null;

            await Task.Run(() =>
            {
                var newBitmap = new SKBitmap(bitmap.Height, bitmap.Width);

                using (var canvas = new SKCanvas(newBitmap))
                {
                    // Rotating 90 degrees after translating by the new width, which is the source
                    // height H, sends (x, y) to (H - y, x). The source top-left therefore lands at
                    // the top-right, which is a clockwise turn.
                    canvas.Translate(newBitmap.Width, 0);
                    canvas.RotateDegrees(90);
                    canvas.DrawBitmap(bitmap, 0, 0);
                }

                bitmap.Dispose();
                bitmap = newBitmap;
                previewImageData = ImageUtility.ExportImage(bitmap, 250000, SKEncodedImageFormat.Png, 100);
            });

            PreviewImageData = previewImageData;
        }

        public byte[] ExportAsJpeg(int quality)
        {
            var w = bitmap.Width;
            var h = bitmap.Height;

            var scaledBitmap = new SKBitmap(w, h);
            bitmap.ScalePixels(scaledBitmap, SKFilterQuality.Medium);

            var image = SKImage.FromPixels(scaledBitmap.PeekPixels());
            return image.Encode(SKEncodedImageFormat.Jpeg, quality).ToArray();
        }

        public byte[] ExportAsPng()
        {
            var image = SKImage.FromPixels(bitmap.PeekPixels());
            return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        public void Dispose()
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }

            GC.SuppressFinalize(this);
        }
    }
}
