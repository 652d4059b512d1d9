/*
 * Covers signing in. On the phone session it picks the language, is refused a wrong password, then
 * signs in and, after a restart, opens straight on the main page in the chosen language. Through
 * Authentication it checks which credentials are stored after a new login and what an unreachable
 * server gives. The tests read and change the stored login kept in one file, so the class runs in
 * the Stored login collection with the other tests that use that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading.Tasks;
using Xunit;
using Zalvira.App.Mobile;
using Zalvira.Tests.Server;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Proxy;

namespace Zalvira.Tests.Jobs
{
	/// <summary>Sign in (and choose the language). In one collection with the tests that read or clear the
	/// in-process stored login, which is one file.</summary>
	[Collection("Stored login")]
	public sealed class SignInTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;
		public SignInTests(ServerFixture server) => this.server = server;

		/// <summary>Keeps the in-process tests' stored login out of the machine's own accounts file.</summary>
		[ModuleInitializer]
		internal static void UseTemporaryAccounts()
		{
			// A module initializer runs once as the test assembly loads, before any test; an
			// already set ZALVIRA_ACCOUNTS is kept, and otherwise a new temporary file name built
			// from a fresh GUID is used.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ZALVIRA_ACCOUNTS")))
				Environment.SetEnvironmentVariable("ZALVIRA_ACCOUNTS", Path.Combine(Path.GetTempPath(), $"zalvira-test-accounts-{Guid.NewGuid():N}.json"));
		}

		/// <summary>The app's Authentication over clients that reach the server stand-in, as MainViewModel builds them.</summary>
		public static Authentication NewAuthentication(ServerFixture server, IPresentationService screen = null) => new Authentication(
			new AuctionServiceClient(() => new AuctionProxy(ServerFixture.Soap11, new EndpointAddress(server.Url + "/auction")), true, server.ApiSettings()),
			new MetadataServiceClient(() => null, server.ApiSettings()), screen ?? DispatchProxy.Create<IPresentationService, PresentationRecorder>());

		[Fact]
		public void SignIn_InSpanish_RefusesAWrongPassword_AndIsKeptForTheNextStart()
		{
			using var phone = new PhoneSession(server);
			var page = phone.Until(@"^\d+ Button \[Change Language\]");
			phone.Send($"tap {PhoneSession.Number(page, "Picker")}");
			phone.Until(@"^\? use pick N OPTION");
			phone.Send($"pick {PhoneSession.Number(page, "Picker")} French");
			// Only options the picker holds can be picked, so French is refused with this prompt.
			phone.Until(@"^\? no such option");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Change Language]")}");  // English is still chosen
			phone.Send($"pick {PhoneSession.Number(page, "Picker")} Spanish");
			phone.Send($"tap {PhoneSession.Number(page, "Button [Change Language]")}");
			phone.Send("show");
			// Once the language changes the labels are in Spanish, so element numbers are read
			// again from the refreshed page.
			page = phone.Until(@"^\d+ Button \[Cambiar idioma\]");
			phone.Send($"type {PhoneSession.Number(page, "Usuario del cliente")} ACME");
			phone.Send($"type {PhoneSession.Number(page, "Nombre de usuario")} jdoe");
			// No sign-in button is tapped: the refusal follows as soon as the password is typed.
			phone.Send($"type {PhoneSession.Number(page, "Contraseña")} wrong");
			phone.Until(@"^\[alert\] Invalid credentials: The username or password is incorrect\.");
			phone.Send("answer OK");
			phone.Send("back");
			// The password field keeps the element number read before the refusal.
			phone.Send($"type {PhoneSession.Number(page, "Contraseña")} Passw0rd!");
			phone.Until(@"^\[toast\] Login successful");
			phone.Until(@"^\d+ jdoe ha iniciado sesión");

			phone.Restart();
			// The stored login survives the restart, so the last page header shown is the main
			// page and not the sign-in page.
			Assert.Equal("== MainPageDetail ==", phone.Until("^== ").Last());
			phone.Until(@"^\d+ Row Ajustes");
		}

		[Theory]
		[InlineData("acme", "Passw0rd!", AuthenticateResult.Success, "jdoe")]
		[InlineData("acme", "wrong", AuthenticateResult.InvalidCredentials, "jdoe")]
		[InlineData(" ", "Passw0rd!", AuthenticateResult.InvalidCredentials, "msmith")]
		public async Task NewLogin_StoresTheCredentialsTried_UnlessAFieldIsBlank(string client, string password, AuthenticateResult expected, string storedUser)
		{
			var authentication = NewAuthentication(server);
			// A first login with another user succeeds and is stored, so storedUser shows whether
			// the second attempt replaced it. A lower-case client name still succeeds, a wrong
			// password is stored anyway, and a blank client name leaves the first user stored.
			Assert.Equal(AuthenticateResult.Success, await authentication.TryNewLoginAsync("acme", "msmith", "Shelf2024"));

			Assert.Equal(expected, await authentication.TryNewLoginAsync(client, "jdoe", password));
			Assert.Equal(storedUser, (await Authentication.GetStoredCredentialsAsync()).UserName);
		}

		[Fact]
		public async Task Login_WithTheServerUnreachable_AlertsTheErrorAndGivesOtherError()
		{
			var screen = DispatchProxy.Create<IPresentationService, PresentationRecorder>();
			// This fixture is never initialized, so only Url is set; ApiSettings and the auction
			// proxy both build their addresses from it.
			var authentication = NewAuthentication(new ServerFixture { Url = "http://127.0.0.1:9" }, screen);

			Assert.Equal(AuthenticateResult.OtherError, await authentication.TryNewLoginAsync("acme", "jdoe", "Passw0rd!"));
			Assert.Contains(((PresentationRecorder)screen).Calls, c => c.Name == nameof(IPresentationService.ShowAlertAsync));
		}
	}
}
