/*
 * Routes the app's dialogs and navigation through one Xamarin.Forms root page. Alerts, action
 * sheets and yes/no prompts call RootPage's Display methods, and view models are matched to pages
 * that are pushed on RootPage.Navigation, either on the stack or modally. Awaitable dialogs, the
 * barcode scanner and the custom camera each push a modal page and await a TaskCompletionSource
 * that the page's events complete. The dialog path completes on a close request, the scanner on an
 * accepted code or on disappearing, and the camera on dismissal. The synchronous dialog members
 * throw NotSupportedException.
 */
using Zalvira.App.Mobile.ViewModels.Picking;
using Zalvira.App.Mobile.ViewModels.Photo;
using Zalvira.App.Mobile.ViewModels.Tracking;
using Zalvira.App.Mobile.Views;
using Zalvira.App.Mobile.Views.Camera;
using Zalvira.App.Mobile.Views.Photo;
using Zalvira.App.Mobile.Views.Picking;
using Zalvira.App.Mobile.Views.Products;
using Zalvira.App.Mobile.Views.Tracking;
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels.Products;
using Zalvira.UI.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.App.Mobile.ViewModels;
using Zalvira.WCF.Core;
using Zalvira.App.Mobile.Logging;
using System.Net;

namespace Zalvira.App.Mobile
{
	/// <summary>
	/// Every member depends on RootPage, which the constructor sets through the null-checked
	/// setter.
	/// </summary>
	public class PresentationService : IPresentationService, IPresentation
    {
		/// <summary>
		/// The scanner page and its completion source are shared between
		/// NavigateToCameraBarcodeScannerAsync and ScannerPage_Disappearing. isDoingCameraScan
		/// keeps this to one scan at a time.
		/// </summary>
		private ZXingScannerPage scannerPage;
		private TaskCompletionSource<string> scanResultCompletionSource;

		private Page _RootPage;
		public Page RootPage
		{
			get { return _RootPage; }
			// Rejecting null here lets every other member use RootPage without its own check, and
			// the constructor fails early with ArgumentNullException.
			set { _RootPage = value ?? throw new ArgumentNullException(nameof(value)); }
		}

		public PresentationService(Page rootPage)
		{
			RootPage = rootPage;
		}

		//Display an action sheet with a Title and buttons
		public Task<string> ShowActionSheetAsync(string title, string cancel, string destruction, params string[] buttons)
		{
			return RootPage.DisplayActionSheet(title, cancel, destruction, buttons);
		}

		//Display a Message dialog with a Title and Message
		public Task ShowAlertAsync(string message)
		{
			return ShowAlertAsync("", message);
		}

		public async Task ShowAlertAsync(string title, string message)
		{
			await RootPage.DisplayAlert(title, message, "OK");
		}

        /// <summary>
        /// Maps an exception to a friendlier title and message. The branches are tested in order
        /// and the first match wins. Most tests search the lowercased ex.ToString(), which includes
        /// inner exceptions and the stack trace, so a wrapped exception can match. For example, a
        /// SocketException whose text contains "timeout" gets the timeout message, because that
        /// branch comes before the socket branch.
        /// </summary>
        public async Task ShowAlertAsync(Exception ex)
        {
            var title = "Error";
            var message = "An error occurred: " + ex.Message;
            var exceptionString = ex.ToString().ToLower();
            // Both sides are lowercased, so the match ignores case. The message is then set to the
            // constant itself, keeping its original casing.
            if (exceptionString.Contains(ServiceClient<object>.ExceptionMessage_ExpiredTokenIncorrectTimezone.ToLower()))
            {
                message = ServiceClient<object>.ExceptionMessage_ExpiredTokenIncorrectTimezone;
            }
            else if (ex is TimeoutException || exceptionString.Contains("timeout"))
            {
                message = "The operation timed out before completion.";
            }
            else if (ex is SocketException socketEx)
            {
                title = "Network Error";
                message = $"A network error occurred: {socketEx.SocketErrorCode}";
            }
            else if (ex is WebException webEx)
            {
                title = "Network Error";
                message = $"A network error occurred: {webEx.Status}.";
            }
            else if (ex.Message.Contains("Optimistic concurrency violation on auction_trackable.")
                || exceptionString.Contains("dbupdateconcurrencyexception"))
            {
                // Reached either by the exact, case-sensitive text in ex.Message or by the type
                // name anywhere in the lowercased full text, so a wrapped
                // DbUpdateConcurrencyException also lands here.
                title = "Concurrency Error";
                message = $"Another user may have made changes to the same entity. Please discard your changes and try again.";
            }
            else if (exceptionString.Contains("faultexception"))
            {
                message = "The server encountered an error.";
            }
            else if (exceptionString.StartsWith("system.exception: could not authenticate"))
            {
                // ToString begins with the exception's full type name, so this matches only when
                // the outermost exception is exactly System.Exception and its message starts with
                // that phrase, in any case.
                title = "Authentication Failed";
                message = $"Please login to continue.";
            }
            // Anything unmatched keeps the title "Error" and the original ex.Message after the
            // generic prefix.
            await ShowAlertAsync(title, message);
        }

