/*
 * Declares the WCF service contract for the direct-link channel: an availability check, scanning
 * an item barcode for photography, and uploading product image data. Every operation except the
 * availability check takes a DirectLinkToken. A separate client interface mirrors three of these
 * operations as Tasks.
 */
using Zalvira.WCF.Auction.Biz;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Zalvira.WCF.Auction.DirectLink
{
    /// <summary>
    /// WCF calls KnownTypesProvider.GetKnownTypes to learn the extra types its serializer must
    /// accept in these operations.
    /// </summary>
    [ServiceContract(Name = "IDirectLinkContract")]
    [ServiceKnownType("GetKnownTypes", typeof(KnownTypesProvider))]
    public interface IDirectLinkContract
    {
        [OperationContract(Name = "IsServiceAvailable")]
        bool IsServiceAvailable();

        [OperationContract(Name = "ScanItemForPhotography")]
        bool ScanItemForPhotography(DirectLinkToken token, Zalvira.Biz.Barcodes.AuctionItemBarcode item);

        [System.Obsolete("Use UploadProductImageData instead.")]
        [OperationContract(Name = "UploadListingImageData")]
        void UploadListingImageData(DirectLinkToken token, ProductImageData listignImageData);

        [OperationContract(Name = "UploadProductImageData")]
        void UploadProductImageData(DirectLinkToken token, Zalvira.WCF.Auction.Biz.ProductImageData productImageData);
    }

    /// <summary>
    /// Client-side async view: it omits UploadProductImageData and has no token parameters.
    /// </summary>
    public interface IDirectLinkServiceClient
    {
        System.Threading.Tasks.Task<bool> IsServiceAvailableAsync();
        System.Threading.Tasks.Task<bool> ScanItemForPhotographyAsync(Zalvira.Biz.Barcodes.AuctionItemBarcode item);
        System.Threading.Tasks.Task UploadListingImageDataAsync(ProductImageData listignImageData);
    }
}
