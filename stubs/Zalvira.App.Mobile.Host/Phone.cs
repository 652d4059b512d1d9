// Phone stand-in: the device services the Android head (Zalvira.App.Mobile.Android) gives the app - the scanner, toasts and
// intents (IMessage), the camera roll (ICameraFileChecker), the status bar, the gallery picker and the
// in-app camera preview - played from the tester's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalvira.App.Mobile.Views.Camera;
using Zalvira.UI;

namespace Zalvira.App.Mobile.Host
{
	/// <summary>The keyboard-wedge scanner, fed as AndroidBarcodeReader is: the scan's text as one
	/// multi-character key event, then the Enter key that ends the barcode.</summary>
	public sealed class WedgeBarcodeReader : BarcodeReader
	{
		public void SendCharacters(string characters) => AppendToBuffer(characters);

		public void SendEnter() => EndBarcode();
	}

	/// <summary>The phone around the app: what leaves the app (camera, gallery, store) and brings it back.</summary>
	public sealed class Phone : IMessage, ICameraFileChecker, IStatusBar
	{
		readonly List<Action> postResumeHandlers = new List<Action>();
		readonly List<(string ID, DateTime Taken, byte[] Data)> cameraRoll = new List<(string, DateTime, byte[])>();
		readonly Screen screen;
		TaskCompletionSource<List<Stream>> gallery;
		byte[] lens;

		public Phone(Screen screen)
		{
			this.screen = screen;
			screen.PageShown += ConnectCameraPreviews;
		}

		public WedgeBarcodeReader Reader { get; } = new WedgeBarcodeReader();

		/// <summary>What has the screen instead of the app (camera, gallery, store), or null.</summary>
		public string Outside { get; private set; }

		public Application App { get; set; }

