using System.Threading.Tasks;
using Xamarin.Forms;
using Zalvira.UI;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Warehouse;

namespace Zalvira.App.Mobile.Models.Auction
{
	/// <summary>
	/// The phone has no label printer: each label is shown as a message with the barcode it would
	/// carry, so it can be written on the item or container.
	/// </summary>
	public class DeviceLabelPrinter : ILabelPrinter
	{
		public Task PrintContainerLabelAsync(Container container) => ShowLabelAsync("Container label", container.Barcode.Value);

		public Task PrintContainerLabelAsync(Container container, ContainerType containerType) => ShowLabelAsync("Container label", container.Barcode.Value);

		public Task PrintContainerManifestAsync(Container container) => ShowLabelAsync("Container manifest", container.Barcode.Value);

		public Task PrintContainerManifestAsync(IManifestPrintViewModel container) => ShowLabelAsync("Container manifest", container.ActiveContainer.Barcode.Value);

		public Task PrintItemLabelAsync(Item item) => ShowLabelAsync("Item label", item.Barcode.Value);

		public Task PrintItemLabelAsync(Item item, string xamlTemplate) => ShowLabelAsync("Item label", item.Barcode.Value);

		public Task PrintWarehouseLocationLabelAsync(WarehouseNodeRow warehouseNode, string xamlTemplate) => ShowLabelAsync("Location label", warehouseNode.PathFriendly);

		private static Task ShowLabelAsync(string label, string barcode)
		{
			DependencyService.Get<IMessage>().ShowLongMessage($"{label}: {barcode}");
			return Task.CompletedTask;
		}
	}
}
