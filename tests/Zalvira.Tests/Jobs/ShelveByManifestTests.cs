/*
 * Checks shelving by manifest. A phone test goes from container scan to a retired container. A
 * theory feeds container scans to ShelvingByManifestViewModel through a WedgeBarcodeReader.
 * Further tests drive ManifestViewModel on a container's contents. The screens are built with
 * TestPhone.Fake recorders, whose answers come from a function of the member name. Each scan is
 * followed by an await on CurrentScanTask, so assertions see the finished work.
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
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Shelve by manifest (Tracking, Shelve by Manifest).</summary>
	public sealed class ShelveByManifestTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ShelveByManifestTests(ServerFixture server) => this.server = server;

		/// <summary>
		/// The &amp;&amp; binds tighter than ?:, so WorkstationBuilding gives building 1 only when
		/// hasBuilding is true, and every other member, and that getter without a building, gives
		/// null.
		/// </summary>
		internal static IAppstate Appstate(bool hasBuilding) =>
			Fake<IAppstate>(out _, n => n == "get_WorkstationBuilding" && hasBuilding ? new Building { BuildingID = 1 } : null);

		[Fact]
		public async Task ShelvingAManifest_MovesEveryTickedTrackableToTheLocation_AndRetiresTheEmptiedContainer()
		{
			var client = server.Client();
			using (var phone = new PhoneSession(server))
			{
				// msmith first sets Main Warehouse as the workstation building; without one, the
				// container scan is refused, as the first theory row shows.
				var home = phone.SignIn("msmith", "Shelf2024");
				phone.Send($"tap {PhoneSession.Number(home, "Row Settings")}");
				var settings = phone.ShowWhen(p => p.Any(l => l.EndsWith(" Workstation Building")));
				phone.Send($"tap {PhoneSession.Number(settings, "Workstation Building")}");
				phone.Until(@"^\[action sheet\] Workstation Building:");
				phone.Send("answer Main Warehouse");
				// Row Tracking is numbered from the same settings listing used just above.
				phone.Send($"tap {PhoneSession.Number(settings, "Row Tracking")}");
				phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Shelve by Manifest\]"), "Button [Shelve by Manifest]")}");
				phone.Until("^== ShelvingByManifestPage");
				// A scan before any container is refused with Please scan a container first.
				phone.Send("scan NS41-001001");
				phone.Until(@"^\[alert\] : Please scan a container first\.");
				phone.Send("answer OK");
				phone.Send("scan NS40-002001");
				phone.Until("^== ManifestContentPage");
				// The manifest of container 2001 lists container NS40-002002 as a Bin row beside
				// item NS41-001004.
				Assert.Contains(phone.Until(@"^\d+ Row NS41-001004 \| Vintage Polaroid OneStep Instant Camera"), l => l.EndsWith(" Row NS40-002002 | Bin"));
				phone.Send("scan NS40-002002");
				phone.Send("scan NS41-001004");
				// Two elements are ticked, container 2002 and item 1004, and the location scan
				// shelves both. The container carries what it holds, so items 1005 and 1006 also
				// end at B01\t02, as checked below.
				phone.Send("scan W-B01-02");
				phone.Until(@"^\[alert\] : The 2 selected manifest elements were shelved to B01\t02");
				phone.Send("answer OK");
				phone.Until(@"^\[alert\] NS40-002001: All trackables contained in this manifest have been shelved! Would you like to retire the container\?");
				phone.Send("answer Yes");
				// The page shows nothing once the container is retired, so the server is asked until it has been (or 30 s).
				for (int i = 0; i < 60 && (await client.GetContainerAsync(new AuctionContainerBarcode(2001))).ContainerStatus != ContainerStatus.Retired; i++)
					await Task.Delay(500);
				phone.Send("back");
				phone.Until("^== ShelvingByManifestPage");
				Assert.Equal(0, phone.Quit());
			}

			foreach (var item in new[] { 1004, 1005, 1006 })
				Assert.Equal("B01\t02", (await client.GetItemAsync(new AuctionItemBarcode(item))).WarehouseLocation);
			var container = await client.GetContainerAsync(new AuctionContainerBarcode(2002));
			// Container 2002 is shelved to the location and taken out of 2001, and item 1004 also
			// leaves its container.
			Assert.Equal(("B01\t02", null), (container.WarehouseLocation, container.ParentContainer));
			Assert.Null((await client.GetItemAsync(new AuctionItemBarcode(1004))).ParentContainer);
			Assert.Equal(ContainerStatus.Retired, (await client.GetContainerAsync(new AuctionContainerBarcode(2001))).ContainerStatus);
		}

		/// <summary>
		/// Rows cover no building, an item barcode, a non-container code, an unknown container, a
		/// cleared manifest and, last, container 2002, which opens with its 2 trackables.
		/// </summary>
		[Theory]
		[InlineData("NS40-002002", false, "You must first select a valid workstation building before Shelving by Manifest. If this issue persists please contact Belrifen support!", 0)]
		[InlineData("NS41-001001", true, "Please scan a container first.", 0)]
		[InlineData("NS40XYZ", true, "You man only scan container barcodes at this screen. Please scan or enter a valid container barcode.", 0)]
		[InlineData("NS40-009999", true, "No container found with barcode NS40-009999", 0)]
		[InlineData("NS40-002003", true, "The Manifest for container NS40-002003 has already been cleared!", 0)]
		[InlineData("NS40-002002", true, null, 2)]
		public async Task ScanningAContainer_OpensItsManifest_OrGetsTheCodesMessage(string barcode, bool hasBuilding, string message, int listed)
		{
			var scanner = new WedgeBarcodeReader();
			var vm = new ShelvingByManifestViewModel(server.Client(), Fake<IPresentationService>(out var screen), Fake<ISettings>(out _), Fake<ISoundPlayer>(out _),
				Fake<IScanLog>(out _), Appstate(hasBuilding), scanner);
			vm.OnPageAppear();
			scanner.Scan(barcode);
			await vm.CurrentScanTask;

			// The message is the alert's last argument; rows that open the manifest expect no
			// alert, so SingleOrDefault gives null.
			Assert.Equal(message, screen.Calls.Where(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Select(c => (string)c.Args.Last()).SingleOrDefault());
			// The navigation's first argument is the trackables list; its count is 0 when no
			// navigation was recorded.
			Assert.Equal(listed, screen.Calls.Where(c => c.Name == nameof(IPresentationService.NavigateToShelvingByManifestViewModelAsync))
				.Select(c => ((IEnumerable<Trackable>)c.Args[0]).Count()).SingleOrDefault());
		}

		[Fact]
		public async Task TheManifest_RefusesAnUnknownLocation_AndLeavingWithWorkOpenMarksTheContainerInProcess()
		{
			var client = server.Client();
			var barcode = new AuctionContainerBarcode(2002);
			var scanner = new WedgeBarcodeReader();
			var vm = new ManifestViewModel(await client.GetContainerContentsAsync(barcode), barcode, client, Fake<ISettings>(out _), Fake<ISoundPlayer>(out _), scanner,
				Fake<IPresentationService>(out var screen), Fake<IScanLog>(out _), Appstate(true));
			vm.OnPageAppear();
			// NS41-001005 is ticked, then W-ZZ99 is refused as a location, so the tick stays and
			// ReadyToShelve remains true.
			scanner.Scan("NS41-001005");
			scanner.Scan("W-ZZ99");
			await vm.CurrentScanTask;
			// Leaving with a ticked element still unshelved sets container 2002 to InProcess on
			// the server.
			await vm.OnBackButtonPressedAsync();

			Assert.True(vm.ReadyToShelve);
			Assert.Equal("The barcode \"W-ZZ99\" is not a valid warehouse location.", (string)screen.Calls.Single(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Args.Last());
			Assert.Equal(ContainerStatus.InProcess, (await client.GetContainerAsync(barcode)).ContainerStatus);
		}
	}

	/// <summary>Typing the location, on a server of its own (the tests above need NS41-001005 in container NS40-002002).</summary>
	public sealed class ShelveByManifestManualEntry : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ShelveByManifestManualEntry(ServerFixture server) => this.server = server;

		[Fact]
		public async Task TypingALocation_WithManualEntryOn_ShelvesTheTickedElements()
		{
			var client = server.Client();
			var barcode = new AuctionContainerBarcode(2002);
			var scanner = new WedgeBarcodeReader();
			// ManualEntryMode is the only setting that answers true, which lets the typed location
			// take the place of a scan.
			var vm = new ManifestViewModel(await client.GetContainerContentsAsync(barcode), barcode, client, Fake<ISettings>(out _, n => n == "get_ManualEntryMode" ? true : null),
				Fake<ISoundPlayer>(out _), scanner, Fake<IPresentationService>(out var screen), Fake<IScanLog>(out _), ShelveByManifestTests.Appstate(true));
			vm.OnPageAppear();
			scanner.Scan("NS41-001005");
			vm.WarehouseManualEntry.BarcodeText = "W-B01-02";
			await vm.WarehouseManualEntry.EnterCommand.ExecuteAsync();

			// One ticked element, item 1005, is shelved through the typed W-B01-02, which is
			// reported and stored as B01\t02.
			Assert.Equal("The 1 selected manifest elements were shelved to B01\t02", (string)screen.Calls.Single(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Args.Last());
			Assert.Equal("B01\t02", (await client.GetItemAsync(new AuctionItemBarcode(1005))).WarehouseLocation);
		}
	}
}