		/// <summary>The device's own commands: scan CODE, photo FILE..., and back while the app is away.</summary>
		public string Command(string verb, string rest)
		{
			switch (verb)
			{
				case "scan" when rest.Length == 0: return "scan CODE";
				case "scan":
					if (Screen.VisiblePages().LastOrDefault() is ZXing.Net.Mobile.Forms.ZXingScannerPage scanner)
						scanner.RaiseScanResult(new ZXing.Result(rest, null, null, ZXing.BarcodeFormat.CODE_128));
					else if (Outside != null)
						return $"the {Outside} is open, not the app";
					else
					{
						Reader.SendCharacters(rest);
						Reader.SendEnter();
					}
					return null;
				case "photo": return Photo(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
				case "back": Return(); return null;
				default: return "unknown command: " + verb;
			}
		}

		string Photo(string[] files)
		{
			if (files.Length == 0) return "photo FILE";
			var missing = files.FirstOrDefault(f => !File.Exists(f));
			if (missing != null) return "no such file: " + missing;
			if (Outside == "gallery")
			{
				gallery.SetResult(files.Select(f => (Stream)new MemoryStream(File.ReadAllBytes(f))).ToList());
				Return();
			}
			else if (Outside == "camera")
				foreach (var file in files)
				{
					lock (cameraRoll)
						cameraRoll.Add(($"camera/{cameraRoll.Count + 1}", DateTime.UtcNow, File.ReadAllBytes(file)));
					Console.Out.WriteLine($"[camera] took {file}");
				}
			else if (Outside != null)
				return $"the {Outside} is open, not a camera";
			else
			{
				lens = File.ReadAllBytes(files[0]);
				Console.Out.WriteLine($"[camera] the in-app camera sees {files[0]}");
			}
			return null;
		}

		/// <summary>Another activity takes the screen: the app sleeps until back.</summary>
		void Leave(string what, string hint)
		{
			Outside = what;
			Console.Out.WriteLine($"[{what}] open: {hint}; back returns to the app");
			App.SendSleep();
		}

		void Return()
		{
			Console.Out.WriteLine($"[{Outside}] closed");
			Outside = null;
			gallery?.TrySetResult(new List<Stream>());  // picking nothing
			gallery = null;
			App.SendResume();
			foreach (var handler in postResumeHandlers.ToList()) handler();
		}

		/// <summary>The gallery picker the app is given: the images the tester picks with photo FILE....</summary>
		public Task<List<Stream>> PickImagesAsync()
		{
			gallery = new TaskCompletionSource<List<Stream>>();
			var picked = gallery.Task;
			Leave("gallery", "photo FILE... picks images");
			return picked;
		}

		/// <summary>The renderer's part for the in-app camera: the shutter returns what the lens sees (photo FILE).</summary>
		void ConnectCameraPreviews(Element element)
		{
			if (element is CameraPreview preview && preview.TakePhotoAsyncFunction == null)
			{
				preview.TakePhotoAsyncFunction = () => Task.FromResult(lens);
				preview.SetZoomFunction = zoom => Console.Out.WriteLine($"[camera] zoom {zoom:F1}");
			}
			foreach (var child in ((IElementController)element).LogicalChildren)
				ConnectCameraPreviews(child);
		}

		public void ShowLongMessage(string text) => Console.Out.WriteLine("[toast] " + text);

		public void ShowShortMessage(string text) => Console.Out.WriteLine("[toast] " + text);

		public string GetApplicationVersion() => VersionTracking.CurrentVersion;

		public void ForceOrientationPortrait() => Orient(DeviceOrientation.Portrait);

		public void ForceOrientationLandscape() => Orient(DeviceOrientation.Landscape);

		static void Orient(DeviceOrientation orientation)
		{
			Xamarin.Forms.Device.Info.CurrentOrientation = orientation;
			Console.Out.WriteLine($"[orientation] {orientation}");
		}

		public void LaunchAppStoreWithAppPage() => Leave("store", "https://play.google.com/store/apps/details?id=com.belrifen.app.mobile");

		public void LaunchAppStoreWithNeatopricer() => Leave("store", "https://play.google.com/store/apps/details?id=com.belrifen.neatopricer");

		public void LaunchCameraToTakePhoto() => Leave("camera", "photo FILE takes a picture");

		public void RegisterOnPostResumeHandler(Action handler) => postResumeHandlers.Add(handler);

		public void UnregisterOnPostResumeHandler(Action handler) => postResumeHandlers.Remove(handler);

		public string GetOsVersion() => Xamarin.Essentials.DeviceInfo.Version.ToString();

		public Task<List<(string Title, bool Selected)>> ShowAlertMultiSelectAsync(string title, List<(string Title, bool Selected)> options)
		{
			var result = new TaskCompletionSource<List<(string Title, bool Selected)>>();
			List<(string, bool)> Select(Func<int, bool> selected) => options.Select((o, i) => (o.Title, selected(i))).ToList();
			screen.Open($"[multi-select] {title}: " + string.Join(", ", options.Select((o, i) => $"{i + 1} [{(o.Selected ? "x" : " ")}] {o.Title}"))
				+ " [Done] [Cancel] [Clear All] (answer Done N N... selects those)",
				answer =>
				{
					var words = answer.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (Screen.Is(answer, "Cancel")) result.SetResult(Select(i => options[i].Selected));
					else if (Screen.Is(answer, "Clear All")) result.SetResult(Select(i => false));
					else if (words.Length > 0 && Screen.Is(words[0], "Done"))
						result.SetResult(words.Length == 1 ? Select(i => options[i].Selected) : Select(i => words.Contains((i + 1).ToString())));
					return result.Task.IsCompleted;
				},
				() => result.SetResult(Select(i => options[i].Selected)));
			return result.Task;
		}

		public List<CameraFileCheckerImage> GetFilesCreatedAfter(DateTime createdDate)
		{
			lock (cameraRoll)
				return cameraRoll.Where(p => p.Taken >= createdDate).OrderBy(p => p.Taken).Select(p => new CameraFileCheckerImage(
					() => p.ID, () => new MemoryStream(p.Data), () => { lock (cameraRoll) cameraRoll.RemoveAll(x => x.ID == p.ID); })).ToList();
		}

		public void Hide() => Console.Out.WriteLine("[status bar] hidden");

		public void Show() => Console.Out.WriteLine("[status bar] shown");
	}
}
