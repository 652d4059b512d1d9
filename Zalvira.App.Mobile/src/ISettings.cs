/*
 * Describes the app's settings as view models read and change them. The interface extends
 * INotifyPropertyChanged, so bound pages can follow a change made anywhere.
 */
using System.ComponentModel;
using Zalvira.UI.Auction.Models.LocalPersistence;

namespace Zalvira.App.Mobile
{
	/// <summary>
	/// The app's settings as the view models reach them; <see cref="Settings"/> keeps them in Preferences.
	/// </summary>
	public interface ISettings : INotifyPropertyChanged
	{
		/// <summary>
		/// The address the auction service client connects to.
		/// </summary>
		string AuctionServiceAddress { get; set; }
		bool IsDirectLinkEnabled { get; set; }
		bool EnableListingPage { get; set; }
		bool AreSoundsEnabled { get; set; }
		bool UseSystemCamera { get; set; }
		bool UseSellHound_ListingsPage { get; set; }
		bool AutoDeleteImagesFromStorage { get; set; }
		bool AutoPackMultiItemOrders { get; set; }
		bool BluetoothScannerMode { get; set; }
		bool ManualEntryMode { get; set; }
		bool RequireDimensionsForSellHound { get; set; }
		bool MarkContainersAsReceivedWhenShelving { get; set; }
		bool RemoveTrackablesFromManifestWhenShelving { get; set; }
		string AmazonS3Prefix { get; set; }
		/// <summary>
		/// These five service values are read-only here, so view models cannot change them through
		/// this interface.
		/// </summary>
		string WebAPIServiceUrl { get; }
		string WebAPIServiceIdentityServerGetToken { get; }
		string SellHoundBaseAddress { get; }
		string WebAPIServiceIdentityServerClientID { get; }
		string WebAPIServiceIdentityServerClientSecret { get; }
		/// <summary>
		/// Holds a culture code such as "es", as the login page's languages carry.
		/// </summary>
		string CurrentCultureCI { get; set; }
		/// <summary>
		/// Gives the local state store shared with the view models.
		/// </summary>
		IAppstate Appstate { get; }
	}
}
