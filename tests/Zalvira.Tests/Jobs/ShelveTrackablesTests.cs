/*
 * Checks shelving single trackables. The phone test scans a location and then each trackable onto
 * it, and its results are read back from the server. The other tests build ShelvingViewModel with
 * Screen and feed it codes with Scan, which awaits CurrentScanTask after each code. The order of
 * scans matters: a location must come before any trackable.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using Zalvira.App.Mobile.Host;
using static Zalvira.Tests.Jobs.TestPhone;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.ViewModels.Tracking;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Shelve trackables (Tracking, Shelve Trackables).</summary>
	public sealed class ShelveTrackablesTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ShelveTrackablesTests(ServerFixture server) => this.server = server;

		/// <summary>A shelving screen on the server stand-in; settings answer from the given getters.</summary>
		private (ShelvingViewModel, WedgeBarcodeReader, PresentationRecorder screen, PresentationRecorder appstate) Screen(AuctionServiceClient client, bool removeFromManifest = false)
		{
			var scanner = new WedgeBarcodeReader();
			var vm = new ShelvingViewModel(client, Fake<IPresentationService>(out var screen, n => n.StartsWith("ShowAlertYesNo") ? true : null),
				Fake<ISettings>(out _, n => n == "get_RemoveTrackablesFromManifestWhenShelving" ? removeFromManifest : null), Fake<ISoundPlayer>(out _), scanner,
				Fake<IScanLog>(out _), Fake<IAppstate>(out var appstate, n => n == "get_CachedShelvingActions" ? new Queue<CachedShelvingPayload>() : null));
			vm.OnPageAppear();
			return (vm, scanner, screen, appstate);
		}

		private static async Task Scan(ShelvingViewModel vm, WedgeBarcodeReader scanner, string code)
		{
			scanner.Scan(code);
			await vm.CurrentScanTask;
		}

		[Fact]
		public async Task ShelvingTrackables_MovesTheItemAndContainerToTheScannedLocation()
		{
			using (var phone = new PhoneSession(server))
			{
				phone.Send($"tap {PhoneSession.Number(phone.SignIn("msmith", "Shelf2024"), "Button [Tracking]")}");
				phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Shelve Trackables\]"), "Button [Shelve Trackables]")}");
				phone.Until("^== ShelvingPage");
				// An unknown location plays InvalidBarcode and raises an alert that must be
				// answered OK before the next scan.
				phone.Send("scan W-ZZ99");
				phone.Until(@"^\[sound\] InvalidBarcode");
				phone.Until(@"^\[alert\] : The barcode ""W-ZZ99"" is not a valid warehouse location\.");
				phone.Send("answer OK");
				// The location comes first, then an item and a container; each accepted scan plays
				// the Cash sound, and the next code is sent only after it.
				foreach (var code in new[] { "W-B01-02", "NS41-001002", "NS40-002002" })
				{
					phone.Send($"scan {code}");
					phone.Until(@"^\[sound\] Cash");
				}
				phone.Send("show");
				// The page is read down to the menu marker, which follows the shelving page's
				// lines.
				var page = phone.Until("^-- menu --");
				Assert.Contains(page, l => l.EndsWith(" B01 - 02"));
				Assert.Contains(page, l => l.EndsWith(" Container Shelved"));
				Assert.Equal(0, phone.Quit());
			}

			var client = server.Client();
			var container = await client.GetContainerAsync(new AuctionContainerBarcode(2002));
			Assert.Equal("B01\t02", (await client.GetItemAsync(new AuctionItemBarcode(1002))).WarehouseLocation);
			Assert.Equal("B01\t02", container.WarehouseLocation);
			Assert.Null(container.ParentContainer);
			// Container 2001 is checked as Shelved after container 2002 is shelved out of it.
			Assert.Equal(ContainerStatus.Shelved, (await client.GetContainerAsync(new AuctionContainerBarcode(2001))).ContainerStatus);
		}

		/// <summary>
		/// A trackable with no location, an unknown location, and an unknown item after a valid
		/// location each raise one alert.
		/// </summary>
		[Theory]
		[InlineData(null, "NS41-001001", "Please scan a warehouse location first.")]
		[InlineData("W-ZZ99", null, "The barcode \"W-ZZ99\" is not a valid warehouse location.")]
		[InlineData("W-A01-01", "NOPE123", "NOPE123 is not a valid item barcode")]
		public async Task AMistakenScan_GetsTheCodesMessage_AndShelvesNothing(string location, string trackable, string message)
		{
			var (vm, scanner, screen, _) = Screen(server.Client());
			if (location != null) await Scan(vm, scanner, location);
			if (trackable != null) await Scan(vm, scanner, trackable);

			Assert.Equal(message, screen.Calls.Where(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Select(c => (string)c.Args.Last()).Single());
			// Nothing is shelved, so no trackable is held by the view model.
			Assert.Null(vm.Trackable);
		}

		/// <summary>
		/// With the setting off, item 1005 keeps container 2002 as its parent. With it on, item
		/// 1006 loses its parent, and container 2002 is then Shelved.
		/// </summary>
		[Theory]
		[InlineData(1005, false, 2002)]
		[InlineData(1006, true, null)]
		public async Task ShelvingAnItem_TakesItOffItsContainersManifest_OnlyWhenTheSettingSaysSo(int itemId, bool removeFromManifest, int? parentAfter)
		{
			var client = server.Client();
			var (vm, scanner, _, _) = Screen(client, removeFromManifest);
			await Scan(vm, scanner, "W-A01-03");
			// Value gives the item barcode as text, the same string a scanner would send.
			await Scan(vm, scanner, new AuctionItemBarcode(itemId).Value);

			var item = await client.GetItemAsync(new AuctionItemBarcode(itemId));
			Assert.Equal("A01\t03", item.WarehouseLocation);
			Assert.Equal(parentAfter, item.ParentContainer?.ContainerID);
			if (removeFromManifest) Assert.Equal(ContainerStatus.Shelved, (await client.GetContainerAsync(new AuctionContainerBarcode(2002))).ContainerStatus);
		}

		[Theory]
		[InlineData("NS41-001008", true)]
		[InlineData("NS41-000000", false)]
		public async Task AFailedShelving_IsOfferedToTheBackgroundQueue_UnlessTheScanIsInvalid(string barcode, bool queued)
		{
			var client = server.Client();
			var (vm, scanner, screen, appstate) = Screen(client);
			await Scan(vm, scanner, "W-B01-01");
			// The location is accepted first; pointing the Web API at port 9 on the loopback
			// address then makes the trackable's shelving fail.
			client.WebAPIUrl = "http://127.0.0.1:9/2.61.0.5";
			await Scan(vm, scanner, barcode);

			// The stored queue must hold exactly one payload; when nothing was stored, stored is
			// null.
			var stored = appstate.Calls.Where(c => c.Name == "set_CachedShelvingActions").Select(c => ((Queue<CachedShelvingPayload>)c.Args[0]).Single()).SingleOrDefault();
			Assert.Equal(queued, screen.Calls.Any(c => c.Name == nameof(IPresentationService.ShowAlertYesNoAsync)));
			// NS41-001008 is valid, so the app offers to queue it, and the payload keeps its
			// barcode and B01\t01. NS41-000000 is refused as invalid, so nothing is offered or
			// stored, and the pair is (null, null).
			Assert.Equal(queued ? (barcode, "B01\t01") : default, (stored?.trackableBarcode.Value, stored?.WarehouseLocation));
		}
	}
}
