/*
 * Immutable record of one photo in an upload job: its product image, its bytes and whether it was
 * modified. Only the product image is required to be non-null.
 */
using System;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
    public class PhotosUploadJobPhoto
    {
        public PhotosUploadJobPhoto(bool isModified, byte[] imageData, ProductImage productImage)
        {
            IsModified = isModified;
            ImageData = imageData;
            ProductImage = productImage ?? throw new ArgumentNullException(nameof(productImage));
        }

        public bool IsModified { get; }
        public byte[] ImageData { get; }
        public ProductImage ProductImage { get; }
    }
}
