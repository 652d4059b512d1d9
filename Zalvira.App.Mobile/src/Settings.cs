/*
 * Keeps the app's user settings in Xamarin.Essentials Preferences, each stored under a key equal
 * to its property's name. Most getters read Preferences on every access and fall back to a
 * built-in default when the key is absent. Most setters first compare against that stored value,
 * write only on a real change, and then raise PropertyChanged so bound views refresh. Bluetooth
 * scanner mode and manual entry mode are kept mutually exclusive by their setters. The S3 prefix
 * and the Appstate object live only in memory on this instance.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Zalvira.App.Mobile;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Xamarin.Essentials;

namespace Zalvira.App.Mobile
{
	/// <summary>
	/// Because every key is produced by nameof, renaming a property here changes its key, and
	/// values saved under the old name are no longer read.
	/// </summary>
	public class Settings : ISettings, INotifyPropertyChanged
	{
		public string AuctionServiceAddress
		{
			// An absent key reads as an empty string, never null.
			get => Preferences.Get(nameof(AuctionServiceAddress), string.Empty);
			set
			{
				// The comparison calls the getter, so every assignment reads Preferences first;
				// assigning null while nothing is stored still passes this check because the
				// getter returns an empty string, so Remove runs and PropertyChanged fires anyway.
				if (AuctionServiceAddress != value)
				{
					// Null or empty input removes the key rather than storing an empty value, so
					// the getter falls back to its default; for example, assigning an empty string
					// over a stored address deletes it, and the next read returns an empty string.
					if (string.IsNullOrEmpty(value))
						Preferences.Remove(nameof(AuctionServiceAddress));
					else
						Preferences.Set(nameof(AuctionServiceAddress), value);
					NotifyPropertyChanged(nameof(AuctionServiceAddress));
				}
			}
		}

        public bool IsDirectLinkEnabled
        {
            get => Preferences.Get(nameof(IsDirectLinkEnabled), false);
            set
            {
                if (IsDirectLinkEnabled != value)
                {
                    Preferences.Set(nameof(IsDirectLinkEnabled), value);
                    NotifyPropertyChanged(nameof(IsDirectLinkEnabled));
                }
            }
        }

        public bool EnableListingPage
        {
            get => Preferences.Get(nameof(EnableListingPage), false);
            set
            {
                if (EnableListingPage != value)
                {
                    Preferences.Set(nameof(EnableListingPage), value);
                    NotifyPropertyChanged(nameof(EnableListingPage));
                }
            }
        }

        public bool AreSoundsEnabled
        {
            // This defaults to true, so a device that has never saved this setting treats sounds
            // as on; several other flags below share this behaviour.
            get => Preferences.Get(nameof(AreSoundsEnabled), true);
            set
            {
                if (AreSoundsEnabled != value)
                {
                    Preferences.Set(nameof(AreSoundsEnabled), value);
                    NotifyPropertyChanged(nameof(AreSoundsEnabled));
                }
            }
        }

        public bool UseSystemCamera
        {
            get => Preferences.Get(nameof(UseSystemCamera), true);
            set
            {
                if (UseSystemCamera != value)
                {
                    Preferences.Set(nameof(UseSystemCamera), value);
                    NotifyPropertyChanged(nameof(UseSystemCamera));
                }
            }
        }

		public bool UseSellHound_ListingsPage
        {
            get => Preferences.Get(nameof(UseSellHound_ListingsPage), false);
            set
            {
                if (UseSellHound_ListingsPage != value)
                {
                    Preferences.Set(nameof(UseSellHound_ListingsPage), value);
                    NotifyPropertyChanged(nameof(UseSellHound_ListingsPage));
                }
            }
        }

        public bool AutoDeleteImagesFromStorage
        {
            get => Preferences.Get(nameof(AutoDeleteImagesFromStorage), false);
            set
            {
                if (AutoDeleteImagesFromStorage != value)
                {
                    Preferences.Set(nameof(AutoDeleteImagesFromStorage), value);
                    NotifyPropertyChanged(nameof(AutoDeleteImagesFromStorage));
                }
            }
        }

        public bool AutoPackMultiItemOrders
        {
            get => Preferences.Get(nameof(AutoPackMultiItemOrders), true);
            set
            {
                if (AutoPackMultiItemOrders != value)
                {
                    Preferences.Set(nameof(AutoPackMultiItemOrders), value);
                    NotifyPropertyChanged(nameof(AutoPackMultiItemOrders));
                }
            }
        }

        public bool BluetoothScannerMode
        {
            get => Preferences.Get(nameof(BluetoothScannerMode), false);
            set
            {
                if (BluetoothScannerMode != value)
                {
                    Preferences.Set(nameof(BluetoothScannerMode), value);
                    NotifyPropertyChanged(nameof(BluetoothScannerMode));
                }
                // This check runs whether or not the value above changed, so setting Bluetooth to
                // true while it is already true still clears a set manual mode. Setting false
                // never touches the other mode, so both may be off together.
                if (value && ManualEntryMode)
                {
                    //At most one of these can be active, so if we're turning on Bluetooth, the other must be turned off.
                    Preferences.Set(nameof(ManualEntryMode), false);
                    // Listeners are told about ManualEntryMode separately, because its key was
                    // written directly here rather than through its own setter.
                    NotifyPropertyChanged(nameof(ManualEntryMode));
                }
            }
        }

        public bool ManualEntryMode
        {
            get => Preferences.Get(nameof(ManualEntryMode), false);
            set
            {
                if (ManualEntryMode != value)
                {
                    Preferences.Set(nameof(ManualEntryMode), value);
                    NotifyPropertyChanged(nameof(ManualEntryMode));
                }
                // Mirrors the Bluetooth setter: turning manual entry on clears a set Bluetooth
                // mode, even when manual entry was already on.
                if (value && BluetoothScannerMode)
                {
                    //At most one of these can be active, so if we're turning on manual, the other must be turned off.
                    Preferences.Set(nameof(BluetoothScannerMode), false);
                    NotifyPropertyChanged(nameof(BluetoothScannerMode));
                }
            }
        }

        public bool RequireDimensionsForSellHound
        {
            get => Preferences.Get(nameof(RequireDimensionsForSellHound), true);
            set
            {
                if (RequireDimensionsForSellHound != value)
                {
                    Preferences.Set(nameof(RequireDimensionsForSellHound), value);
                    NotifyPropertyChanged(nameof(RequireDimensionsForSellHound));
                }
            }
        }

        public bool MarkContainersAsReceivedWhenShelving
        {
            get => Preferences.Get(nameof(MarkContainersAsReceivedWhenShelving), false);
            set
            {
                if (MarkContainersAsReceivedWhenShelving != value)
                {
                    Preferences.Set(nameof(MarkContainersAsReceivedWhenShelving), value);
                    NotifyPropertyChanged(nameof(MarkContainersAsReceivedWhenShelving));
                }
            }
        }

		public bool RemoveTrackablesFromManifestWhenShelving
        {
            get => Preferences.Get(nameof(RemoveTrackablesFromManifestWhenShelving), true);
            set
            {
                if (RemoveTrackablesFromManifestWhenShelving != value)
                {
                    Preferences.Set(nameof(RemoveTrackablesFromManifestWhenShelving), value);
                    NotifyPropertyChanged(nameof(RemoveTrackablesFromManifestWhenShelving));
                }
            }
        }

        /// <summary>
        /// The prefix is a plain field, not a Preferences value, so a new Settings instance starts
        /// again from this initializer, and changes made through the setter are not persisted.
        /// </summary>
        private string amazonS3Prefix = "https://images.example/";
        public string AmazonS3Prefix
		{
			get => amazonS3Prefix;
			// Unlike the persisted settings, this setter neither compares the old value nor raises
			// PropertyChanged, so bound views are not told when it changes.
			set => amazonS3Prefix = value;
		}
        /// <summary>
        /// The Web API, token and SellHound addresses are read from Preferences like the other settings,
        /// falling back to the production addresses; this class does not write them.
        /// </summary>
        public string WebAPIServiceUrl => Preferences.Get(nameof(WebAPIServiceUrl), "https://webapi.example/2.61.0.5");
        public string WebAPIServiceIdentityServerGetToken => Preferences.Get(nameof(WebAPIServiceIdentityServerGetToken), "https://auth.example/connect/token");
        public string SellHoundBaseAddress => Preferences.Get(nameof(SellHoundBaseAddress), "https://aggregator.sellhound.com/external");
        public string WebAPIServiceIdentityServerClientID => "YOUR_CLIENT_ID";
        public string WebAPIServiceIdentityServerClientSecret => "YOUR_CLIENT_SECRET";

        /// <summary>
        /// An absent key reads as the culture name "en".
        /// </summary>
        public string CurrentCultureCI
        {
            get => Preferences.Get(nameof(CurrentCultureCI), "en");
            set
            {
                if (CurrentCultureCI != value)
                {
                    Preferences.Set(nameof(CurrentCultureCI), value);
                    NotifyPropertyChanged(nameof(CurrentCultureCI));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Each persisted setter calls this only after its Preferences write, so a handler that
		/// reads the property back sees the new value.
		/// </summary>
		void NotifyPropertyChanged(string propertyName)
        {
			// If something has subscribed to our event, let it know.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

		/// <summary>
		/// The Appstate object is created once when Settings is constructed, and the getter returns
		/// that same instance on every access.
		/// </summary>
		public Zalvira.UI.Auction.Models.LocalPersistence.IAppstate Appstate { get; } = new Zalvira.App.Mobile.Models.Appstate();
    }
}
