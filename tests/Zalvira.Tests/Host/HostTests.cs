using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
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
			var home = Directory.CreateTempSubdirectory("zalvira-host-").FullName;
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Zalvira.App.Mobile.Host.dll"));
			// The README's settings, with the server stand-in's port.
			foreach (var setting in new[] { $"AuctionServiceAddress={new Uri(server.Url).Authority}",
				$"WebAPIServiceUrl={server.Url}/2.61.0.5", $"WebAPIServiceIdentityServerGetToken={server.Url}/connect/token" })
			{
				start.ArgumentList.Add("--set");
				start.ArgumentList.Add(setting);
			}
			// A phone with nothing stored: no login, no preferences.
			start.Environment["HOME"] = home;
			start.Environment["XDG_DATA_HOME"] = Path.Combine(home, "data");
			using var host = Process.Start(start);
			var lines = new BlockingCollection<string>();
			host.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
			host.BeginOutputReadLine();
			List<string> Until(string pattern)
			{
				var seen = new List<string>();
				while (lines.TryTake(out var line, TimeSpan.FromSeconds(90)))
					if (Regex.IsMatch(line, pattern)) return seen.Append(line).ToList();
					else seen.Add(line);
				Assert.Fail($"no line /{pattern}/ in:\n" + string.Join("\n", seen));
				return null;
			}
			int Number(List<string> page, string element) => int.Parse(page.Last(l => l.Contains(element)).Split(' ')[0]);
			try
			{
				Until("^== LoginPage");
				var page = Until(@"^\d+ Button \[Login\]");
				host.StandardInput.WriteLine($"type {Number(page, "Entry \"Client Username\"")} acme");
				host.StandardInput.WriteLine($"type {Number(page, "Entry \"Username\"")} jdoe");
				host.StandardInput.WriteLine($"type {Number(page, "Entry \"Password\"")} wrong");

				Assert.EndsWith("[OK]", Until(@"^\[alert\] Invalid credentials").Last());
				host.StandardInput.WriteLine("show");
				Until("^== LoginPage");
				Assert.EndsWith("(disabled)", Until(@"^\d+ Button \[Login\]").Last());
				host.StandardInput.WriteLine("answer OK");
				host.StandardInput.WriteLine("show");
				Until("^== LoginPage");
				Assert.EndsWith("Button [Login]", Until(@"^\d+ Button \[Login\]").Last());
				host.StandardInput.WriteLine("quit");
				Assert.True(host.WaitForExit(30000));
				Assert.Equal(0, host.ExitCode);
			}
			finally
			{
				if (!host.HasExited) host.Kill(true);
				Directory.Delete(home, true);
			}
		}
	}
}
