/*
 * Checks the home page's navigation and connection status line, the part-by-part version
 * comparison, and the forced update when the server's minimum Android version is newer than the
 * app. The comparison treats parts as numbers, so 1.10 is newer than 1.9, and 1.0 equals 1.0.0.
 * The two phone tests each create and dispose a ServerFixture in try/finally rather than taking
 * one through the class fixture.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using Zalvira.Tests.Server;

namespace Zalvira.Tests.Jobs
{
	/// <summary>The home page, flyout menu, connection status and minimum-version check. Each test has a server of
	/// its own, since one stops it and the other raises the account's minimum version.</summary>
	public sealed class HomePageTests
	{
		[Fact]
		public async Task HomeButtonsAndMenuOpenTheirPages_BackReturnsHome_AndTheStatusFollowsTheServer()
		{
			var server = new ServerFixture();
			// InitializeAsync starts the server; the finally block disposes it even when an
			// assertion fails.
			await server.InitializeAsync();
			try
			{
				using var phone = new PhoneSession(server);
				var home = phone.SignIn();
				phone.Send($"tap {PhoneSession.Number(home, "Button [Photography]")}");
				var page = phone.Until(@"^\d+ Button \[Zalvira Photos\]");
				phone.Send($"tap {PhoneSession.Number(page, "Button [Zalvira Photos]")}");
				phone.Until("^== PhotographyPage ==");
				phone.Send("back");
				phone.Until("^== PhotographySelectionPage ==");
				phone.Send("back");
				phone.Until("^== MainPageDetail ==");
				phone.Send($"tap {PhoneSession.Number(home, "Row Picking")}");
				phone.Until("^== PickingSetupPage ==");
				phone.Send("back");
				phone.Until("^== MainPageDetail ==");
				phone.Send("show");
				phone.Until(@"^\d+ Connected to the internet\.");
				// The refresh control's number is read while the server is still up, so it can be
				// tapped after the stop.
				var refresh = phone.Until(@"^\d+ Tap image \[refresh\.png\]");

				// Once the server is stopped, tapping refresh re-checks the connection and the
				// status line changes to the unreachable message.
				await server.App.StopAsync();
				phone.Send($"tap {PhoneSession.Number(refresh, "Tap image [refresh.png]")}");
				phone.Send("show");
				phone.Until(@"^\d+ Cannot reach the auction service\.");
			}
			finally
			{
				await server.DisposeAsync();
			}
		}

		/// <summary>The minimum-version rule: an update is required only when the server's minimum is newer, part by part.</summary>
		[Theory]
		[InlineData("1.10", "1.9", 1)]
		[InlineData("1.0", "1.0.0", 0)]
		[InlineData("1.0.0", "1.0.1", -1)]
		public void ServerMinimum_ComparesWithTheInstalledVersionNumberByNumber(string minimum, string installed, int expected)
			=> Assert.Equal(expected, Zalvira.Biz.Common.VersionString.Compare(minimum, installed));

		[Fact]
		public async Task AServerRequiringANewerVersion_SendsTheUserToTheStoreAndClosesTheApp()
		{
			var server = new ServerFixture();
			await server.InitializeAsync();
			try
			{
				// The minimum is raised before the phone starts, so the check made during sign-in
				// meets it.
				server.App.Services.GetRequiredService<Zalvira.Server.Store>().MinimumAndroidVersion = "1.0.1";
				using var phone = new PhoneSession(server);
				// The three fields are typed one by one, and the update alert is expected next
				// without a Login tap.
				var page = phone.Until(@"^\d+ Button \[Login\]");
				phone.Send($"type {PhoneSession.Number(page, "Entry \"Client Username\"")} acme");
				phone.Send($"type {PhoneSession.Number(page, "Entry \"Username\"")} jdoe");
				phone.Send($"type {PhoneSession.Number(page, "Entry \"Password\"")} Passw0rd!");
				phone.Until(@"^\[alert\] Update Required: This version of Zalvira is no longer supported");
				phone.Send("answer OK");
				// Confirming the alert opens the store and then quits the app.
				phone.Until(@"^\[store\] open: ");
				phone.Until(@"^\[app\] quit");
				Assert.Equal(0, phone.Quit());
			}
			finally
			{
				await server.DisposeAsync();
			}
		}
	}
}