        public Task<bool> ShowAlertYesNoAsync(string message, bool yesButtonDefault = false)
		{
			return ShowAlertYesNoAsync("", message, "Yes", "No");
		}

		public Task<bool> ShowAlertYesNoAsync(string title, string message, PresentationAlertIcon image = PresentationAlertIcon.Question, bool yesButtonDefault = false)
		{
			return ShowAlertYesNoAsync(title, message, "Yes", "No");
		}

		public Task<bool> ShowAlertYesNoAsync(string title, string message, string accept, string cancel)
		{
			// DisplayAlert yields true when the accept button is pressed and false for the cancel
			// button.
			return RootPage.DisplayAlert(title, message, accept, cancel);
		}

		public List<string> ShowFileOpen(string title, string filter, bool multiselect)
		{
			throw new NotSupportedException();
		}

		public Task<bool> SaveImageDialog(byte[] imageData)
		{
			throw new NotSupportedException();
		}

		public string ShowTextboxPrompt(string title, string message, string incomingValue)
		{
			throw new NotSupportedException();
		}

		public DialogResult<object> ShowViewModel<TDialogViewModel>(params object[] args) where TDialogViewModel : IDialogViewModel
		{
			throw new NotSupportedException();
		}

		public DialogResult<TResult> ShowViewModel<TViewModel, TResult>(params object[] args) where TViewModel : IDialogViewModel<TResult>
		{
			throw new NotSupportedException();
		}

        /// <summary>
        /// Pushes the dialog modally inside a NavigationPage and starts LoadDataAsync without
        /// awaiting it. The method waits first for loading and then for the close request. A load
        /// fault is therefore thrown before any result is awaited, and it arrives as the load
        /// task's AggregateException. The finally block pops the top page whether the dialog
        /// returned a result, was canceled or failed to load.
        /// </summary>
        public async Task<DialogResult<TResult>> ShowViewModelAsync<TResult>(IDialogViewModel<TResult> viewModel, IViewModel owner = null)
        {
            var tcsDialog = new TaskCompletionSource<DialogResult<TResult>>();
            var tcsLoad = new TaskCompletionSource<object>();
            viewModel.DialogCloseRequest += (sender, e) => { tcsDialog.TrySetResult(e); if (e.WasCanceled) tcsLoad.TrySetResult(null); };    // Handle cancel here to avoid awaiting LoadDataAsync

            // The close handler is attached before this push, so a close request raised while the
            // page opens or loads is not lost.
            await NavigateToModalAsync(viewModel, true);
            viewModel.LoadDataAsync().ContinueWith(prevTask => { if (prevTask.IsFaulted) tcsLoad.TrySetException(prevTask.Exception); else tcsLoad.TrySetResult(null); });
            DialogResult<TResult> result = default;

            try
            {
                await tcsLoad.Task;
                result = await tcsDialog.Task;
                return result;
            }
            finally
            {
                // PopAnyAsync pops the modal stack first, which removes this dialog as long as no
                // other modal page was pushed over it.
                await PopAnyAsync();
            }
        }

