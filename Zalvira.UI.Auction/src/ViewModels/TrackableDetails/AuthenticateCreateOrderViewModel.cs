/*
 * Exposes one product for authentication and forwards extra product images to the auction service.
 * The product is required and fixed at construction. Each SubmitAdditionalImage call passes one
 * image straight to AuthenticateFirstSubmitAdditionalImage and returns the service's task.
 */
using System;
using System.Threading.Tasks;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    /// <summary>
    /// Authentication of a product by a third party: sends further product images to the
    /// authentication order.
    /// </summary>
    public class AuthenticateCreateOrderViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        public AuthenticateCreateOrderViewModel(Product product, IAuctionServiceClient auctionServiceClient, IPresentation presentation, bool readOnly)
        {
            // Null throws at construction, so Product is never null afterwards.
            Product = product ?? throw new ArgumentNullException(nameof(product));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
        }

        public Product Product { get; }

        public Task SubmitAdditionalImage(ProductImage image)
        {
            // The task is returned without awaiting, so any failure surfaces to whoever awaits the
            // result.
            return auctionServiceClient.AuthenticateFirstSubmitAdditionalImage(image);
        }
    }
}
