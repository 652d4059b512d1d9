/*
 * Base contract for self-hosted services: a status text with property change notification.
 */
using System.ComponentModel;

namespace Zalvira.UI.Auction.Models
{
    public interface ISelfHostedService : INotifyPropertyChanged
    {
        string StatusText { get; }
    }
}
