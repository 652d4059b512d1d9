/*
 * Asynchronous printing of container labels and manifests, item labels and warehouse location
 * labels.
 */
using Zalvira.UI.Auction.ViewModels;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Warehouse;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.Models
{
    public interface ILabelPrinter
    {
        Task PrintContainerLabelAsync(Container container);

        /// <summary>
        /// Overload that takes a ContainerType along with the container.
        /// </summary>
        Task PrintContainerLabelAsync(Container container, ContainerType containerType);

        Task PrintContainerManifestAsync(Container container);

        /// <summary>
        /// Overload that accepts a manifest view model, which exposes its container through
        /// ActiveContainer.
        /// </summary>
        Task PrintContainerManifestAsync(IManifestPrintViewModel container);

        Task PrintItemLabelAsync(Item item);

        /// <summary>
        /// Overload that takes a XAML template string to lay out the item label.
        /// </summary>
        Task PrintItemLabelAsync(Item item, string xamlTemplate);

        /// <summary>
        /// Prints a warehouse location label with the given XAML template.
        /// </summary>
        Task PrintWarehouseLocationLabelAsync(WarehouseNodeRow warehouseNode, string xamlTemplate);
    }
}
