using System;
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Auction.Models.DirectLink;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.DirectLink;

namespace Zalvira.App.Mobile.Models.Auction
{
	/// <summary>
	/// The direct link service in this process: a scan or image handed to it reaches the listing
	/// page as on the desktop. The phone itself only sends to a desktop, so nothing feeds it here.
	/// </summary>
	public class DeviceDirectLinkService : IDirectLinkService
	{
		public Func<bool> IsProductEditorOpen { get; set; } = () => false;

		public event EventHandler<AuctionItemBarcode> ItemScanForPhotography;
		public event EventHandler<ProductImageData> ProductImageDataUpload;

		public bool IsServiceAvailable() => true;

		/// <summary>
		/// Refused while an editor is open, so an open edit is not replaced.
		/// </summary>
		public bool ScanItemForPhotography(DirectLinkToken token, AuctionItemBarcode item)
		{
			if (IsProductEditorOpen())
				return false;

			ItemScanForPhotography?.Invoke(this, item);
			return true;
		}

		[Obsolete("Use UploadProductImageData instead.")]
		public void UploadListingImageData(DirectLinkToken token, ProductImageData listignImageData) => UploadProductImageData(token, listignImageData);

		public void UploadProductImageData(DirectLinkToken token, ProductImageData productImageData) => ProductImageDataUpload?.Invoke(this, productImageData);
	}
}
