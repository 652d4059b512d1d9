/*
 * Calls the remote direct-link service over WCF: each contract method passes its arguments
 * unchanged to the channel that ClientBase builds and returns that call's result.
 */
namespace Zalvira.WCF.Auction.DirectLink
{
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    using Zalvira.Biz.Barcodes;
    using Zalvira.WCF.Auction.Biz;

    public class DirectLinkProxy : ClientBase<IDirectLinkContract>, IDirectLinkContract
    {
        /// <summary>
        /// Leaves endpoint selection to ClientBase, which reads it from the application's
        /// configuration.
        /// </summary>
        public DirectLinkProxy()
        {
        }

        /// <summary>
        /// Uses the given binding and address instead of configuration.
        /// </summary>
        public DirectLinkProxy(Binding binding, EndpointAddress address)
            : base(binding, address)
        {
        }

        public bool IsServiceAvailable()
        {
            return this.Channel.IsServiceAvailable();
        }

        /// <summary>
        /// The token travels with each call rather than being held by the proxy.
        /// </summary>
        public bool ScanItemForPhotography(DirectLinkToken token, AuctionItemBarcode item)
        {
            return this.Channel.ScanItemForPhotography(token, item);
        }

        public void UploadListingImageData(DirectLinkToken token, ProductImageData listingImageData)
        {
            this.Channel.UploadListingImageData(token, listingImageData);
        }

        public void UploadProductImageData(DirectLinkToken token, ProductImageData productImageData)
        {
            this.Channel.UploadProductImageData(token, productImageData);
        }
    }
}
