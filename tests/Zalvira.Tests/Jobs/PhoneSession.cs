using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Zalvira.Tests.Server;

namespace Zalvira.Tests.Jobs
{
	/// <summary>
	/// The app on the phone stand-in, started as the README's command starts it against the server stand-in,
	/// on a phone with nothing stored; driven line by line through the text screen.
	/// </summary>
	public sealed class PhoneSession : IDisposable
	{
		private readonly Process host;
		private readonly string home = Directory.CreateTempSubdirectory("zalvira-phone-").FullName;
		private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		public PhoneSession(ServerFixture server, params string[] settings)
		{
			var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Zalvira.App.Mobile.Host.dll"));
			foreach (var setting in new[] { $"AuctionServiceAddress={new Uri(server.Url).Authority}",
				$"WebAPIServiceUrl={server.Url}/2.61.0.5", $"WebAPIServiceIdentityServerGetToken={server.Url}/connect/token" }.Concat(settings))
			{
				start.ArgumentList.Add("--set");
				start.ArgumentList.Add(setting);
			}
			start.Environment["HOME"] = home;
			start.Environment["XDG_DATA_HOME"] = Path.Combine(home, "data");
			host = Process.Start(start);
			host.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
			host.BeginOutputReadLine();
		}

		/// <summary>The lines up to and including the first that matches pattern.</summary>
		public List<string> Until(string pattern)
		{
			var seen = new List<string>();
			while (lines.TryTake(out var line, TimeSpan.FromSeconds(90)))
				if (Regex.IsMatch(line, pattern)) return seen.Append(line).ToList();
				else seen.Add(line);
			Assert.Fail($"no line /{pattern}/ in:\n" + string.Join("\n", seen));
			return null;
		}

		public void Send(string command) => host.StandardInput.WriteLine(command);

		/// <summary>The number the screen gives the last element whose line contains text.</summary>
		public static int Number(List<string> page, string text) => int.Parse(page.Last(l => l.Contains(text)).Split(' ')[0]);

		/// <summary>Signs in on the login page and waits for the home page with its menu.</summary>
		public List<string> SignIn(string user = "jdoe", string password = "Passw0rd!")
		{
			var page = Until(@"^\d+ Button \[Login\]");
			Send($"type {Number(page, "Entry \"Client Username\"")} acme");
			Send($"type {Number(page, "Entry \"Username\"")} {user}");
			Send($"type {Number(page, "Entry \"Password\"")} {password}");
			Send($"tap {Number(page, "Button [Login]")}");
			Until(@"^\[toast\] Login successful");
			return Until(@"^\d+ Row Settings");
		}

		public int Quit()
		{
			Send("quit");
			Assert.True(host.WaitForExit(30000));
			return host.ExitCode;
		}

		public void Dispose()
		{
			if (!host.HasExited) host.Kill(true);
			host.Dispose();
			Directory.Delete(home, true);
		}
	}
}
