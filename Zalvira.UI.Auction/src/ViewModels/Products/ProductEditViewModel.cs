/*
 * View-model state for a product edit dialog that copies a Product into editable, validated
 * properties and tracks the multi-quantity item list, package dimensions, policies and dialog
 * visibility state. Setting Product copies its values into the form fields, so it must happen
 * before Quantity changes, because the Quantity setter reads Product.Items. Raising Quantity above
 * one item creates an ItemsEditViewModel on first need. That child's increment and decrement
 * callbacks write back through Quantity, so item rows and the count stay linked. Dimension and
 * padding setters validate, then call RecalculateShippingWeight only when the stored value
 * actually changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MoreLinq;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Auction.ViewModels.Products.Snippets;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Categories;
using MivoTec.Common;
using MivoTec.Common.Auction;
using Zalvira.TP.SellHound;
using System.Collections.Specialized;
using Zalvira.UI.Shipping;

namespace Zalvira.UI.Auction.ViewModels.Products
{
	public partial class ProductEditViewModel : DialogViewModel<bool>, IAuctionServiceClientProvider
	{
		/// <summary>
		/// Supplies the workstation building for new items and stores the expander flags that
		/// IsSgwMoreOptionsExpanded and IsShippingMoreOptionsExpanded read and write.
		/// </summary>
		private readonly IAppstate appstate;
		/// <summary>
		/// Handed to ItemsEditViewModel when multi-quantity mode starts; nothing else here uses it.
		/// </summary>
		private readonly ILabelPrinter labelPrinter;
		private readonly IPresentation presentation;
		private readonly IScaleHelper scaleHelper;
		private readonly Func<AuctionTypes, List<HtmlTemplate>, Func<string, string>, ProductHtmlTemplateViewModelAbstract> productHtmlTemplateViewModelFactory;
		private readonly bool isReadonly;
		/// <summary>
		/// Passed to ItemsEditViewModel on creation, so it should hold its value before Quantity
		/// first grows past one item.
		/// </summary>
		private IReadOnlyList<Building> buildings;
		private bool DisplayGoodwillFinds;

		#region Properties - Children
	
		/// <summary>
		/// List of all the Items that are to be shown in inventory. We wish to optimize for single-quantity listings, and make the multi-quantity listings edit experience available.
		/// In order to do this, we leave this null for single-quantity listings in the Product Edit Screen, and set it to a non-null ViewModel when multi-quantity listings are detected (on page load).
		/// In code, we have to check both Quantity (field) and this property to obtain the full multi-quantity information.
		/// </summary>
		private ItemsEditViewModel _ItemsEditViewModel;
		/// <summary>
		/// Stays null until the Quantity setter or another caller creates it through
		/// CreateItemsEditViewModel; the private setter still raises a change notification.
		/// </summary>
		public ItemsEditViewModel ItemsEditViewModel
		{
			get => _ItemsEditViewModel;
			private set => SetProperty(ref _ItemsEditViewModel, value);
		}

		public CategorySelectionAbstractionViewModel CategorySelectionAbstractionViewModel { get; private set; }

		public CategoryAttributesViewModel CategoryAttributesViewModel { get; }

		public ListingEditViewModel ListingEditViewModel { get; private set; }

		public ImagesPickerViewModel ImagesPickerViewModel { get; private set; }

		public VideoSubmissionViewModel VideoSubmissionViewModel { get; private set; }

		public SnippetViewModel SnippetViewModel { get; }

		public WarehouseLocationSelectionViewModel WarehouseLocationSelectionViewModel { get; }

		public ProductHtmlTemplatesEditViewModel HtmlTemplatesEditViewModel { get; }

		public SnippetsEnabledTextBoxViewModel DescriptionViewModel { get; }

		public SnippetsEnabledTextBoxViewModel PrivateDescriptionViewModel { get; }

		public bool OpenResort { get; set; }
		#endregion

		/// <summary>
		/// Fixed caption; the dialog title does not change between creating and editing a product.
		/// </summary>
		public override string DialogTitle => "Create Listing";

		/// <summary>
		/// Runs the supplied work delegate at once and returns its task, with no extra scheduling
		/// or error handling.
		/// </summary>
		public Task Start(Func<Task> work) => work();

		/// <summary>
		/// The product / only item, besides what might go in the Quantity property.
		/// Anytime this is set, this ViewModel will be initialized with the given products data. 
		/// You should only need to init this vm once, then only set Quantity, or add quantity from the edit vm.
		/// </summary>
		private Product _Product;
		public Product Product
		{
			get => _Product;
			// Rejects null before storing, then copies each field into the editable properties.
			set
			{
				if (value == null)
					throw new ArgumentNullException(nameof(value));

				SetProperty(ref _Product, value);

				Title = _Product.Title;
				// Assigns the backing field rather than Quantity, so loading a product never runs
				// the Quantity setter's item-creation logic.
				_Quantity = _Product.Quantity;
				DescriptionViewModel.Text = _Product.Description;
				PrivateDescriptionViewModel.Text = _Product.PrivateDescription;
				CategoryAttributesViewModel.ConditionNotesViewModel.Text = _Product.ConditionNotes;
				UnitWeight = _Product.UnitWeight;
				UnitHeight = _Product.UnitHeight;
				UnitLength = _Product.UnitLength;
				UnitWidth = _Product.UnitWidth;
				PackagePadding = _Product.PackagePadding;
				SgwShippingWeight = _Product.SgwShippingWeight;
				Lister = _Product.Lister;
				FinializedDate = _Product.FinalizedDate;
				EbayBestOfferEnabled = _Product.EbayBestOfferEnabled;
				EbayBestOfferAutoAcceptPrice = _Product.EbayBestOfferAutoAcceptPrice;
				EbayMinimumBestOfferPrice = _Product.EbayMinimumBestOfferPrice;
				EbayAutoFillProductDetails = _Product.EbayAutoFillProductDetails;
				// Derived rather than stored: a product with best offer enabled but an auto-accept
				// price of 0 loads with this flag false.
				EbayEnableAutomaticallyAccept = _Product.EbayBestOfferEnabled && _Product.EbayBestOfferAutoAcceptPrice > 0; // And check like this in UpdateModelFromFormData() 
				EbayEnableAutomaticallyDecline = _Product.EbayBestOfferEnabled && _Product.EbayMinimumBestOfferPrice > 0; // And check like this in UpdateModelFromFormData()
				if (WarehouseLocationSelectionViewModel != null) // some tests do not have this initialized
				{
					WarehouseLocationSelectionViewModel.WarehouseLocation = Product.Items.Value.First().WarehouseLocation;
				}

				// A product must carry at least one item, because ExternalBarcode and the
				// warehouse location are read from the first item.
				if (Product.Items.Value.Count == 0)
				{
					throw new ArgumentException("This Product must have at least one Item.", nameof(value));
				}
				ExternalBarcode = Product.Items.Value[0].ExternalBarcode;
			}
		}
	
		private bool _EbayBestOfferEnabled;
		public bool EbayBestOfferEnabled
		{
			get => _EbayBestOfferEnabled;
			set => SetProperty(ref _EbayBestOfferEnabled, value);
		}

		private decimal _EbayBestOfferAutoAcceptPrice;
		public decimal EbayBestOfferAutoAcceptPrice
		{
			get => _EbayBestOfferAutoAcceptPrice;
			set => SetProperty(ref _EbayBestOfferAutoAcceptPrice, value);
		}

		private bool _EbayEnableAutomaticallyAccept;
		public bool EbayEnableAutomaticallyAccept
		{
			get => _EbayEnableAutomaticallyAccept;
			set => SetProperty(ref _EbayEnableAutomaticallyAccept, value);
		}

		private decimal _EbayMinimumBestOfferPrice;
		public decimal EbayMinimumBestOfferPrice
		{
			get => _EbayMinimumBestOfferPrice;
			set => SetProperty(ref _EbayMinimumBestOfferPrice, value);
		}

		private bool _EbayEnableAutomaticallyDecline;
		public bool EbayEnableAutomaticallyDecline
		{
			get => _EbayEnableAutomaticallyDecline;
			set => SetProperty(ref _EbayEnableAutomaticallyDecline, value);
		}

		private bool _EbayAutoFillProductDetails;
		public bool EbayAutoFillProductDetails
		{
			get => _EbayAutoFillProductDetails;
			set => SetProperty(ref _EbayAutoFillProductDetails, value) ;
		}

		private string _Title;
		[Required(AllowEmptyStrings=false, ErrorMessage="Title is required")]
		[Models.TitleValidation]
		public string Title
		{
			get => _Title;
			set => SetPropertyAndValidate(ref _Title, value);
		}

		private int _Quantity;
		public int Quantity
		{
			get => _Quantity;
			private set
			{
				// Computed before the backing field changes. Example: a product with 1 item going
				// from Quantity 1 to 3 gives difference 2, and 1 + 2 = 3 > 1 creates the
				// ItemsEditViewModel.
				var difference = value - _Quantity;

				// All of the following work runs only when the value actually changed.
				if (SetPropertyAndValidate(ref _Quantity, value))
				{
					if (ItemsEditViewModel == null)
					{
						// We DO NOT have an ItemsEditViewModel, which means we previously had zero or one Item.
						if (Product.Items.Value.Count + difference > 1)
						{
							// We will have more than 1 item after this setter is called - time to create and init this ViewModel.
							CreateItemsEditViewModel();
						}
						else
						{
							// Our count is still zero or one Item, so we don't need this VM - and Quantity will be reset on save.
							return;
						}
					}                                
					// Counts how many rows are missing. Example: _Quantity 3 with one unsold row
					// gives 2 new Items. When unsold rows already match or exceed _Quantity, the
					// result is zero or negative and the loop adds nothing.
					var currentQuantityOfNonSoldItems = _Quantity - ItemsEditViewModel.ViewModels.Count(vm => vm.ItemStatus != ItemStatus.Sold);
					for (int i = 0; i < currentQuantityOfNonSoldItems; i++)
					{
						// Each new Item is created in the workstation's building from appstate.
						ItemsEditViewModel.AddViewModel(new Item(appstate.WorkstationBuilding));
					}
				}
			}
		}

		/// <summary>
		/// Throws if called twice, so callers must check ItemsEditViewModel for null first, as the
		/// Quantity setter does.
		/// </summary>
		private void CreateItemsEditViewModel()
		{
			if (this.ItemsEditViewModel != null)
				throw new InvalidOperationException("ItemsEditViewModel has already been created.");

			// The increment and decrement callbacks re-enter the Quantity setter, so adding or
			// removing a row in the child view model updates the count and may add rows.
			this.ItemsEditViewModel = new ItemsEditViewModel(Product.Items.Value, presentation, buildings, WarehouseLocations, () => Quantity++, () => Quantity--, labelPrinter);
			((INotifyCollectionChanged)ItemsEditViewModel.ViewModels).CollectionChanged += (sender, e) => NotifyPropertyChanged(nameof(IsMultiQuantityMode));
		}

		private int? _QuantityToBeAdded;
		public int? QuantityToBeAdded
		{
			get => _QuantityToBeAdded;
			set => SetProperty(ref _QuantityToBeAdded, value);
		}

		private string _Lister;
		public string Lister
		{
			get => _Lister;
			set => SetProperty(ref _Lister, value);
		}

		private DateTimeOffset? _FinializedDate;
		public DateTimeOffset? FinializedDate
		{
			get => _FinializedDate;
			set => SetProperty(ref _FinializedDate, value);
		}

		/// <summary>
		/// Chooses between the plain quantity text and the "quantity plus release" text depending
		/// on whether QuantityToBeAdded is set.
		/// </summary>
		public string QuantityToolTipMessage => QuantityToBeAdded == null
			? "The number of instances of this product that are available in the system and have not been sold. This value is decremented when an order is created."
			: "The actual quantity plus the quantity being released when the editor is saved. The resulting quantity will be the sum of the two numbers.";

		/// <summary>
		/// Returns true if there is more than one item in the list view
		/// Or we are in the middle of creating the Item collection
		/// </summary>
		public bool IsMultiQuantityMode => (ItemsEditViewModel != null || Product.Items.Value.Count > 1);

		/// <summary>
		/// True when any marketplace listed on AuctionServiceClient.Neatoken is of type Thriftly.
		/// </summary>
		public bool IsExternalBarcodeMode =>
			AuctionServiceClient.Neatoken.Marketplaces.Any(m => m.MarketplaceType == MarketplaceTypes.Thriftly) ? true : false;

		private int _QuantityRequestedToAdd;
		
		/// <summary>
		/// Amount entered in the quantity popup; AddQuantityCommandExecute consumes it and resets
		/// it to 0.
		/// </summary>
		public int QuantityRequestedToAdd
		{
			get => _QuantityRequestedToAdd;
			set => SetProperty(ref _QuantityRequestedToAdd, value);
		}

		private bool _IsQuantityPopupOpen;
		public bool IsQuantityPopupOpen
		{
			get => _IsQuantityPopupOpen;
			set => SetProperty(ref _IsQuantityPopupOpen, value);
		}

		/// <summary>
		/// SellHound requires specific images and doesn't validate package dimensions
		/// Other cases should be validated.
		/// </summary>
		public bool RequirePackageDimensions
		{
			get
			{
				// These three SellHound statuses turn off the dimension checks that every
				// validator below depends on.
				if (Product.SellHoundStatus == SellHoundStatus.NoImages ||
					Product.SellHoundStatus == SellHoundStatus.OnlyWithOriginalImage ||
					Product.SellHoundStatus == SellHoundStatus.Shelved)
				{
					return false;
				}
				// Otherwise the account setting decides, and it defaults to true when no settings
				// are loaded.
				return AuctionAccountSettings?.RequirePackageDimensions ?? true;
			}
		}

		public RelayCommand AddQuantityCommand { get; }

		/// <summary>
		/// Adds through the Quantity setter so item rows get created. Example: Quantity 1 with 2
		/// requested becomes 3, then the popup resets and closes.
		/// </summary>
		private void AddQuantityCommandExecute()
		{
			Quantity += QuantityRequestedToAdd;
			QuantityRequestedToAdd = 0;
			IsQuantityPopupOpen = false;
		}

		#region Properties - Package Dimensions

		private decimal _UnitWeight;
		/// <summary>
		/// Validation runs on every set through SetPropertyAndValidate, using the static method
		/// below.
		/// </summary>
		[CustomValidation(typeof(ProductEditViewModel), nameof(ValidateUnitWeight))]
		public decimal UnitWeight
		{
			get => _UnitWeight;
			set
			{
				// Shipping weight is recalculated only when the weight really changed, not on a
				// repeated assignment of the same value.
				if (SetPropertyAndValidate(ref _UnitWeight, value))
				{
					RecalculateShippingWeight();
				}
			}
		}

		/// <summary>
		/// When dimensions are required, values below 0.01 fail, e.g. 0.005. Any value above 100
		/// returns a warning result, e.g. 150, even when dimensions are not required. That warning
		/// still comes back as a non-success ValidationResult.
		/// </summary>
		public static ValidationResult ValidateUnitWeight(decimal value, ValidationContext validationContext)
		{
			// The "as" cast yields null for other object types, and then only the range check can
			// apply.
			var vm = validationContext.ObjectInstance as ProductEditViewModel;
			if(vm != null && vm.RequirePackageDimensions)
			{
				if (value < 0.01M)
				{
					return new ValidationResult("Unit weight cannot be zero");
				}
			}
			if (validationContext.ObjectInstance is ProductEditViewModel && value > 100)
				return new ValidationResult(
					"Warning: Larger than normal value. Did you mean to put a weight larger than 100 lbs?");
			return ValidationResult.Success;
		}

		private decimal _UnitLength;
		[CustomValidation(typeof(ProductEditViewModel), nameof(ValidateUnitLength))]
		public decimal UnitLength
		{
			get => _UnitLength;
			set
			{
				if (SetPropertyAndValidate(ref _UnitLength, value))
				{
					RecalculateShippingWeight();
				}
			}
		}

		/// <summary>
		/// Same rules as weight: below 0.01 fails only when dimensions are required, and above 100
		/// inches returns the warning result.
		/// </summary>
		public static ValidationResult ValidateUnitLength(decimal value, ValidationContext validationContext)
		{
			var vm = validationContext.ObjectInstance as ProductEditViewModel;
			if (vm != null && vm.RequirePackageDimensions)
			{
				if (value < 0.01M)
				{
					return new ValidationResult("Unit length cannot be zero");
				}
			}
			if (validationContext.ObjectInstance is ProductEditViewModel && value > 100)
				return new ValidationResult(
					"Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");
			return ValidationResult.Success;
		}

		private decimal _UnitWidth;
		[CustomValidation(typeof(ProductEditViewModel), nameof(ValidateUnitWidth))]
		public decimal UnitWidth
		{
			get => _UnitWidth;
			set
			{
				if (SetPropertyAndValidate(ref _UnitWidth, value))
				{
					RecalculateShippingWeight();
				}
			}
		}

		/// <summary>
		/// Same rules as length, applied to width.
		/// </summary>
		public static ValidationResult ValidateUnitWidth(decimal value, ValidationContext validationContext)
		{
			var vm = validationContext.ObjectInstance as ProductEditViewModel;
			if (vm != null && vm.RequirePackageDimensions)
			{
				if (value < 0.01M)
				{
					return new ValidationResult("Unit width cannot be zero");
				}
			}
			if (validationContext.ObjectInstance is ProductEditViewModel && value > 100)
				return new ValidationResult(
					"Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");
			return ValidationResult.Success;
		}

		private decimal _UnitHeight;
		[CustomValidation(typeof(ProductEditViewModel), nameof(ValidateUnitHeight))]
		public decimal UnitHeight
		{
			get => _UnitHeight;
			set
			{
				if (SetPropertyAndValidate(ref _UnitHeight, value))
				{
					RecalculateShippingWeight();
				}
			}
		}

		/// <summary>
		/// Same rules as length, applied to height.
		/// </summary>
		public static ValidationResult ValidateUnitHeight(decimal value, ValidationContext validationContext)
		{
			var vm = validationContext.ObjectInstance as ProductEditViewModel;
			if (vm != null && vm.RequirePackageDimensions)
			{
				if (value < 0.01M)
				{
					return new ValidationResult("Unit height cannot be zero");
				}
			}
			if (validationContext.ObjectInstance is ProductEditViewModel && value > 100)
				return new ValidationResult(
					"Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");
			return ValidationResult.Success;
		}

		private decimal _PackagePadding;
		/// <summary>
		/// Has no validation attribute but, like the dimensions, triggers RecalculateShippingWeight
		/// when it changes.
		/// </summary>
		public decimal PackagePadding
		{
			get => _PackagePadding;
			set
			{
				if (SetPropertyAndValidate(ref _PackagePadding, value))
				{
					RecalculateShippingWeight();
				}
			}
		}

		private List<WarehouseLocationTreeViewItem> _WarehouseLocations;
		public List<WarehouseLocationTreeViewItem> WarehouseLocations
		{
			get => _WarehouseLocations;
			// Forwards the list to WarehouseLocationSelectionViewModel, so both views share the
			// same list instance.
			set
			{
				// CreateItemsEditViewModel also receives whatever list is stored here at that
				// moment.
				SetProperty(ref _WarehouseLocations, value);
				this.WarehouseLocationSelectionViewModel.WarehouseLocations = value;
			}
		}

		private IReadOnlyList<Building> _OriginBuildingOptions;
		public IReadOnlyList<Building> OriginBuildingOptions
		{
			get => _OriginBuildingOptions;
			private set => SetProperty(ref _OriginBuildingOptions, value);
		}
		private Building _SelectedOriginBuilding;
		public Building SelectedOriginBuilding
		{
			get => _SelectedOriginBuilding;
			set => SetProperty(ref _SelectedOriginBuilding, value);
		}

		/// <summary>
		/// The user-specified box, if any, that should be fed into the packing algorithm.
		/// </summary>
		private ShippingBox _SelectedShippingBox;
		/// <summary>
		/// Holds the user-chosen box, if any, for the packing algorithm.
		/// </summary>
		public ShippingBox SelectedShippingBox
		{
			get => _SelectedShippingBox;
			set
			{
				// A box with zero volume is stored as null, so it counts the same as choosing no
				// box.
				if(value?.Volume == 0)
				{
					value = null;
				}
				// Recalculation happens only when the stored box actually changes.
				if (SetProperty(ref _SelectedShippingBox, value))
				{
					RecalculateShippingWeight();
				}
			}
		}

		private IReadOnlyList<ShippingBox> shippingBoxes;

		private IReadOnlyList<ShippingBox> _ShippingBoxOptions;
		public IReadOnlyList<ShippingBox> ShippingBoxOptions
		{
			get => _ShippingBoxOptions;
			private set => SetProperty(ref _ShippingBoxOptions, value);
		}

		private List<ListingBusinessPolicy> _PaymentPolicyOptions;
		public List<ListingBusinessPolicy> PaymentPolicyOptions
		{
			get => _PaymentPolicyOptions;
			private set => SetProperty(ref _PaymentPolicyOptions, value);
		}

		private ListingBusinessPolicy _SelectedPaymentPolicy;
		/// <summary>
		/// Required validation fires through SetPropertyAndValidate, so clearing the selection
		/// yields "Payment policy is required".
		/// </summary>
		[Required(ErrorMessage = "Payment policy is required")]
		public ListingBusinessPolicy SelectedPaymentPolicy
		{
			get => _SelectedPaymentPolicy;
			set => SetPropertyAndValidate(ref _SelectedPaymentPolicy, value);
		}

		/// <summary>
		/// Runs the finalize command, then turns the outcome into an exception for callers that
		/// await this method.
		/// </summary>
		public async Task FinalizeListing()
		{
			await FinalizeListingCommand.ExecuteAsync();
			// Listing errors are checked before validation errors, so only the first listing
			// error's short message is thrown when both exist.
			if (ListingErrorMessages?.Count > 0)
				throw new Exception(ListingErrorMessages[0].ShortMessage);
			if (!string.IsNullOrEmpty(FirstValidationErrorMessage))
				throw new Exception(FirstValidationErrorMessage);
		}

		private List<ListingBusinessPolicy> _ShippingPolicyOptions;
		public List<ListingBusinessPolicy> ShippingPolicyOptions
		{
			get => _ShippingPolicyOptions;
			private set => SetProperty(ref _ShippingPolicyOptions, value);
		}

		private ListingBusinessPolicy _SelectedShippingPolicy;
		[Required(ErrorMessage = "Shipping policy is required")]
		public ListingBusinessPolicy SelectedShippingPolicy
		{
			get => _SelectedShippingPolicy;
			set => SetPropertyAndValidate(ref _SelectedShippingPolicy, value);
		}

		private List<ListingBusinessPolicy> _ReturnPolicyOptions;
		public List<ListingBusinessPolicy> ReturnPolicyOptions
		{
			get => _ReturnPolicyOptions;
			set => SetProperty(ref _ReturnPolicyOptions, value);
		}

		private ListingBusinessPolicy _SelectedReturnPolicy;
		[Required(ErrorMessage = "Return policy is required")]
		public ListingBusinessPolicy SelectedReturnPolicy
		{
			get => _SelectedReturnPolicy;
			set=> SetPropertyAndValidate(ref _SelectedReturnPolicy, value);
		}

		private decimal _SgwShippingWeight;
		[CustomValidation(typeof(ProductEditViewModel), nameof(ValidateSgwShippingWeight))]
		public decimal SgwShippingWeight
		{
			get => _SgwShippingWeight;
			set
			{
				// Unlike the dimension setters, this does not trigger RecalculateShippingWeight,
				// since it is the shipping weight itself.
				SetPropertyAndValidate(ref _SgwShippingWeight, value);
			}
		}

		/// <summary>
		/// Fails only when dimensions are required and the value is below 0.00001, which in effect
		/// rejects zero and negatives. It has no upper-bound warning.
		/// </summary>
		public static ValidationResult ValidateSgwShippingWeight(decimal value, ValidationContext validationContext)
		{
			var vm = validationContext.ObjectInstance as ProductEditViewModel;
			if (vm != null && vm.RequirePackageDimensions)
			{
				if (value < 0.00001M)
				{
					return new ValidationResult("Shipping weight must be greater than 0");
				}
			}
			return ValidationResult.Success;
		}

		#endregion

		private string _ExternalBarcode;
		public string ExternalBarcode
		{
			get => _ExternalBarcode;
			set => SetProperty(ref _ExternalBarcode, value);
		}

		private string _SavingStatus;
		public string SavingStatus
		{
			get => _SavingStatus;
			set => SetProperty(ref _SavingStatus, value);
		}

		private ProductEditViewModelState _ProductEditViewModelState;
		public ProductEditViewModelState ProductEditViewModelState
		{
			get => _ProductEditViewModelState;
			// Many visibility properties are computed from this state, so each one is re-raised by
			// name after every set, whether or not the value changed.
			set
			{
				SetProperty(ref _ProductEditViewModelState, value);
				NotifyPropertyChanged(nameof(FormEditingEnabled));
				NotifyPropertyChanged(nameof(FormEditingEnabledActiveFields));
				NotifyPropertyChanged(nameof(ErrorTextVisible));
				NotifyPropertyChanged(nameof(SpinnerVisible));
				NotifyPropertyChanged(nameof(SubmitForReviewVisible));
				NotifyPropertyChanged(nameof(FinalizeListingVisible));
				NotifyPropertyChanged(nameof(SellHoundControlsVisible));
				NotifyPropertyChanged(nameof(SaveVisible));
				NotifyPropertyChanged(nameof(SaveAndSkipVisible));
				NotifyPropertyChanged(nameof(CloseVisible));
				NotifyPropertyChanged(nameof(ViewOnlineVisible));
				NotifyPropertyChanged(nameof(FirstValidationErrorVisible));
			}
		}

		private ProductEditViewModelUserPurpose _ProductEditViewModelUserPurpose;
		public ProductEditViewModelUserPurpose ProductEditViewModelUserPurpose
		{
			get => _ProductEditViewModelUserPurpose;
			// Raises the same derived properties as the state setter, except
			// FirstValidationErrorVisible.
			set
			{
				SetProperty(ref _ProductEditViewModelUserPurpose, value);
				NotifyPropertyChanged(nameof(FormEditingEnabled));
				NotifyPropertyChanged(nameof(FormEditingEnabledActiveFields));
				NotifyPropertyChanged(nameof(ErrorTextVisible));
				NotifyPropertyChanged(nameof(SpinnerVisible));
				NotifyPropertyChanged(nameof(SubmitForReviewVisible));
				NotifyPropertyChanged(nameof(FinalizeListingVisible));
				NotifyPropertyChanged(nameof(SellHoundControlsVisible));
				NotifyPropertyChanged(nameof(SaveVisible));
				NotifyPropertyChanged(nameof(SaveAndSkipVisible));
				NotifyPropertyChanged(nameof(CloseVisible));
				NotifyPropertyChanged(nameof(ViewOnlineVisible));
			}
		}

		#region Properties - SellHound
		private bool _IsDescriptionExpanded;
		public bool IsDescriptionExpanded
		{
			get => _IsDescriptionExpanded;
			set
			{
				SetProperty(ref _IsDescriptionExpanded, value);
				// Expanding sets the height to 600 and collapsing sets it to 40.
				DescriptionHeight = value ? 600 : 40;
			}
		}

		private bool _IsSellHoundFlyoutOpen;
		public bool IsSellHoundFlyoutOpen
		{
			get => _IsSellHoundFlyoutOpen;
			set => SetProperty(ref _IsSellHoundFlyoutOpen, value);
		}

		public bool IsSgwMoreOptionsExpanded
		{
			// Has no backing field here: the flag lives in appstate, so every view model sharing
			// that appstate sees the same value.
			get => appstate.ProductEditViewModel_IsSgwMoreOptionsExpanded;
			set
			{
				appstate.ProductEditViewModel_IsSgwMoreOptionsExpanded = value;
				// Raised by hand because no SetProperty backing field is involved.
				NotifyPropertyChanged(nameof(IsSgwMoreOptionsExpanded));
			}
		}

		public bool IsShippingMoreOptionsExpanded
		{
			// Stored in appstate the same way as IsSgwMoreOptionsExpanded.
			get => appstate.ProductEditViewModel_IsShippingMoreOptionsExpanded;
			set
			{
				appstate.ProductEditViewModel_IsShippingMoreOptionsExpanded = value;
				NotifyPropertyChanged(nameof(IsShippingMoreOptionsExpanded));
			}
		}

		private int? _DescriptionHeight;
		public int DescriptionHeight
		{
			// Reads as 40 until a height is assigned, matching the collapsed description size.
			get => _DescriptionHeight ?? 40;
			set => SetProperty(ref _DescriptionHeight, value);
		}

		private IReadOnlyList<ListingErrorMessage> _ListingErrorMessages;

		private bool _SellHoundControlsVisible;

		private bool _DisplayImagesToggle;

		private bool _IsImagesToggleOn;

		/// <summary>
		/// Upper limit on the number of SellHound images.
		/// </summary>
		private const int MaxSellHoundImages = 12;
		/// <summary>
		/// Fixed status texts for the SellHound suggestion flow.
		/// </summary>
		private const string AwaitingSellHoundSuggestions = "Awaiting Suggestions from SellHound!";
		private const string SellHoundSuggestionsImported = "SellHound suggestions have been imported!";
		private const string SellHoundGuidedSuggestionsImported = "SellHound guided suggestions have been imported!";
		/// <summary>
		/// Backing value read by RequirePackageDimensions through the AuctionAccountSettings
		/// property; when it is null, dimensions are required.
		/// </summary>
		private AuctionAccountSettings _AuctionAccountSettings;

		#endregion

		#region Properties - eBay Listing Options
		private bool _DisplaySGW;

		private bool _DisplayShopify;
		#endregion 

		#region Properties - eBay Category

		/// <summary>
		/// Category tree dependency, kept in a readonly field.
		/// </summary>
		private readonly ICategoryTree categoryTree;

		private EbayCategory _SelectedSuggestedCategory;

		private Dictionary<int, EbayCategory> _SellHoundSuggestedCategories;

		private EbayCategory _SelectedSellHoundSuggestedCategory;

		#endregion

		#region Properties - eBay Attributes		

		private ObservableCollection<GuidedAttributeSelectionModel> _CompletedAttributeSuggestions;
		
		#endregion
		#region Properties - FlyoutSetCategory

		private bool _FlyoutSetCategoryVisible;
	
		#endregion
		#region Properties - FlyoutSetAttributes

		private bool _LoadingGuidedAttributes;

		private bool _FlyoutSetAttributesVisible;

		#endregion

		#region Properties - FlyoutSetTitle

		private bool _FlyoutSetTitleVisible;

		#endregion

		private bool hasStartedLoad;
		const string bannerMessageTag_unresolvedOrders = "unresolvedOrders";
	}
}
