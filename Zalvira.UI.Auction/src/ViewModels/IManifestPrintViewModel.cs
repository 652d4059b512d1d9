/*
 * View model for printing a manifest that exposes the container to print, with validation errors
 * and property change notification.
 */
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using System.ComponentModel;
using Container = Zalvira.WCF.Auction.Biz.Container;

namespace Zalvira.UI.Auction.ViewModels
{
    public interface IManifestPrintViewModel : IViewModel, INotifyPropertyChanged, INotifyDataErrorInfo
    {
        Container ActiveContainer { get; }
    }
}
