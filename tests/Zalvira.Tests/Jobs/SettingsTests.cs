/*
 * Checks the settings screen in two ways. The phone test changes settings on screen, restarts the
 * app on the same phone home and reads them back, then logs out and restarts again. The other
 * tests build SettingsViewModel over a new Settings, a PresentationRecorder for the screen,
 * SignInTests.NewAuthentication and a server client. The class belongs to the Stored login
 * collection, so xUnit does not run it at the same time as other classes in that collection; these
 * tests write and clear the stored login.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.App.Mobile.ViewModels;
using Zalvira.Tests.Server;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Settings and maintenance.</summary>
	[Collection("Stored login")]
	public sealed class SettingsTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public SettingsTests(ServerFixture server) => this.server = server;

		[Fact]
		public void Settings_SurviveARestartAndChangeTheScreens_AndLogOutLeadsToTheLoginPage()
		{
			using var phone = new PhoneSession(server);
			var home = phone.SignIn();
			// The Listing row stays hidden until Enable Listing Page is turned on below.
			Assert.DoesNotContain(home, l => l.Contains("Row Listing"));
			phone.Send($"tap {PhoneSession.Number(home, "Row Settings")}");
			phone.Until(@"^== SettingsPage ==");
			// The settings page fills in after its title, so the test waits two seconds before
			// show and then reads down to the Logout line, which ends the page.
			phone.Send("wait 2");
			phone.Send("show");
			var page = phone.Until(@"^\d+ Logout$");
			phone.Send($"tap {PhoneSession.Number(page, "Enable Listing Page")}");
			phone.Send($"tap {PhoneSession.Number(page, "Bluetooth Scanner Mode")}");
			phone.Send($"tap {PhoneSession.Number(page, "Manual Entry Mode")}");
			phone.Send($"tap {PhoneSession.Number(page, "Workstation Building")}");
			// Only enabled buildings are offered, so the disabled Old Depot must not appear in the
			// sheet.
			Assert.DoesNotContain("Old Depot", phone.Until(@"^\[action sheet\] Workstation Building: \[Main Warehouse\] \[North Store\]").Last());
			phone.Send("answer North Store");
			phone.Send($"tap {PhoneSession.Number(page, "Service Address")}");
			// Tapping an entry answers with a hint to use type, which is how the text is then set.
			phone.Until(@"^\? use type N TEXT");
			phone.Send($"type {PhoneSession.Number(page, "Service Address")} 127.0.0.1:9");
			phone.Send("wait 4");
			phone.Send("show");
			// Port 9 on the loopback address is given so the app shows that it cannot reach the
			// auction service.
			phone.Until(@"^\d+ Cannot reach the auction service\.");

			// Restart keeps the phone home, so the stored login opens the home page directly; the
			// Listing row shows that Enable Listing Page was saved.
			phone.Restart();
			phone.Send("wait 3");
			phone.Send("show");
			phone.Until(@"^\d+ Row Listing$");
			home = phone.Until(@"^\d+ Row Settings");
			phone.Send($"tap {PhoneSession.Number(home, "Row Settings")}");
			phone.Send("wait 2");
			phone.Send("show");
			page = phone.Until(@"^\d+ Logout$");
			Assert.Contains(page, l => l.EndsWith("Enable Listing Page [on]"));
			Assert.Contains(page, l => l.EndsWith("Bluetooth Scanner Mode [off]"));
			Assert.Contains(page, l => l.EndsWith("Manual Entry Mode [on]"));
			Assert.Contains(page, l => l.EndsWith("Workstation Building | North Store"));
			phone.Send($"tap {PhoneSession.Number(page, "Logout")}");
			phone.Until(@"^== LoginPage ==");

			phone.Restart();
			// After logout nothing is stored, so the first title line after a restart is the login
			// page.
			Assert.Equal("== LoginPage ==", phone.Until("^== ").Last());
		}

		private (SettingsViewModel Model, PresentationRecorder Screen, Settings Settings) NewSettingsModel()
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			var settings = new Settings();
			return (new SettingsViewModel(settings, SignInTests.NewAuthentication(server, screen), screen, server.Client()), (PresentationRecorder)screen, settings);
		}

		[Fact]
		public async Task Buildings_OfferOnlyEnabledOnes_KeepTheSavedOneById_AndClearSelectionForgetsIt()
		{
			var (model, screen, settings) = NewSettingsModel();
			// The saved building has ID 2 but a wrong name; after loading it is replaced by the
			// server's building 2, North Store, which shows it is matched by ID.
			settings.Appstate.WorkstationBuilding = new Building { BuildingID = 2, FriendlyName = "renamed" };
			await model.LoadAsync();
			Assert.Equal(new[] { 1, 2 }, model.Buildings.Select(b => b.BuildingID));
			Assert.Equal("North Store", model.WorkstationBuilding.FriendlyName);

			// Every prompt now answers Clear Selection, including the building sheet.
			screen.Answer = name => "Clear Selection";
			await model.EditWorkstationBuildingCommand.ExecuteAsync();
			Assert.Null(model.WorkstationBuilding);
			// A new Settings reads the stored state, so null here shows that clearing was saved
			// and not only shown.
			Assert.Null(new Settings().Appstate.WorkstationBuilding);
		}

		[Fact]
		public async Task Logout_ClearsTheStoredLogin_AndOpensTheLoginPage()
		{
			var (model, screen, _) = NewSettingsModel();
			// The sign-in comes first so that there is a stored login for Logout to clear.
			Assert.Equal(AuthenticateResult.Success, await SignInTests.NewAuthentication(server).TryNewLoginAsync("acme", "jdoe", "Passw0rd!"));

			await model.LogoutCommand.ExecuteAsync();
			Assert.Null(await Authentication.GetStoredCredentialsAsync());
			Assert.IsType<LoginViewModel>(screen.Calls.Single(c => c.Name == nameof(IPresentationService.NavigateToModalAsync)).Args[0]);
		}

		[Fact]
		public void TurningOnOneScannerMode_ShowsTheOtherOff_AndClearingTheAddressTurnsDirectLinkOff()
		{
			var (model, _, _) = NewSettingsModel();
			// These are set before the handler is attached, so changed records only what the next
			// two assignments cause.
			model.BluetoothScannerMode = true;
			model.IsDirectLinkEnabled = true;
			var changed = new List<string>();
			model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

			// Turning manual entry on must turn Bluetooth mode off and raise its change. Setting
			// the address to empty must turn direct link off.
			model.ManualEntryMode = true;
			model.AuctionServiceAddress = "";
			Assert.Contains(nameof(SettingsViewModel.BluetoothScannerMode), changed);
			Assert.False(model.BluetoothScannerMode);
			Assert.False(model.IsDirectLinkEnabled);
		}
	}
}
