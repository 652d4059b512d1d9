using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    /// <summary>
    /// Dialog that closes a product: deactivates Ready listings, archives items and sets the final
    /// status.
    /// </summary>
    public class CloseProductViewModel : DialogViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;

        private readonly IPresentation presentation;
        public override string DialogTitle => "Close Product";

        private Product _Product;

        public Product Product
        {
            get => _Product;
            set => SetProperty(ref _Product, value);
        }
        #region Close Product Inputs

        private string _PrivateDescription;

        /// <summary>
        /// The attribute enforces 5000, whatever the message text says.
        /// </summary>
        [MaxLength(5000, ErrorMessage = "Private description cannot exceed 1000 characters")]
        public string PrivateDescription
        {
            get => _PrivateDescription;
            set => SetPropertyAndValidate(ref _PrivateDescription, value);
        }

        #endregion Close Product Inputs

        public AsyncCommand CompleteCloseProduct { get; set; }

        public ICommand Cancel { get; }

        #region Constructor

        public CloseProductViewModel(Product product, IAuctionServiceClient serviceClient, IPresentation presentation)
        {
            Product = product ?? throw new ArgumentNullException(nameof(product));

            auctionServiceClient = serviceClient ?? throw new ArgumentNullException(nameof(serviceClient));

            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            CompleteCloseProduct = new AsyncCommand(CompleteCloseProductAsync);


            Cancel = new RelayCommand(() => OnCloseDialogRequest(true));
        }
        #endregion

        public async Task CompleteCloseProductAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    //First, *refresh* the Product, because methods like CanDisposeItems, DisposeItem, etc. don't modify
                    //the product object.
                    Product currentProduct = await auctionServiceClient.GetProductAsync(Product.ProductID);

                    // Any active listing other than a Ready one blocks closing.
                    if (currentProduct.Listings.Value.Any(l => l.IsActive && l.ListingStatus != ListingStatus.Ready))
                    {
                        await presentation.ShowAlertAsync("This product currently has an active listing. Please use the 'End Product' button on the details tab first.");
                        OnCloseDialogRequest(true);
                        return;
                    }

                    if (await presentation.ShowAlertYesNoAsync("Are you sure you want to close this product?"))
                    {
                        var readyListings = currentProduct.Listings.Value.Where(x => x.ListingStatus == ListingStatus.Ready).ToList();

                        if (readyListings.Count > 0)
                        {
                            //Set any ready listings to be deactivated before we close the product.
                            foreach (Listing listing in readyListings)
                            {
                                listing.ListingStatus = ListingStatus.Deactivated;
                            }
                            // The reloaded product from this update is used for the item steps
                            // below.
                            currentProduct = await auctionServiceClient.UpdateProductAsync(currentProduct);
                        }

                        int itemsInProduct = currentProduct.Items.Value.Where(i => i.Status == ItemStatus.InProduct).Count();

                        //Sometimes the item status may not be in sync with the number of items. If this is the case, fix the product's quantity.
                        if (currentProduct.Quantity != itemsInProduct)
                        {
                            // Quantity is reset to the InProduct item count before decrements. For
                            // example, 3 InProduct items and 2 archived here leave Quantity 1, and
                            // 0 if those 2 had no location.
                            currentProduct.Quantity = itemsInProduct;
                        }

                        //When we close a product, we move over all the items in the product that have not been disposed or marked as archived into archived status.
                        //We should prompt the user before doing so that some of the items are still in a shelving location.
                        foreach (Item item in currentProduct.Items.Value)
                        {
                            // Items with no location are archived silently. Items with a location
                            // are archived only when the user confirms.
                            if (String.IsNullOrEmpty(item.WarehouseLocation) && item.Status != ItemStatus.Archived)
                            {
                                // Only items counted as InProduct decrement Quantity.
                                if (item.Status == ItemStatus.InProduct)
                                {
                                    currentProduct.Quantity--;
                                }
                                item.Status = ItemStatus.Archived;
                            }
                            else if (!String.IsNullOrEmpty(item.WarehouseLocation) && item.Status != ItemStatus.Archived)
                            {
                                if (await presentation.ShowAlertYesNoAsync($"Item {item.Barcode.Barcode1D} still has a shelving location. Are you sure this item has been picked for disposal and no longer exists at location {item.WarehouseLocation}?"))
                                {
                                    if (item.Status == ItemStatus.InProduct)
                                    {
                                        currentProduct.Quantity--;
                                    }
                                    item.Status = ItemStatus.Archived;
                                    item.WarehouseLocation = null;
                                }
                            }
                        }

                        // A Quantity of zero means Closed. Anything else, left by declined prompts,
                        // gives ClosedWithUnarchivedItems.
                        currentProduct.Status = (currentProduct.Quantity == 0 ? ProductStatus.Closed : ProductStatus.ClosedWithUnarchivedItems);

                        currentProduct.PrivateDescription = PrivateDescription;

                        await auctionServiceClient.UpdateProductAsync(currentProduct);

                        OnCloseDialogRequest(false);
                    }
                } //end "using BusyHold"
            }
            catch (Exception ex)
            {
                await presentation.ShowAlertAsync($"Could not close the product.");
                // The original exception is wrapped using only its message, so its stack trace is
                // lost.
                throw new Exception($"The following error occured while attempting to close Product {Product.ProductID}: {ex.Message}");
            }
        } //end CompleteCloseProduct
    }
}
