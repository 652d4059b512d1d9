/*
 * This view model drives a photo-capture screen that sorts a product's images into six typed
 * collections (cover, back, tag, detail, blemish and dimension photos) and gathers condition,
 * department, description, measurements and a shipping box for a submission job. Loading fills
 * account defaults, the shipping box list and the product's existing images. After that, each add
 * command records the pending photo type in PhotoTypeToStore and launches the camera. The photo
 * taker returns captured photos through AddImage or AddImageAsync. These route each photo by type
 * and recompute the alert and visibility flags that enable Submit. Cleanup disposes images, clears
 * the collections and unregisters the resume handler; both the back-button path and the submission
 * job can call it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using MoreLinq;

using Zalvira.UI;
using Zalvira.UI.Commands;
using static Zalvira.UI.ViewModels.ViewModel;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.Biz.Barcodes;

using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Photo
{
	/// <summary>
	/// Image collections are bound to the UI, and their counts drive the alert flags, the
	/// visibility flags and the row heights. The three alert flags for cover, back and tag photos
	/// gate the Submit command.
	/// </summary>
	public class SellHoundStandalonePhotoViewModel : ViewModelBase
	{
		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly IPresentationService presentationService;
		private readonly ISettings settings;
		/// <summary>
		/// Built in the constructor with AddImage and AddImageAsync as callbacks, so every photo it
		/// captures flows back into this view model's collections.
		/// </summary>
		private readonly Zalvira.UI.Auction.Models.IPhotoTaker photoTaker;
		/// <summary>
		/// Supplied by the caller and never invoked here; it is only passed through to the
		/// submission job.
		/// </summary>
		private readonly Action<PhotosUploadJob> handleNewPhotosUploadJob;
		/// <summary>
		/// Receives the job once submission starts, so the caller decides what happens to it after
		/// this screen is popped.
		/// </summary>
		private readonly Action<SellHoundSubmissionJob> handleSellHoundSubmissionJob;
		/// <summary>
		/// Submission is refused when cover, back, detail, tag and blemish photos together exceed
		/// this cap. For example, 3 + 3 + 2 + 2 + 3 = 13 is blocked with an alert asking the user
		/// to delete some.
		/// </summary>
		private const int MaxImageCount = 12;

		private IEnumerable<string> _ConditionOptions;
		private string _Condition;
		private bool _ConditionSelectionVisible;
		private IEnumerable<string> _DepartmentOptions;
		private string _Department;
		private int _CoverCollectionHeight;
		private int _BackCollectionHeight;
		private int _DetailCollectionHeight;
		private int _TagCollectionHeight;
		private int _BlemishCollectionHeight;
		private int _DimensionsCollectionHeight;
		/// <summary>
		/// The three required alerts start out true, so Submit stays disabled until a cover, a back
		/// and a tag photo exist.
		/// </summary>
		private bool _CoverAlertVisible = true;
		private bool _BackAlertVisible = true;
		private bool _TagAlertVisible = true;
		private bool _DetailCollectionVisible;
		private bool _BlemishCollectionVisible;
		private bool _DimensionsCollectionVisible;
		private bool _DimensionsAlertVisible = true;
		private string _DescriptionText;
		/// <summary>
		/// Stays false until a submit attempt fails on condition or dimensions. While it is false
		/// every validator returns Success, so the form shows no errors before the first failed
		/// submit.
		/// </summary>
		private bool ShowValidation;
		private decimal _UnitWeight;
		private decimal _UnitLength;
		private decimal _UnitWidth;
		private decimal _UnitHeight;
		private decimal _PackagePadding;
		/// <summary>
		/// The full box list from the service. ShippingBoxOptions holds the subset that fits the
		/// current dimensions and padding.
		/// </summary>
		private IReadOnlyList<ShippingBox> shippingBoxes;
		private IReadOnlyList<ShippingBox> _ShippingBoxOptions;
		private ShippingBox _SelectedShippingBox;

		public override string Title => "SellHound Photos";
		/// <summary>
		/// The type assigned to incoming photos that arrive as PhotoType.Unknown, and the type the
		/// post-resume check asks for. Each camera launch sets it first.
		/// </summary>
		public PhotoType PhotoTypeToStore { get; set; }
		/// <summary>
		/// The list is built on first access and the same instance is reused afterwards.
		/// </summary>
		public IEnumerable<string> ConditionOptions { get { if (_ConditionOptions == null) { List<string> list = new List<string>() { "Pre-owned", "New" }; _ConditionOptions = list; } return _ConditionOptions; } }
		[CustomValidation(typeof(SellHoundStandalonePhotoViewModel), nameof(ValidateCondition))]
		public string Condition { get { return _Condition; } set { SetProperty(ref _Condition, value); } }
		/// <summary>
		/// The cast means the validation context must carry this view model as its object instance.
		/// An empty condition is reported only after ShowValidation has been switched on.
		/// </summary>
		public static ValidationResult ValidateCondition(string value, ValidationContext validationContext)
		{
			SellHoundStandalonePhotoViewModel vm = (SellHoundStandalonePhotoViewModel)validationContext.ObjectInstance;
			if (vm.ShowValidation && string.IsNullOrEmpty(value))
				return new ValidationResult("Condition must be provided!");
			return ValidationResult.Success;
		}
		public bool ConditionSelectionVisible { get { return _ConditionSelectionVisible; } set { SetProperty(ref _ConditionSelectionVisible, value); } }
		public IEnumerable<string> DepartmentOptions { get { if (_DepartmentOptions == null) { List<string> list = new List<string>() { "male", "female", "boys", "girls" }; _DepartmentOptions = list; } return _DepartmentOptions; } }
		public string Department { get { return _Department; } set { SetProperty(ref _Department, value); } }
		/// <summary>
		/// True only when the setting requires dimensions and at least one of weight, height,
		/// length or width is zero or negative. For example, weight 2 with height 0 gives true,
		/// which blocks submission.
		/// </summary>
		public bool RequireMissingDimensions => settings.RequireDimensionsForSellHound
			&& (UnitWeight <= 0 || UnitHeight <= 0 || UnitLength <= 0 || UnitWidth <= 0);
		public bool UseS3 { get; private set; }
		/// <summary>
		/// Row height used for collection sizing. Most collections are RowHeight times their count,
		/// so three back photos give 600, while the cover collection is 200 for exactly one image
		/// and 0 otherwise.
		/// </summary>
		private int _RowHeight = 200;
		public int RowHeight => _RowHeight;
		public int CoverCollectionHeight { get { return _CoverCollectionHeight; } set { SetProperty(ref _CoverCollectionHeight, value); } }
		public int BackCollectionHeight { get { return _BackCollectionHeight; } set { SetProperty(ref _BackCollectionHeight, value); } }
		public int DetailCollectionHeight { get { return _DetailCollectionHeight; } set { SetProperty(ref _DetailCollectionHeight, value); } }
		public int TagCollectionHeight { get { return _TagCollectionHeight; } set { SetProperty(ref _TagCollectionHeight, value); } }
		public int BlemishCollectionHeight { get { return _BlemishCollectionHeight; } set { SetProperty(ref _BlemishCollectionHeight, value); } }
		public int DimensionsCollectionHeight { get { return _DimensionsCollectionHeight; } set { SetProperty(ref _DimensionsCollectionHeight, value); } }

		public bool CoverAlertVisible { get { return _CoverAlertVisible; } set { SetProperty(ref _CoverAlertVisible, value); } }
		public bool BackAlertVisible { get { return _BackAlertVisible; } set { SetProperty(ref _BackAlertVisible, value); } }
		public bool TagAlertVisible { get { return _TagAlertVisible; } set { SetProperty(ref _TagAlertVisible, value); } }
		public bool DimensionsAlertVisible => DimensionsImages.Count > 1;
		public bool DetailCollectionVisible { get { return _DetailCollectionVisible; } set { SetProperty(ref _DetailCollectionVisible, value); } }
		public bool BlemishCollectionVisible { get { return _BlemishCollectionVisible; } set { SetProperty(ref _BlemishCollectionVisible, value); } }
		public bool DimensionsCollectionVisible { get { return _DimensionsCollectionVisible; } set { SetProperty(ref _DimensionsCollectionVisible, value); } }

		public ObservableCollection<ProductImageViewModel> CoverImages { get; } = new ObservableCollection<ProductImageViewModel>();
		public ObservableCollection<ProductImageViewModel> BackImages { get; } = new ObservableCollection<ProductImageViewModel>();
		public ObservableCollection<ProductImageViewModel> TagImages { get; } = new ObservableCollection<ProductImageViewModel>();
		public ObservableCollection<ProductImageViewModel> DetailImages { get; } = new ObservableCollection<ProductImageViewModel>();
		public ObservableCollection<ProductImageViewModel> BlemishImages { get; } = new ObservableCollection<ProductImageViewModel>();
		public ObservableCollection<ProductImageViewModel> DimensionsImages { get; } = new ObservableCollection<ProductImageViewModel>();
		public string DescriptionText { get { return _DescriptionText; } set { SetProperty(ref _DescriptionText, value); } }

		[CustomValidation(typeof(SellHoundStandalonePhotoViewModel), nameof(ValidateUnitWeight))]
		public decimal UnitWeight { get { return _UnitWeight; } set { SetPropertyAndValidate(ref _UnitWeight, value); } }
		/// <summary>
		/// Setters call SetPropertyAndValidate, so this runs on every change but reports only once
		/// ShowValidation is on. A value of 0 gives the zero message, 150 gives the over-100
		/// warning (still returned as a failed result), and 50 passes.
		/// </summary>
		public static ValidationResult ValidateUnitWeight(decimal value, ValidationContext validationContext)
		{
			SellHoundStandalonePhotoViewModel vm = (SellHoundStandalonePhotoViewModel)validationContext.ObjectInstance;
			if (vm.ShowValidation && value < 0.01m)
				return new ValidationResult("Unit weight cannot be zero");
			if (vm.ShowValidation && value > 100m)
				return new ValidationResult("Warning: Larger than normal value. Did you mean to put a weight larger than 100 lbs?");
			return ValidationResult.Success;
		}
		[CustomValidation(typeof(SellHoundStandalonePhotoViewModel), nameof(ValidateUnitLength))]
		public decimal UnitLength { get { return _UnitLength; } set { SetPropertyAndValidate(ref _UnitLength, value); } }
		/// <summary>
		/// Applies the same two thresholds as the weight check, with the message worded for inches.
		/// </summary>
		public static ValidationResult ValidateUnitLength(decimal value, ValidationContext validationContext)
		{
			SellHoundStandalonePhotoViewModel vm = (SellHoundStandalonePhotoViewModel)validationContext.ObjectInstance;
			if (vm.ShowValidation && value < 0.01m)
				return new ValidationResult("Unit length cannot be zero");
			if (vm.ShowValidation && value > 100m)
				return new ValidationResult("Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");
			return ValidationResult.Success;
		}
		[CustomValidation(typeof(SellHoundStandalonePhotoViewModel), nameof(ValidateUnitWidth))]
		public decimal UnitWidth { get { return _UnitWidth; } set { SetPropertyAndValidate(ref _UnitWidth, value); } }
		/// <summary>
		/// Applies the same 0.01 to 100 bounds as the length check.
		/// </summary>
		public static ValidationResult ValidateUnitWidth(decimal value, ValidationContext validationContext)
		{
			SellHoundStandalonePhotoViewModel vm = (SellHoundStandalonePhotoViewModel)validationContext.ObjectInstance;
			if (vm.ShowValidation && value < 0.01m)
				return new ValidationResult("Unit width cannot be zero");
			if (vm.ShowValidation && value > 100m)
				return new ValidationResult("Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");
			return ValidationResult.Success;
		}
		[CustomValidation(typeof(SellHoundStandalonePhotoViewModel), nameof(ValidateUnitHeight))]
		public decimal UnitHeight { get { return _UnitHeight; } set { SetPropertyAndValidate(ref _UnitHeight, value); } }
		/// <summary>
		/// Applies the same 0.01 to 100 bounds as the length check.
		/// </summary>
		public static ValidationResult ValidateUnitHeight(decimal value, ValidationContext validationContext)
		{
			SellHoundStandalonePhotoViewModel vm = (SellHoundStandalonePhotoViewModel)validationContext.ObjectInstance;
			if (vm.ShowValidation && value < 0.01m)
				return new ValidationResult("Unit height cannot be zero");
			if (vm.ShowValidation && value > 100m)
				return new ValidationResult("Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");
			return ValidationResult.Success;
		}
		/// <summary>
		/// Padding has no validator, but a change to it refreshes the shipping box options through
		/// the handler wired in the constructor.
		/// </summary>
		public decimal PackagePadding { get { return _PackagePadding; } set { SetPropertyAndValidate(ref _PackagePadding, value); } }
		public IReadOnlyList<ShippingBox> ShippingBoxOptions { get { return _ShippingBoxOptions; } private set { SetProperty(ref _ShippingBoxOptions, value); } }
		public ShippingBox SelectedShippingBox
		{
			get => _SelectedShippingBox;
			set
			{
				// A box with zero volume is stored as no selection. A null value stays null,
				// because null?.Volume == 0 evaluates to false.
				if (value?.Volume == 0) value = null;
				SetProperty(ref _SelectedShippingBox, value);
			}
		}

		/// <summary>
		/// Set to true at the end of the constructor and cleared by Cleanup.
		/// </summary>
		public bool StandaloneModelIsEnabled { get; set; }
		public AuctionItemBarcode Barcode { get; }
		public Product Product { get; private set; }
		public AsyncCommand ReplaceCoverCommand { get; }
		public AsyncCommand AddBackCommand { get; }
		public AsyncCommand AddTagCommand { get; }
		public AsyncCommand AddDetailCommand { get; }
		public AsyncCommand AddBlemishCommand { get; }
		public AsyncCommand AddDimensionCommand { get; }
		public AsyncCommand SubmitCommand { get; }
		public AsyncCommand ShowImageDetailsCommand { get; }

		/// <summary>
		/// Every dependency except the barcode is null-checked, so Barcode may be null. Each add
		/// command is disabled while the view model is busy.
		/// </summary>
		public SellHoundStandalonePhotoViewModel
		(
			AuctionItemBarcode barcode,
			Product product,
			IAuctionServiceClient auctionServiceClient,
			IPresentationService presentationService,
			ISettings settings,
			Action<PhotosUploadJob> handleNewPhotosUploadJob,
			Action<SellHoundSubmissionJob> handleSellHoundSubmissionJob
		)
		{
			Barcode = barcode;
			Product = product ?? throw new ArgumentNullException(nameof(product));
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
			this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
			this.handleNewPhotosUploadJob = handleNewPhotosUploadJob ?? throw new ArgumentNullException(nameof(handleNewPhotosUploadJob));
			this.handleSellHoundSubmissionJob = handleSellHoundSubmissionJob ?? throw new ArgumentNullException(nameof(handleSellHoundSubmissionJob));
			// Passing both add methods lets the photo taker deliver either raw bytes or a stream,
			// and both land in the same typed collections.
			photoTaker = new PhotoTaker(presentationService, settings, AddImage, AddImageAsync);
			// With the system camera, HandlePostResume runs after the app resumes and asks the
			// photo taker for photos of the pending type. Cleanup unregisters it under the same
			// App.IsInitialized condition.
			if (settings.UseSystemCamera && App.IsInitialized)
				DependencyService.Get<IMessage>().RegisterOnPostResumeHandler(HandlePostResume);
			ReplaceCoverCommand = new AsyncCommand(() => AddCommandExecuteAsync(PhotoType.CoverPhoto), () => !IsBusy);
			AddBackCommand = new AsyncCommand(() => AddCommandExecuteAsync(PhotoType.BackPhoto), () => !IsBusy);
			AddTagCommand = new AsyncCommand(() => AddCommandExecuteAsync(PhotoType.TagPhoto), () => !IsBusy);
			AddDetailCommand = new AsyncCommand(() => AddCommandExecuteAsync(PhotoType.ItemDetailPhoto), () => !IsBusy);
			AddBlemishCommand = new AsyncCommand(() => AddCommandExecuteAsync(PhotoType.Blemish), () => !IsBusy);
			AddDimensionCommand = new AsyncCommand(() => AddCommandExecuteAsync(PhotoType.DimensionPhoto), () => !IsBusy);
			// Submit can run only when the view model is idle and none of the three required-photo
			// alerts is showing.
			SubmitCommand = new AsyncCommand(SubmitCommandExecuteAsync, () => !IsBusy && !CoverAlertVisible && !BackAlertVisible && !TagAlertVisible);
			// The per-image menu is disabled while either this view model or that particular image
			// is busy.
			ShowImageDetailsCommand = AsyncCommand.Create<ProductImageViewModel>(ShowImageDetailsCommandExecuteAsync, vm => !IsBusy && !vm.IsBusy);
			// Width, height, length and padding feed the box filter, so changing any of them
			// re-filters the boxes. Weight is not part of the filter and is not wired here.
			PropertyBinding.SetHandler(this, nameof(UnitWidth), RefreshShippingBoxOptions);
			PropertyBinding.SetHandler(this, nameof(UnitHeight), RefreshShippingBoxOptions);
			PropertyBinding.SetHandler(this, nameof(UnitLength), RefreshShippingBoxOptions);
			PropertyBinding.SetHandler(this, nameof(PackagePadding), RefreshShippingBoxOptions);
			// The CanExecute check reads these four properties, so their change notifications must
			// re-raise CanExecuteChanged or the Submit button would not enable or disable as
			// photos are added or removed.
			foreach (var name in new[] { nameof(IsBusy), nameof(CoverAlertVisible), nameof(BackAlertVisible), nameof(TagAlertVisible) })
				PropertyBinding.SetHandler(this, name, SubmitCommand.RaiseCanExecuteChange);
			StandaloneModelIsEnabled = true;
		}

		/// <summary>
		/// While busy, it returns false without asking the user. Otherwise the user's answer is
		/// returned, and a "Yes" first disposes and clears everything through Cleanup.
		/// </summary>
		internal async Task<bool> HandleBackButtonPressedAsync()
		{
			if (IsBusy) return false;
			var result = await presentationService.ShowAlertYesNoAsync("Discard changes?", null, "Yes", "No");
			if (result) Cleanup();
			return result;
		}

		/// <summary>
		/// Runs under BusyHold, so every command is disabled during loading. Any failure is logged
		/// and replaced by a generic exception that does not carry the original as its inner
		/// exception.
		/// </summary>
		public async Task LoadSellHoundProductDataAsync()
		{
			try
			{
				using (new BusyHold(this))
				{
					AuctionAccountSettings accountSettings = await auctionServiceClient.GetAccountSettingsAsync(true);
					// An empty default key or the literal "No Default" leaves the condition for
					// the user to pick. Any other key is applied directly and the picker is
					// hidden.
					if (string.IsNullOrEmpty(accountSettings.Listing_SellHoundDefaultConditionKey)
						|| accountSettings.Listing_SellHoundDefaultConditionKey == "No Default")
					{
						ConditionSelectionVisible = true;
					}
					else
					{
						ConditionSelectionVisible = false;
						Condition = accountSettings.Listing_SellHoundDefaultConditionKey;
					}

					// The box list must be loaded before the refresh, because the refresh filters
					// this list.
					this.shippingBoxes = await auctionServiceClient.GetShippingBoxesAsync(true);
					RefreshShippingBoxOptions();

					// Images load concurrently, and each one is added as its own load finishes.
					// Collection order therefore follows completion order rather than the
					// product's image order, and images whose type matches no case are dropped.
					await Task.WhenAll(Product.Images.Value.Select(async pi =>
					{
						ProductImageViewModel pivm = new ProductImageViewModel(auctionServiceClient);
						// The second argument is true when the image has no URL.
						await pivm.LoadExistingImageAsync(pi, string.IsNullOrEmpty(pi.ImageUrl));
						switch (pivm.ProductImage.PhotoType)
						{
							case PhotoType.CoverPhoto:
								CoverImages.Add(pivm);
								break;
							case PhotoType.BackPhoto:
								BackImages.Add(pivm);
								break;
							case PhotoType.TagPhoto:
								TagImages.Add(pivm);
								break;
							case PhotoType.ItemDetailPhoto:
								DetailImages.Add(pivm);
								break;
							case PhotoType.Blemish:
								BlemishImages.Add(pivm);
								break;
							case PhotoType.DimensionPhoto:
								DimensionsImages.Add(pivm);
								break;
						}
					}));

					DetailCollectionVisible = DetailImages.Count > 0;
					BlemishCollectionVisible = BlemishImages.Count > 0;
					DimensionsCollectionVisible = DimensionsImages.Count > 0;
					// The cover collection gets one row only when exactly one cover is present;
					// the other collections get one row per image.
					CoverCollectionHeight = CoverImages.Count == 1 ? RowHeight : 0;
					BackCollectionHeight = RowHeight * BackImages.Count;
					DetailCollectionHeight = RowHeight * DetailImages.Count;
					TagCollectionHeight = RowHeight * TagImages.Count;
					BlemishCollectionHeight = RowHeight * BlemishImages.Count;
				}
			}
			catch (Exception x)
			{
				Logger.LogException(x);
				throw new Exception("Loading Error");
			}
		}

		/// <summary>
		/// The camera opens only when a cover, back or tag photo is missing, and it always opens
		/// for a cover, even if only the back or tag photo is missing. The alert flags are then
		/// recomputed from whatever the collections hold.
		/// </summary>
		public async Task CaptureInitialPhotosAsync()
		{
			try
			{
				using (new BusyHold(this))
				{
					if (CoverImages.Count == 0 || BackImages.Count == 0 || TagImages.Count == 0)
					{
						PhotoTypeToStore = PhotoType.CoverPhoto;
						await photoTaker.LaunchCamera($"{Product.Title} - Cover Photo");
					}

					CoverAlertVisible = CoverImages.Count > 0 ? false : true;
					BackAlertVisible = BackImages.Count > 0 ? false : true;
					TagAlertVisible = TagImages.Count > 0 ? false : true;
				}
			}
			catch (Exception x)
			{
				Logger.LogException(x);
				throw new Exception("Initial Image Capture");
			}
		}

		/// <summary>
		/// This handler is async void and nothing awaits it, so every failure is caught here and
		/// shown as an alert instead of escaping.
		/// </summary>
		private async void HandlePostResume()
		{
			try
			{
				using (new BusyHold(this))
				{
					await photoTaker.CheckForSellHoundPhotos(PhotoTypeToStore);
				}
			}
			catch (Exception x)
			{
				Logger.LogException(x);
				await presentationService.ShowAlertAsync("An error has occurred while refreshing the images. If this error persists please contact Belrifen Support!");
			}
		}

		/// <summary>
		/// PhotoTypeToStore is set before each launch, so untyped photos and the post-resume check
		/// land in the collection the user chose. Types other than the six listed do nothing.
		/// </summary>
		private async Task AddCommandExecuteAsync(PhotoType context)
		{
			switch (context)
			{
				case PhotoType.CoverPhoto:
					PhotoTypeToStore = PhotoType.CoverPhoto;
					// The cover is released and cleared before the camera opens, so cancelling
					// the camera leaves no cover and shows the cover alert.
					foreach (var image in CoverImages)
						image.Dispose();
					CoverImages.Clear();
					CoverCollectionHeight = 0;
					CoverAlertVisible = true;
					await photoTaker.LaunchCamera($"{Product.Title} - Cover Photo");
					break;
				case PhotoType.BackPhoto:
					PhotoTypeToStore = PhotoType.BackPhoto;
					await photoTaker.LaunchCamera($"{Product.Title} - Back Photo");
					break;
				case PhotoType.TagPhoto:
					PhotoTypeToStore = PhotoType.TagPhoto;
					await photoTaker.LaunchCamera($"{Product.Title} - Tag Photo");
					break;
				case PhotoType.ItemDetailPhoto:
					PhotoTypeToStore = PhotoType.ItemDetailPhoto;
					await photoTaker.LaunchCamera($"{Product.Title} - Detail Photo");
					break;
				case PhotoType.Blemish:
					PhotoTypeToStore = PhotoType.Blemish;
					await photoTaker.LaunchCamera($"{Product.Title} - Blemish Photo");
					break;
				case PhotoType.DimensionPhoto:
					PhotoTypeToStore = PhotoType.DimensionPhoto;
					await photoTaker.LaunchCamera($"{Product.Title} - Dimension Photo");
					break;
			}
		}

		/// <summary>
		/// The checks run in order: required photos, then condition and dimensions, then the photo
		/// cap, then confirmation of a resubmit for a queued or assigned item. Any failed check
		/// returns before the page is popped.
		/// </summary>
		private async Task SubmitCommandExecuteAsync()
		{
			using (new BusyHold(this))
			{
				if (CoverAlertVisible || BackAlertVisible || TagAlertVisible)
				{
					await presentationService.ShowAlertAsync("Please capture each of the required photos before submitting to SellHound!");
					return;
				}
				else if (string.IsNullOrEmpty(Condition) || RequireMissingDimensions)
				{
					// Switching validation on before ValidateProperties makes the validators
					// report the empty condition and bad dimensions they have been ignoring until
					// now.
					ShowValidation = true;
					ValidateProperties();
					await presentationService.ShowAlertAsync($"Please ensure all required fields for SellHound submission have been provided!");
					return;
				}

				int totalPhotoCount = CoverImages.Count + BackImages.Count + DetailImages.Count + TagImages.Count + BlemishImages.Count;
				if (totalPhotoCount > MaxImageCount)
				{
					await presentationService.ShowAlertAsync($"Only {MaxImageCount} photos may be submitted. You currently have {totalPhotoCount} photos, please delete the photos of your choice and resubmit.");
					return;
				}

				// Only the Queued and Assigned statuses ask for confirmation; any other status
				// submits without asking.
				if (Product.SellHoundStatus == SellHoundStatus.Queued || Product.SellHoundStatus == SellHoundStatus.Assigned)
				{
					bool result = await presentationService.ShowAlertYesNoAsync("This item has already been submitted to SellHound! Are you sure you want to resubmit?", false);
					if (!result)
						return;
				}

				try
				{
					var detailImages = TagImages;

					if (DimensionsImages.Count > 0 && !detailImages.Contains(DimensionsImages.First()))
					{
						detailImages.Add(DimensionsImages.First());
					}

					// Cleanup is handed to the job rather than called here, so the image view
					// models are not disposed when submission starts.
					SellHoundSubmissionJob job = SellHoundSubmissionJob.StartNew(auctionServiceClient, Product,
							Barcode, UnitWeight, UnitLength, UnitWidth, UnitHeight, PackagePadding,
							SelectedShippingBox, CoverImages, BackImages, detailImages,
							DetailImages, BlemishImages, Condition, Department, DescriptionText, handleNewPhotosUploadJob, Cleanup);
					handleSellHoundSubmissionJob(job);
				}
				finally
				{
					// The page is popped even if starting the job throws, and the exception still
					// propagates after the pop.
					await presentationService.PopAnyAsync();
				}
			}
		}

		/// <summary>
		/// The action sheet result is matched against the option strings. Cancel or any other
		/// result matches no branch and changes nothing, and the image's own PhotoType selects the
		/// collection that is edited.
		/// </summary>
		private async Task ShowImageDetailsCommandExecuteAsync(ProductImageViewModel imageViewModel)
		{
			string result = await presentationService.ShowActionSheetAsync("Image", "Cancel", null, "Delete", "Move Up", "Move Down", "Rotate Right", "Rotate Left");
			switch (imageViewModel.ProductImage.PhotoType)
			{
				case PhotoType.CoverPhoto:
					if (result == "Delete")
					{
						CoverImages.Remove(imageViewModel);
						// A cover collection holds at most one image, so deleting the cover sets
						// the height to 0 and turns the cover alert back on, which disables
						// Submit.
						CoverCollectionHeight = CoverImages.Count == 1 ? RowHeight : 0;
						CoverAlertVisible = CoverImages.Count > 0 ? false : true;
					}
					else if (result == "Move Up")
					{
						var index = CoverImages.IndexOf(imageViewModel);
						// Moving up is clamped at the top. For example, index 2 moves to 1, while
						// index 0 becomes Move(0, 0) and stays put.
						CoverImages.Move(index, Math.Max(0, index - 1));
					}
					else if (result == "Move Down")
					{
						var index = CoverImages.IndexOf(imageViewModel);
						// Moving down is clamped at the last index. For example, in a list of
						// four, index 3 gives Min(3, 4) = 3, so nothing moves.
						CoverImages.Move(index, Math.Min(CoverImages.Count - 1, index + 1));
					}
					else if (result == "Rotate Right")
					{
						// The busy hold disables every command while the rotation runs, which
						// prevents overlapping edits on the same image.
						using (new BusyHold(this))
						{
							await imageViewModel.RotateRightAsync();
						}
					}
					else if (result == "Rotate Left")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateLeftAsync();
						}
					}
					break;
				case PhotoType.BackPhoto:
					if (result == "Delete")
					{
						BackImages.Remove(imageViewModel);
						BackCollectionHeight = RowHeight * BackImages.Count;
						// Removing the last back photo turns its alert back on and disables
						// Submit.
						BackAlertVisible = BackImages.Count > 0 ? false : true;
					}
					else if (result == "Move Up")
					{
						var index = BackImages.IndexOf(imageViewModel);
						BackImages.Move(index, Math.Max(0, index - 1));
					}
					else if (result == "Move Down")
					{
						var index = BackImages.IndexOf(imageViewModel);
						BackImages.Move(index, Math.Min(BackImages.Count - 1, index + 1));
					}
					else if (result == "Rotate Right")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateRightAsync();
						}
					}
					else if (result == "Rotate Left")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateLeftAsync();
						}
					}
					break;
				case PhotoType.ItemDetailPhoto:
					if (result == "Delete")
					{
						DetailImages.Remove(imageViewModel);
						// The detail section is hidden once its last image is deleted.
						DetailCollectionVisible = DetailImages.Count > 0;
						DetailCollectionHeight = RowHeight * DetailImages.Count;
					}
					else if (result == "Move Up")
					{
						var index = DetailImages.IndexOf(imageViewModel);
						DetailImages.Move(index, Math.Max(0, index - 1));
					}
					else if (result == "Move Down")
					{
						var index = DetailImages.IndexOf(imageViewModel);
						DetailImages.Move(index, Math.Min(DetailImages.Count - 1, index + 1));
					}
					else if (result == "Rotate Right")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateRightAsync();
						}
					}
					else if (result == "Rotate Left")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateLeftAsync();
						}
					}
					break;
				case PhotoType.TagPhoto:
					if (result == "Delete")
					{
						TagImages.Remove(imageViewModel);
						TagCollectionHeight = RowHeight * TagImages.Count;
						// Removing the last tag photo turns its alert back on and disables Submit.
						TagAlertVisible = TagImages.Count > 0 ? false : true;
					}
					else if (result == "Move Up")
					{
						var index = TagImages.IndexOf(imageViewModel);
						TagImages.Move(index, Math.Max(0, index - 1));
					}
					else if (result == "Move Down")
					{
						var index = TagImages.IndexOf(imageViewModel);
						TagImages.Move(index, Math.Min(TagImages.Count - 1, index + 1));
					}
					else if (result == "Rotate Right")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateRightAsync();
						}
					}
					else if (result == "Rotate Left")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateLeftAsync();
						}
					}
					break;
				case PhotoType.Blemish:
					if (result == "Delete")
					{
						BlemishImages.Remove(imageViewModel);
						// The blemish section is hidden once its last image is deleted.
						BlemishCollectionVisible = BlemishImages.Count > 0;
						BlemishCollectionHeight = RowHeight * BlemishImages.Count;
					}
					else if (result == "Move Up")
					{
						var index = BlemishImages.IndexOf(imageViewModel);
						BlemishImages.Move(index, Math.Max(0, index - 1));
					}
					else if (result == "Move Down")
					{
						var index = BlemishImages.IndexOf(imageViewModel);
						BlemishImages.Move(index, Math.Min(BlemishImages.Count - 1, index + 1));
					}
					else if (result == "Rotate Right")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateRightAsync();
						}
					}
					else if (result == "Rotate Left")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateLeftAsync();
						}
					}
					break;
				case PhotoType.DimensionPhoto:
					if (result == "Delete")
					{
						DimensionsImages.Remove(imageViewModel);
						DimensionsCollectionHeight = DimensionsImages.Count == 1 ? RowHeight : 0;
					}
					else if (result == "Move Up")
					{
						var index = DimensionsImages.IndexOf(imageViewModel);
						DimensionsImages.Move(index, Math.Max(0, index - 1));
					}
					else if (result == "Move Down")
					{
						var index = DimensionsImages.IndexOf(imageViewModel);
						DimensionsImages.Move(index, Math.Min(DimensionsImages.Count - 1, index + 1));
					}
					else if (result == "Rotate Right")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateRightAsync();
						}
					}
					else if (result == "Rotate Left")
					{
						using (new BusyHold(this))
						{
							await imageViewModel.RotateLeftAsync();
						}
					}
					break;
			}
		}

		/// <summary>
		/// This is the byte-array callback from the photo taker. The bytes are decoded with
		/// SkiaSharp, and an Unknown type falls back to PhotoTypeToStore. An image whose type
		/// matches none of the six cases is built but never added.
		/// </summary>
		public void AddImage(byte[] data, PhotoType photoType)
		{
			if (photoType == PhotoType.Unknown)
				photoType = PhotoTypeToStore;

			var viewModel = new ProductImageViewModel(auctionServiceClient);
			viewModel.LoadFromNewData(SkiaSharp.SKBitmap.Decode(data));
			viewModel.ProductImage.PhotoType = photoType;

			switch (photoType)
			{
				case PhotoType.CoverPhoto:
					// Adding a cover replaces and releases the existing one, so at most one
					// cover image is kept.
					foreach (var image in CoverImages)
						image.Dispose();
					CoverImages.Clear();
					CoverImages.Add(viewModel);
					break;
				case PhotoType.BackPhoto:
					BackImages.Add(viewModel);
					break;
				case PhotoType.ItemDetailPhoto:
					DetailImages.Add(viewModel);
					break;
				case PhotoType.TagPhoto:
					TagImages.Add(viewModel);
					break;
				case PhotoType.Blemish:
					BlemishImages.Add(viewModel);
					break;
				case PhotoType.DimensionPhoto:
					DimensionsImages.Add(viewModel);
					break;
			}

			// Every flag is recomputed from every count, not just the collection that changed, so
			// the flags stay consistent whichever collection changed. The alert changes also
			// re-raise Submit's CanExecute through the constructor handlers.
			CoverAlertVisible = CoverImages.Count > 0 ? false : true;
			BackAlertVisible = BackImages.Count > 0 ? false : true;
			TagAlertVisible = TagImages.Count > 0 ? false : true;
			DetailCollectionVisible = DetailImages.Count > 0 ? true : false;
			BlemishCollectionVisible = BlemishImages.Count > 0 ? true : false;
			DimensionsCollectionVisible = DimensionsImages.Count > 0 ? true : false;
		}

		/// <summary>
		/// This is the stream counterpart of AddImage. It awaits the load and also resizes the
		/// affected collection; for example, adding a third back photo sets BackCollectionHeight to
		/// 600.
		/// </summary>
		public async Task AddImageAsync(Stream stream, PhotoType photoType)
		{
			if (photoType == PhotoType.Unknown)
				photoType = PhotoTypeToStore;

			var viewModel = new ProductImageViewModel(auctionServiceClient);
			await viewModel.LoadFromNewDataAsync(stream);
			viewModel.ProductImage.PhotoType = photoType;

			switch (photoType)
			{
				case PhotoType.CoverPhoto:
					// Works the same way as in AddImage: the existing cover is disposed and
					// replaced, and the height becomes exactly one row.
					foreach (var image in CoverImages)
						image.Dispose();
					CoverImages.Clear();
					CoverImages.Add(viewModel);
					CoverCollectionHeight = CoverImages.Count == 1 ? RowHeight : 0;
					break;
				case PhotoType.BackPhoto:
					BackImages.Add(viewModel);
					BackCollectionHeight = RowHeight * BackImages.Count;
					break;
				case PhotoType.TagPhoto:
					TagImages.Add(viewModel);
					TagCollectionHeight = RowHeight * TagImages.Count;
					break;
				case PhotoType.ItemDetailPhoto:
					DetailImages.Add(viewModel);
					DetailCollectionHeight = RowHeight * DetailImages.Count;
					break;
				case PhotoType.Blemish:
					BlemishImages.Add(viewModel);
					BlemishCollectionHeight = RowHeight * BlemishImages.Count;
					break;
				case PhotoType.DimensionPhoto:
					DimensionsImages.Add(viewModel);
					DimensionsCollectionHeight = RowHeight * DimensionsImages.Count;
					break;

			}

			CoverAlertVisible = CoverImages.Count > 0 ? false : true;
			BackAlertVisible = BackImages.Count > 0 ? false : true;
			TagAlertVisible = TagImages.Count > 0 ? false : true;
			DetailCollectionVisible = DetailImages.Count > 0 ? true : false;
			BlemishCollectionVisible = BlemishImages.Count > 0 ? true : false;
			DimensionsCollectionVisible = DimensionsImages.Count > 0 ? true : false;
		}

		/// <summary>
		/// This runs on every width, height, length or padding change. It always resets the
		/// selection to the first fitting box, replacing any manual choice, and the selection
		/// becomes null when no box fits or the first box has zero volume.
		/// </summary>
		private void RefreshShippingBoxOptions()
		{
			ShippingBoxOptions = ShippingBox.FilterShippingBoxOptions(shippingBoxes, PackagePadding, UnitWidth, UnitHeight, UnitLength);
			SelectedShippingBox = ShippingBoxOptions.FirstOrDefault();
		}

		/// <summary>
		/// This is reached from a confirmed back press or from the submission job. The post-resume
		/// handler is unregistered under the same App.IsInitialized condition used when it was
		/// registered.
		/// </summary>
		private void Cleanup()
		{
			foreach (var image in CoverImages)
				image.Dispose();
			foreach (var image in BackImages)
				image.Dispose();
			foreach (var image in DetailImages)
				image.Dispose();
			foreach (var image in TagImages)
				image.Dispose();
			foreach (var image in BlemishImages)
				image.Dispose();
			CoverImages.Clear();
			BackImages.Clear();
			DetailImages.Clear();
			TagImages.Clear();
			BlemishImages.Clear();
			DimensionsImages.Clear();
			this.StandaloneModelIsEnabled = false;
			if (App.IsInitialized)
				DependencyService.Get<IMessage>().UnregisterOnPostResumeHandler(HandlePostResume);
		}
	}
}
