/*
 * Edits the shipping fields of one order item's product in a dialog and writes them back through
 * the auction service. The Product setter copies the product's values into editable properties.
 * Changing a dimension, the unit weight, the padding or the box recalculates SgwShippingWeight,
 * and changing a dimension or the padding also refilters the list of fitting boxes.
 * OnLoadDataAsync fills the warehouse, building, box and policy lists and loads the account
 * settings. SaveCommand validates, copies the edited values onto the same Product object, updates
 * the product and then its listing, and reloads the properties from the product the service
 * returns.
 */
using Zalvira.Biz.Common;
using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using Zalvira.WCF.Warehouse;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class SGWExtendedPropertiesViewModel : DialogViewModel
    {
        #region Private Fields

        /// <summary>
        /// Kept only so that, after a save, the listing to update can be found by its ListingID.
        /// </summary>
        private readonly Zalvira.WCF.Auction.Biz.OrderItem originalOrderItem;
        private readonly Zalvira.WCF.Auction.IAuctionServiceClient auctionServiceClient;
        private readonly Zalvira.UI.ViewModels.IPresentation presentation;
        /// <summary>
        /// Can be null, and the constructor does not check it; reading from the scale then does
        /// nothing.
        /// </summary>
        private readonly Zalvira.UI.Shipping.IScaleHelper scaleHelper;

        private Product _Product;
        private string _PrivateDescription;
        private decimal _SgwShippingWeight;
        private decimal _UnitWeight;
        private decimal _UnitLength;
        private decimal _UnitWidth;
        private decimal _UnitHeight;
        private decimal _PackagePadding;
        private List<WarehouseLocationTreeViewItem> _WarehouseLocations;
        private IReadOnlyList<Building> _OriginBuildingOptions;
        private Building _SelectedOriginBuilding;
        private ShippingBox _SelectedShippingBox;
        /// <summary>
        /// The full box list from the service. ShippingBoxOptions is the subset that
        /// RefreshShippingBoxOptions filters out of it, and this list is null until OnLoadDataAsync
        /// fetches it.
        /// </summary>
        private IReadOnlyList<ShippingBox> shippingBoxes;
        private IReadOnlyList<ShippingBox> _ShippingBoxOptions;
        private List<ListingBusinessPolicy> _ShippingPolicyOptions;
        private ListingBusinessPolicy _SelectedShippingPolicy;
        private bool _SgwItemShipmentCombining;
        private bool _SgwAutoIncludeInsurance;
        private string _SavingStatus;
        private ProductEditViewModelState _ProductEditViewModelState;
        private List<ListingErrorMessage> _ListingErrorMessages;
        #endregion Private Fields

        #region Public Properties
        /// <summary>
        /// Created in the constructor only when the product has exactly one item. Otherwise it is
        /// null, and every warehouse step checks for that.
        /// </summary>
        public WarehouseLocationSelectionViewModel WarehouseLocationSelectionViewModel { get; private set; }

        public override string DialogTitle => "Edit SGW Extended properties";

        public Product Product
        {
            get => _Product;
            // Each weight, dimension or padding assignment that changes a value calls
            // RecalculateShippingWeight, so SgwShippingWeight passes through several intermediate
            // values while this setter runs.
            private set
            {
                if (value == null) throw new ArgumentNullException(nameof(value));

                SetProperty(ref _Product, value);

                PrivateDescription = _Product.PrivateDescription;
                UnitWeight = _Product.UnitWeight;
                UnitHeight = _Product.UnitHeight;
                UnitLength = _Product.UnitLength;
                UnitWidth = _Product.UnitWidth;
                PackagePadding = _Product.PackagePadding;
                SgwShippingWeight = _Product.SgwShippingWeight;
                SgwItemShipmentCombining = _Product.SgwItemShipmentCombining;
                SgwAutoIncludeInsurance = _Product.SgwAutoIncludeInsurance;


                // Setting the box here recalculates SgwShippingWeight before
                // AuctionAccountSettings is loaded. The stored weight is reapplied by the
                // constructor, by OnLoadDataAsync and after a save.
                SelectedShippingBox = _Product.ShippingBox.GetValue();
                // ShippingPolicyOptions is null until OnLoadDataAsync runs. On the first
                // assignment, from the constructor, the policy therefore stays null and is chosen
                // again once the options have loaded.
                SelectedShippingPolicy = ShippingPolicyOptions?.FirstOrDefault(p => p.ListingBusinessPolicyID == Product.ShippingPolicyID);
                // When the constructor assigns Product, the selection view model does not exist
                // yet, so the constructor sets the location itself.
                if (WarehouseLocationSelectionViewModel is not null)
                {
                    // SingleOrDefault gives null when the product has no items.
                    WarehouseLocationSelectionViewModel.WarehouseLocation = _Product.Items.Value.SingleOrDefault()?.WarehouseLocation;
                }
            }
        }


        /// <summary>
        /// The Single() calls in the load and save paths depend on this guard, because they assume
        /// exactly one item.
        /// </summary>
        public bool EnableOriginBuildingEditing => Product.Items.Value.Count == 1;
        [MaxLength(5000, ErrorMessage = "Private description cannot exceed 1000 characters")]
        public string PrivateDescription
        {
            get => _PrivateDescription;
            set => SetPropertyAndValidate(ref _PrivateDescription, value);
        }

        public decimal SgwShippingWeight
        {
            get => _SgwShippingWeight;
            // Set directly here, and also set by RecalculateShippingWeight. Callers that must keep
            // the stored value reassign it after anything that recalculates.
            set => SetProperty(ref _SgwShippingWeight, value);
        }



        /// <summary>
        /// Only a real change of value triggers the recalculation, so assigning the same weight
        /// again leaves SgwShippingWeight as it is.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Range(0.01, double.MaxValue, ErrorMessage = "Unit weight cannot be zero")]
        public decimal UnitWeight
        {
            get => _UnitWeight;
            set
            {
                var changed = SetPropertyAndValidate(ref _UnitWeight, value);

                if (changed)
                    RecalculateShippingWeight();
            }
        }

        [System.ComponentModel.DataAnnotations.Range(0.01, double.MaxValue, ErrorMessage = "Unit length cannot be zero")]
        public decimal UnitLength
        {
            get => _UnitLength;
            set
            {
                var changed = SetPropertyAndValidate(ref _UnitLength, value);

                if (changed)
                    RecalculateShippingWeight();
            }
        }

        [System.ComponentModel.DataAnnotations.Range(0.01, double.MaxValue, ErrorMessage = "Unit width cannot be zero")]
        public decimal UnitWidth
        {
            get => _UnitWidth;
            set
            {
                var changed = SetPropertyAndValidate(ref _UnitWidth, value);

                if (changed)
                    RecalculateShippingWeight();
            }
        }

        [System.ComponentModel.DataAnnotations.Range(0.01, double.MaxValue, ErrorMessage = "Unit height cannot be zero")]
        public decimal UnitHeight
        {
            get => _UnitHeight;
            set
            {
                var changed = SetPropertyAndValidate(ref _UnitHeight, value);

                if (changed)
                    RecalculateShippingWeight();
            }
        }

        /// <summary>
        /// Has no range attribute, so zero padding is accepted. In the calculation without a box,
        /// the padding is added twice to each dimension.
        /// </summary>
        public decimal PackagePadding
        {
            get => _PackagePadding;
            set
            {
                bool changed = SetPropertyAndValidate(ref _PackagePadding, value);
                if (changed)
                    RecalculateShippingWeight();
            }
        }

        /// <summary>
        /// The setter also passes the list to the selection view model. OnLoadDataAsync assigns
        /// this property only when that view model exists.
        /// </summary>
        public List<WarehouseLocationTreeViewItem> WarehouseLocations
        {
            get => _WarehouseLocations;
            private set
            {
                SetProperty(ref _WarehouseLocations, value);
                WarehouseLocationSelectionViewModel.WarehouseLocations = value;
            }
        }

        public IReadOnlyList<Building> OriginBuildingOptions
        {
            get => _OriginBuildingOptions;
            private set => SetProperty(ref _OriginBuildingOptions, value);
        }

        public Building SelectedOriginBuilding
        {
            get => _SelectedOriginBuilding;
            set => SetProperty(ref _SelectedOriginBuilding, value);
        }

        public ShippingBox SelectedShippingBox
        {
            get => _SelectedShippingBox;
            set
            {
                // A box with zero volume is treated as no box, so the weight falls back to the
                // unit dimensions plus padding.
                if (value?.Volume == 0)
                    value = null;

                bool changed = SetProperty(ref _SelectedShippingBox, value);
                if (changed)
                    RecalculateShippingWeight();
            }
        }

        public IReadOnlyList<ShippingBox> ShippingBoxOptions
        {
            get => _ShippingBoxOptions;
            private set => SetProperty(ref _ShippingBoxOptions, value);
        }

        public List<ListingBusinessPolicy> ShippingPolicyOptions
        {
            get => _ShippingPolicyOptions;
            private set => SetProperty(ref _ShippingPolicyOptions, value);
        }

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Shipping policy is required")]
        public ListingBusinessPolicy SelectedShippingPolicy
        {
            get => _SelectedShippingPolicy;
            set => SetPropertyAndValidate(ref _SelectedShippingPolicy, value);
        }

        public bool SgwItemShipmentCombining
        {
            get => _SgwItemShipmentCombining;
            set => SetProperty(ref _SgwItemShipmentCombining, value);
        }

        public bool SgwAutoIncludeInsurance
        {
            get => _SgwAutoIncludeInsurance; set => SetProperty(ref _SgwAutoIncludeInsurance, value);
        }

        public string StatusText
        {
            get => _SavingStatus;
            set => SetProperty(ref _SavingStatus, value);
        }

        public ProductEditViewModelState ProductEditViewModelState
        {
            get => _ProductEditViewModelState;
            set => SetProperty(ref _ProductEditViewModelState, value);
        }

        /// <summary>
        /// Shown while loading, while submitting and after either outcome of a submit. Hidden in
        /// EditMode and in any other state.
        /// </summary>
        public bool ErrorTextVisible => 0 switch
        {
            _ when ProductEditViewModelState == ProductEditViewModelState.Loading => true,
            _ when ProductEditViewModelState == ProductEditViewModelState.EditMode => false,
            _ when ProductEditViewModelState == ProductEditViewModelState.SubmittedSuccessMode => true,
            _ when ProductEditViewModelState == ProductEditViewModelState.SubmittedWithErrorMode => true,
            _ when ProductEditViewModelState == ProductEditViewModelState.SubmittingMode => true,
            _ => false,
        };

        public List<ListingErrorMessage> ListingErrorMessages
        {
            get => _ListingErrorMessages;
            private set => SetProperty(ref _ListingErrorMessages, value);
        }


        /// <summary>
        /// Shown only after a failed submit, and only while a validation message exists. Every
        /// other state hides it.
        /// </summary>
        public bool FirstValidationErrorVisible => FirstValidationErrorMessage != null && ProductEditViewModelState switch
        {
            ProductEditViewModelState.EditMode => false,
            ProductEditViewModelState.SubmittedSuccessMode => false,
            ProductEditViewModelState.SubmittedWithErrorMode => true,
            ProductEditViewModelState.SubmittingMode => false,
            _ => false,
        };


        /// <summary>
        /// Null until the end of OnLoadDataAsync. Until then RecalculateShippingWeight uses its
        /// fallback divisor.
        /// </summary>
        public AuctionAccountSettings AuctionAccountSettings { get; private set; }

        public AsyncCommand ReadWeightFromScaleCommand { get; }

        public AsyncCommand SaveCommand { get; }

        public RelayCommand CloseCommand { get; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Product is assigned before the services, commands and property handlers are set up. Its
        /// setter therefore neither refilters the boxes nor touches a selection view model.
        /// </summary>
        public SGWExtendedPropertiesViewModel(OrderItem orderItem, IAuctionServiceClient auctionServiceClient, IPresentation presentation, Zalvira.UI.Shipping.IScaleHelper scaleHelper)
        {
            if (orderItem == null) throw new ArgumentNullException(nameof(orderItem));
            if (orderItem.Product == null) throw new ArgumentException($"{nameof(orderItem.Product)} property cannot be null.", nameof(orderItem));

            originalOrderItem = orderItem;
            Product = orderItem.Product;
            // The Product setter finishes with a box-based recalculation, so the stored weight is
            // put back here.
            SgwShippingWeight = Product.SgwShippingWeight;
            this.scaleHelper = scaleHelper;

            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            // Only a product with a single item gets a warehouse location editor.
            if (Product.Items.Value.Count == 1)
            {
                WarehouseLocationSelectionViewModel = new WarehouseLocationSelectionViewModel(presentation)
                {
                    WarehouseLocation = Product.Items.Value.Single().WarehouseLocation
                };
            }


            // Save can run only while Busy is false.
            SaveCommand = new AsyncCommand(SaveCommandExecuteAsync, () => !Busy);
            CloseCommand = new RelayCommand(CloseCommandExecute);
            ReadWeightFromScaleCommand = new AsyncCommand(ReadWeightFromScaleCommandExecuteAsync);

            // RefreshShippingBoxOptions is registered for every dimension and padding property
            // except UnitWeight, because weight does not affect which boxes fit.
            PropertyBinding.SetHandler(this, nameof(UnitWidth), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(UnitHeight), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(UnitLength), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(PackagePadding), RefreshShippingBoxOptions);

            //Must be the last binding made in the constructor to allow setup to altervalidation.
            PropertyBinding.SetHandler(this, nameof(FirstValidationErrorMessage), () => NotifyPropertyChanged(nameof(FirstValidationErrorVisible)));
        }

        #endregion Constructor

        protected override async Task OnLoadDataAsync()
        {
            try
            {
                // "Loading..." is cleared only at the end, so it stays if a call fails part way
                // through.
                using (new BusyHold(this))
                {
                    StatusText = "Loading...";

                    if (WarehouseLocationSelectionViewModel is not null)
                    {
                        // Warehouse nodes are fetched only when a location editor exists.
                        var warehouseNodes = await auctionServiceClient.GetWarehouseNodesAsync(true);
                        WarehouseLocations = warehouseNodes?.Select(i => new WarehouseLocationTreeViewItem(null, i)).ToList();
                    }

                    //Origin Building
                    if (EnableOriginBuildingEditing)
                    {
                        var selectedOriginBuildingID = Product.Items.Value.Single().OriginBuilding?.BuildingID;

                        var originBuildings = await auctionServiceClient.GetBuildingsAsync(true, false);
                        // Disabled buildings are dropped, except the one already set on the item.
                        // That keeps the current choice in the list so it can still be selected.
                        OriginBuildingOptions = originBuildings.Where(b => b.Enabled || b.BuildingID == selectedOriginBuildingID).ToList();

                        SelectedOriginBuilding = OriginBuildingOptions.FirstOrDefault(b => b.BuildingID == selectedOriginBuildingID);
                    }

                    // Refiltering the boxes and selecting one both recalculate the weight, so the
                    // stored value is captured here and restored afterwards.
                    decimal originalSgwShippingWeight = SgwShippingWeight;
                    shippingBoxes = await auctionServiceClient.GetShippingBoxesAsync(true);

                    RefreshShippingBoxOptions();

                    //Do this after refreshing the shipping boxes to make sure it is present in the list.
                    SelectedShippingBox = ShippingBoxOptions.FirstOrDefault(sb => sb.ShippingBoxId == (Product.ShippingBoxID ?? 0)) ?? SelectedShippingBox;

                    SgwShippingWeight = originalSgwShippingWeight;

                    //Shipping Policy
                    var shippingPolicies = await auctionServiceClient.GetListingBusinessPoliciesAsync(true, true);

                    // Only policies of the Shipping type are offered.
                    ShippingPolicyOptions = shippingPolicies
                        .Where(bp => bp.Type == ListingBusinessPolicyType.Shipping)
                        .ToList();

                    SelectedShippingPolicy = ShippingPolicyOptions?.FirstOrDefault(p => p.ListingBusinessPolicyID == Product.ShippingPolicyID);

                    // Loaded last, so every recalculation during loading used the fallback
                    // divisor.
                    AuctionAccountSettings = await auctionServiceClient.GetAccountSettingsAsync();

                    StatusText = null;
                }
            }
            catch (Exception)
            {
                // On any failure the user is alerted, the dialog is closed and the exception is
                // rethrown to the caller.
                await presentation.ShowAlertAsync("An error occurred while loading the item.");
                OnCloseDialogRequest(closeDialog: true);
                throw;
            }
        }

        #region Commands

        private async Task SaveCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                ProductEditViewModelState = ProductEditViewModelState.SubmittingMode;
                // Clears the messages from a previous submit before this attempt.
                ListingErrorMessages = null;

                try
                {
                    StatusText = "Working...";

                    // A false result means local validation failed and nothing was sent to the
                    // service.
                    bool result = await SaveProductAsync();

                    if (result)
                    {
                        ProductEditViewModelState = ProductEditViewModelState.SubmittedSuccessMode;
                        StatusText = "The changes have been completed";
                    }
                    else
                    {
                        StatusText = "Some fields are incomplete. Please correct the missing information and try again.";
                        ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                    }
                }
                catch (Zalvira.Biz.Common.UserDisplayedException ex)
                {
                    // Exceptions meant for the user become the status text and are not rethrown.
                    StatusText = ex.Message;
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                }
                catch
                {
                    // Any other exception gets a generic status and is rethrown, after the state
                    // has been set to the error mode.
                    StatusText = "There was an error during save. Please try again.";
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                    throw;
                }
            }
        }

        private void CloseCommandExecute() => OnCloseDialogRequest(closeDialog: true);

        /// <summary>
        /// Does nothing when there is no scale helper or when the scale returns no reading.
        /// </summary>
        private async Task ReadWeightFromScaleCommandExecuteAsync()
        {
            try
            {
                if (scaleHelper == null)
                    return;

                var result = await scaleHelper.ReadWeightAsync();
                if (result == null)
                    return;

                var (weight, height, width, length) = result;

                // The weight is always taken. Each dimension is taken only when it is positive, so
                // a zero reading keeps the value already entered. Every changed value triggers a
                // weight recalculation.
                UnitWeight = weight;

                if (height > 0)
                    UnitHeight = height;

                if (width > 0)
                    UnitWidth = width;

                if (length > 0)
                    UnitLength = length;
            }
            catch (NotImplementedException)
            {
                // A NotImplementedException from the helper is reported as an unsupported scale
                // type, not as a general error.
                await presentation.ShowAlertAsync("Only USB scales and Cubiscan are currently supported for this feature.");
            }
            catch (Exception ex)
            {
                // Other failures are shown in an alert with the message and stack trace and are
                // not rethrown.
                await presentation.ShowAlertAsync($"Error: {ex.Message} {ex.StackTrace}");
            }
        }

        #endregion Commands

        #region Private Methods



        /// <summary>
        /// Returns false when property validation or the warehouse location check fails. Service
        /// failures propagate as exceptions to SaveCommandExecuteAsync.
        /// </summary>
        private async Task<bool> SaveProductAsync()
        {
            // Validation reads this view model's own properties and runs before the copy, so a
            // failed validation leaves the shared order item's Product as it was.
            if (!Validate())
                return false;

            if (WarehouseLocationSelectionViewModel is not null)
            {
                // The location is checked only when an editor exists for it.
                if (!WarehouseLocationSelectionViewModel.ValidateLocation())
                    return false;
            }

            Product.SgwShippingWeight = SgwShippingWeight;
            Product.PrivateDescription = PrivateDescription;
            Product.UnitWeight = UnitWeight;
            Product.UnitHeight = UnitHeight;
            Product.UnitLength = UnitLength;
            Product.UnitWidth = UnitWidth;
            Product.PackagePadding = PackagePadding;
            Product.SgwShippingWeight = SgwShippingWeight;
            Product.SgwItemShipmentCombining = SgwItemShipmentCombining;
            Product.SgwAutoIncludeInsurance = SgwAutoIncludeInsurance;
            Product.ShippingPolicyID = SelectedShippingPolicy?.ListingBusinessPolicyID;

            if (WarehouseLocationSelectionViewModel is not null)
            {
                Product.Items.Value.Single().WarehouseLocation = WarehouseLocationSelectionViewModel.WarehouseLocation;
            }

            if (EnableOriginBuildingEditing)
            {
                Product.Items.Value.Single().OriginBuilding = SelectedOriginBuilding;
            }

            Product.ShippingBox = SelectedShippingBox;

            StatusText = "Working: Updating SGW";
            // Sends the edited Product and receives the updated product that the rest of the save
            // works from.
            var updatedProduct = await auctionServiceClient.UpdateProductAsync(Product, false);

            // Takes the listing for this order item from the returned product by the order item's
            // ListingID, then sends it in its own update call.
            var listing = updatedProduct.Listings.Value.Find(originalOrderItem.ListingID);

            await auctionServiceClient.UpdatelistingAsync(listing);

            // Reassigning Product reloads every field from the server result, which also refreshes
            // the fields derived from it. Its box recalculates the weight, so the stored weight is
            // reapplied after it, as OnLoadDataAsync does.
            Product = updatedProduct;
            SgwShippingWeight = updatedProduct.SgwShippingWeight;

            return true;
        }

        /// <summary>
        /// Takes the cubic size, either from the selected box or from the unit dimensions each
        /// padded on both sides and rounded. Divides it by the account's divisor and compares the
        /// result with the unit weight. The larger value is rounded up. Example with box 12 x 10 x
        /// 8 = 960 and divisor 139: 960 / 139 ≈ 6.91, and with UnitWeight 5 the result is
        /// Ceiling(6.91) = 7.
        /// </summary>
        private void RecalculateShippingWeight()
        {
            decimal originalSgwShippingWeight;

            // Falls back to 139 while AuctionAccountSettings is null, which is the case before
            // OnLoadDataAsync finishes.
            var sgwDimensionalDivisor = this.AuctionAccountSettings?.ShippingDivisor ?? 139;

            if (SelectedShippingBox == null)
                originalSgwShippingWeight = Math.Round(UnitHeight + PackagePadding * 2) * Math.Round(UnitLength + PackagePadding * 2) * Math.Round(UnitWidth + PackagePadding * 2);
            else
                originalSgwShippingWeight = (decimal)(SelectedShippingBox.Height * SelectedShippingBox.Width * SelectedShippingBox.Depth);

            // Because of Math.Max, the result is never below the unit weight, rounded up to a
            // whole number.
            SgwShippingWeight = Math.Ceiling(Math.Max(originalSgwShippingWeight / sgwDimensionalDivisor, UnitWeight));
        }

        private void RefreshShippingBoxOptions()
        {
            // Filters the full box list by the current padding and unit dimensions.
            ShippingBoxOptions = ShippingBox.FilterShippingBoxOptions(shippingBoxes, PackagePadding, UnitWidth, UnitHeight, UnitLength);
            // Replaces any earlier selection with the first fitting box. When none fits, the
            // selection is null and the weight is calculated from the unit dimensions.
            SelectedShippingBox = ShippingBoxOptions.FirstOrDefault();
        }

        #endregion Private Methods

    }
}
