// Phone stand-in: starts the app as the Android head's MainActivity does - the Forms platform, the
// device services, then new App(reader, gallery) with start, sleep and resume - and hands the screen
// to the command loop.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

// The installed app's version, as the Android manifest's versionName gives it (Essentials' VersionTracking reads it).
[assembly: AssemblyInformationalVersion("1.0.0")]

namespace Zalvira.App.Mobile.Host
{
	public static class Program
	{
		public static int Main(string[] args) => Run(args, Console.In, Console.Out);

		/// <summary>Runs the app on this thread with commands from <paramref name="input"/> and the screen
		/// (also everything the other stand-ins print) on <paramref name="output"/>.
		/// Arguments: --set KEY=VALUE (repeatable) stores a Preference before the app starts.</summary>
		public static int Run(string[] args, TextReader input, TextWriter output)
		{
			Console.SetOut(output);
			// The phone always has the app's data folders (else .NET gives "" and files land in the working folder).
			Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
			Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
			for (int i = 0; i < args.Length; i++)
			{
				var pair = args[i] == "--set" && i + 1 < args.Length ? args[++i].Split('=', 2) : null;
				if (pair?.Length != 2)
				{
					Console.Error.WriteLine($"unknown argument {args[i]}; usage: Zalvira.App.Mobile.Host [--set KEY=VALUE]...");
					return 2;
				}
				if (bool.TryParse(pair[1], out var flag)) Preferences.Set(pair[0], flag);
				else Preferences.Set(pair[0], pair[1]);
			}

			// A phone always has a region format; a machine with none runs under the invariant culture.
			if (CultureInfo.CurrentCulture.Equals(CultureInfo.InvariantCulture))
				CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");

			var main = new MainThread();
			SynchronizationContext.SetSynchronizationContext(main);
			Device.PlatformServices = new PlatformServices(main);
			Device.Info = new PhoneInfo();
			DependencyService.Register<ISystemResourcesProvider, SystemResources>();

			var screen = new Screen();
			var phone = new Phone(screen);
			DependencyService.RegisterSingleton<UI.IMessage>(phone);
			DependencyService.RegisterSingleton<ICameraFileChecker>(phone);
			DependencyService.RegisterSingleton<IStatusBar>(phone);
			try
			{
				var app = new App(phone.Reader, phone.PickImagesAsync);
				phone.App = app;
				app.ModalPopping += (sender, e) => screen.ModalPopping(e.Modal);
				app.SendStart();
				Session.Run(main, screen, phone, input);
				return 0;
			}
			catch (Exception e)
			{
				Console.Out.WriteLine($"[app stopped] {e}");
				return 1;
			}
		}
	}
}
