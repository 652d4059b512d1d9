// Phone stand-in: the command loop (one command a line) that stands in for the finger on the screen.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile.Host
{
	public static class Session
	{
		/// <summary>Runs the main thread and the commands read from <paramref name="input"/> until quit or end of input.</summary>
		public static void Run(MainThread main, Screen screen, Phone phone, TextReader input)
		{
			main.AfterWork = screen.Sync;
			screen.Sync();
			while (true)
			{
				main.Settle(TimeSpan.FromSeconds(5), screen.ShowIfChanged);
				screen.ShowIfChanged();
				var read = Task.Run(input.ReadLine);
				main.RunUntil(() => read.IsCompleted || main.Quit, screen.ShowIfChanged);
				if (main.Quit) return;
				var line = read.Result?.Trim();
				if (line == null || line == "quit") return;
				if (line.Length == 0 || line.StartsWith("#")) continue;
				var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
				string verb = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
				var numbered = rest.Split(' ', 2);
				int n = int.TryParse(numbered[0], out var i) ? i : 0;
				string error = null;
				if (phone.Outside != null && verb is "show" or "tap" or "hold" or "type" or "pick" or "answer")
					error = $"the {phone.Outside} has the screen (photo FILE, back)";
				else
					switch (verb)
					{
						case "show": screen.Show(); break;
						case "tap": error = screen.Act(n, null); break;
						case "hold": error = screen.Hold(n); break;
						case "type":
						case "pick": error = screen.Act(n, numbered.Length > 1 ? numbered[1] : ""); break;
						case "answer": error = screen.Answer(rest); break;
						case "back" when phone.Outside == null: error = screen.Back(); break;
						case "wait":
							var since = Stopwatch.StartNew();
							bool ok = double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds);
							main.RunUntil(() => !ok || since.Elapsed.TotalSeconds >= seconds, screen.ShowIfChanged);
							error = ok ? null : "wait SECONDS";
							break;
						default: error = phone.Command(verb, rest); break;
					}
				if (error != null) Console.Out.WriteLine("? " + error);
				screen.Sync();
			}
		}
	}
}
