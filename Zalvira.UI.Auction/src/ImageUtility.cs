using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace Zalvira.UI.Auction
{
    /// <summary>
    /// Decodes, shrinks and encodes photos. A resolution is a pixel count: 250000 allows 500 x 500.
    /// </summary>
    public static class ImageUtility
    {
        public static async Task<SKBitmap> DecodeBitmapAsync(Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                await stream.CopyToAsync(memoryStream);
                memoryStream.Position = 0;
                return await Task.Run(() => SKBitmap.Decode(memoryStream));
            }
        }

        /// <summary>
        /// Returns the bitmap itself when it has no more pixels than maxResolution, otherwise a
        /// copy scaled down to that many pixels with the same aspect ratio.
        /// </summary>
        public static SKBitmap ResizeBitmap(SKBitmap bitmap, int maxResolution)
        {
            var pixels = (long)bitmap.Width * bitmap.Height;
            if (maxResolution <= 0 || pixels <= maxResolution)
                return bitmap;

            var scale = Math.Sqrt((double)maxResolution / pixels);
            var info = new SKImageInfo(Math.Max(1, (int)(bitmap.Width * scale)), Math.Max(1, (int)(bitmap.Height * scale)));
            return bitmap.Resize(info, SKFilterQuality.Medium);
        }

        public static byte[] ExportImage(SKBitmap bitmap, int maxResolution, SKEncodedImageFormat format, int quality)
        {
            var resized = ResizeBitmap(bitmap, maxResolution);
            try
            {
                using (var image = SKImage.FromBitmap(resized))
                using (var data = image.Encode(format, quality))
                    return data.ToArray();
            }
            finally
            {
                if (resized != bitmap)
                    resized.Dispose();
            }
        }
    }
}
