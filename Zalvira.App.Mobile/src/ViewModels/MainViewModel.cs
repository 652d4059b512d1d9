/*
 * Builds the app's service clients and shared objects from the settings found through
 * DependencyService, then hands them all to a MainFlyoutViewModel. LoadAsync, Suspend and Resume
 * only pass through to that flyout view model. The constructor also makes HandleException the
 * static exception handler for AsyncCommand<object> and ViewModel, so every view model and command
 * in the process reports errors here. It listens to the settings, and when AuctionServiceAddress
 * changes it tells the auction and direct-link clients to drop their current contract.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.DirectLink;
using Zalvira.WCF.Contracts;
using Zalvira.WCF.Metadata;
using Zalvira.WCF.Metadata.Categories;

using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;

using Zalvira.App.Mobile.Logging;

namespace Zalvira.App.Mobile.ViewModels
{
	public class MainViewModel : ViewModelBase
	{
		private readonly AuctionServiceClient auctionServiceClient;
		private readonly CategoryTree categoryTree;
		private readonly MetadataServiceClient metadataServiceClient;
		private readonly DirectLinkServiceClient directLinkServiceClient;
		private readonly IPresentationService presentationService;
		private readonly Authentication authentication;

		private Func<Task<List<Stream>>> GetGalleryImages;

		public MainFlyoutViewModel MainFlyoutViewModel { get; private set; }

		public MainViewModel(IPresentationService presentationService, BarcodeReader barcodeReader, Func<Task<List<Stream>>> getGalleryImages)
		{
			// The subscription is never removed, so these settings keep a reference to this view
			// model.
			var settings = DependencyService.Get<ISettings>();
			settings.PropertyChanged += Settings_PropertyChanged;

			// The same header dictionary goes to both the auction and the metadata client.
			var additionalHeaders = new Dictionary<string, string>()
			{
				{ "WebAPIServiceUrl", settings.WebAPIServiceUrl },
				{ "WebAPIServiceIdentityServerGetToken", settings.WebAPIServiceIdentityServerGetToken },
				{ "WebAPIServiceIdentityServerClientID", settings.WebAPIServiceIdentityServerClientID },
				{ "WebAPIServiceIdentityServerClientSecret", settings.WebAPIServiceIdentityServerClientSecret }
			};

			Zalvira.TP.SellHound.SellHoundService.BaseAddress = settings.SellHoundBaseAddress;

			// The auction client gets CreateAuctionContract as a delegate rather than a ready
			// proxy, and each call of that delegate builds a new proxy through a fresh
			// ServiceProxyFactory.
			this.auctionServiceClient = new AuctionServiceClient(CreateAuctionContract, useTokenPermissions: true, additionalHeaders);
			// The metadata client is given a contract factory that always returns null.
			this.metadataServiceClient = new MetadataServiceClient(() => null, additionalHeaders);

			var factory = new ServiceProxyFactory();
			this.directLinkServiceClient = factory.CreateDirectLinkServiceClient();
			
            // These null checks run after the clients are built and SellHoundService.BaseAddress
            // is set, so a null argument throws only after those changes have been made.
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
			this.authentication = new Authentication(auctionServiceClient, metadataServiceClient, presentationService);
			this.GetGalleryImages = getGalleryImages ?? throw new ArgumentNullException(nameof(getGalleryImages));

			// Both handlers are static, so the MainViewModel built last decides how every
			// AsyncCommand<object> and ViewModel handles errors.
			AsyncCommand<object>.ExceptionHandler = HandleException;
			ViewModel.ExceptionHandler = HandleException;

			// The category tree is stored under MyDocuments/metadata/category.
			var path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "metadata", "category");
			this.categoryTree = new CategoryTree(this.metadataServiceClient, path);

			// The scan log is kept in a local scanlog.db file under LocalApplicationData.
			ScanLog scanLog = new ScanLog(auctionServiceClient, Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "scanlog.db"));

            LocalizationResourceManager.Current.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo(settings.CurrentCultureCI);
            this.MainFlyoutViewModel = new MainFlyoutViewModel(auctionServiceClient, categoryTree, metadataServiceClient, directLinkServiceClient, authentication, presentationService, barcodeReader, settings, scanLog, GetGalleryImages);
		}

		/// <summary>
		/// It logs the exception and starts the alert without awaiting it, then returns true to
		/// whichever static handler called it.
		/// </summary>
		private bool HandleException(Exception ex)
		{
			Logger.LogException(ex);
			presentationService.ShowAlertAsync(ex);
			return true;
		}

		public async Task LoadAsync()
		{
			await MainFlyoutViewModel.LoadAsync();
		}

		public void Suspend()
		{
			MainFlyoutViewModel.Suspend();
		}

		public void Resume()
		{
			MainFlyoutViewModel.Resume();
		}

		private IAuctionContract CreateAuctionContract()
		{
			var factory = new ServiceProxyFactory();
			return factory.CreateAuctionProxy();
		}

		/// <summary>
		/// Only the AuctionServiceAddress property name has any effect. Changes to other settings
		/// are ignored here.
		/// </summary>
		private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "AuctionServiceAddress")
			{
				auctionServiceClient.InvalidateContract();
				directLinkServiceClient.InvalidateContract();
			}
		}
	}
}
