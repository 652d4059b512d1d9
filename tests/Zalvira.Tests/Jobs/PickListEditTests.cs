using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.UI;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Working a pick list.</summary>
	public sealed class PickListEditTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public PickListEditTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task ScansAndMarks_UpdateTheServer_AndClosingReleasesTheLocks()
		{
			// The session starts the app on an empty phone home, so the login page comes first and
			// SignIn can read it.
			using var phone = new PhoneSession(server);
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Button [Picking]")}");
			page = phone.Until(@"^\d+ Button \[Create Pick List\]");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Create Pick List]")}");
			phone.Until("^== OrderPickListOptionsPage");
			// The options page fills in after its title line, so the test polls with ShowWhen
			// until the Create Pick List button ends a line before it reads the picker's number.
			page = phone.ShowWhen(p => p.Any(l => l.EndsWith("Button [Create Pick List]")));
			// "pick N All" chooses the Item Grouping entry by its shown text; the list is then
			// created from every grouping.
			phone.Send($"pick {PhoneSession.Number(page, "Picker \"Item Grouping\"")} All");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Create Pick List]")}");
			phone.Until("^== PickListEditPage");
			// The list counts as loaded only when the NS41-001001 row is on screen and
			// TrackableDetailsTests.Loaded also accepts the page.
			page = phone.ShowWhen(p => p.Any(l => l.Contains("| NS41-001001")) && TrackableDetailsTests.Loaded(p));

			// NS41-001008 is not on this list, so the app plays InvalidBarcode and raises the Item
			// Not in List alert; the alert is answered before the next scan.
			phone.Send("scan NS41-001008");
			phone.Until(@"^\[sound\] InvalidBarcode");
			phone.Until(@"^\[alert\] Item Not in List: The barcode NS41-001008 does not match an item in the pick list\.");
			phone.Send("answer OK");
			// W-STAGING is a location barcode; the location is looked up and shown as Staging, and
			// that is the WarehouseLocation the server reports for item 1001 at the end.
			phone.Send("scan W-STAGING");
			// The page is busy, its Scan button off, until the location is looked up and shown.
			page = phone.ShowWhen(p => p.Any(l => l.EndsWith(" Staging")));
			// The Scan button opens ZXingScannerPage; the code scanned there picks item 1001, and
			// the list is then awaited again through its NS41-001002 row.
			phone.Send($"tap {PhoneSession.Number(page, "Button [Scan]")}");
			phone.Until("^== ZXingScannerPage");
			phone.Send("scan NS41-001001");
			page = phone.ShowWhen(p => p.Any(l => l.Contains("| NS41-001002")) && TrackableDetailsTests.Loaded(p));
			// Number takes the last Mark button on the page. Answering Missing removes the Nike
			// Air Max row, and afterwards the server reports order 5002's item as Canceled.
			phone.Send($"tap {PhoneSession.Number(page, "Button [Mark]")}");
			phone.Until(@"^\[action sheet\] Mark as: \[Being Picked\] \[Missing\] \[Cancel\]");
			phone.Send("answer Missing");
			phone.ShowWhen(p => !p.Any(l => l.Contains("Nike Air Max")) && TrackableDetailsTests.Loaded(p));
			// Leaving with one item still listed asks whether to skip it; Yes closes the list and
			// returns to the options page.
			phone.Send("back");
			phone.Until(@"^\[alert\] : There is 1 item in the pick list\. Skip picking this item\?");
			phone.Send("answer Yes");
			phone.Until("^== OrderPickListOptionsPage");
			// The app quits with exit code 0 before the server is read, so every change the list
			// made has been sent by then.
			Assert.Equal(0, phone.Quit());

			var client = server.Client();
			var picked = await client.GetItemAsync(new AuctionItemBarcode(1001));
			// Item 1001 holds the scanned location and is no longer locked, which shows that
			// closing the list released its lock.
			Assert.Equal(("Staging", false), (picked.WarehouseLocation, picked.IsLockedForPicking));
			Assert.Equal(OrderItemStatus.BeingPicked, (await client.GetOrderAsync(5001)).Items[0].Status);
			Assert.Equal(OrderItemStatus.Canceled, (await client.GetOrderAsync(5002)).Items[0].Status);
			// Item 1007 was marked Missing rather than picked, and its lock is released as well.
			Assert.False((await client.GetItemAsync(new AuctionItemBarcode(1007))).IsLockedForPicking);
		}

		[Fact]
		public async Task AListHoldingAnItemAnotherUserLocked_IsRefused_AndLeavesTheirLock()
		{
			// A second user locks item 1004 through their own client before jdoe builds a list
			// that contains it.
			var picker = server.Client("msmith", "Shelf2024");
			var locked = await picker.GetItemAsync(new AuctionItemBarcode(1004));
			locked.IsLockedForPicking = true;
			await picker.UpdateItemAsync(locked);
			var client = server.Client();
			// DispatchProxy.Create returns a PresentationRecorder that implements
			// IPresentationService, so the view model's calls on the screen can be read back from
			// Calls.
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var vm = new PickListEditViewModel(new[] { await client.GetItemAsync(new AuctionItemBarcode(1006)), await client.GetItemAsync(new AuctionItemBarcode(1004)) }, screen, client,
				DispatchProxy.Create<ISoundPlayer, PresentationRecorder>(), DispatchProxy.Create<IBarcodeReader, PresentationRecorder>(), DispatchProxy.Create<ISettings, PresentationRecorder>());
			// LoadAsync must refuse the list with exactly one alert; Single fails if there is no
			// alert or if there is more than one.
			await vm.LoadAsync();

			Assert.Equal("One of the items is already locked for picking.", ((PresentationRecorder)screen).Calls.Single(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Args[0]);
			// The refusal must not clear msmith's lock on item 1004.
			Assert.True((await client.GetItemAsync(new AuctionItemBarcode(1004))).IsLockedForPicking);
		}
	}

	/// <summary>What each row's marks do, on a server of their own (the test above picks from the same orders).</summary>
	public sealed class PickListEditRules : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public PickListEditRules(ServerFixture server) => this.server = server;

		/// <summary>
		/// Builds one row for itemId. An item on an order becomes an order-item row with a null
		/// location getter. An item on no order becomes a shelf row whose location getter gives
		/// Staging, with the extra flag set.
		/// </summary>
		private async Task<(PickListItemViewModel Row, PresentationRecorder Screen)> RowAsync(int itemId, params string[] answers)
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var recorder = (PresentationRecorder)screen;
			var queue = new Queue<string>(answers);
			// Each action sheet takes the next queued answer in order, and every other call gets
			// null. Item 1003 answers two sheets, Action Required and then Staging; a third sheet
			// would find the queue empty, and Dequeue would throw.
			recorder.Answer = name => name == nameof(IPresentationService.ShowActionSheetAsync) ? queue.Dequeue() : null;
			var client = server.Client();
			// SingleOrDefault yields null when no order holds the item, and the row is then built
			// from the item fetched by its barcode.
			var orderItem = (await client.GetOrderItemsAsync(OrderItemFilterMode.All, new InventoryQuery { ItemIDs = new List<int> { itemId }, IncludeOrderItemOrderProperty = true })).SingleOrDefault();
			var item = orderItem?.Item.Value ?? await client.GetItemAsync(new AuctionItemBarcode(itemId));
			var settings = DispatchProxy.Create<ISettings, PresentationRecorder>();
			var sound = DispatchProxy.Create<ISoundPlayer, PresentationRecorder>();
			var row = orderItem == null ? new PickListItemViewModel(item, screen, client, sound, settings, () => "Staging", true)
				: new PickListItemViewModel(orderItem, screen, client, sound, settings, () => null);
			return (row, recorder);
		}

		[Theory]
		[InlineData(1001, "Being Picked", 5001, OrderItemStatus.BeingPicked, null)]
		[InlineData(1009, "Awaiting Pickup", 5003, OrderItemStatus.AwaitingPickup, null)]
		[InlineData(1007, "Missing", 5002, OrderItemStatus.Canceled, null)]
		[InlineData(1010, "Missing", 5004, OrderItemStatus.Canceled, "GWF-7781")]
		public async Task MarkingAnOrderItem_SetsItsStatus_AndTellsGoodwillFinds(int itemId, string answer, int orderId, OrderItemStatus status, string goodwillFindsOrder)
		{
			var (row, _) = await RowAsync(itemId, answer);
			int resolved = 0;
			row.Resolved += (s, e) => resolved++;
			await row.MarkCommand.ExecuteAsync();

			// Marking must raise Resolved exactly once, which is the signal the list uses to know
			// the row is handled.
			Assert.Equal(1, resolved);
			Assert.Equal(status, (await server.Client().GetOrderAsync(orderId)).Items.Single(oi => oi.ItemID == itemId).Status);
			var store = server.App.Services.GetRequiredService<Zalvira.Server.Store>();
			// For the GWF-7781 row the store must hold exactly one update for that order. For rows
			// with null, the lookup for a null OrderID must also come back null.
			Assert.Equal(goodwillFindsOrder, store.GoodwillFindsUpdates.Select(u => u.OrderID).SingleOrDefault(o => o == goodwillFindsOrder));
		}

		[Theory]
		[InlineData(1014, new[] { "Inactive" }, ItemStatus.Picked, ProductStatus.Inactive, "Staging", null)]
		[InlineData(1013, new[] { "Purge Item" }, ItemStatus.Picked, ProductStatus.Active, "Staging", null)]
		[InlineData(1003, new[] { "Action Required", "Staging" }, ItemStatus.Received, ProductStatus.Active, "Staging", null)]
		[InlineData(1005, new[] { "Inactive" }, ItemStatus.Active, ProductStatus.Incomplete, "A02\t01", "Wrong Status")]
		public async Task MarkingAShelfItem_PullsItOrRefusesAnotherStatus(int itemId, string[] answers, ItemStatus itemStatus, ProductStatus productStatus, string location, string refusal)
		{
			// In the 1003 row, the second answer, Staging, is the location the item ends at; the
			// getter's Staging is what the other shelf rows show.
			var (row, screen) = await RowAsync(itemId, answers);
			await row.MarkCommand.ExecuteAsync();

			var item = await server.Client().GetItemAsync(new AuctionItemBarcode(itemId));
			Assert.Equal((itemStatus, productStatus, location), (item.Status, item.Product.Status, item.WarehouseLocation));
			// Item 1005 is Active, not a shelf status this mark accepts, so it keeps A02\t01 and
			// is refused with Wrong Status; the other rows raise no alert, and SingleOrDefault
			// gives null.
			Assert.Equal(refusal, screen.Calls.Where(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Select(c => (string)c.Args[0]).SingleOrDefault());
		}
	}
}
