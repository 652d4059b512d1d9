/*
 * Backs a dialog that edits one product's weight, dimensions, package padding and shipping box. On
 * load it fetches the shipping boxes from the auction service, copies the product's values into
 * validated properties, and narrows the boxes to those FilterShippingBoxOptions accepts for the
 * current size and padding. Each dimension and the padding are also bound to that refilter, which
 * resets the chosen box to the first match. A scale reading can overwrite weight and dimensions.
 * UpdateShippingInfo writes the values back onto the product, sends it to the service and closes
 * the dialog, and any failure shows an alert and closes it too.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.UI.Commands;
using Zalvira.UI.Shipping;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public class QuickEditShippingInfoViewModel : DialogViewModel
    {
        #region Private Fields

        private readonly IAuctionServiceClient AuctionServiceClient;

        private readonly IPresentation Presentation;

        private readonly IScaleHelper ScaleHelper;

        private decimal _UnitWeight;

        private decimal _UnitLength;

        private decimal _UnitWidth;

        private decimal _UnitHeight;

        private decimal _PackagePadding;

        private ShippingBox _SelectedShippingBox;

        /// <summary>
        /// Full box list from GetShippingBoxesAsync, loaded in OnLoadDataAsync and null until then;
        /// never shown directly.
        /// </summary>
        private IReadOnlyList<ShippingBox> shippingBoxes;

        /// <summary>
        /// Subset of shippingBoxes that FilterShippingBoxOptions keeps for the current dimensions
        /// and padding; rebuilt only by RefreshShippingBoxOptions.
        /// </summary>
        private IReadOnlyList<ShippingBox> _ShippingBoxOptions;

        #endregion
        #region Public Properties

        private Product Product { get; }

        public override string DialogTitle => $"Edit Shipping - Product {Product.ProductID}";

        [CustomValidation(typeof(QuickEditShippingInfoViewModel), nameof(ValidateUnitWeight))]
        public decimal UnitWeight
        {
            get => _UnitWeight;
            set
            {
                // RecalculateShippingWeight runs only when SetPropertyAndValidate returns true;
                // the other dimension setters and PackagePadding follow the same pattern.
                if (SetPropertyAndValidate(ref _UnitWeight, value, nameof(UnitWeight)))
                    RecalculateShippingWeight();
            }
        }

        public static ValidationResult ValidateUnitWeight(decimal value, ValidationContext validationContext)
        {
            // The bound is 0.01, so 0.005 gets the same "cannot be zero" message as 0; the
            // ObjectInstance check limits the rule to this view model.
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value < new decimal(0.01))
                return new ValidationResult("Unit weight cannot be zero");
            // Above 100 the result is still a failed ValidationResult, so the field carries an
            // error even though the text reads as a warning; exactly 100 passes.
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value >  new decimal(100))
                return new ValidationResult("Warning: Larger than normal value. Did you mean to put a weight larger than 100 lbs?");

            return ValidationResult.Success;
        }

        [CustomValidation(typeof(QuickEditShippingInfoViewModel), nameof(ValidateUnitLength))]
        public decimal UnitLength
        {
            get => _UnitLength;
            set
            {
                if (SetPropertyAndValidate(ref _UnitLength, value, nameof(UnitLength)))
                    RecalculateShippingWeight();
            }
        }

        /// <summary>
        /// Same 0.01 to 100 range as weight, in inches per the message; width and height below
        /// repeat these checks unchanged.
        /// </summary>
        public static ValidationResult ValidateUnitLength(decimal value, ValidationContext validationContext)
        {
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value < new decimal(0.01))
                return new ValidationResult("Unit length cannot be zero");
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value >  new decimal(100))
                return new ValidationResult("Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");

            return ValidationResult.Success;
        }

        [CustomValidation(typeof(QuickEditShippingInfoViewModel), nameof(ValidateUnitWidth))]
        public decimal UnitWidth
        {
            get => _UnitWidth;
            set
            {
                if (SetPropertyAndValidate(ref _UnitWidth, value, nameof(UnitWidth)))
                    RecalculateShippingWeight();
            }
        }

        public static ValidationResult ValidateUnitWidth(decimal value, ValidationContext validationContext)
        {
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value < new decimal(0.01))
                return new ValidationResult("Unit width cannot be zero");
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value >  new decimal(100))
                return new ValidationResult("Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");

            return ValidationResult.Success;
        }

        [CustomValidation(typeof(QuickEditShippingInfoViewModel), nameof(ValidateUnitHeight))]
        public decimal UnitHeight
        {
            get => _UnitHeight;
            set
            {
                if (SetPropertyAndValidate(ref _UnitHeight, value, nameof(UnitHeight)))
                    RecalculateShippingWeight();
            }
        }

        public static ValidationResult ValidateUnitHeight(decimal value, ValidationContext validationContext)
        {
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value < new decimal(0.01))
                return new ValidationResult("Unit height cannot be zero");
            if (validationContext.ObjectInstance is QuickEditShippingInfoViewModel && value >  new decimal(100))
                return new ValidationResult("Warning: Larger than normal value. Did you mean to put a dimension larger than 100 inches?");
            
            return ValidationResult.Success;
        }

        /// <summary>
        /// No CustomValidation attribute here, so padding gets no range check and zero is accepted.
        /// </summary>
        public decimal PackagePadding
        {
            get => _PackagePadding;
            set
            {
                if (SetPropertyAndValidate(ref _PackagePadding, value, nameof(PackagePadding)))
                    RecalculateShippingWeight();
            }
        }

        public ShippingBox SelectedShippingBox
        {
            get => _SelectedShippingBox;
            set
            {
                // A box with zero volume is stored as no selection; a null value compares unequal
                // to 0 and stays null.
                if(value?.Volume == 0)
                    value = null;

                if (SetProperty(ref _SelectedShippingBox, value))
                    RecalculateShippingWeight();
            }
        }

        public IReadOnlyList<ShippingBox> ShippingBoxOptions
        {
            get => _ShippingBoxOptions;
            // Private setter: only RefreshShippingBoxOptions replaces the list, which keeps it
            // derived from shippingBoxes.
            private set => SetProperty(ref _ShippingBoxOptions, value);
        }

        public AsyncCommand UpdateShippingInfo { get; }

        public AsyncCommand ReadWeightFromScaleCommand { get; }

        #endregion
        #region Constructors
        public QuickEditShippingInfoViewModel(Product product, IAuctionServiceClient auctionServiceClient, IPresentation presentation, Func<IScaleHelper> scaleHelperFactory)
        {
            // Product, service client and presentation are required; the scale factory alone may
            // be null.
            Product = product ?? throw new ArgumentNullException(nameof(product));
            AuctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            Presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            UpdateShippingInfo = new AsyncCommand(UpdateShippingInfoExecuteAsync);
            ReadWeightFromScaleCommand = new AsyncCommand(ReadWeightFromScaleCommandExecuteAsync);

            // Width, height, length and padding are registered with RefreshShippingBoxOptions;
            // UnitWeight is not, since weight plays no part in the box filter.
            PropertyBinding.SetHandler(this, nameof(UnitWidth), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(UnitHeight), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(UnitLength), RefreshShippingBoxOptions);
            PropertyBinding.SetHandler(this, nameof(PackagePadding), RefreshShippingBoxOptions);

            try
            {
                // A null factory or one that throws leaves ScaleHelper null, which
                // ReadWeightFromScaleCommandExecuteAsync reports as "No scale detected!" instead
                // of failing here.
                ScaleHelper = scaleHelperFactory?.Invoke();
            }  catch(Exception)
            {
                ScaleHelper = null;
            }
        }
        #endregion
        #region Private Methods

        protected override async Task OnLoadDataAsync()
        {
            try
            {
                // Must come first: RefreshShippingBoxOptions filters this list, and the property
                // assignments below can reach it through the bound handlers.
                shippingBoxes = await AuctionServiceClient.GetShippingBoxesAsync(true);

                // Each assignment runs validation and RecalculateShippingWeight, so out-of-range
                // stored values show their errors as soon as the dialog opens.
                UnitWeight = Product.UnitWeight;
                UnitLength = Product.UnitLength;
                UnitWidth = Product.UnitWidth;
                UnitHeight = Product.UnitHeight;
                PackagePadding = Product.PackagePadding;
            
                // Called directly so the options are built once all five values are in place.
                RefreshShippingBoxOptions();

                var shippingBoxID = Product.ShippingBoxID;
                // Overrides the first-option default picked by the refresh with the product's
                // saved box; if that box was filtered out, the selection ends up null.
                SelectedShippingBox = ShippingBoxOptions?.Where(sb => sb.ShippingBoxId == shippingBoxID).FirstOrDefault();
            }
            catch (Exception e)
            {
                await Presentation.ShowAlertAsync($"The following error has occurred: {e.Message}.");
                // Load failures also close the dialog, passing true as the update failure path
                // does; the success path passes false.
                OnCloseDialogRequest(true);
            }
        }


        private async Task UpdateShippingInfoExecuteAsync()
        {
            try
            {
                // Values are copied onto the same Product instance passed to the constructor
                // before the service call.
                Product.UnitWeight = UnitWeight;
                Product.UnitLength = UnitLength;
                Product.UnitWidth = UnitWidth;
                Product.UnitHeight = UnitHeight;
                Product.PackagePadding = PackagePadding;
                // With no box selected the product's ShippingBoxID is stored as null.
                Product.ShippingBoxID = SelectedShippingBox?.ShippingBoxId;
                
                await AuctionServiceClient.UpdateProductAsync(Product, true, false);
                OnCloseDialogRequest(false);
            }
            catch (Exception e)
            {
                await Presentation.ShowAlertAsync("The following error has occurred while updating the shipping information: " + e.Message + ".");
                OnCloseDialogRequest(true);
            }
        }

        private async Task ReadWeightFromScaleCommandExecuteAsync()
        {
            try
            {
                if(ScaleHelper == null)
                {
                    // Happens when the constructor could not obtain a helper; nothing is changed.
                    await Presentation.ShowAlertAsync("No scale detected!");
                    return;
                }

                var weight = await ScaleHelper.ReadWeightAsync();
                // A null reading leaves every field as it was.
                if (weight == null)
                    return;

                // Tuple order is weight, height, width, length; only positive readings replace a
                // value, so a 0 from the scale keeps the current entry.
                if (weight.Item1 > 0)
                    UnitWeight = weight.Item1;

                // Each dimension assignment goes through its validating setter and the bound
                // refilter, so a scan can change the selected box.
                if (weight.Item2 > 0)
                    UnitHeight = weight.Item2;

                if (weight.Item3 > 0)
                    UnitWidth = weight.Item3;

                if (weight.Item4 > 0)
                    UnitLength = weight.Item4;
            }
            catch (NotImplementedException)
            {
                // Only NotImplementedException is turned into an alert; any other exception leaves
                // this method.
                await Presentation.ShowAlertAsync("Only USB scales and Cubiscan are currently supported for this feature.");
            }
        }

        private void RefreshShippingBoxOptions()
        {
            // Rebuilt from the full list each time, so a box hidden by an earlier larger size
            // returns once the item shrinks.
            ShippingBoxOptions = ShippingBox.FilterShippingBoxOptions(shippingBoxes, PackagePadding, UnitWidth, UnitHeight, UnitLength);

            // Any dimension or padding change resets the selection to the first option, or to null
            // when nothing fits.
            SelectedShippingBox = ShippingBoxOptions.FirstOrDefault();
        }

        private void RecalculateShippingWeight()
        {
            if (SelectedShippingBox == null)
            { //Calc the package based on product size
                // Padding is added on both opposite faces: a 10 inch height with 1 inch padding
                // gives 12.
                var h = UnitHeight + PackagePadding * 2;
                var l = UnitLength + PackagePadding * 2;
                var w = UnitWidth + PackagePadding * 2;

                // Math.Round on decimal rounds half to even, so 12.5 becomes 12 and 13.5 becomes
                // 14 before the multiplication.
                var inches = Math.Round(w) * Math.Round(l) * Math.Round(h);
            }
            else
            {
                var inches = (decimal)(SelectedShippingBox.Height * SelectedShippingBox.Width * SelectedShippingBox.Depth);
            }
        }

        #endregion
    }
}
