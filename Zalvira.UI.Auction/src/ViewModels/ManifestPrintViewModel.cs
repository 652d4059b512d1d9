/*
 * Holds the container a manifest is printed for. The container is fixed at construction and cannot
 * be null, while Parent stays settable.
 */
using System;
using Zalvira.UI.ViewModels;
using Container = Zalvira.WCF.Auction.Biz.Container;

namespace Zalvira.UI.Auction.ViewModels
{
    /// <summary>
    /// Hands one container to the manifest printer.
    /// </summary>
    public class ManifestPrintViewModel : ViewModel, IManifestPrintViewModel
    {
        public ManifestPrintViewModel(Container container)
        {
            ActiveContainer = container ?? throw new ArgumentNullException(nameof(container));
        }

        public Container ActiveContainer { get; }

        public ViewModel Parent { get; set; }
    }
}
