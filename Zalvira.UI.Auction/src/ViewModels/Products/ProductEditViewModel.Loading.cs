/*
 * Loads the product editor dialog and runs its submit actions. OnLoadDataAsync runs once. It may
 * ask the user to confirm an item still in a container or a finished status, and authenticates if
 * needed. It then fetches account settings, buildings, policies, boxes, warehouse nodes and child
 * page data in parallel, fills option lists and selections, wires the scale and listing-profile
 * handlers, and picks the view state. loadTcs carries the load's outcome to anything awaiting it,
 * while the snippet handlers copy text boxes back into Product and the two submit commands save
 * with a target status and map the result into SavingStatus and ProductEditViewModelState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.ViewModels;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Metadata.Biz;
using Biz = Zalvira.WCF.Auction.Biz;
using System.ComponentModel;
using System.ServiceModel;
using Xamarin.Forms;
using MivoTec.Common.Enumerators;
using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using SkiaSharp;
using System.Net.Http;
using Zalvira.UI.Controls.BannerMessages;
using MoreLinq;
using Zalvira.UI.Auction.ViewModels.Products;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public partial class ProductEditViewModel : DialogViewModel<bool>, IAuctionServiceClientProvider
    {
        #region Methods

        /// <summary>
        /// Loads the editor once, with all pages and options. The alerts and the load can close the
        /// dialog early; loadTcs is completed with the load's outcome so anything awaiting it sees
        /// success, the cancel when an alert is declined, or the failure.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            // Sets the large object heap to be compacted once by the next full collection, then
            // forces that collection before any data is loaded.
            System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
            System.GC.Collect();

            // Returns at once if the load already finished or was started, so repeated calls do
            // nothing; the two collection steps above still run on each call.
            if (loadTcs.Task.IsCompleted || hasStartedLoad)
            {
                return;
            }

            // Set before the first await, so a second call arriving while an alert or fetch is
            // pending returns early instead of loading twice.
            hasStartedLoad = true;

            try
            {
                //confirm status is intake, prep, or some other acceptable state
                List<Item> items = Product.Items.Value;
                // The container check applies only to single-item products; with several items no
                // container alert is shown.
                if (items.Count == 1)
                {
                    Item item = items[0];
                    if (item.ParentContainer != null)
                    {
                        if (!await presentation.ShowAlertYesNoAsync("Warning: Item in container", "This item is still in a container. Normally you should sort the item before opening the product editor.\n\nContinue without sorting?"))
                        {
                            // Declining cancels loadTcs, closes the dialog and returns.
                            loadTcs.SetCanceled();
                            Close(true);
                            return;
                        }
                    }
                }

                // These six statuses trigger a confirmation; any other status loads without
                // asking.
                if (Product.Status == ProductStatus.Sold
                    || Product.Status == ProductStatus.Shipped
                    || Product.Status == ProductStatus.Completed
                    || Product.Status == ProductStatus.Archived
                    || Product.Status == ProductStatus.Removed
                    || Product.Status == ProductStatus.Deleted)
                {
                    if (!await presentation.ShowAlertYesNoAsync("Warning: Product in incorrect status", $"This product is in status: {Product.Status}. Normally these statuses would not get listed.\n\nContinue with listing?"))
                    {
                        // Same exit as the container alert: the load is cancelled and the dialog
                        // closed before anything is fetched.
                        loadTcs.SetCanceled();
                        Close(true);
                        return;
                    }
                }

                // The three Display flags are read from Neatoken, so authentication must be
                // attempted before they are set.
                if (AuctionServiceClient.Neatoken == null)
                {
                    await AuctionServiceClient.TryAuthenticateAsync();
                }
                DisplaySGW = AuctionServiceClient.Neatoken.IsAuctionSgwEnabled;
                DisplayShopify = AuctionServiceClient.Neatoken.IsAuctionShopifyEnabled;
                DisplayGoodwillFinds = AuctionServiceClient.Neatoken.IsAuctionGoodwillFindsEnabled;

                List<Zalvira.WCF.Warehouse.WarehouseNodeRow> warehouseNodes = null;
                List<ListingBusinessPolicy> businessPolicies = null;

                // Each task writes its own field or local and none reads another's result, so
                // their order does not matter; all run together and are awaited as one.
                var loadTasks = new[] {
                    Start(async () => {
                        AuctionAccountSettings = await AuctionServiceClient.GetAccountSettingsAsync();
                    }),

                    Start(async () => {
                        buildings = await AuctionServiceClient.GetBuildingsAsync();
                    }),
                    Start(async () => {
                        businessPolicies = await AuctionServiceClient.GetListingBusinessPoliciesAsync(true);
                    }),
                    Start(async () => {
                        await CategorySelectionAbstractionViewModel.LoadDataAsync();
                    }),

                    Start(async () => {
                        await ImagesPickerViewModel.LoadProductImagesAsync(Product.Images.Value, UpdateGuidOnImageRefreshAction);
                    }),
                    Start(async () => {
                        shippingBoxes = await AuctionServiceClient.GetShippingBoxesAsync();
                    }),
                    Start(async () => {
                        warehouseNodes = await AuctionServiceClient.GetWarehouseNodesAsync();
                    }),
                    Start(RefreshSnippetViewModels)
                };

                // Every later step reads results gathered here; if any task throws, WhenAll
                // rethrows and the outer catch fails loadTcs and closes the dialog.
                await Task.WhenAll(loadTasks);

                // Warehouse nodes become root tree items sorted by pickingOrder; if the fetch
                // returned null, WarehouseLocations is null as well.
                WarehouseLocations = warehouseNodes?.OrderBy(i => i.pickingOrder).Select(i => new WarehouseLocationTreeViewItem(null, i)).ToList();

                // The first item supplies the origin building for the whole product; an empty item
                // list makes First throw, which reaches the outer catch.
                var item1 = Product.Items.Value.First();

                //set the display selected building
                var selectedOriginBuilding = item1.OriginBuilding?.BuildingID;
                // Disabled buildings are hidden unless one is the item's current origin, so an
                // existing choice stays listed; e.g. buildings 1 enabled and 2 disabled with
                // origin 2 lists both. With no origin the id is null and only enabled buildings
                // remain.
                OriginBuildingOptions = buildings.Where(b => b.Enabled || (b.BuildingID == selectedOriginBuilding)).ToList();
                SelectedOriginBuilding = buildings.FirstOrDefault(b => b.BuildingID == selectedOriginBuilding);

                // The weight is saved before the box options and selection change and written back
                // afterwards, so the weight shown after loading is the one held before the box was
                // chosen.
                var previousWeight = SgwShippingWeight;
                var shippingBoxID = Product.ShippingBoxID ?? 0;

                RefreshShippingBoxOptions();

                // A product without a box id looks for id 0; if no option has that id, the current
                // SelectedShippingBox is kept.
                var selectedBox = ShippingBoxOptions?.FirstOrDefault(sb => sb.ShippingBoxId == shippingBoxID) ?? SelectedShippingBox;
                SelectedShippingBox = selectedBox;
                SgwShippingWeight = previousWeight;
                // The one policy list is split three ways by Type; each selection matches the
                // product's stored id and is null when none matches.
                PaymentPolicyOptions = businessPolicies.Where(bp => bp.Type == ListingBusinessPolicyType.PaymentPolicy).ToList();
                ReturnPolicyOptions = businessPolicies.Where(bp => bp.Type == ListingBusinessPolicyType.ReturnPolicy).ToList();
                ShippingPolicyOptions = businessPolicies.Where(bp => bp.Type == ListingBusinessPolicyType.ShippingPolicy).ToList();
                SelectedPaymentPolicy = PaymentPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == Product.PaymentPolicyID);
                SelectedReturnPolicy = ReturnPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == Product.ReturnPolicyID);
                SelectedShippingPolicy = ShippingPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == Product.ShippingPolicyID);

                // These two pages load after the parallel fetches; the handler is attached only
                // afterwards, so property changes raised during ListingEditViewModel's load do not
                // reach ApplyListingProfileDefaults.
                await HtmlTemplatesEditViewModel.LoadDataAsync();
                await ListingEditViewModel.LoadDataAsync();
                ListingEditViewModel.PropertyChanged += ListingEditViewModel_PropertyChanged;

                // Runs once the pages above have loaded, before the branch below reads the listing
                // profile and the HTML templates.
                await NeatoscanSelectedCategoryChanged();

                // The SellHound controls appear only when both the account setting and the app
                // state allow them.
                if (AuctionAccountSettings.Listing_EnableSellHoundUse && appstate.UsingSellHound)
                {
                    this.DisplayImagesToggle = true;
                    this.SellHoundControlsVisible = true;
                    // If any image has one of these five photo types, the images toggle starts on;
                    // otherwise it keeps its current value.
                    bool anyNonEbayAllSitesImages = Product.Images.Value.Any(im => (im.PhotoType == PhotoType.AmazonCustom)
                                                                          || (im.PhotoType == PhotoType.AmazonUnlisted)
                                                                          || (im.PhotoType == PhotoType.BestBuyCustom)
                                                                          || (im.PhotoType == PhotoType.TargetMainCustomImage)
                                                                          || (im.PhotoType == PhotoType.TargetUnlisted));
                    if (anyNonEbayAllSitesImages)
                    {
                        IsImagesToggleOn = true;
                    }

                    // Posted suggestions on a product that is not live or being listed, with a
                    // listing profile selected, get the profile defaults applied to this editor
                    // and to the listing page, and the shipping weight recalculated.
                    if (Product.SellHoundStatus == SellHoundStatus.SuggestionsPosted
                        && Product.Status != ProductStatus.ListedLive
                        && Product.Status != ProductStatus.ListingInProcess
                        && this.ListingEditViewModel.SelectedListingProfile != null
                        )
                    {
                        ApplyListingProfileDefaults();
                        ListingEditViewModel.ApplyListingProfileDefaults(ListingEditViewModel.SelectedListingProfile);
                        this.RecalculateShippingWeight();
                    }
                    else
                    {
                        var existingHtmlTemplates = Product.HtmlTemplates.Value;
                        // Count() on a null list gives null, and null > 0 is false, so a null
                        // template list takes the else branch.
                        if (existingHtmlTemplates?.Count() > 0)
                        {
                            await RefreshAttributesAsync(this.Product);
                        }
                        else
                        {
                            // Looks for a template named sellhound in any letter case among the
                            // first template page's options; indexing [0] requires that page to
                            // exist.
                            var sHTmplt = HtmlTemplatesEditViewModel.ProductHtmlTemplateViewModels[0].HtmlTemplateOptions.Where(t => t.HtmlTemplate.TemplateName.ToLower() == "sellhound").FirstOrDefault();
                            if (sHTmplt == null)
                            {
                                await presentation.ShowAlertAsync("No SellHound HTML template exist. Please create the SellHound HTML template before using the SellHound feature!");
                            }
                            else
                            {
                                HtmlTemplatesEditViewModel.ProductHtmlTemplateViewModels[0].SelectedHtmlTemplateViewModel = sHTmplt;
                                await RefreshAttributesAsync(this.Product);
                                // The setting value No Default keeps the current condition; any
                                // other value selects the condition with exactly that name, or
                                // null if none has it.
                                CategoryAttributesViewModel.SelectedCondition = AuctionAccountSettings.Listing_SellHoundDefaultConditionKey != "No Default" ?
                                    CategoryAttributesViewModel.ConditionOptions.FirstOrDefault(c => c.Name == AuctionAccountSettings.Listing_SellHoundDefaultConditionKey)
                                    : CategoryAttributesViewModel.SelectedCondition;
                            }
                        }
                    }
                }

                try
                {
                    // Scale setup failures are caught here, so they only show an alert and do not
                    // fail the whole load.
                    if (scaleHelper.IsCubiscan())
                    {
                        // Each dimension is updated only when its reading is positive, so a zero
                        // or negative field keeps the value already there; e.g. a reading of (2.5,
                        // 0, 4, 6) leaves UnitHeight unchanged.
                        scaleHelper.DataChangedFunc = (result) =>
                        {
                            if (result == null) { return; }
                            if (result.Item1 > 0) { UnitWeight = result.Item1; }
                            if (result.Item2 > 0) { UnitHeight = result.Item2; }
                            if (result.Item3 > 0) { UnitWidth = result.Item3; }
                            if (result.Item4 > 0) { UnitLength = result.Item4; }
                        };
                        scaleHelper.Start();
                    }

                }
                catch (Exception x)
                {
                    await presentation.ShowAlertAsync("Could not connect to cubiscan: " + x.Message + " " + x.StackTrace);
                }

                if (IsMultiQuantityMode)
                {
                    CreateItemsEditViewModel();
                }

                // VIEW STATES

                if (Product.IsLive)
                {
                    // The first matching case wins: a live product shows success regardless of its
                    // SellHoundStatus.
                    SavingStatus = "Success! Your listing is live!";
                    this.ProductEditViewModelState = ProductEditViewModelState.SubmittedSuccessMode;
                }
                else if (Product.SellHoundStatus == SellHoundStatus.AwaitingSuggestions)
                {
                    SavingStatus = AwaitingSellHoundSuggestions;
                    this.ProductEditViewModelState = ProductEditViewModelState.AwaitingSellHoundSuggestions;
                }
                else if (Product.SellHoundStatus == SellHoundStatus.SuggestionsPosted)
                {
                    SavingStatus = SellHoundSuggestionsImported;
                    this.ProductEditViewModelState = ProductEditViewModelState.SellHoundSuggestionsPosted;
                }
                else if (Product.SellHoundStatus == SellHoundStatus.GuidedSuggestionsCreated)
                {
                    // Guided suggestions share the posted-suggestions view state; only the status
                    // text differs.
                    SavingStatus = SellHoundGuidedSuggestionsImported;
                    this.ProductEditViewModelState = ProductEditViewModelState.SellHoundSuggestionsPosted;
                }
                else
                {
                    this.ProductEditViewModelState = ProductEditViewModelState.EditMode;
                }

                // Raised once the view state has been chosen above.
                this.NotifyPropertyChanged(nameof(this.CloseButtonText));
                if (SellHoundControlsVisible)
                {
                    NotifyPropertyChanged(nameof(SubmitToSellHoundEnabled));
                    NotifyPropertyChanged(nameof(SellHoundGuidedFlyoutEnabled));
                }

                // The unresolved-orders check runs without being awaited, so the load completes
                // first; the check handles its own errors.
                WatchTaskAndForget(this.RefreshBanner_UnresolvedOrders_Async());

                //In case we start async task. the on status change in bez_product, doesn't fire, so the FINALIZE LISTING button doens't redo. 
                FinalizeListingCommand.RaiseCanExecuteChange();
                // All four commands re-evaluate whether they can run now that the view state is
                // set.
                SubmitForReviewCommand.RaiseCanExecuteChange();
                SaveAndCloseCommand.RaiseCanExecuteChange();
                SaveCommand.RaiseCanExecuteChange();
            }
            catch (Exception loadException)
            {
                // The failure is stored in loadTcs for awaiters and the dialog closed, and the
                // exception is still rethrown to the caller.
                this.loadTcs.SetException(loadException);
                Close(true);
                throw;
            }

            // Reached only when every step succeeded; each cancel path returns earlier, so loadTcs
            // is completed once per load.
            loadTcs.SetResult(null);
        }

        /// <summary>
        /// Shows an error banner when the product has an external listing, no stock and none
        /// pending, and an order in one of nine statuses.
        /// </summary>
        private async Task RefreshBanner_UnresolvedOrders_Async()
        {
            try
            {
                // The busy hold is disposed on every exit, including the early returns.
                using (new BusyHold(this))
                {
                    // The old banner is cleared first, so a run that returns early leaves no
                    // banner behind.
                    this.BannerMessagesViewModel.ClearMessage(bannerMessageTag_unresolvedOrders);

                    // Stops unless at least one listing has an external id, and also when there is
                    // stock or stock waiting to be added.
                    if (!Product.Listings.Value.Any(l => !string.IsNullOrEmpty(l.ExternalListingID)))
                    { return; }
                    if (Quantity > 0)
                    { return; }
                    if (QuantityToBeAdded > 0)
                    { return; }

                    // Counts are queried by product id; the first nonzero status in this order
                    // names the banner, e.g. 0 awaiting payment and 2 packed gives "a packed
                    // order". When all nine are zero no banner is shown.
                    var query = new InventoryQuery() { SearchQuery = $"pid:{Product.ProductID.Value}" };
                    var orderCounts = await AuctionServiceClient.GetOrderItemCountsAsync(query);
                    string statusName = null;
                    if (orderCounts.AwaitingPayment > 0)
                    { statusName = "an awaiting payment"; }
                    else if (orderCounts.AwaitingPickup > 0)
                    { statusName = "an awaiting pickup"; }
                    else if (orderCounts.AwaitingResolution > 0)
                    { statusName = "an awaiting resolution"; }
                    else if (orderCounts.BeingPicked > 0)
                    { statusName = "a being picked"; }
                    else if (orderCounts.Errored > 0)
                    { statusName = "an errored"; }
                    else if (orderCounts.ExpiredPayment > 0)
                    { statusName = "an expired payment"; }
                    else if (orderCounts.Packed > 0)
                    { statusName = "a packed"; }
                    else if (orderCounts.Paid > 0)
                    { statusName = "a paid"; }
                    else if (orderCounts.GWF_Paid > 0)
                    { statusName = "a GoodwillFinds paid"; }
                    else
                    { return; }

                    this.BannerMessagesViewModel.PushMessage(bannerMessageTag_unresolvedOrders,
                        BannerMessageIcon.Error,
                        $"This product has {statusName} order. You should resolve the order first before relisting to avoid issues with quantity in stock. If you intended to make edits to the order's details, you can do that by right clicking the order from Auction Management and editing the extended properties.");
                }
            }
            catch (Exception x)
            {
                // Errors are reported through the event instead of thrown, since the load does not
                // await this task.
                RaiseErrorOccurredEvent(x);
            }
        }

        private void ListingEditViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reapplies this editor's profile defaults whenever the listing page's profile
            // changes; the handler is attached at the end of the load.
            if (e.PropertyName == nameof(ListingEditViewModel.SelectedListingProfile))
            {
                ApplyListingProfileDefaults();
            }
        }

        /// <summary>
        /// The handlers are detached while the snippet pages reload, so loading does not fire SnippetTextBox_PropertyChanged.
        /// They are reattached afterwards, so each handler is attached exactly once.
        /// </summary>
        private async Task RefreshSnippetViewModels()
        {
            this.DescriptionViewModel.PropertyChanged -= SnippetTextBox_PropertyChanged;
            this.PrivateDescriptionViewModel.PropertyChanged -= SnippetTextBox_PropertyChanged;
            this.CategoryAttributesViewModel.ConditionNotesViewModel.PropertyChanged -= SnippetTextBox_PropertyChanged;
            // The three pages load one after another, not in parallel.
            await this.DescriptionViewModel.LoadDataAsync();
            await this.PrivateDescriptionViewModel.LoadDataAsync();
            await this.CategoryAttributesViewModel.ConditionNotesViewModel.LoadDataAsync();
            this.DescriptionViewModel.PropertyChanged += SnippetTextBox_PropertyChanged;
            this.PrivateDescriptionViewModel.PropertyChanged += SnippetTextBox_PropertyChanged;
            this.CategoryAttributesViewModel.ConditionNotesViewModel.PropertyChanged += SnippetTextBox_PropertyChanged;
        }

        /// <summary>
        /// Keeps the product's texts in step with the snippet-enabled text boxes.
        /// </summary>
        private void SnippetTextBox_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any Text change copies all three texts, not only the sender's, so after each edit
            // Product matches every box.
            if (e.PropertyName != nameof(SnippetsEnabledTextBoxViewModel.Text))
                return;

            Product.Description = DescriptionViewModel.Text;
            Product.PrivateDescription = PrivateDescriptionViewModel.Text;
            Product.ConditionNotes = CategoryAttributesViewModel.ConditionNotesViewModel.Text;
        }

        async Task DescriptionAssistCommandExecute()
        {
            // The sheet lists the description box's menu headers minus four management entries.
            string action = await presentation.ShowActionSheetAsync("Snippets", "Cancel", null, this.DescriptionViewModel.ContextMenuItems.Select(i => i.Header).Where(header => header != "Edit Snippets" && header != "Conditions" && header != "Descriptions" && header != "New").ToArray());
            // An empty choice or Cancel does nothing.
            if (!string.IsNullOrEmpty(action) && action != "Cancel")
            {
                // Matched by header text, so with duplicate headers the first match runs its
                // command with its own parameter.
                var menuItem = DescriptionViewModel.ContextMenuItems.FirstOrDefault(i => i.Header == action);
                menuItem.Command.Execute(menuItem.CommandParameter);
            }
        }

        private async Task ReadWeightFromScaleCommandExecuteAsync()
        {
            try
            {
                // Without a scale helper the command does nothing.
                if (scaleHelper is null) { return; }
                var values = await scaleHelper.ReadWeightAsync();

                if (values == null) { return; }

                // The same positive-only rule as the scale callback: a zero or negative reading
                // keeps the entered value.
                if (values.Item1 > 0)
                {
                    this.UnitWeight = values.Item1;
                }
                if (values.Item2 > 0)
                {
                    this.UnitHeight = values.Item2;
                }
                if (values.Item3 > 0)
                {
                    this.UnitWidth = values.Item3;
                }
                if (values.Item4 > 0)
                {
                    this.UnitLength = values.Item4;
                }
            }
            catch (NotImplementedException)
            {
                // A scale the helper cannot read raises NotImplementedException and is reported by
                // alert; other exceptions propagate.
                await presentation.ShowAlertAsync("Only USB scales and Cubiscan are currently supported for this feature.");
                return;
            }
        }

        private async Task SubmitForReviewCommandExecuteAsync()
        {
            // The view state switches to submitting before the save starts.
            this.ProductEditViewModelState = ProductEditViewModelState.SubmittingMode;
            SavingStatus = "Working...";

            try
            {
                // Saves with ReadyForListing; only a true result closes the dialog, while false
                // keeps it open in the error state.
                if (await SaveProductAsync(ProductStatus.ReadyForListing))
                {
                    this.ProductEditViewModelState = ProductEditViewModelState.SubmittedSuccessMode;
                    Close(false);
                }
                else
                {
                    SavingStatus = "Some fields are incomplete. Please check your listing and try again.";
                    this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                }
            }
            catch (Exception)
            {
                // The error text and state are set and the exception rethrown; finally still
                // raises CloseButtonText.
                SavingStatus = "There was an error during save. Please try again.";
                this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                throw;
            }
            finally
            {
                this.NotifyPropertyChanged(nameof(this.CloseButtonText));
            }
        }

        private async Task FinalizeListingCommandExecuteAsync()
        {
            // The write check runs before any state change, and old errors are cleared so only
            // this save's messages are inspected.
            this.CheckCanRunWriteAction();
            this.ProductEditViewModelState = ProductEditViewModelState.SubmittingMode;
            this.ListingErrorMessages = null;

            try
            {
                SavingStatus = "Working...";

                // Saves with ListingInProcess; a true result closes the dialog as a success.
                if (await SaveProductAsync(ProductStatus.ListingInProcess))
                {
                    this.ProductEditViewModelState = ProductEditViewModelState.SubmittedSuccessMode;
                    SavingStatus = "Success! Your listing is live!";
                    Close(false);
                }
                else
                {
                    SavingStatus = "Some fields are incomplete, or authentication is pending. Please check your listing and try again.";
                    this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;

                    // An SGWAuthFailed message opens a credentials dialog; the credentials are
                    // sent only when it was not cancelled and both fields are non-empty.
                    if (this.ListingErrorMessages?.Where(a => a.ErrorCode == "SGWAuthFailed").FirstOrDefault() is not null)
                    {
                        var credsVm = this.presentation.ShowViewModel<Settings.CredentialsViewModel, (string sgwUsername, string sgwPassword)>();
                        if (!credsVm.WasCanceled && !string.IsNullOrEmpty(credsVm.Value.sgwUsername) && !string.IsNullOrEmpty(credsVm.Value.sgwPassword))
                        {
                            await AuctionServiceClient.UpdateSGWUserCredsAsync("", credsVm.Value.sgwUsername, credsVm.Value.sgwPassword);
                            SavingStatus = "Credentials updated.  Please resubmit your listing.";
                        }
                    }

                    if (this.ListingErrorMessages?.Count > 0)
                    {
                        // A relist refused because of bids, offers or the end time is matched by
                        // its long-message text and also shows an alert; any other message gives a
                        // general error text.
                        if (this.ListingErrorMessages.Where(a => ((!string.IsNullOrEmpty(a.LongMessage) && a.LongMessage.Contains("Item location cannot be revised if the item has bid or active Best Offers or is ending in 12 hours.")))).FirstOrDefault() is not null)
                        {
                            SavingStatus = "Cannot relist to eBay at this time!";
                            this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                            await presentation.ShowAlertAsync("Ebay is unable to relist this product at this time. If this is a multi-quantity product, Ebay may still be restocking your items. The start time has been updated and product listing status has been changed to 'Waiting To Be Listed'. We will continue to attempt the relist for this item until ebay accepts it.");
                        }
                        else
                        {
                            SavingStatus = "An error occurred while attempting to list! Please check your listing and try again.";
                            this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                        }
                    }
                }
            }
            catch (Zalvira.Biz.Common.UserDisplayedException x)
            {
                // This exception's message is shown as it stands and is not rethrown.
                SavingStatus = x.Message;
                this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
            }
            catch (Exception x)
            {
                // Other exceptions whose message mentions UserDisplayedException are handled the
                // same way without rethrow, except that a message about ListingInProcess gets a
                // fixed explanation; anything else is rethrown after the error state is set.
                if (x.Message.Contains("UserDisplayedException"))
                {
                    if (x.Message.Contains("Listing was set to ListingInProcess"))
                    {
                        SavingStatus = "A previous attempt to list this failed. Therefore, the item may already be listed to the marketplace.  Please contact support to verify and correct this item.";
                    }
                    else
                    {
                        SavingStatus = x.Message;
                    }
                    this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                }
                else
                {
                    SavingStatus = "There was an error during save. Please try again.";
                    this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                    throw;
                }
            }
            finally
            {
                this.NotifyPropertyChanged(nameof(this.CloseButtonText));
            }
        }

        #endregion

    }
}
