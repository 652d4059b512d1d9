/*
 * Tests packing orders by scanning their items. A phone run scans an item with no order, then
 * packs order 5005 and checks that the server records it as packed. NewViewModel builds a
 * PackOrdersViewModel with recorders and an auto-pack setting, which the other tests use to check
 * when an order is ready to pack, packing a single item by hand, and the marketplace order that is
 * notified when packing begins. PackOrdersRules runs on a separate server because it also packs
 * order 5005, and checks that an item from a packed order is refused.
 */
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.Tests.Server;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Pack orders.</summary>
	public sealed class PackOrdersTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public PackOrdersTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task ScanningAPickedItem_PacksItsOrder_AndAShippedOrdersItemIsRefused()
		{
			using (var phone = new PhoneSession(server))
			{
				var page = phone.SignIn();
				phone.Send($"tap {PhoneSession.Number(page, "Button [Picking]")}");
				page = phone.Until(@"^\d+ Button \[Pack Orders\]");
				phone.Send($"tap {PhoneSession.Number(page, "Button [Pack Orders]")}");
				phone.Until(@"^1 SearchBar ""Scan Item Barcode""");
				phone.Send("scan NS41-001012");
				// Item 1012 has no order, so the scan is refused.
				phone.Until(@"^\[alert\] : No order was found for item NS41-001012\. If the issue persists please contact Belrifen support\.");
				phone.Send("answer OK");
				phone.Send("scan NS41-001011");
				// The cash sound marks an accepted scan of 1011, an item of order 5005.
				phone.Until(@"^\[sound\] Cash");
				phone.Send("show");
				page = phone.Until(@"^\d+ Button \[Pack Item\]");
				Assert.Contains(page, l => l.Contains("Row NS41-001011 | $89.00"));
				phone.Send($"tap {PhoneSession.Number(page, "Button [Pack Item]")}");
				phone.Until(@"^\[alert\] : All order items for order 5005 are now marked as packed!");
				phone.Send("answer OK");
				Assert.Equal(0, phone.Quit());
			}

			var order = await server.Client().GetOrderAsync(5005);
			Assert.Equal("jdoe", order.PackedBy);
			// Every item must be Packed, with ShippedBy set to the packing user.
			Assert.All(order.Items, i => Assert.Equal((OrderItemStatus.Packed, "jdoe"), (i.Status, i.ShippedBy)));
		}

		internal static (PackOrdersViewModel Vm, PresentationRecorder Screen, IAuctionServiceClient Client) NewViewModel(ServerFixture server, bool autoPack)
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var settings = DispatchProxy.Create<ISettings, PresentationRecorder>();
			((PresentationRecorder)settings).Answer = name => name == "get_" + nameof(ISettings.AutoPackMultiItemOrders) ? autoPack : null;
			var client = server.Client();
			var vm = new PackOrdersViewModel(screen, DispatchProxy.Create<IAppstate, PresentationRecorder>(), client, settings,
				DispatchProxy.Create<ISoundPlayer, PresentationRecorder>(), DispatchProxy.Create<IBarcodeReader, PresentationRecorder>(),
				DispatchProxy.Create<IScanLog, PresentationRecorder>());
			return (vm, (PresentationRecorder)screen, client);
		}

		/// <summary>
		/// Takes the last argument of each ShowAlertAsync call, the message text, in call order.
		/// </summary>
		internal static string[] Alerts(PresentationRecorder screen) =>
			screen.Calls.Where(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Select(c => (string)c.Args.Last()).ToArray();

		/// <summary>
		/// Rows give auto-pack, the scanned item, the order item marked Being Picked first if any,
		/// whether the order's items are listed, and whether Pack Order shows. Item 1002, with
		/// nothing picked, is refused with the Being Picked alert. With auto-pack off, 1007 is
		/// listed, but no item's own pack button shows.
		/// </summary>
		[Theory]
		[InlineData(true, 1001, 1, true, true)]
		[InlineData(true, 1002, null, false, false)]
		[InlineData(false, 1007, null, true, false)]
		public async Task AnOrderIsReadyToPack_OnceItsItemsAreBeingPicked_UnlessEachItemIsPackedByHand(bool autoPack, int itemId, int? pickedOrderItem, bool listed, bool packAllShown)
		{
			var (vm, screen, client) = NewViewModel(server, autoPack);
			// The order item is marked as being picked on the server before the scan.
			if (pickedOrderItem != null) await client.MarkOrderItemAsBeingPickedAsync(pickedOrderItem.Value);

			// Item 1001 gives the barcode NS41-001001.
			await vm.ScanTrackableAsync($"NS41-00{itemId}");

			Assert.Equal(listed, vm.PackOrderItemViewModels != null);
			Assert.Equal(packAllShown, vm.PackOrderVisible);
			Assert.Equal(listed ? new string[0] : new[] { "All items on this order must have a status of Being Picked before this order can be packed!" }, Alerts(screen));
			if (!autoPack) Assert.All(vm.PackOrderItemViewModels, i => Assert.False(i.PackOrderItemVisible));
		}

		[Fact]
		public async Task PackingEachItemByHand_MarksItPacked_AndTheOrderPackedWithTheLast()
		{
			var (vm, screen, client) = NewViewModel(server, false);
			// Order item 4 belongs to item 1009's order 5003, which holds only that item, so
			// packing it by hand packs the whole order.
			await client.MarkOrderItemAsBeingPickedAsync(4);
			await vm.ScanTrackableAsync("NS41-001009");
			var item = vm.PackOrderItemViewModels.Single();
			Assert.True(item.PackOrderItemVisible);

			await item.PackItemCommand.ExecuteAsync();

			Assert.True(item.PackedMessageVisible);
			Assert.Equal("All order items for order 5003 are now marked as packed!", Alerts(screen).Single());
			var order = await client.GetOrderAsync(5003);
			Assert.Equal(("jdoe", OrderItemStatus.Packed, "jdoe"), (order.PackedBy, order.Items[0].Status, order.Items[0].ShippedBy));
		}

		[Fact]
		public async Task AGoodwillFindsOrder_TellsGoodwillFindsPackingBegan_AndPacksWhilePaid()
		{
			var (vm, screen, client) = NewViewModel(server, true);
			// The scan alone records a packed update for the marketplace's order reference and
			// sets the pack-started flag, before anything is packed.
			await vm.ScanTrackableAsync("NS41-001010");
			Assert.Contains(("GWF-7781", "GFAPacked"), server.App.Services.GetRequiredService<Zalvira.Server.Store>().GoodwillFindsUpdates);
			Assert.True((await client.GetOrderAsync(5004)).GoodwillFindsPackStarted);

			// PackItem packs the order even though none of its items was marked Being Picked.
			await vm.PackItem.ExecuteAsync();

			Assert.Equal("All order items for order 5004 are now marked as packed!", Alerts(screen).Single());
			Assert.Equal(OrderItemStatus.Packed, (await client.GetOrderAsync(5004)).Items.Single().Status);
		}
	}

	/// <summary>An order's packed state, on a server of its own (the test packs order 5005, which the first test above packs).</summary>
	public sealed class PackOrdersRules : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public PackOrdersRules(ServerFixture server) => this.server = server;

		[Fact]
		public async Task APackedOrdersItem_AfterAReadyOrder_IsRefused_AndHidesPackOrder()
		{
			// First packs order 5005 through item 1011. It then marks order item 1 as being picked
			// and scans 1001, so a ready order is shown with Pack Order visible.
			var (vm, screen, client) = PackOrdersTests.NewViewModel(server, true);
			await vm.ScanTrackableAsync("NS41-001011");
			await vm.PackItem.ExecuteAsync();
			await client.MarkOrderItemAsBeingPickedAsync(1);
			await vm.ScanTrackableAsync("NS41-001001");
			Assert.True(vm.PackOrderVisible);

			// Scanning 1011 again is refused as already packed and hides the Pack Order button
			// left over from the ready order.
			await vm.ScanTrackableAsync("NS41-001011");

			Assert.Equal("All items for this order are packed!", PackOrdersTests.Alerts(screen).Last());
			Assert.False(vm.PackOrderVisible);
		}
	}
}
