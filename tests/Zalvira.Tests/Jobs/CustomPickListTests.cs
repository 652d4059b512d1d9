/*
 * Exercises the custom order search, first through the phone's screens and then directly on
 * CustomPickListViewModel, with recorded presentation calls. The view model searches the server
 * for matching orders and decides which orders may be selected together. It hands the selected
 * orders' items to the pick-list edit page, and a lone result opens that page on its own once
 * selected. A search with no match shows the no-results state, while failed searches and empty
 * selections surface as alerts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.Tests.Server;
using Zalvira.UI;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Custom order search pick list.</summary>
	public sealed class CustomPickListTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public CustomPickListTests(ServerFixture server) => this.server = server;

		[Fact]
		public void Search_ListsTheServersMatches_AndCreatesAPickListOfTheSelectedOrders()
		{
			using var phone = new PhoneSession(server);
			var page = phone.SignIn();
			phone.Send($"tap {PhoneSession.Number(page, "Button [Picking]")}");
			page = phone.Until(@"^\d+ Button \[Custom Order Search\]");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Custom Order Search]")}");
			// The search bar is control 1, which is why the type commands address 1. The
			// two-second wait gives the search time to finish before show lists the page again.
			phone.Until(@"^1 SearchBar ""Search orders""");
			phone.Send("type 1 zzz");
			phone.Send("wait 2");
			phone.Send("show");
			phone.Until(@"^2 No orders found\.$");

			phone.Send("type 1 e");
			phone.Send("wait 2");
			phone.Send("show");
			page = phone.Until(@"^\d+ Row .*Carol King");
			// An order's card is the control listed right after the line with the buyer's name,
			// hence the + 1.
			int Card(string buyer) => PhoneSession.Number(page, buyer) + 1;
			// The query "e" matches five orders.
			Assert.Equal(5, page.Count(l => l.Contains(" Row Order | ")));
			phone.Send($"tap {Card("Bob Stone")}");
			phone.Send($"tap {Card("Alice Walker")}");
			// The second card is refused because the first selected order is a multi-order that is
			// not for pickup.
			phone.Until(@"^\[alert\] : A multi-order that is not for pickup is already selected\.");
			phone.Send("answer OK");
			// Tapping the first card again clears it, so the next two taps are accepted and the
			// summary reports two orders.
			phone.Send($"tap {Card("Bob Stone")}");
			phone.Send($"tap {Card("Alice Walker")}");
			phone.Send($"tap {Card("Dan Brown")}");
			phone.Send("show");
			page = phone.Until(@"^\d+ Button \[Create Pick List\]");
			// The selection summary is the first listed control.
			Assert.Contains("2 orders selected", page.First(l => l.StartsWith("1 ")));
			phone.Send($"tap {PhoneSession.Number(page, "Button [Create Pick List]")}");

			phone.Until("^== PickListEditPage ==");
			phone.Send("wait 3");
			phone.Send("show");
			page = phone.Until(@"^\d+ Row Coach Leather Shoulder Bag Brown");
			Assert.Contains(page, l => l.Contains("Row Levi's 501 Men's Jeans Blue 32x30 | A01 - 01 | NS41-001001"));
			Assert.Equal(0, phone.Quit());
		}

		/// <summary>
		/// Builds the view model with DispatchProxy recorders for every device service. A url gives
		/// a client for that address instead of the shared server, which the offline case uses.
		/// </summary>
		private (CustomPickListViewModel Vm, PresentationRecorder Screen) NewViewModel(string url = null)
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var client = url == null ? server.Client() : new ServerFixture { Url = url }.Client();
			var vm = new CustomPickListViewModel(screen, client, DispatchProxy.Create<ISoundPlayer, PresentationRecorder>(),
				DispatchProxy.Create<IBarcodeReader, PresentationRecorder>(), DispatchProxy.Create<ISettings, PresentationRecorder>());
			return (vm, (PresentationRecorder)screen);
		}

		private static async Task SearchAsync(CustomPickListViewModel vm, string query)
		{
			vm.SearchQueryText = query;
			// The command is awaited, so the results are in place when this returns.
			await vm.SearchCommand.ExecuteAsync();
		}

		/// <summary>
		/// Each row gives the order selected first, the order tried next, and the alert expected to
		/// refuse it, or null when both may be selected. A refusal shows exactly one alert and is
		/// also kept in SelectableReason.
		/// </summary>
		[Theory]
		[InlineData(5002, 5001, "A multi-order that is not for pickup is already selected.")]
		[InlineData(5001, 5002, "Only pickup multi orders are eligible for multi-selection.")]
		[InlineData(5003, 5001, null)]
		public async Task ASelectedOrder_DecidesWhichOthersMayJoinIt(int selected, int other, string refusal)
		{
			var (vm, screen) = NewViewModel();
			await SearchAsync(vm, "e");
			await vm.Results.Single(r => r.Order.OrderID == selected).ToggleSelectionCommand.ExecuteAsync();

			var candidate = vm.Results.Single(r => r.Order.OrderID == other);
			await candidate.ToggleSelectionCommand.ExecuteAsync();

			Assert.Equal(refusal == null, candidate.IsSelected);
			Assert.Equal(refusal, candidate.SelectableReason);
			Assert.Equal(refusal == null ? 0 : 1, screen.Calls.Count(c => c.Name == nameof(IPresentationService.ShowAlertAsync)));
		}

		[Fact]
		public async Task TheOnlyResult_OpensThePickListOfItsItemsOnceSelected()
		{
			var (vm, screen) = NewViewModel();
			await SearchAsync(vm, "Carol");
			await vm.Results.Single().ToggleSelectionCommand.ExecuteAsync();
			// The test waits 2.5 s before looking for the navigation, so the pick list is expected
			// to open within that time.
			await Task.Delay(2500);

			var open = screen.Calls.Single(c => c.Name == nameof(IPresentationService.NavigateToPickListEditViewModelAsync));
			Assert.Equal(new int?[] { 1009 }, ((IEnumerable<OrderItem>)open.Args[0]).Select(i => i.ItemID));
			// Results are cleared once the pick list opens.
			Assert.Null(vm.Results);
		}

		[Fact]
		public async Task NoMatch_ShowsNoResults_CreatingNothingAlerts_AndAFailedSearchAlerts()
		{
			var (vm, screen) = NewViewModel();
			await SearchAsync(vm, "zzz");
			Assert.True(vm.ShowNoResultsFound);
			await vm.CreatePickListCommand.ExecuteAsync();
			// With nothing selected, the only recorded call is the alert asking for at least one
			// order.
			Assert.Equal("Select at least one order to create a pick list.", screen.Calls.Single().Args[0]);

			// Nothing is expected to listen on loopback port 9, so the search fails and its single
			// alert begins with the message below.
			var (offline, offlineScreen) = NewViewModel("http://127.0.0.1:9");
			await SearchAsync(offline, "e");
			Assert.StartsWith("An error has occurred causing the custom search to fail.", (string)offlineScreen.Calls.Single().Args[0]);
		}
	}
}
