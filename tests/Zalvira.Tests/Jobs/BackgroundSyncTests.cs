/*
 * Checks background sync against a server that goes away and comes back at the same address. A
 * shelving scan made during the outage is queued on the device, and once the server is reachable
 * again the queue is drained. The server then holds both the new warehouse location and a scan log
 * entry for the failed attempt. A second test round-trips the persisted shelving queue through a
 * dictionary-backed app state, checking that order, barcode kind and attempt count all survive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Zalvira.Biz.Barcodes;
using Zalvira.Tests.Server;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Background sync (scan log upload, queued shelving replay) across a server outage.</summary>
	public sealed class BackgroundSyncTests
	{
		/// <summary>The server stand-in on a fixed address, so it can be stopped and started again there.</summary>
		private static async Task<ServerFixture> StartServer(string url)
		{
			// Build takes the address as a --urls argument, so a later call with the same url
			// binds the same port and the phone, started against the first instance, reaches the
			// second one too.
			var server = new ServerFixture { App = Zalvira.Server.Program.Build("--urls", url), Url = url };
			await server.App.StartAsync();
			return server;
		}

		[Fact]
		public async Task ShelvingQueuedWhileTheServerIsDown_ReachesTheServerWhenItIsBack_WithTheScanLog()
		{
			// Port 0 lets the operating system choose a free loopback port. The port is read
			// before the listener stops, and the listener is stopped so the server can bind that
			// port itself.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
			probe.Stop();
			var server = await StartServer(url);
			using var phone = new PhoneSession(server);
			// PhoneSession.Number finds the number printed beside a control's label in the listed
			// page, which is what a tap command addresses.
			phone.Send($"tap {PhoneSession.Number(phone.SignIn("msmith", "Shelf2024"), "Button [Tracking]")}");
			phone.Send($"tap {PhoneSession.Number(phone.Until(@"^\d+ Button \[Shelve Trackables\]"), "Button [Shelve Trackables]")}");
			phone.Until("^== ShelvingPage");
			// The location barcode is scanned first, while the server is up; the cash sound
			// confirms it was accepted and becomes the target for the next item.
			phone.Send("scan W-B01-02");
			phone.Until(@"^\[sound\] Cash");

			// With the host stopped and disposed, the next item scan fails, and the phone offers
			// to queue the shelving action instead.
			await server.App.StopAsync();
			await server.App.DisposeAsync();
			phone.Send("scan NS41-001003");
			phone.Until(@"^\[alert\] Error: ");
			phone.Send("answer OK");
			phone.Until(@"^\[alert\] : Would you like to queue this shelving action to the background process\?");
			phone.Send("answer Yes");
			phone.Until(@"^\[alert\] Queued Shelving: Shelving action has been queued for NS41-001003\.");
			phone.Send("answer OK");
			// Waits for the page to show the B01 - 02 location again before tapping refresh and
			// opening Settings, where Check Shelving Queue reports how many actions wait.
			var page = phone.ShowWhen(p => p.Any(l => l.EndsWith(" B01 - 02")));
			phone.Send($"tap {PhoneSession.Number(page, "Tap image [refresh.png]")}");
			phone.Send($"tap {PhoneSession.Number(page, "Row Settings")}");
			// A function rather than a number, because the settings page is listed again before
			// each check and the control's number is read afresh each time.
			Func<int> check = () => PhoneSession.Number(phone.ShowWhen(p => p.Any(l => l.EndsWith(" Check Shelving Queue"))), "Check Shelving Queue");
			phone.Send($"tap {check()}");
			phone.Until(@"^\[alert\] : You currently have 1 shelving actions queued\.");
			phone.Send("answer No");

			// The restart uses the same url, so the queued action can now be replayed against the
			// new instance.
			server = await StartServer(url);
			var store = server.App.Services.GetRequiredService<Zalvira.Server.Store>();
			var client = server.Client("msmith", "Shelf2024");
			// Polls for up to 60 seconds until item 1003 reports B01\t02, the tab-separated form
			// of the B01 - 02 shown on the phone. If it never arrives, the assertion below fails.
			for (int i = 0; i < 60 && (await client.GetItemAsync(new AuctionItemBarcode(1003))).WarehouseLocation != "B01\t02"; i++)
				await Task.Delay(1000);
			phone.Send($"tap {check()}");
			phone.Until(@"^\[alert\] : You have no shelving actions queued\.");
			phone.Send("answer OK");
			Assert.Equal(0, phone.Quit());

			Assert.Equal("B01\t02", (await client.GetItemAsync(new AuctionItemBarcode(1003))).WarehouseLocation);
			// The store's scan log is read under store.Sync. The entry must be the failed shelving
			// attempt of NS41-001003, logged with a message beginning "Exception: ".
			lock (store.Sync)
				Assert.Contains(store.ScanLog, e => e.Barcode == "NS41-001003" && e.Context == "Shelving" && e.Username == "msmith" && e.Message.StartsWith("Exception: "));
			await server.DisposeAsync();
		}

		/// <summary>
		/// App state whose key-value storage is a plain dictionary, so CachedShelvingActions goes
		/// through AppstateBase's own conversion to and from strings without a device.
		/// </summary>
		private sealed class MemoryAppstate : AppstateBase
		{
			private readonly Dictionary<string, string> values = new Dictionary<string, string>();
			/// <summary>
			/// A missing key gives null, the same as nothing stored.
			/// </summary>
			protected override string GetKeyValueString(string key) => values.TryGetValue(key, out var v) ? v : null;
			protected override void SetKeyValueString(string key, string value) => values[key] = value;
		}

		[Fact]
		public void TheShelvingQueue_KeepsItsOrder_AndWhetherEachEntryIsAnItemOrAContainer()
		{
			var appstate = new MemoryAppstate();
			// The queue is read back through the getter below, so the comparison covers what
			// AppstateBase stored rather than the objects set here.
			appstate.CachedShelvingActions = new Queue<CachedShelvingPayload>(new[]
			{
				new CachedShelvingPayload { trackableBarcode = new AuctionContainerBarcode(2003), WarehouseLocation = "A01\t01", ShelvingAttempts = 2 },
				new CachedShelvingPayload { trackableBarcode = new AuctionItemBarcode(1003), WarehouseLocation = "B01\t02" },
			});

			var read = appstate.CachedShelvingActions.ToList();

			Assert.IsType<AuctionContainerBarcode>(read[0].trackableBarcode);
			Assert.IsType<AuctionItemBarcode>(read[1].trackableBarcode);
			// Container 2003 reads back as NS40-002003 and item 1003 as NS41-001003; the unset
			// ShelvingAttempts of the second entry reads back as 0.
			Assert.Equal(new[] { ("NS40-002003", "A01\t01", 2), ("NS41-001003", "B01\t02", 0) },
				read.Select(p => (p.trackableBarcode.Value, p.WarehouseLocation, p.ShelvingAttempts)));
		}
	}
}
