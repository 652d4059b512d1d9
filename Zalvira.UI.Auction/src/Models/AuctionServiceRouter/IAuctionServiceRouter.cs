/*
 * A self-hosted service that callers start with Open and stop with Close.
 */
using System.ComponentModel;

namespace Zalvira.UI.Auction.Models.AuctionServiceRouter
{
    public interface IAuctionServiceRouter : ISelfHostedService, INotifyPropertyChanged
    {
        void Open();

        void Close();
    }
}