        /// <summary>
        /// Only one scan may run at once; a second call while one is open throws. Returns null when
        /// camera permission is denied or when the scanner page disappears without an accepted
        /// code. Otherwise it returns the first code that acceptBarcode approves. Rejected codes
        /// leave the scanner running.
        /// </summary>
        public async Task<string> NavigateToCameraBarcodeScannerAsync(Func<string, bool> acceptBarcode)
		{
			lock (cameraScanLock) {
				if (isDoingCameraScan) {
					throw new InvalidOperationException("Cannot start another camera barcode scanner because another is currently open.");
				} else {
					isDoingCameraScan = true;
				}
			}

			try {
				var cameraAccessIsGranted = await PhotoTaker.TryCheckRequestPermissionAsync<Permissions.Camera>(RootPage,
					failureTitle: "Camera access denied",
					failureMessage: "Cannot scan barcodes without access to the camera.");
				if (!cameraAccessIsGranted) {
					return null;
				}

				// TryHarder trades scanning speed for more thorough decoding of each frame.
				var options = new MobileBarcodeScanningOptions
				{
					TryHarder = true
				};
				scannerPage = new ZXingScannerPage(options);
				scannerPage.OnScanResult += (scanResult) => {
					if (acceptBarcode(scanResult.Text)) {
						scannerPage.IsScanning = false;
						scanResultCompletionSource.SetResult(scanResult.Text);
					}
				};
				scannerPage.Disappearing += ScannerPage_Disappearing;
				// The completion source is created before the push, so it exists by the time the
				// scanner can report a result.
				scanResultCompletionSource = new TaskCompletionSource<string>();
				await RootPage.Navigation.PushModalAsync(scannerPage);
				var scanResultText = await scanResultCompletionSource.Task;
				// A null result comes from ScannerPage_Disappearing, meaning the page has already
				// left, so only an accepted code needs an explicit pop. That pop raises
				// Disappearing again, and its TrySetResult then has no effect.
				if (scanResultText != null) {
					await RootPage.Navigation.PopModalAsync(true);
				}
				scannerPage = null;
				return scanResultText;
			}
			finally {
				// Cleared in finally so that a permission failure, navigation error or canceled
				// scan still allows the next scan to start.
				isDoingCameraScan = false;
			}
		}

		private void ScannerPage_Disappearing(object sender, EventArgs e)
		{
			// Stops the camera and completes a pending scan with null, for example when the user
			// backs out of the scanner.
			scannerPage.IsScanning = false;
			scanResultCompletionSource.TrySetResult(null);
		}

		private object cameraScanLock = new object();
		private bool isDoingCameraScan;

		//Pushes (navigates to) the page associated with the Given View Model argument, e.g. LoginViewModel to LoginPage.
		//1. Query the TypedDictionary to get the associated Page for the given ViewModel.
		//2. Associate the page and View model to keep the UI updated.
		public async Task NavigateToAsync(IViewModel viewModel)
		{
			// Binds the view model to a new page and pushes it on the normal navigation stack, not
			// modally.
			if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));

			Page nextPage = GetPageForViewModel(viewModel);

			nextPage.BindingContext = viewModel;

