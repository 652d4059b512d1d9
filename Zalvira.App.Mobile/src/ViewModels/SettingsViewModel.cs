/*
 * Backs the settings page. Most properties read and write an ISettings value directly, and every
 * PropertyChanged from the settings is raised again under the same name so bound controls refresh.
 * LoadAsync fetches buildings from the auction service, keeps the enabled ones and matches the
 * stored workstation building by ID. Four commands let the user pick or clear that building,
 * unlock the user's picking locks, clear queued shelving actions, or log out. Each command wraps
 * its work in a BusyHold, and each one logs any exception and then shows it as an alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;

using Zalvira.App.Mobile.Models;
using Zalvira.App.Mobile.Resources;

namespace Zalvira.App.Mobile.ViewModels
{
	public class SettingsViewModel : ViewModelBase
	{
		private readonly ISettings settings;
		private readonly IAuthentication authentication;
		private readonly IPresentationService presentationService;
		private readonly IAuctionServiceClient auctionServiceClient;

		private string _Version;
		private Building _WorkstationBuilding;
		private IReadOnlyList<Building> _Buildings;

		public SettingsViewModel(ISettings settings, IAuthentication authentication, IPresentationService presentationService, IAuctionServiceClient auctionServiceClient)
		{
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.authentication = authentication ?? throw new ArgumentNullException(nameof(authentication));
			this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			// A setting that another one turns off (Bluetooth and manual entry) shows its new value.
			this.settings.PropertyChanged += (sender, e) => NotifyPropertyChanged(e.PropertyName);

			this.EditWorkstationBuildingCommand = new AsyncCommand(EditWorkstationBuildingCommandExecuteAsync);
			this.ClearLockedItemsCommand = new AsyncCommand(ClearLockedItemsCommandExecuteAsync);
			this.CheckShelvingQueueCommand = new AsyncCommand(CheckShelvingQueueCommandExecuteAsync);
			this.LogoutCommand = new AsyncCommand(LogoutCommandExecuteAsync);
		}

		public override string Title => AppResources.Settings_Header;

		/// <summary>
		/// The version is asked for only on the first read and then cached for the life of the view
		/// model.
		/// </summary>
		public string Version
		{
			get
			{
				if (_Version == null)
				{
					_Version = DependencyService.Get<IMessage>().GetApplicationVersion();
				}

				return _Version;
			}
		}

		public string AuctionServiceAddress
		{
			get { return settings.AuctionServiceAddress; }
			// Setting an empty or null address also turns IsDirectLinkEnabled off. A non-empty
			// address leaves it unchanged.
			set {
				settings.AuctionServiceAddress = value;
				if (string.IsNullOrEmpty(value))
				{
					IsDirectLinkEnabled = false;
				}
			}
		}

		public bool IsDirectLinkEnabled
		{
			get { return settings.IsDirectLinkEnabled; }
			set { settings.IsDirectLinkEnabled = value; }
		}

		public bool EnableListingPage
		{
			get { return settings.EnableListingPage; }
			set { settings.EnableListingPage = value; }
		}

		public bool AreSoundsEnabled
		{
			get { return settings.AreSoundsEnabled; }
			set { settings.AreSoundsEnabled = value; }
		}

		public bool UseSystemCamera
		{
			get { return settings.UseSystemCamera; }
			// This is the only pass-through setter that raises its own notification, and it writes
			// only when the value actually differs.
			set
			{
				if (value != settings.UseSystemCamera)
				{
					settings.UseSystemCamera = value;
					NotifyPropertyChanged("UseSystemCamera");
				}
			}
		}

		public bool UseSellHound_ListingPage
		{
			get { return settings.UseSellHound_ListingsPage; }
			set { settings.UseSellHound_ListingsPage = value; }
		}

		public bool AutoDeleteImagesFromStorage
		{
			get { return settings.AutoDeleteImagesFromStorage; }
			set { settings.AutoDeleteImagesFromStorage = value; }
		}

		public bool AutoPackMultiItemOrders
		{
			get { return settings.AutoPackMultiItemOrders; }
			set { settings.AutoPackMultiItemOrders = value; }
		}

		public bool BluetoothScannerMode
		{
			get { return settings.BluetoothScannerMode; }
			set { settings.BluetoothScannerMode = value; }
		}

		public bool ManualEntryMode
		{
			get { return settings.ManualEntryMode; }
			set { settings.ManualEntryMode = value; }
		}

		public bool RequireDimensionsForSellHound
		{
			get { return settings.RequireDimensionsForSellHound; }
			set { settings.RequireDimensionsForSellHound = value; }
		}

		public bool MarkContainersAsReceivedWhenShelving
		{
			get { return settings.MarkContainersAsReceivedWhenShelving; }
			set { settings.MarkContainersAsReceivedWhenShelving = value; }
		}

		public bool RemoveTrackablesFromManifestWhenShelving
		{
			get { return settings.RemoveTrackablesFromManifestWhenShelving; }
			set { settings.RemoveTrackablesFromManifestWhenShelving = value; }
		}

		public Building WorkstationBuilding
		{
			get { return _WorkstationBuilding; }
			// SetProperty returns true only when the value changes, so Appstate is written only on
			// a real change. Null is accepted and means no building is chosen.
			set
			{
				if (SetProperty(ref _WorkstationBuilding, value))
				{
					settings.Appstate.WorkstationBuilding = value;
				}
			}
		}

		public IReadOnlyList<Building> Buildings
		{
			get { return _Buildings; }
			set { SetProperty(ref _Buildings, value); }
		}

		public async Task LoadAsync()
		{
			// Errors are only logged here, with no alert. If the first load fails, Buildings stays
			// null and the building command does nothing.
			try
			{
				using (new BusyHold(this))
				{
					var buildings = await auctionServiceClient.GetBuildingsAsync();
					Buildings = buildings
						.Where(b => b.Enabled)
						.ToList();

					// The match is made by BuildingID, so the stored building is replaced by the
					// instance from the fresh list. A stored building that is missing or disabled
					// ends up as null.
					WorkstationBuilding = Buildings.FirstOrDefault(b => b.BuildingID == settings.Appstate.WorkstationBuilding?.BuildingID);
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
			}
		}

		public AsyncCommand EditWorkstationBuildingCommand { get; }
		private async Task EditWorkstationBuildingCommandExecuteAsync()
		{
			// Buildings is null until LoadAsync has succeeded, so the sheet never opens before
			// then.
			if (Buildings == null) 
			{
				return;
			}

			try
			{
				using (new BusyHold(this))
				{
					// The sheet's cancel button is labelled "Clear Selection", and the returned
					// string is compared with that label.
					string selectedBuilding = await presentationService.ShowActionSheetAsync("Workstation Building", "Clear Selection", null, Buildings.Select(b => b.FriendlyName).ToArray());
					if (selectedBuilding != "Clear Selection")
					{
						// The choice is matched by FriendlyName, so when two buildings share a
						// name the first one wins.
						WorkstationBuilding = Buildings.FirstOrDefault(b => b.FriendlyName == selectedBuilding);
					}
					else
					{
						WorkstationBuilding = null;
					}
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				await presentationService.ShowAlertAsync(exc);
			}
		}

		public AsyncCommand ClearLockedItemsCommand { get; }
		private async Task ClearLockedItemsCommandExecuteAsync()
		{
			try
			{
				using (new BusyHold(this))
				{
					await auctionServiceClient.UnlockTrackablesForPickingByUsernameAsync();
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				await presentationService.ShowAlertAsync(exc);
			}
		}

		public AsyncCommand CheckShelvingQueueCommand { get; }
		private async Task CheckShelvingQueueCommandExecuteAsync()
		{
			try
			{
				using (new BusyHold(this))
				{
					// The queue is read from a freshly constructed Appstate, not from
					// settings.Appstate.
					var appstate = new Appstate();

					if (appstate.CachedShelvingActions.Count > 0)
					{
						// For example, with 3 actions queued the question reads "You currently
						// have 3 shelving actions queued...". Answering yes replaces the queue
						// with an empty one.
						if (await presentationService.ShowAlertYesNoAsync($"You currently have {appstate.CachedShelvingActions.Count} shelving actions queued. Would you like to clear the local cache?"))
						{
							appstate.CachedShelvingActions = new Queue<Zalvira.WCF.Auction.Biz.CachedShelvingPayload>();
						}
					}
					else
					{
						await presentationService.ShowAlertAsync("You have no shelving actions queued.");
					}
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				await presentationService.ShowAlertAsync(exc);
			}
		}

		public AsyncCommand LogoutCommand { get; }
		private async Task LogoutCommandExecuteAsync()
		{
			try
			{
				using (new BusyHold(this))
				{
					// Stored credentials are cleared before the login page is pushed modally. The
					// push is called with false.
					await authentication.ClearStoredCredentialsAsync();
					await presentationService.NavigateToModalAsync(new LoginViewModel(authentication, presentationService, settings, false), false);
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				await presentationService.ShowAlertAsync(exc);
			}
		}
	}
}
