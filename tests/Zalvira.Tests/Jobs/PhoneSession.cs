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
		private readonly ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
		private Process host;
		private readonly string home = Directory.CreateTempSubdirectory("zalvira-phone-").FullName;
		private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

		public PhoneSession(ServerFixture server, params string[] settings)
		{
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Zalvira.App.Mobile.Host.dll"));
			foreach (var setting in new[] { $"AuctionServiceAddress={new Uri(server.Url).Authority}",
				$"WebAPIServiceUrl={server.Url}/2.61.0.5", $"WebAPIServiceIdentityServerGetToken={server.Url}/connect/token",
				$"SellHoundBaseAddress={server.Url}/external" }.Concat(settings))
			{
				start.ArgumentList.Add("--set");
				start.ArgumentList.Add(setting);
			}
			start.Environment["HOME"] = home;
			start.Environment["XDG_DATA_HOME"] = Path.Combine(home, "data");
			// A machine with no region format, as this one is: the phone gives the app its own.
			start.Environment["LC_ALL"] = "C";
			// The phone's own files, not those the in-process tests point these at.
			start.Environment.Remove("ZALVIRA_PREFERENCES");
			start.Environment.Remove("ZALVIRA_ACCOUNTS");
			Launch();
		}

		/// <summary>Quits the app and starts it again as the README does, on the same phone (its stored settings and login).</summary>
		public void Restart()
		{
			Assert.Equal(0, Quit());
			host.WaitForExit();
			while (lines.TryTake(out _)) { }
			host.Dispose();
			Launch();
		}

		private void Launch()
		{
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
		public static int Number(List<string> page, string text) => int.Parse(page.Last(l => l.Contains(text)).TrimStart().Split(' ')[0]);

		/// <summary>The page on screen (from its title line), shown again each second until ready says it has loaded
		/// (a minute at most); "tap 0" answers only with an error line, which ends the page.</summary>
		public List<string> ShowWhen(Func<List<string>, bool> ready)
		{
			for (int i = 0; ; i++)
			{
				Send("show");
				Send("tap 0");
				var page = Until(@"^\? no element 0 ");
				page = page.Skip(Math.Max(0, page.FindLastIndex(l => l.StartsWith("== ")))).ToList();
				if (ready(page) || i == 60) return page;
				Send("wait 1");
			}
		}

		/// <summary>Signs in on the login page and waits for the home page with its menu.</summary>
		public List<string> SignIn(string user = "jdoe", string password = "Passw0rd!")
		{
			var page = Until(@"^\d+ Button \[Login\]");
			Send($"type {Number(page, "Entry \"Client Username\"")} acme");
			Send($"type {Number(page, "Entry \"Username\"")} {user}");
			// The password's Done signs in (a tap on Login as well would start a second sign-in).
			Send($"type {Number(page, "Entry \"Password\"")} {password}");
			Until(@"^\[toast\] Login successful");
			return Until(@"^\d+ Row Settings");
		}

		public int Quit()
		{
			try { Send("quit"); } catch (IOException) { }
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
