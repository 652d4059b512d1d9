/*
 * Drives the app through a PhoneSession's text commands against the shared server fixture. It
 * types wrong credentials on the login page, waits for the invalid-credentials alert, and checks
 * that the Login button is disabled while the alert is open. It then answers OK, checks that the
 * button is enabled again, and expects the session to quit with code 0.
 */
using System.Linq;
using Xunit;
using Zalvira.Tests.Jobs;
using Zalvira.Tests.Server;

namespace Zalvira.Tests.Host
{
	/// <summary>The app on the phone stand-in, started as the README's command starts it, against the server stand-in.</summary>
	public sealed class HostTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture server;

		public HostTests(ServerFixture server) => this.server = server;

		[Fact]
		public void StartsOnTheLoginPageAndAnswersTheAppsAlert()
		{
			using var phone = new PhoneSession(server);
			phone.Until("^== LoginPage");
			var page = phone.Until(@"^\d+ Button \[Login\]");
			phone.Send($"type {PhoneSession.Number(page, "Entry \"Client Username\"")} acme");
			phone.Send($"type {PhoneSession.Number(page, "Entry \"Username\"")} jdoe");
			phone.Send($"type {PhoneSession.Number(page, "Entry \"Password\"")} wrong");

			Assert.EndsWith("[OK]", phone.Until(@"^\[alert\] Invalid credentials").Last());
			phone.Send("show");
			phone.Until("^== LoginPage");
			Assert.EndsWith("(disabled)", phone.Until(@"^\d+ Button \[Login\]").Last());
			phone.Send("answer OK");
			phone.Send("show");
			phone.Until("^== LoginPage");
			Assert.EndsWith("Button [Login]", phone.Until(@"^\d+ Button \[Login\]").Last());
			Assert.Equal(0, phone.Quit());
		}
	}
}
