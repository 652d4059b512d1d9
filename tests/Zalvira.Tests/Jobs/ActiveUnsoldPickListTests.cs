/*
 * Exercises the active unsold items pick list in two ways. The first test goes through the app's
 * screens in a PhoneSession and finally asks the server whether the picked item is now locked. The
 * rule tests drive the options view model directly, with recording proxies for every service
 * except the server client, and compare either the items handed to the pick list editor or the
 * alert text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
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
	/// <summary>The active unsold items pick list.</summary>
	public sealed class ActiveUnsoldPickListTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ActiveUnsoldPickListTests(ServerFixture server) => this.server = server;

		[Fact]
		public async Task CreatePickList_OpensTheActiveUnsoldItemsAtTheChosenLocations()
		{
			using var phone = new PhoneSession(server);
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Button [Picking]")}");
			page = phone.Until(@"^\d+ Button \[Pick Active Unsold Items\]");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Pick Active Unsold Items]")}");
			phone.Until("^== ActiveUnsoldItemsPickListOptionsPage");
			page = phone.ShowWhen(p => p.Any(l => l.EndsWith("Button [All]")));
			phone.Send($"tap {PhoneSession.Number(page, "Button [All]")}");
			page = phone.Until(@"^\d+ Row B01");
			Assert.Equal(new[] { "A02", "B01" }, page.Where(l => l.Contains(" Row ")).Select(l => l.Split(" Row ")[1]));
			// Taps the element numbered one past the B01 row, which chooses that location.
			phone.Send($"tap {PhoneSession.Number(page, "Row B01") + 1}");
			phone.Send("back");
			// Back on the options page, the chosen location shows as a button labelled B01.
			page = phone.ShowWhen(p => p.Any(l => l.EndsWith("Button [B01]")));
			phone.Send($"tap {PhoneSession.Number(page, "Button [Create Pick List]")}");

			phone.Until("^== PickListEditPage");
			page = phone.ShowWhen(p => p.Any(l => l.Contains("| NS41-")));
			Assert.Equal("1 Row Corelle Dinner Plates Set of 4 White | B01 - 02 | NS41-001013", Assert.Single(page, l => l.Contains(" Row ")));
			Assert.Equal(0, phone.Quit());
			// Creating the pick list left its item locked for picking on the server.
			Assert.True((await server.Client().GetItemAsync(new AuctionItemBarcode(1013))).IsLockedForPicking);
		}
	}

	/// <summary>The rules and messages of the options, on a server of their own (the test above locks items).</summary>
	public sealed class ActiveUnsoldPickListRules : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public ActiveUnsoldPickListRules(ServerFixture server) => this.server = server;

		[Theory]
		[InlineData(false, false, null, null, "1003 1013")]
		[InlineData(false, true, "A01", null, "1014")]
		[InlineData(true, false, null, 2, "1013 purging")]
		[InlineData(true, false, null, null, "Origin Building Not Set")]
		public async Task Options_SelectTheActiveUnsoldItems_OrGiveTheCodesMessage(bool byOrigin, bool actionRequired, string location, int? building, string expected)
		{
			// Each service is a PresentationRecorder proxy, so its calls are recorded rather than
			// carried out.
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var vm = new ActiveUnsoldItemsPickListOptionsViewModel(screen, server.Client(), DispatchProxy.Create<ISoundPlayer, PresentationRecorder>(),
				DispatchProxy.Create<IBarcodeReader, PresentationRecorder>(), DispatchProxy.Create<ISettings, PresentationRecorder>(), DispatchProxy.Create<IAppstate, PresentationRecorder>());
			// Loaded again after the flags are set, so the nodes and building options used below
			// follow the new flags.
			await vm.LoadAsync();
			(vm.UseOriginBuilding, vm.IncludeActionRequiredSubStatus) = (byOrigin, actionRequired);
			await vm.LoadAsync();
			// Selects exactly the node that matches the location. A null location selects none.
			foreach (var node in vm.LocationSelectionViewModel.Nodes) node.IsSelected = node.Location == location;
			// With building null no option matches, so none is selected and the view model answers
			// with the alert instead.
			if (byOrigin) vm.SelectedBuildingOption = vm.CurrentBuildingOptions.SingleOrDefault(o => o.Value.BuildingID == building);

			await vm.CreatePickListCommand.ExecuteAsync();

			var recorder = (PresentationRecorder)screen;
			var call = recorder.Calls.SingleOrDefault(c => c.Name == nameof(IPresentationService.NavigateToPickListEditViewModelAsync));
			// The expected text is the alert's first argument when there was no navigation.
			// Otherwise it is the picked item IDs joined by spaces, plus ' purging' when the sixth
			// navigation argument is true; the third case gives '1013 purging'.
			Assert.Equal(expected, call.Args == null ? recorder.Calls.Single(c => c.Name == nameof(IPresentationService.ShowAlertAsync)).Args[0]
				: string.Join(" ", ((IEnumerable<Item>)call.Args[0]).Select(i => i.ItemID)) + ((bool)call.Args[5] ? " purging" : ""));
		}
	}
}
