/*
 * Saves the product being edited, gated by a chain of checks and alerts: editor state is copied
 * into Product, images are confirmed, the product is sent to the server, labels are printed for
 * new items and, when a listing is going live, the product is submitted to a marketplace. Every
 * failed check before the try block returns false before any server call. Once the try block is
 * entered, the listing editor is rebuilt in finally, whether the save succeeds, returns early or
 * throws. Product is replaced by the server's copy after the update and again after listing, so
 * later steps work on server state.
 */
using Zalvira.UI.Auction.Models;
using MivoTec.Common;
using MivoTec.Common.Auction;
using MivoTec.Common.Enumerators;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Shipping.Biz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Zalvira.UI.Commands;
using Zalvira.WCF.Core;
using Zalvira.UI.ViewModels;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public partial class ProductEditViewModel : DialogViewModel<bool>, Models.IAuctionServiceClientProvider
    {
        /// <summary>
        /// The returned task is not awaited, so the command returns before the copy completes; a
        /// null parameter passes null text.
        /// </summary>
        private void CopyTextCommandExecute(object param) => Xamarin.Essentials.Clipboard.SetTextAsync(param?.ToString());

        /// <summary>
        /// productStatus decides which checks run and what status is stored; listed is the finalize
        /// path and the only one that can submit to a marketplace. skipImageUpload leaves
        /// Product.Images as it is. Returns true only when the whole path, including the finally
        /// block, completes without an early return.
        /// </summary>
        public async Task<bool> SaveProductAsync(ProductStatus productStatus = ProductStatus.listed, bool skipImageUpload = false)
        {
            // Waits for a barcode location entry still in progress, so the location it sets is
            // present before validation and export.
            if (WarehouseLocationSelectionViewModel.EnterWarehouseLocationBarcodeCommand.IsRunning)
                await WarehouseLocationSelectionViewModel.EnterWarehouseLocationBarcodeCommand.Execution.Task;

            if (!ValidateProperty(nameof(Quantity)))
                return false;

            // IDs are taken before saving; after the server assigns IDs, items whose IDs are not
            // in this list are the new ones that get labels.
            var existingItemIDs = Product.Items.Value.Select(i => i.ItemID).ToList();

            // Editor rows with ItemID 0 are unsaved; the ones Product already holds are skipped.
            // Example: 3 editor rows with ID 0 and 1 unsaved item in Product gives 2 new items.
            var newItems = ItemsEditViewModel?.ViewModels.Where(vm => vm.ItemID == 0).Skip(Product.Items.Value.Count(i => i.ItemID == 0)).Select(vm => vm.ToItem());
            if (newItems?.Count() > 0)
            {
                var plural = (newItems.Count() > 1) ? "s" : "";
                // Declining the prompt aborts the save before Product is changed.
                if (await presentation.ShowAlertYesNoAsync($"The quantity will be increased and requires {newItems.Count()} unique barcode{plural} to be printed. Continue?"))
                    Product.Items.Value.AddRange(newItems);
                else
                    return false;
            }

            // A relist-as-new action cannot be combined with a quantity above one. Only the
            // finalize path is stopped; other statuses show the alert and continue.
            if (Quantity > 1 && ListingEditViewModel.SelectedListingProfile?.Actions.Any(a => a.ActionType == ListingProfileActionType.RelistAsNew) == true)
            {
                await presentation.ShowAlertAsync("The current listing profile includes auction-style actions which cannot be used with a multi-quantity product. You must select a different listing profile before finalizing.");
                if (productStatus == ProductStatus.listed)
                    return false;
            }

            // A null QuantityToBeAdded counts as 0. A zero total blocks listed and deactive saves,
            // while other statuses may still save the product.
            if (Quantity + (QuantityToBeAdded ?? 0) == 0
                && (productStatus == ProductStatus.listed || productStatus == ProductStatus.deactive))
            {
                await presentation.ShowAlertAsync("This product does not have any active items. Did you deactive an item that should still be active?");
                return false;
            }

            if (appstate.WorkstationBuilding == null || string.IsNullOrEmpty(appstate.WorkstationBuilding.FriendlyName) || !appstate.WorkstationBuilding.Enabled)
            {
                await presentation.ShowAlertAsync("A valid workstation building must be set in the workstation settings. If this issue persists, please notify Neatoscan support.");
                return false;
            }

            // Must run before the checks below so they see the edited values rather than the
            // product as it was loaded.
            ExportBackToProduct(Product);

            // In multi-quantity mode each item row has its own location selector, and every one
            // must validate.
            if (IsMultiQuantityMode)
            {
                foreach (var itemsEditViewModel in ItemsEditViewModel.ViewModels)
                    if (!itemsEditViewModel.WarehouseLocationSelectionViewModel.ValidateLocation())
                        return false;
            }
            else if (!WarehouseLocationSelectionViewModel.ValidateLocation())
                return false;

            if (!(await ValidateBlacklists()))
                return false;

            // Finds the newest authentication order by DateCreated; on a tie the earlier entry
            // stays because the comparison is strict.
            if (Product.AuthenticateOrders.HasValue && Product.AuthenticateOrders.Value != null && Product.AuthenticateOrders.Value.Count > 0)
            {
                AuthenticateOrder maxAuthOrder = null;
                foreach (var authOrder in Product.AuthenticateOrders.Value)
                {
                    if (maxAuthOrder is null)
                        maxAuthOrder = authOrder;
                    else
                        maxAuthOrder = maxAuthOrder.DateCreated < authOrder.DateCreated ? authOrder : maxAuthOrder;
                }

                // Editing continues only if the newest order is rejected, returned or
                // return-pending; any other status blocks the save.
                if (maxAuthOrder.AuthenticateStatus != AuthenticateOrderStatus.REJECTED
                    && maxAuthOrder.AuthenticateStatus != AuthenticateOrderStatus.RETURNED
                    && maxAuthOrder.AuthenticateStatus != AuthenticateOrderStatus.RETURN_PENDING
                    )
                {
                    await presentation.ShowAlertAsync("This product is currently pending authentication and cannot be modified at this time!");
                    return false;
                }
            }

            // Full validation runs when finalizing, or when deactivating from inventory search;
            // only Error-severity results fail it.
            if (productStatus == ProductStatus.listed || (productStatus == ProductStatus.deactive && ProductEditViewModelUserPurpose == ProductEditViewModelUserPurpose.InventorySearch))
            {
                Product.ValidateProperties();
                if (!Validate(new Zalvira.UI.ViewModels.ValidationErrorSeverity[] { Zalvira.UI.ViewModels.ValidationErrorSeverity.Error }) || Product.HasErrors)
                    return false;
            }

            // Finalizing keeps a listed or queued status and marks anything else as added; every
            // other requested status is stored as given.
            if (productStatus == ProductStatus.listed)
            {
                if (Product.Status != ProductStatus.listed && Product.Status != ProductStatus.queued)
                    Product.Status = ProductStatus.added;
            }
            else
                Product.Status = productStatus;

            try
            {
                if (!skipImageUpload)
                {
                    SavingStatus = AuctionAccountSettings.Images_InstantImageUploadOnAdd ? "Working: Confirming Product Images" : "Working: Uploading Product Images";
                    Product.Images = await ImagesPickerViewModel.ConfirmImagesAsync(Product.ProductID);
                }

                // The exception leaves the method after finally has rebuilt the listing editor.
                if (productStatus == ProductStatus.listed && Product.ActiveListings.Count() == 0)
                    throw new Exception("Attempting to list this product, but there is no 'active listing' (one in created or errored status)");

                // Computed before the update because Product is replaced afterwards; true only
                // when finalizing with at least one active listing that is not yet live.
                bool listingGoingLive = productStatus == ProductStatus.listed
                    && Product.ActiveListings.Any(l => !l.IsLive);

                if (listingGoingLive)
                {
                    // Exceeding the image cap for the first marketplace only warns, while fewer
                    // than three images for the second marketplace stops the save.
                    if (Product.Images?.Value.Count > MaxSellHoundImages && ListingEditViewModel.Marketplaces.Contains(AuctionTypes.SellHound))
                        await presentation.ShowAlertAsync("Please be aware, ShopGoodwill allows only 12 images per listing. Only the first 12 product images provided will sent to ShopGoodwill.");
                    if (Product.Images?.Value.Count < 3 && ListingEditViewModel.Marketplaces.Contains(AuctionTypes.GoodwillFinds))
                    {
                        await presentation.ShowAlertAsync("At least 3 images must be provided prior to finalizing with a listing profile that targets GoodwillFinds.");
                        return false;
                    }
                    // Items with no building or a negative building ID take the workstation
                    // building before upload.
                    foreach (var i in Product.Items.Value)
                        if (i.CurrentBuilding == null || i.CurrentBuilding.BuildingID < 0)
                            i.CurrentBuilding = appstate.WorkstationBuilding;
                }

                // Runs for every save status, not only when a listing goes live.
                foreach (var l in Product.ActiveListings)
                    if (l.ListingStatus == ListingStatus.active)
                        l.ListingStatus = ListingStatus.created;

                SavingStatus = "Working: Uploading Item Details to Server";
                // Later steps, including label printing, depend on the server-assigned IDs in the
                // returned product.
                Product = await AuctionServiceClient.UpdateProductAsync(Product, true, false);

                // The item editor is rebuilt from the saved product only if one already existed.
                if (ItemsEditViewModel != null)
                {
                    ItemsEditViewModel = null;
                    CreateItemsEditViewModel();
                }

                // Labels are printed only when new items were added, and only for items whose IDs
                // did not exist before the save.
                if (newItems?.Count() > 0)
                    foreach (var item in Product.Items.Value.Where(ni => !existingItemIDs.Contains(ni.ItemID)))
                        await labelPrinter.PrintItemLabelAsync(item);

                // Runs after the product update but before marketplace submission, so it still
                // runs when submission later fails.
                if (PostSaveAction != null)
                    await PostSaveAction();

                if (listingGoingLive)
                {
                    SavingStatus = "Working: Submitting to Marketplace";

                    try
                    {
                        // The account setting chooses between queueing and immediate creation.
                        // Marketplace errors are stored in ListingErrorMessages and the method
                        // returns false, even though the product itself has already been saved.
                        var listProductResult = await AuctionServiceClient.ListProductAsync(Product.ProductID, AuctionAccountSettings.Listing_QueueListingsInsteadOfImmediateCreation);
                        Product = listProductResult.Product;
                        if (listProductResult.ErrorMessages?.Count > 0)
                        {
                            ListingErrorMessages = listProductResult.ErrorMessages;
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                        // Two known server messages, matched by substring, become an alert plus
                        // one error entry. Any other exception is rethrown with its original stack
                        // trace.
                        if (e.Message.Contains("Product cannot have items currently locked for picking."))
                        {
                            await presentation.ShowAlertAsync("Product cannot have items currently locked for picking.");
                            ListingErrorMessages = new List<ListingErrorMessage>() { new ListingErrorMessage(Severity.Error) { ShortMessage = "Product cannot have items currently locked for picking." } };
                            return false;
                        }
                        else if (e.Message.Contains("Product must have quantity greater than zero."))
                        {
                            await presentation.ShowAlertAsync("This product is currently out-of-stock (all items have been either sold or disposed of.)  Please increase the quantity and try again.");
                            ListingErrorMessages = new List<ListingErrorMessage>() { new ListingErrorMessage(Severity.Error) { ShortMessage = "This product is currently out-of-stock (all items have been either sold or disposed of.)  Please increase the quantity and try again." } };
                            return false;
                        }
                        else
                            ExceptionDispatchInfo.Capture(e).Throw();
                    }
                }
            }
            finally
            {
                //will recreate the listingEditViewModel
                CreateListingEditViewModel();
                // The handler is attached only after loading finishes, so property changes made
                // during the load do not reach it.
                await ListingEditViewModel.LoadDataAsync();
                ListingEditViewModel.PropertyChanged += ListingEditViewModel_PropertyChanged;
            }

            // Button text is refreshed only on success; every early return skips it.
            NotifyPropertyChanged(nameof(FinalizeListingButtonText));
            return true;
        }
    }
}
