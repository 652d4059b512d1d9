/*
 * Extends the shared presentation contract with flows the phone needs. These are yes/no alerts,
 * modal navigation, pick list and shelving pages opened with the services they use, permission
 * checks and photo capture with the app's own camera. Every member is asynchronous, so callers
 * await each flow before going on.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.Biz.Barcodes;
using Zalvira.App.Mobile.Logging;

namespace Zalvira.App.Mobile
{
	/// <summary>
	/// The phone's presentation: the shared dialogs and navigation plus the modal and scan-page
	/// flows of <see cref="PresentationService"/>.
	/// </summary>
	public interface IPresentationService : IPresentation
	{
		Task<bool> ShowAlertYesNoAsync(string title, string message, string accept, string cancel);
		/// <summary>
		/// By default the view model's page is pushed as it is; wrapWithHeader asks for it inside a
		/// header.
		/// </summary>
		Task NavigateToModalAsync(IViewModel viewModel, bool wrapWithHeader = false);
		Task PopAnyAsync();
		/// <summary>
		/// Opens the pick list editor for items; purgingActiveUnsold exists only on this overload.
		/// </summary>
		Task NavigateToPickListEditViewModelAsync(IEnumerable<Item> items, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, ISettings settings, bool purgingActiveUnsold = false);
		/// <summary>
		/// Opens the same editor from order items rather than items.
		/// </summary>
		Task NavigateToPickListEditViewModelAsync(IEnumerable<OrderItem> orderItems, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, ISettings settings);
		Task NavigateToShelvingByManifestViewModelAsync(IEnumerable<Trackable> trackables, AuctionContainerBarcode containerBarcode, IAuctionServiceClient auctionServiceClient, ISettings settings, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, IScanLog scanLog, IAppstate appstate);
		/// <summary>
		/// The permission is chosen by its type argument: any Xamarin.Essentials platform
		/// permission with a parameterless constructor.
		/// </summary>
		Task<bool> TryCheckRequestPermissionAsync<TPermission>(string failureTitle, string failureMessage) where TPermission : Permissions.BasePlatformPermission, new();
		/// <summary>
		/// Each captured photo comes back as one byte array.
		/// </summary>
		Task<List<byte[]>> TakePhotosWithCustomCameraAsync(string title);
	}
}