			await RootPage.Navigation.PushAsync(nextPage);
		}
        
		public void ShowBrowser(Uri uri)
        {
			// The OpenAsync task is not awaited, so this returns without waiting for the browser
			// to open.
			Browser.OpenAsync(uri.AbsoluteUri);
        }

		//Pushes the page associated with the View model modally, optionally wrapped in a NavigationPage, and associates the View model with it.
		public async Task NavigateToModalAsync(IViewModel viewModel, bool wrapWithHeader = false)
		{
			if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));

			Page nextPage = GetPageForViewModel(viewModel);

			nextPage.BindingContext = viewModel;

			// Wrapping in a NavigationPage gives the modal page a navigation bar and its own
			// stack.
			Page modalPage = wrapWithHeader ? new NavigationPage(nextPage) : nextPage;
			await RootPage.Navigation.PushModalAsync(modalPage);
		}

		/// <summary>
		/// Does nothing when there is no modal page and only the root remains, because the count
		/// must exceed one before PopAsync runs.
		/// </summary>
		public async Task PopAnyAsync()
		{
			if (RootPage.Navigation.ModalStack.Count > 0)
				await RootPage.Navigation.PopModalAsync();
			else if (RootPage.Navigation.NavigationStack.Count > 1)
				await RootPage.Navigation.PopAsync();
		}

		//Building a Typed-Dictionary to link the ViewModels names to the Pages.
		private Page GetPageForViewModel(IViewModel viewModel)
		{
			//Add Pages for the new ViewModels here----.
			var pageDict = new Dictionary<Type, Func<Page>>
			{ { typeof(DirectLinkPhotoViewModel), () => new DirectLinkPhotoPage() },
				{ typeof(StandalonePhotoViewModel), () => new StandalonePhotoPage((StandalonePhotoViewModel)viewModel) },
				{ typeof(SellHoundStandalonePhotoViewModel), () => new SellHoundStandalonePhotoPage((SellHoundStandalonePhotoViewModel)viewModel) },
				{ typeof(LoginViewModel), () => new LoginPage() },
				{ typeof(OrderPickListOptionsViewModel), () => new OrderPickListOptionsPage()},
				{ typeof(ActiveUnsoldItemsPickListOptionsViewModel), () => new ActiveUnsoldItemsPickListOptionsPage()},
				{ typeof(CustomPickListViewModel), () => new CustomPickListPage()},
				{ typeof(PickListEditViewModel), () => new PickListEditPage()},
				{ typeof(LocationSelectionViewModel), () => new LocationSelectionPage()},
				{ typeof(OrderMarketplacesSelectionViewModel), () => new LocationSelectionPage()},
				{ typeof(OrderPaymentDateSelectionViewModel), () => new OrderPaymentDateSelectionPage()},
				{ typeof(ProductEditViewModel), () => new ProductEditPage()},
				{ typeof(ShelvingViewModel), () => new ShelvingPage()},
				{ typeof(TrackableDetailsViewModel), () => new TrackableDetailsPage()},
				{ typeof(ShelvingAuditViewModel), () => new ShelvingAuditPage()},
				{ typeof(PackOrdersViewModel), () => new PackOrdersPage()},
				{ typeof(PhotographyViewModel), () => new PhotographyPage()},
				{ typeof(SellHoundScanViewModel), () => new SellHoundScanPage()},
				{ typeof(ShelvingByManifestViewModel), () => new ShelvingByManifestPage()},
				{ typeof(ManifestViewModel), () => new ManifestContentPage()},

			};

			// The dictionary is rebuilt on every call, and its values are factories, so only the
			// matched page is constructed. Some factories pass the view model to the page's
			// constructor. Matching uses IsInstanceOfType, so a derived view model also matches
			// its base type's entry. Both location and marketplace selection share
			// LocationSelectionPage.
			if (pageDict.Where(a => a.Key.IsInstanceOfType(viewModel)).Count() == 0)
				throw new Exception($"No page is associated with view model of type {viewModel.GetType()}");

			// Single throws InvalidOperationException if the view model matches more than one key,
			// for example a type listed alongside its own base type.
			return pageDict.Where(a => a.Key.IsInstanceOfType(viewModel)).Single().Value();
		}

		public async Task NavigateToPickListEditViewModelAsync(IEnumerable<Item> items, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, ISettings settings, bool purgingActiveUnsold = false)
        {
			var viewModel = new PickListEditViewModel(items, this, auctionServiceClient, soundPlayer, barcodeReader, settings, purgingActiveUnsold);
            await NavigateToModalAsync(viewModel, true);
			// The page is shown before LoadAsync runs, so it is visible while loading. A load
			// exception reaches the caller with the page still open.
			await viewModel.LoadAsync();
        }

        public async Task NavigateToPickListEditViewModelAsync(IEnumerable<OrderItem> orderItems, Zalvira.WCF.Auction.IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, ISettings settings)
        {
            var viewModel = new PickListEditViewModel(orderItems, this, auctionServiceClient, soundPlayer, barcodeReader, settings);
            await NavigateToModalAsync(viewModel, true);
            await viewModel.LoadAsync();
        }

        public async Task NavigateToShelvingByManifestViewModelAsync(IEnumerable<Trackable> trackables, AuctionContainerBarcode containerBarcode, Zalvira.WCF.Auction.IAuctionServiceClient auctionServiceClient, ISettings settings, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, IScanLog scanLog, IAppstate appstate)
        {
            var viewModel = new ManifestViewModel(trackables, containerBarcode, auctionServiceClient, settings, soundPlayer, barcodeReader, this, scanLog, appstate);
            await NavigateToModalAsync(viewModel, true);
            // As with the pick list, a failed LoadDataAsync leaves the manifest page on the modal
            // stack.
            await viewModel.LoadDataAsync();
        }

        public Task<bool> TryCheckRequestPermissionAsync<TPermission>(string failureTitle, string failureMessage) where TPermission : Permissions.BasePlatformPermission, new()
        {
            return PhotoTaker.TryCheckRequestPermissionAsync<TPermission>(RootPage, failureTitle, failureMessage);
        }

        /// <summary>
        /// Collects every PhotoTaken image in order and returns the list when the camera page
        /// reports Dismissed. The list is empty if no photo was taken. This method does not pop the
        /// camera page.
        /// </summary>
        public async Task<List<byte[]>> TakePhotosWithCustomCameraAsync(string title)
        {
            var cameraPage = new CameraPage(title);
            var images = new List<byte[]>();
            cameraPage.CameraView.PhotoTaken += (sender, e) => images.Add(e.ImageData);

            var tcs = new TaskCompletionSource<List<byte[]>>();
            cameraPage.Dismissed += (sender, e) => tcs.TrySetResult(images);

            // The handlers and completion source are set up before this check, but the page is
            // only pushed after it passes.
            if (RootPage.Navigation == null) throw new InvalidOperationException($"{nameof(RootPage.Navigation)} is null.");
            await RootPage.Navigation.PushModalAsync(cameraPage);

            return await tcs.Task;
        }
    }
}
