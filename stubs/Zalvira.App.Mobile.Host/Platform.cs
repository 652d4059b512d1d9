// Phone stand-in: the Xamarin.Forms platform part (main thread with its queue and timers, device info,
// system resources), as the Android platform provides it to the app.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Zalvira.App.Mobile.Host
{
	/// <summary>The main (UI) thread: a work queue that posted work, timers and await continuations run on.</summary>
	public sealed class MainThread : SynchronizationContext
	{
		readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
		public int ThreadId { get; } = Environment.CurrentManagedThreadId;
		/// <summary>Runs after each work item (the platform's look at the screen).</summary>
		public Action AfterWork;
		/// <summary>Set when the app closes itself (Application.Quit): the session ends.</summary>
		public bool Quit;

		public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

		public override void Send(SendOrPostCallback d, object state)
		{
			if (Environment.CurrentManagedThreadId == ThreadId) { d(state); return; }
			using var done = new ManualResetEventSlim();
			Post(_ => { try { d(state); } finally { done.Set(); } }, null);
			done.Wait();
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => Post(__ =>
			{
				if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
				else timer.Dispose();
			}, null), null, interval, Timeout.InfiniteTimeSpan);
		}

		/// <summary>Runs queued work until <paramref name="done"/> holds; <paramref name="idle"/> runs each time the queue goes quiet.</summary>
		public void RunUntil(Func<bool> done, Action idle)
		{
			bool busy = true;
			while (!done())
			{
				if (queue.TryTake(out var work, 50))
				{
					work();
					AfterWork?.Invoke();
					lastWork.Restart();
					busy = true;
				}
				else if (busy)
				{
					busy = false;
					idle?.Invoke();
				}
			}
		}

		Stopwatch lastWork = Stopwatch.StartNew();

		/// <summary>Lets the app run until nothing has been queued for a fifth of a second (at most <paramref name="max"/>).</summary>
		public void Settle(TimeSpan max, Action idle)
		{
			var all = Stopwatch.StartNew();
			lastWork.Restart();
			RunUntil(() => all.Elapsed > max || queue.Count == 0 && lastWork.ElapsedMilliseconds > 200, idle);
		}
	}

	/// <summary>Device.PlatformServices for the app on this machine.</summary>
	sealed class PlatformServices : IPlatformServices
	{
		readonly MainThread main;
		readonly HttpClient http = new HttpClient();
		public PlatformServices(MainThread main) => this.main = main;

		public bool IsInvokeRequired => Environment.CurrentManagedThreadId != main.ThreadId;
		public OSAppTheme RequestedTheme => OSAppTheme.Light;
		public string RuntimePlatform => Device.Android;
		public void BeginInvokeOnMainThread(Action action) => main.Post(_ => action(), null);
		public Ticker CreateTicker() => new MainTicker(main);
		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
		public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
		public string GetMD5Hash(string input) => GetHash(input);
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
		{
			NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Large => 22, NamedSize.Title => 24,
			NamedSize.Header => 96, NamedSize.Subtitle => 16, NamedSize.Caption => 12, _ => 18
		};
		public Color GetNamedColor(string name) => Color.Default;
		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => uri.IsLoopback ? http.GetStreamAsync(uri, cancellationToken)
			: Task.FromException<Stream>(new HttpRequestException($"{uri.Host}: only 127.0.0.1 is reachable here"));
		public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();
		public void OpenUriAction(Uri uri) => Console.Out.WriteLine($"[browser] {uri}");
		public void StartTimer(TimeSpan interval, Func<bool> callback) => main.StartTimer(interval, callback);
		public void QuitApplication() { Console.Out.WriteLine("[app] quit"); main.Quit = true; }
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
	}

	/// <summary>The app's own file store (Forms keeps its image cache there): a folder under LocalApplicationData/Zalvira.</summary>
	sealed class AppStorage : IIsolatedStorageFile
	{
		readonly string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Zalvira", "storage");
		string Full(string path) => Path.Combine(root, path);
		public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
		public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
		public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
		public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
		public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
	}

	/// <summary>Drives animations from the main thread, a frame each 16 ms.</summary>
	sealed class MainTicker : Ticker
	{
		readonly MainThread main;
		bool enabled;
		public MainTicker(MainThread main) => this.main = main;
		protected override void EnableTimer()
		{
			enabled = true;
			main.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (enabled) SendSignals(); return enabled; });
		}
		protected override void DisableTimer() => enabled = false;
	}

	/// <summary>A phone screen of 1080x1920 pixels at 2.625 density.</summary>
	sealed class PhoneInfo : DeviceInfo
	{
		public override Size PixelScreenSize => new Size(1080, 1920);
		public override Size ScaledScreenSize => new Size(1080 / ScalingFactor, 1920 / ScalingFactor);
		public override double ScalingFactor => 2.625;
	}

	/// <summary>The platform's system styles (Device.Styles), plain labels here.</summary>
	sealed class SystemResources : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			var styles = new ResourceDictionary();
			foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
				Device.Styles.CaptionStyleKey, Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey })
				styles.Add(key, new Style(typeof(Label)));
			return styles;
		}
	}
}
