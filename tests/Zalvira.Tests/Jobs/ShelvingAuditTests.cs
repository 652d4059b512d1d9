/*
 * Drives the Shelving Audit page end to end on the phone session, and drives
 * ShelvingAuditViewModel directly with recording fakes for the screen, settings, sound and scan
 * log to check the purge and location-check rules. The phone test taps its way in and scans a
 * location to load that location's audit list. It then scans an item from elsewhere to bring it
 * onto the list, marks a listed item missing, and reads the server to check what was stored. All
 * tests in the class share one ServerFixture and its data, and each works on its own items.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using Zalvira.App.Mobile.Host;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.ViewModels.Tracking;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.UI;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Shelving audit (Tracking, Shelving Audit).</summary>
	public sealed class ShelvingAuditTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ShelvingAuditTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task Audit_MovesAFoundItemHere_MarksTheRestMissing_AndCompletes()
		{
			using (var phone = new PhoneSession(server))
			{
				phone.Send($"tap {PhoneSession.Number(phone.SignIn(), "Button [Tracking]")}");
				phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Shelving Audit\]"), "Button [Shelving Audit]")}");
				phone.Until("^== ShelvingAuditPage");
				phone.Until("^-- menu --");
				phone.Send("scan W-A01-01");
				phone.ShowWhen(p => TrackableDetailsTests.Loaded(p) && p.Any(l => l.EndsWith(" Row NS41-001001 | Levi's 501 Men's Jeans Blue 32x30")));
				phone.Send("scan NS41-001007");
				// Scanning an item that is not on the loaded list asks to reload the list; the
				// location W-A01-01 appears here as its path A01, tab, 01.
				phone.Until(@"^\[alert\] Shelving Audit - A01\t01: Are you sure you want to reload the audit list for this location\?");
				phone.Send("answer Yes");
				var page = phone.ShowWhen(p => TrackableDetailsTests.Loaded(p) && p.Any(l => l.Contains("Row NS41-001007")));
				Assert.Contains(page, l => l.EndsWith("Row NS41-001007 | The North Face Women's Fleece Jacket Black M"));
				int row = PhoneSession.Number(page, "Row NS41-001001");
				phone.Send($"tap {row}");
				// row + 1 is the element numbered right after the row of item 1001, and tapping it
				// raises the purge question awaited next.
				phone.Send($"tap {row + 1}");
				phone.Until(@"^\[alert\] .*Do you want to purge this item from the system completely\?");
				phone.Send("answer No");
				// Marked missing, the item leaves the location, and the list is loaded again without it.
				phone.ShowWhen(p => TrackableDetailsTests.Loaded(p) && p.Any(l => l.Contains("Row NS41-001007")) && !p.Any(l => l.Contains("Row NS41-001001")));
				phone.Send("scan NS41-001007");
				// With item 1001 gone from the list, scanning the item now listed ends the audit
				// with a completion alert naming the location's path.
				phone.Until(@"^\[alert\] : The Audit for Warehouse Location A01\t01 is now complete!");
				phone.Send("answer OK");
				Assert.Equal(0, phone.Quit());
			}

			var client = server.Client();
			var missing = await client.GetItemAsync(new AuctionItemBarcode(1001));
			// Item 1007 now stores the audited location's path, so the scan before the reload
			// moved it here.
			Assert.Equal("A01\t01", (await client.GetItemAsync(new AuctionItemBarcode(1007))).WarehouseLocation);
			// Item 1001 has lost its location and is purged; its product is Missing with quantity
			// 0, and every one of its listings has ended.
			Assert.Null(missing.WarehouseLocation);
			Assert.Equal(ItemStatus.Purged, missing.Status);
			Assert.Equal((ProductStatus.Missing, 0), (missing.Product.Status, missing.Product.Quantity));
			Assert.All(missing.Product.Listings.Value, l => Assert.Equal(ListingStatus.Ended, l.ListingStatus));
		}

		[Theory]
		[InlineData("W-A02-01", 1009, "This item has an order item status of Paid and cannot be purged.", "A02\t01", ProductStatus.Sold)]
		[InlineData("W-A02-02", 1003, null, null, ProductStatus.Purged)]
		public async Task PurgingAnItem_IsRefusedWhileItsOrderIsPaid_AndElseEndsAndPurgesItsProduct(string location, int itemId, string alert, string path, ProductStatus status)
		{
			// The recorder answers every yes/no question with true and any other call with its
			// type's default, so a confirmation asked during MarkAsMissing is accepted.
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			((PresentationRecorder)screen).Answer = name => name == nameof(IPresentationService.ShowAlertYesNoAsync) ? true : null;
			var scanner = new WedgeBarcodeReader();
			var client = server.Client();
			await client.TryAuthenticateAsync();
			var vm = new ShelvingAuditViewModel(client, screen, DispatchProxy.Create<ISettings, PresentationRecorder>(), DispatchProxy.Create<ISoundPlayer, PresentationRecorder>(),
				scanner, DispatchProxy.Create<IScanLog, PresentationRecorder>());
			// Called before the first scan, as the page does when it appears; each scan is then
			// awaited through CurrentScanTask.
			vm.OnPageAppear();

			scanner.Scan(location);
			await vm.CurrentScanTask;
			// Awaiting the scan task means Items holds the location's list before an item is
			// picked; Single fails the test if the item is absent or listed twice.
			vm.SelectedItem = vm.Items.Single(i => i.ItemID == itemId);
			await vm.MarkAsMissingCommand.ExecuteAsync(null);

			var item = await client.GetItemAsync(new AuctionItemBarcode(itemId));
			// The alert text is the last argument of ShowAlertAsync, and SingleOrDefault gives
			// null when no alert was shown, which is what the second case expects.
			Assert.Equal(alert, ((PresentationRecorder)screen).Calls.Where(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Select(c => (string)c.Args.Last()).SingleOrDefault());
			Assert.Equal(path, item.WarehouseLocation);
			Assert.Equal(status, item.Product.Status);
			// The item leaves the list only when no alert refused the purge: item 1009 stays, and
			// item 1003 is removed.
			Assert.Equal(alert == null, vm.Items.All(i => i.ItemID != itemId));
		}

		[Theory]
		[InlineData("NS41-001002", "Please scan a warehouse location first.")]
		[InlineData("W-ZZ99", "The barcode \"W-ZZ99\" is not a valid warehouse location.")]
		public async Task ScanningAnItemOrAnUnknownLocation_BeforeALocation_AsksForAValidLocation(string barcode, string message)
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var scanner = new WedgeBarcodeReader();
			var client = server.Client();
			await client.TryAuthenticateAsync();
			var vm = new ShelvingAuditViewModel(client, screen, DispatchProxy.Create<ISettings, PresentationRecorder>(), DispatchProxy.Create<ISoundPlayer, PresentationRecorder>(),
				scanner, DispatchProxy.Create<IScanLog, PresentationRecorder>());
			vm.OnPageAppear();

			scanner.Scan(barcode);
			await vm.CurrentScanTask;

			Assert.Contains(((PresentationRecorder)screen).Calls, c => c.Name == nameof(IPresentationService.ShowAlertAsync) && (string)c.Args[1] == message);
			Assert.DoesNotContain(((PresentationRecorder)screen).Calls, c => c.Name == nameof(IPresentationService.ShowAlertYesNoAsync));
			// Neither scan changed the server, so item 1002 still has its seeded path.
			Assert.Equal("A01\t02", (await client.GetItemAsync(new AuctionItemBarcode(1002))).WarehouseLocation);
		}
	}
}
