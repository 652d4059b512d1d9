using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zalvira.App.Mobile.Resources;
using Zalvira.App.Mobile.ViewModels;
using Zalvira.UI;

namespace Zalvira.App.Mobile
{
	/// <summary>
	/// The app as the phone starts it: the phone gives its barcode reader and its gallery picker,
	/// and registers IMessage, ICameraFileChecker and IStatusBar with DependencyService.
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application
	{
		private static readonly Stopwatch upTime = Stopwatch.StartNew();

		private readonly MainViewModel mainViewModel;

		/// <summary>
		/// True once the Forms app is built; before that, dispatching runs inline.
		/// </summary>
		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// The time since the app's code was first used.
		/// </summary>
		public static TimeSpan UpTime => upTime.Elapsed;

		public App(BarcodeReader barcodeReader, Func<Task<List<Stream>>> getGalleryImages)
		{
			if (barcodeReader is null) throw new ArgumentNullException(nameof(barcodeReader));

			InitializeComponent();
			IsInitialized = true;

			DependencyService.RegisterSingleton<ISettings>(new Settings());
			DependencyService.RegisterSingleton<IBarcodeReader>(barcodeReader);
			LocalizationResourceManager.Current.Init(AppResources.ResourceManager);

			var page = new Views.MainPage();
			mainViewModel = new MainViewModel(page.PresentationService, barcodeReader, getGalleryImages);
			page.BindingContext = mainViewModel;
			MainPage = page;
		}

		protected override async void OnStart()
		{
			try
			{
				await mainViewModel.LoadAsync();
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		protected override void OnSleep()
		{
			mainViewModel.Suspend();
		}

		protected override void OnResume()
		{
			mainViewModel.Resume();
		}
	}
}
