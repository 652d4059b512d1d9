/*
 * Gives consumers access to an auction service client through one property.
 */
using Zalvira.WCF.Auction;

namespace Zalvira.UI.Auction.Models
{
    public interface IAuctionServiceClientProvider
    {
        IAuctionServiceClient AuctionServiceClient { get; }
    }
}
