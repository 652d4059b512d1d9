/*
 * Wraps a direct-link service instance, exposed through Service, with Open and Close calls for
 * hosting it.
 */
using System.ComponentModel;

namespace Zalvira.UI.Auction.Models.DirectLink
{
    public interface IDirectLinkServiceSelfHost : ISelfHostedService, INotifyPropertyChanged
    {
        IDirectLinkService Service { get; }

        void Open();

        void Close();
    }
}
