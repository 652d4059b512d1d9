using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.WCF.Auction.DirectLink
{
    /// <summary>
    /// Talks to the PC's DirectLink service. The proxy is built from the factory on first use and
    /// kept until InvalidateContract, or until it faults.
    /// </summary>
    public class DirectLinkServiceClient : IDirectLinkServiceClient
    {
        private readonly Func<DirectLinkProxy> contractFactory;
        private readonly object contractLock = new object();
        private DirectLinkProxy contract;

        public DirectLinkServiceClient(Func<DirectLinkProxy> contractFactory)
        {
            this.contractFactory = contractFactory ?? throw new ArgumentNullException(nameof(contractFactory));
        }

        private DirectLinkProxy CurrentContract
        {
            get
            {
                lock (contractLock)
                {
                    if (contract == null || contract.State == CommunicationState.Faulted || contract.State == CommunicationState.Closed)
                    {
                        contract?.Abort();
                        contract = contractFactory();
                    }
                    return contract;
                }
            }
        }

        /// <summary>
        /// Drops the proxy, so the next call builds a new one (e.g. for a changed service address).
        /// </summary>
        public void InvalidateContract()
        {
            lock (contractLock)
            {
                contract?.Abort();
                contract = null;
            }
        }

        public async Task<bool> IsServiceAvailableAsync()
        {
            try
            {
                return await Task.Run(() => CurrentContract.IsServiceAvailable());
            }
            catch (CommunicationException)
            {
                return false;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }

        public Task<bool> ScanItemForPhotographyAsync(AuctionItemBarcode item)
        {
            return Task.Run(() => CurrentContract.ScanItemForPhotography(new DirectLinkToken(), item));
        }

        public Task UploadListingImageDataAsync(ProductImageData listignImageData)
        {
            return Task.Run(() => CurrentContract.UploadProductImageData(new DirectLinkToken(), listignImageData));
        }
    }
}
