/*
 * Tests building an order pick list from the options page. The phone run creates a list with item
 * grouping All and checks the three order items it shows and that the server has locked them for
 * picking. It then restarts the phone and waits for the start-up to release those locks. A second
 * class, on its own server, drives OrderPickListOptionsViewModel directly through each filter and
 * each refusal message, joining the opened list's item IDs and any alert texts into one string to
 * compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MivoTec.Common.Auction;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Build an order pick list.</summary>
	public sealed class OrderPickListTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public OrderPickListTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task CreatePickList_OpensTheMatchingPaidOrderItems_LockedForPicking_UntilTheNextStart()
		{
			using var phone = new PhoneSession(server);
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Button [Picking]")}");
			page = phone.Until(@"^\d+ Button \[Create Pick List\]");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Create Pick List]")}");
			phone.Until("^== OrderPickListOptionsPage");
			// Waits until the options have loaded and the Create button is listed.
			page = phone.ShowWhen(p => p.Any(l => l.EndsWith("Button [Create Pick List]")));
			phone.Send($"pick {PhoneSession.Number(page, "Picker \"Item Grouping\"")} All");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Create Pick List]")}");

			phone.Until("^== PickListEditPage");
			page = phone.ShowWhen(p => p.Any(l => l.Contains("| NS41-")));
			// Each row is cut to its first two " | " parts, the title and the location, and only
			// the text after " Row " is kept.
			Assert.Equal(new[] { "Levi's 501 Men's Jeans Blue 32x30 | A01 - 01", "Nike Air Max 90 Men's Running Shoes White Size 10 | A01 - 02",
				"The North Face Women's Fleece Jacket Black M | B01 - 01" }, page.Where(l => l.Contains(" Row ")).Select(l => string.Join(" | ", l.Split(" | ").Take(2)).Split(" Row ")[1]));
			var client = server.Client();
			// Items 1001, 1002 and 1007 are the three listed, and each must now be locked for
			// picking on the server.
			foreach (var id in new[] { 1001, 1002, 1007 })
				Assert.True((await client.GetItemAsync(new AuctionItemBarcode(id))).IsLockedForPicking);

			// Closed with the list open: the next start releases what its lock file names, still at the locked version.
			phone.Restart();
			// Polls for up to 30 s on item 1007 until the restarted phone's release reaches the
			// server.
			for (int i = 0; i < 30 && (await client.GetItemAsync(new AuctionItemBarcode(1007))).IsLockedForPicking; i++) await Task.Delay(1000);
			foreach (var id in new[] { 1001, 1002, 1007 })
				Assert.False((await client.GetItemAsync(new AuctionItemBarcode(id))).IsLockedForPicking);
			Assert.Equal(0, phone.Quit());
		}
	}

	/// <summary>The rules and messages of the options, on a server of their own (the test above locks items).</summary>
	public sealed class OrderPickListRules : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public OrderPickListRules(ServerFixture server) => this.server = server;

		/// <summary>
		/// Columns are the item grouping, shipping method, carrier, space-separated marketplaces,
		/// payment day, warehouse location and workstation building, then the expected item IDs or
		/// message. For example, single-item orders leave only 1001, and a location of B01 leaves
		/// 1007, while a pickup search limited to one carrier finds nothing.
		/// </summary>
		[Theory]
		[InlineData("Single Item Orders Only", "Outbound Shipping", "All", "", null, null, null, "1001")]
		[InlineData("Multi Item Orders Only", "Outbound Shipping", "All", "", null, null, null, "1002 1007")]
		[InlineData("All", "Pickup", "All", "", null, null, null, "1009")]
		[InlineData("All", "Outbound Shipping", "All", "GoodwillFinds", null, null, null, "1010")]
		[InlineData("All", "Outbound Shipping", "All", "", "2025-06-01", null, null, "1002 1007")]
		[InlineData("All", "Outbound Shipping", "All", "", null, "B01", null, "1007")]
		[InlineData("All", "Outbound Shipping", "All", "", null, null, 3, "1001 1002 1007")]
		[InlineData("All", "Pickup", "FedEx", "", null, null, null, "No Order Items to Pick")]
		[InlineData("All", "Outbound Shipping", "All", "GoodwillFinds Online", null, null, null, "You must only select GoodwillFinds to generate a pick list with GoodwillFinds orders!")]
		[InlineData("All", "Outbound Shipping", "All", "GoodwillFinds", "2025-06-01", null, null, "Payment dates cannot be used to filter a GoodwillFinds pick list!")]
		public async Task Options_SelectTheOrderItems_OrGiveTheCodesMessage(string grouping, string shipping, string carrier, string marketplaces, string paymentDay, string location, int? building, string expected)
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			// The app state answers only WorkstationBuilding, with a building of the given ID when
			// one is set; the other output of TestPhone.Fake is discarded.
			var appstate = TestPhone.Fake<IAppstate>(out _, name => name == "get_WorkstationBuilding" && building != null ? new Building { BuildingID = building.Value } : null);
			var vm = new OrderPickListOptionsViewModel(screen, appstate, server.Client(),
				DispatchProxy.Create<ISoundPlayer, PresentationRecorder>(), DispatchProxy.Create<IBarcodeReader, PresentationRecorder>(), DispatchProxy.Create<ISettings, PresentationRecorder>());
			await vm.LoadAsync();
			(vm.SelectedItemGroupingOption, vm.SelectedShippingMethodOption, vm.SelectedRequestedCarrierOption) = (grouping, shipping, carrier);
			// Each Edit command fills its selection nodes, and a node is then selected only when
			// it matches the row. Enum.Parse turns each marketplace name into an AuctionTypes
			// value.
			await vm.EditMarketplacesCommandExecuteAsync();
			var wanted = marketplaces.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(Enum.Parse<AuctionTypes>).ToList();
			foreach (var node in vm.OrderMarketplacesSelectionViewModel.Nodes) node.IsSelected = wanted.Contains(node.Marketplace);
			await vm.EditPaymentDatesCommandExecuteAsync();
			foreach (var node in vm.OrderPaymentDateSelectionViewModel.Nodes) node.IsSelected = node.Date == (paymentDay == null ? (DateTime?)null : DateTime.Parse(paymentDay));
			await vm.EditWarehouseLocationsCommandExecuteAsync();
			foreach (var node in vm.LocationSelectionViewModel.Nodes) node.IsSelected = node.Location == location;

			await vm.CreatePickListCommandExecuteAsync();

			var recorder = (PresentationRecorder)screen;
			var list = recorder.Calls.Where(c => c.Name == nameof(IPresentationService.NavigateToPickListEditViewModelAsync)).Select(c => (IEnumerable<OrderItem>)c.Args[0]).SingleOrDefault();
			var alerts = recorder.Calls.Where(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Select(c => c.Args[0]);
			// Gives the list's item IDs, or none when no list opened, followed by the alert texts,
			// all joined with spaces. An opened list gives "1002 1007", for example, and a refusal
			// gives its single message.
			Assert.Equal(expected, string.Join(" ", (list?.Select(oi => (object)oi.ItemID) ?? new object[0]).Concat(alerts)));
		}
	}
}
