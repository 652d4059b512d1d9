/*
 * Extends the direct-link contract with a host-supplied predicate and two events that surface
 * scanned item barcodes and uploaded product image data.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.DirectLink;
using System;

namespace Zalvira.UI.Auction.Models.DirectLink
{
    public interface IDirectLinkService : IDirectLinkContract
    {
        Func<bool> IsProductEditorOpen { get; set; }

        event EventHandler<AuctionItemBarcode> ItemScanForPhotography;
        event EventHandler<ProductImageData> ProductImageDataUpload;
    }
}
