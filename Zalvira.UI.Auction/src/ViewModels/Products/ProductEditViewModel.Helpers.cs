/*
 * Holds the product edit dialog's private command handlers and helpers. These generate a title
 * from the listing profile's template, reprint the item label, pull an eBay catalog product into
 * the attributes, retire the product, and react to category and listing profile changes.
 * GetAttribute and SetAttribute find category attribute view models by case-insensitive name, and
 * both the title generator and the eBay product selector use them. Shipping weight, profile
 * defaults and category changes update view-model properties. ExportBackToProduct then copies that
 * dialog state onto the Product before it is saved.
 */
using MoreLinq;
using Zalvira.Biz.Barcodes;
using Zalvira.Rest.eBay.Commerce.Catalog.Models;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.ViewModels.Products.CategoryAttributes;
using Zalvira.UI.Auction.ViewModels.Products.eBay;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Biz;
using Zalvira.WCF.Metadata.Categories;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Product = Zalvira.WCF.Auction.Biz.Product;
using CatalogProduct = Zalvira.Rest.eBay.Commerce.Catalog.Models.Product;
using Aspect = Zalvira.Rest.eBay.Commerce.Catalog.Models.Aspect;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public partial class ProductEditViewModel : DialogViewModel<bool>, IAuctionServiceClientProvider
    {
        #region Private

        /// <summary>
        /// Quoted text in the template is kept as literal text, and each {Name} is replaced by that
        /// attribute's value. Each piece is keyed by its position in the template and emitted in
        /// that order. Example: template "New" {Brand} {Color}, with Brand "Acme Red" and Color
        /// "Red", gives "New" at 0 and "Acme Red" at 6. The Color piece is dropped because "Acme
        /// Red" already contains "Red", so Title becomes "New Acme Red " with a trailing space.
        /// </summary>
        private async Task AutoGenerateTitleCommandExecute()
        {
            var listingProfile = ListingEditViewModel.SelectedListingProfile;

            string inputTemplate = listingProfile?.TitleTemplate;

            // With no profile or an empty template, the user is alerted and Title is left
            // unchanged.
            if (string.IsNullOrEmpty(inputTemplate))
            {
                await presentation.ShowAlertAsync("You must first save a Title Template for this listing profile to auto-generate titles!");
                return;
            }

            //attempt to autogenerate the title, wrapping it all in try/catch just in case
            try
            {
                //find all substrings(brackets and quotes)
                var attributeNames = new Dictionary<int, string>();
                var titleStringBuilder = new StringBuilder();
                var generatedTitles = new List<string>();
                // Lazy quantifiers make each {...} or "..." pair match on its own, instead of one
                // match running from the first opening mark to the last closing one.
                var regex = new Regex(@"\{.*?\}");
                var constantRegex = new Regex(@"\"".*?\""");

                var constantMatches = constantRegex.Matches(inputTemplate);
                foreach (var match in constantMatches)
                {
                    var value = match.ToString();
                    value = value.Trim('"');
                    // The key is the index of the first occurrence of the matched text. A second
                    // piece with the same key makes Dictionary.Add throw, which the catch below
                    // reports.
                    attributeNames.Add(inputTemplate.IndexOf(match.ToString()), value);
                }

                var attributeMatches = regex.Matches(inputTemplate);
                foreach (var match in attributeMatches)
                {
                    var attributeName = match.ToString().Trim('{', '}');
                    // Passing true lets fixed single-select attributes return their selected
                    // option, which GetAttribute otherwise ignores.
                    var attributeValue = GetAttribute(attributeName, true);
                    // Empty values and "n/a" or "na" (any case) are skipped. So is a value exactly
                    // equal to a constant or an earlier attribute piece.
                    if (!string.IsNullOrEmpty(attributeValue) && attributeValue.ToLower() != "n/a" && attributeValue.ToLower() != "na" && !attributeNames.ContainsValue(attributeValue))
                    {
                        // Example: "Men" becomes "Men's". "Unisex Adult" and "Women's" are left as
                        // they are.
                        if(attributeName == "Department" && !attributeValue.ToLower().Contains("unisex") && !attributeValue.ToLower().EndsWith("'s"))
                        {
                            attributeValue = attributeValue + "'s";
                        }

                        //split the whole title up into words and remove any duplicate words from the title
                        var subStrings = attributeValue.Split(' ');
                        for (int i = 0; i < subStrings.Length; i++)
                        {
                            // A word is blanked if it occurs as a case-sensitive substring of any
                            // earlier attribute piece, so "Red" is also dropped after "Redwood".
                            // Constants are never added to generatedTitles, so they do not
                            // suppress words.
                            if (generatedTitles.Any(v => v.Contains(subStrings[i])))
                            {
                                subStrings[i] = string.Empty;
                            }

                            // Words containing NS40 or NS41 are removed from the title.
                            if (subStrings[i].Contains("NS40") || subStrings[i].Contains("NS41"))
                            {
                                subStrings[i] = string.Empty;
                            }
                        }

                        // Blanked words stay in the join, so ["Blue", "", "Shoe"] becomes "Blue
                        // Shoe" with a double space. A single blanked word gives an empty value,
                        // which is skipped below.
                        if(subStrings.Length > 1)
                        {
                            attributeValue = string.Join(" ", subStrings);
                        }
                        else
                        {
                            attributeValue = subStrings.FirstOrDefault();
                        }

                        if (!string.IsNullOrEmpty(attributeValue))
                        {
                            generatedTitles.Add(attributeValue);
                            // Attribute pieces use the same position key as constants, so both
                            // kinds interleave by template position.
                            attributeNames.Add(inputTemplate.IndexOf(match.ToString()), attributeValue);
                        }
                    }
                }
                // Sorting by the position key restores template order, whichever loop added each
                // piece.
                var sortedAttributeValues = new SortedDictionary<int, string>(attributeNames);
                foreach (var name in sortedAttributeValues.Values)
                {
                    if (name != null)
                    {
                        // A space follows every piece, so the generated Title always ends with a
                        // trailing space.
                        titleStringBuilder.Append(name + " ");
                    }
                }

                //set title to the generated title
                Title = titleStringBuilder.ToString();

                //cleanup collections and stringbuilder
                titleStringBuilder = null;
                attributeNames = null;
                generatedTitles = null;
            }
            catch (Exception ex)
            {
                // Title is assigned only after the loops finish, so any exception here leaves the
                // previous title in place.
                await presentation.ShowAlertAsync("An error has occurred: " + ex.Message + " Please ensure you are using the correct listing profile!");
            }
        }

        /// <summary>
        /// Saves first unless the product is Finished, then prints the label for the product's
        /// first item. BusyHold marks the view model busy for the whole sequence.
        /// </summary>
        private async Task ReprintItemCommandExecute()
        {
            using (new BusyHold(this))
            {
                try
                {
                    if (Product.Status != ProductStatus.Finished)
                        await SaveProductAsync(ProductStatus.Received, false);
                    // First() throws when Items is empty; the catch below turns that into an
                    // alert.
                    await labelPrinter.PrintItemLabelAsync(Product.Items.Value.First());
                }
                catch (Exception ex)
                {
                    // The alert shows the exception message and stack trace to the user.
                    await presentation.ShowAlertAsync("An error has occurred while attempting to reprint the item label. Please ensure the product edit screen has loaded completely prior to attmepting a reprint." +
                        "If this issue persists, please contact support.\n" + ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Gathers the selected eBay category, UPC and MPN and opens the catalog search dialog with
        /// them. A chosen catalog product then overwrites the ePID and title, moves the category
        /// selection, and fills matching attributes.
        /// </summary>
        private void ShowEBayProductSelectorCommandExecute()
        {
            int? categoryId = null;

            // If several eBay selection view models exist, the last one with a selection supplies
            // the category id. With none, null is passed.
            foreach (CategorySelectionViewModel vm in this.CategorySelectionAbstractionViewModel.CategorySelectionViewModels)
            {
                if (vm.CategoryType == CategoryType.eBay)
                {
                    if(vm.SelectedCategory != null)
                    {
                        categoryId = vm.SelectedCategory.CategoryID;
                    }
                    
                }
            }

            // Called without generatingTitle, so a fixed single-select UPC or MPN yields null. A
            // missing attribute also yields null.
            string upc = GetAttribute("upc");
            string mpn = GetAttribute("mpn");


            var result = presentation.ShowViewModel<EBayEPIDSearchViewModel, CatalogProduct>(AuctionServiceClient, categoryTree, categoryId, Title, upc, mpn);

            // Cancelling, or confirming without a product, leaves everything unchanged.
            if (result.WasCanceled || result.Value == null)
                return;

            this.Product.EbayEpid = result.Value.Epid;
            this.Title = result.Value.Title;

            // The catalog gives the category id as a string. Ids that do not parse as int are
            // ignored.
            if(result.Value.PrimaryCategoryId != null && int.TryParse(result.Value.PrimaryCategoryId, out int eBayPrimaryCategory))
            {
                try
                {
                    this.CategorySelectionAbstractionViewModel.NavigateToCategory(AuctionTypes.eBay, eBayPrimaryCategory, true);
                }
                catch(ArgumentException ex)
                {
                    // Only the "no category found" error is swallowed, so an eBay category absent
                    // from the local tree does not stop the identifiers and aspects below from
                    // being applied. Any other ArgumentException propagates.
                    if (!ex.Message.StartsWith("No category found for id "))
                        throw;
                }
            }

            if (result.Value.Ean != null && result.Value.Ean.Count > 0)
            {
                // Only the first value of each identifier list is used. SetAttribute writes only
                // to editable single-select attributes and silently ignores other kinds and
                // unknown names.
                SetAttribute("Ean", result.Value.Ean[0]);
            }

            if (result.Value.Upc != null && result.Value.Upc.Count > 0)
            {
                SetAttribute("Upc", result.Value.Upc[0]);
            }

            if (result.Value.Isbn != null && result.Value.Isbn.Count > 0)
            {
                SetAttribute("Isbn", result.Value.Isbn[0]);
            }

            if (result.Value.Mpn != null && result.Value.Mpn.Count > 0)
            {
                SetAttribute("Mpn", result.Value.Mpn[0]);
            }

            if (!string.IsNullOrEmpty(result.Value.Brand))
            {
                SetAttribute("Brand", result.Value.Brand);
            }

            // Aspects are applied after the fixed fields, so an aspect with a matching name, such
            // as Brand, overwrites the value set above. Each aspect contributes only its first
            // localized value.
            foreach (Aspect aspect in result.Value.Aspects)
            {
                SetAttribute(aspect.LocalizedName, aspect.LocalizedValues[0]);
            }
        }

        /// <summary>
        /// After a yes answer, pauses the Included and Excluded listings, marks the product
        /// Retired, sends it to the service and closes the dialog. A no answer changes nothing.
        /// This method does not call ExportBackToProduct, so the Product is sent as it currently
        /// stands.
        /// </summary>
        private async Task SetProductStatusToRetiredCommandExecuteAsync()
        {
            if (await presentation.ShowAlertYesNoAsync("Retire Confirmation", "Are you sure you want to retire this item?", PresentationAlertIcon.Question, false))
            {
                // ToList takes a snapshot of the matching listings before their statuses are
                // changed in the loop.
                var activeListings = Product.Listings.Value.Where(l => l.ListingStatus == ListingStatus.Excluded || l.ListingStatus == ListingStatus.Included).ToList();

                foreach (var listing in activeListings)
                {
                    listing.ListingStatus = ListingStatus.Paused;
                }

                Product.Status = ProductStatus.Retired;
                await AuctionServiceClient.UpdateProductAsync(Product, false, false);
                CloseCommandExecute();
            }
        }

        /// <summary>
        /// Matches the name case-insensitively, and the last match wins. The value is written only
        /// when the match is an editable single-select. Missing attribute view models or no match
        /// make this a no-op.
        /// </summary>
        private void SetAttribute(string name, string value)
        {
            AttributeViewModel foundViewModel = null;

            if (CategoryAttributesViewModel?.AttributeViewModels == null)
                return;
            foreach (var viewModel in CategoryAttributesViewModel.AttributeViewModels)
            {
                if (viewModel.Attribute.Name.ToLower() == name.ToLower())
                {
                    foundViewModel = viewModel;
                }
            }

            if (foundViewModel == null)
                return;

            if (foundViewModel is EditableSingleSelectAttributeViewModel editableViewModel)
            {
                editableViewModel.SelectedValue = value;
            }
        }

        /// <summary>
        /// Uses the same case-insensitive, last-match-wins lookup as SetAttribute. Editable
        /// single-select returns SelectedValue and editable multi-select returns DisplayText. Fixed
        /// single-select returns its option value only when generatingTitle is true. Every other
        /// case returns null.
        /// </summary>
        private string GetAttribute(string name, bool generatingTitle = false)
        {
            AttributeViewModel foundViewModel = null;

            if (CategoryAttributesViewModel?.AttributeViewModels == null)
                return null;

            foreach (var viewModel in CategoryAttributesViewModel.AttributeViewModels)
            {
                if (viewModel.Attribute.Name.ToLower() == name.ToLower())
                {
                    foundViewModel = viewModel;
                }
            }

            if (foundViewModel == null)
                return null;

            if (foundViewModel is EditableSingleSelectAttributeViewModel editableViewModel)
            {
                return editableViewModel.SelectedValue;
            }
            else if (foundViewModel is FixedSingleSelectAttributeViewModel selectViewModel && generatingTitle)
            {
                return selectViewModel?.SelectedOption?.Value;
            }
            else if (foundViewModel is EditableMultiSelectAttributeViewModel multiViewModel)
            {
                return multiViewModel.DisplayText;
            }

            return null;
        }

        private async Task ExecuteResortItem()
        {
            // The flag is set before saving so the save-and-close path can see that the resort
            // screen should open.
            OpenResort = true;
            await SaveAndCloseCommandExecuteAsync();
        }

        private void CheckCanRunWriteAction()
        {
            // Write actions call this first so a second save cannot start while one is still
            // submitting. It throws InvalidOperationException instead.
            if (this.ProductEditViewModelState == ProductEditViewModelState.SubmittingMode)
                throw new InvalidOperationException("Cannot save product while another pending action is running.");
        }

        private string GenerateHtmlTemplate(string htmlTemplate)
        {
            // BuildHTML reads its data from Product, so the current attributes, description and
            // condition are copied onto the product first. The Product itself is changed as a side
            // effect of previewing.
            Product.Attributes = CategoryAttributesViewModel.GetProductAttributes();
            Product.Description = DescriptionViewModel.Text;
            Product.ConditionNotes = CategoryAttributesViewModel.ConditionNotesViewModel.Text;
            Product.Condition = CategoryAttributesViewModel.SelectedCondition?.Name;
            Product.ConditionID = CategoryAttributesViewModel.SelectedCondition?.ConditionID;

            return HtmlAttribute.BuildHTML(htmlTemplate, Product);
        }
        /// <summary>
        /// The billed weight is the larger of the volumetric weight and the actual weight, rounded
        /// up. Example: 10x8x6 with padding 1 gives 12*10*8 = 960, and 960/139 ≈ 6.91. With a
        /// UnitWeight of 5 the larger value is 6.91, so the result is 7.
        /// </summary>
        private void RecalculateShippingWeight()
        {
            //calculate a weight based on dims
            decimal volumetricWeight;
            if (SelectedShippingBox == null)
            {
                // Padding is added on both sides of each dimension, and each padded dimension is
                // rounded on its own before multiplying. Math.Round on decimal uses banker's
                // rounding, so 10.5 becomes 10 and 11.5 becomes 12.
                volumetricWeight = (Math.Round(UnitHeight + (PackagePadding * 2))) * (Math.Round(UnitLength + (PackagePadding * 2))) * (Math.Round(UnitWidth + (PackagePadding * 2)));
            }
            else
            {
                //use the selected Shipping Box dims instead
                volumetricWeight = SelectedShippingBox.Height * SelectedShippingBox.Width * SelectedShippingBox.Depth;
            }

            // Falls back to a divisor of 139 when there are no account settings or they give no
            // divisor.
            decimal divisor = AuctionAccountSettings?.ShippingDivisor ?? 139;
            SgwShippingWeight = Math.Ceiling(Math.Max(volumetricWeight / divisor, UnitWeight));

            if (ListingEditViewModel != null)
            {
                var selectedProfile = ListingEditViewModel.SelectedListingProfile;
                if (selectedProfile == null || selectedProfile.AutoSelectShippingPolicyFromWeightBasedRules)
                {
                    // The policy is chosen from the actual UnitWeight, not the computed
                    // SgwShippingWeight. If no rule matches, the current policy is kept.
                    var policy = ShippingPolicyOptions.FindByWeight(this.UnitWeight);
                    if (policy != null)
                    {
                        SelectedShippingPolicy = policy;
                    }
                }
            }
        }
        /// <summary>
        /// Requires a selected listing profile, since it is dereferenced without a check. It fills
        /// duration, policies, charges, padding, HTML templates and possibly the category. Policy
        /// ids with no matching option set that selection to null.
        /// </summary>
        private void ApplyListingProfileDefaults()
        {
            var selectedProfile = this.ListingEditViewModel.SelectedListingProfile;

            if (this.ListingEditViewModel.SelectedDurationOption == null)
            {
                // A duration is filled in only when none is selected, using the first option with
                // a positive value.
                this.ListingEditViewModel.SelectedDurationOption = this.ListingEditViewModel.DurationOptions?.FirstOrDefault(i => i.Value > 0);
            }

            this.SelectedPaymentPolicy = this.PaymentPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == selectedProfile.DefaultPaymentPolicyID);
            this.SelectedReturnPolicy = ReturnPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == selectedProfile.DefaultReturnPolicyID);
            this.SelectedShippingPolicy = ShippingPolicyOptions.FirstOrDefault(p => p.ListingBusinessPolicyID == selectedProfile.DefaultShippingPolicyID);

            Product.SgwShippingCharge = selectedProfile.DefaultSgwShippingCharge;
            Product.SgwHandlingCharge = selectedProfile.DefaultSgwHandlingCharge;
            Product.SgwItemShipmentCombining = selectedProfile.DefaultSgwCombineShipping;
            Product.SgwAutoIncludeInsurance = selectedProfile.DefaultSgwIncludeInsurance;

            // Without a default padding in the profile, the current padding is kept.
            if (selectedProfile.DefaultPadding.HasValue)
            {
                this.PackagePadding = selectedProfile.DefaultPadding.Value;
                Product.PackagePadding = selectedProfile.DefaultPadding.Value;
            }

            HtmlTemplatesEditViewModel.ApplyListingProfileDefaults(selectedProfile);

            // The category is auto-selected only when the setting is on and the profile has
            // exactly one category default.
            if (AuctionAccountSettings.Category_EnableAutoSelectCategoriesFromListingProfile && selectedProfile.CategoryDefaults.Count == 1)
            {
                var categoryId = selectedProfile.CategoryDefaults.Single().CategoryID;
                this.CategorySelectionAbstractionViewModel.NavigateToCategory(CategoryType.Sgw, categoryId, false);
            }

            // Only the profile's first action is considered. Its effects run after the defaults
            // above, so they override the shipping and handling charges just set.
            var action = selectedProfile.Actions.FirstOrDefault();
            if (action != null)
            {
                var sgwShippingEffect = action.Effects.OfType<SetSGWShippingEffect>().FirstOrDefault();
                if (sgwShippingEffect != null)
                {
                    Product.SgwShippingCharge = sgwShippingEffect.Amount;
                }

                var sgwHandlingEffect = action.Effects.OfType<SetSGWHandlingEffect>().FirstOrDefault();
                if (sgwHandlingEffect != null)
                {
                    Product.SgwHandlingCharge = sgwHandlingEffect.Amount;
                }
            }
        }

        private void MarkNonSgwCategoriesAsNotRequired(bool reloadFullSelection)
        {
            // Without a full reload, only the Neatoscan category is reloaded, and a failure is
            // shown as an alert that is not awaited. With a full reload, the whole selection
            // reloads in the background.
            if (this.CategorySelectionAbstractionViewModel != null && !reloadFullSelection)
            {
                try
                {
                    this.CategorySelectionAbstractionViewModel.ReloadDataForSingleCategory(CategoryType.Neatoscan);
                }
                catch (Exception ex)
                {
                    WatchTaskAndForget(presentation.ShowAlertAsync("An error has occurred preventing Non-SGW category types from being dismissed: " + ex.Message));
                }
            }
            else if (this.CategorySelectionAbstractionViewModel != null)
            {
                WatchTaskAndForget(this.CategorySelectionAbstractionViewModel.LoadDataAsync());
            }
        }
        private void NeatoscanSelectedCategoryChangedHandler()
        {
            // The handler is synchronous, so the async work is started and tracked through
            // WatchTaskAndForget instead of being awaited.
            WatchTaskAndForget(NeatoscanSelectedCategoryChanged());
        }
        private async Task NeatoscanSelectedCategoryChanged()
        {
            if (CategorySelectionAbstractionViewModel == null)
                return;

            Category newCategory = this.CategorySelectionAbstractionViewModel.SelectedNeatoscanCategory;

            // Acts only on a leaf selection, one with no enabled children.
            if (newCategory == null || newCategory.EnabledChildren.Count() > 0)
                return;

            var ebayTree = categoryTree.GetRootCategory(CategoryType.eBay);

            // Picks the first eBay category mapped from the Neatoscan leaf that is enabled in the
            // eBay tree.
            var relatedEbayCategory = newCategory.Leafs
                .Where(l => l.CategoryType == CategoryType.eBay)
                .Where(l => ebayTree.Find(l.CategoryID, false).Enabled)
                .FirstOrDefault();

            await RefreshAttributesAsync(this.Product);

            // if the related eBay category has changed, reselect the listing profile and reset the attributes
            if (relatedEbayCategory?.CategoryID != Product.Categories.Value.Find(CategoryType.eBay)?.ZalviraCategoryID)
            {
                // The profile is reselected and stored attributes are cleared only after the
                // attributes have been refreshed above.
                this.ListingEditViewModel.AutoSelectListingProfile(newCategory);
                Product.Attributes.Value.Clear();
            }
        }
        /// <summary>
        /// With no Neatoscan category, SellHound attributes load only when the account enables
        /// SellHound and a template named "sellhound" (any case) exists. Otherwise attributes load
        /// for the category, with Goodwill Finds conditions passed only when DisplayGoodwillFinds
        /// is set.
        /// </summary>
        private async Task RefreshAttributesAsync(Product product = null)
        {
            Category newCategory = this.CategorySelectionAbstractionViewModel?.SelectedNeatoscanCategory;
            IEnumerable<HtmlTemplate> templates = HtmlTemplatesEditViewModel.ExportHtmlTemplates();
            if (newCategory == null)
            {
                if (AuctionAccountSettings.Listing_EnableSellHoundUse)
                {
                    if (templates.Any(t => t.TemplateName.ToLower() == "sellhound"))
                    {
                        this.CategoryAttributesViewModel.LoadAttributesForSellHound(Product, templates);
                    }
                }
            }
            else
            {
                // While the SellHound status is neither Successful nor Lowered, the product
                // argument is passed, which may be null. In those two statuses the dialog's own
                // Product is always used.
                if (Product.SellHoundStatus != SellHoundStatus.Successful && Product.SellHoundStatus != SellHoundStatus.Lowered)
                {
                    await this.CategoryAttributesViewModel.LoadAttributesForCategoryAsync(newCategory, product, templates, DisplayGoodwillFinds ? gwfConditions.ToList() : null);
                }
                else
                {
                    //Keep things from getting confused if updating attributes mid sellhound status result
                    await this.CategoryAttributesViewModel.LoadAttributesForCategoryAsync(newCategory, Product, templates, DisplayGoodwillFinds ? gwfConditions.ToList() : null);
                }
            }
        }

        /// <summary>
        /// Overwrites the product with the dialog's current state before saving, so any edit not
        /// exported here is lost on save.
        /// </summary>
        private void ExportBackToProduct(Product product)
        {
            // pass values back to product
            product.Title = Title;
            product.Quantity = Quantity;
            product.Description = DescriptionViewModel.Text;
            product.PrivateDescription = PrivateDescriptionViewModel.Text;
            product.ConditionNotes = CategoryAttributesViewModel.ConditionNotesViewModel.Text;
            product.UnitWeight = UnitWeight;
            product.UnitHeight = UnitHeight;
            product.UnitLength = UnitLength;
            product.UnitWidth = UnitWidth;
            product.PackagePadding = PackagePadding;
            product.SgwShippingWeight = SgwShippingWeight;
            product.EbayBestOfferEnabled = EbayBestOfferEnabled;
            // When auto-accept or auto-decline is switched off, its price is stored as 0 rather
            // than the value left in the field.
            product.EbayBestOfferAutoAcceptPrice = EbayEnableAutomaticallyAccept ? EbayBestOfferAutoAcceptPrice : 0M;
            product.EbayMinimumBestOfferPrice = EbayEnableAutomaticallyDecline ? EbayMinimumBestOfferPrice : 0M;
            product.EbayBestOfferEnabled = EbayBestOfferEnabled;
            product.EbayAutoFillProductDetails = EbayAutoFillProductDetails;
          
            // Only the first item gets the workstation's building. First() throws if the product
            // has no items.
            product.Items.Value.First().CurrentBuilding = this.appstate.WorkstationBuilding;
           
            if (IsMultiQuantityMode)
            {
                var scratch = product.Items.Value.ToList();
                // In multi-quantity mode each item view model is matched to its item by ItemID,
                // and location, origin and status are set per item. First throws if a view model
                // has no matching item.
                foreach (var vm in this.ItemsEditViewModel.ViewModels)
                {
                    var item = product.Items.Value.First(i => i.ItemID == vm.ItemID);
                    scratch.Remove(item);
                    item.WarehouseLocation = vm.WarehouseLocationSelectionViewModel.WarehouseLocation;
                    item.OriginBuilding = vm.SelectedOriginBuilding;
                    item.Status = vm.ItemStatus;
                }
            }
            else
            {
                // In single mode every item gets the same origin, warehouse location and external
                // barcode.
                foreach (var item in product.Items.Value)
                {
                    item.OriginBuilding = SelectedOriginBuilding;
                    item.WarehouseLocation = this.WarehouseLocationSelectionViewModel.WarehouseLocation;
                    item.ExternalBarcode = ExternalBarcode;
                }
            }

            product.Attributes = this.CategoryAttributesViewModel.GetProductAttributes();
            product.Categories = this.CategorySelectionAbstractionViewModel.GetItemCategories();
            product.ConditionID = this.CategoryAttributesViewModel.SelectedCondition?.ConditionID;
            product.Condition = this.CategoryAttributesViewModel.SelectedCondition?.Name;
            product.GWF_Condition = this.CategoryAttributesViewModel.SelectedGWFCondition;

            // A condition id of 0 is stored as null, meaning no condition.
            if (product.ConditionID == 0)
            {
                product.ConditionID = null;
            }

            product.ShippingBoxID = this.SelectedShippingBox?.ShippingBoxId;
            product.PaymentPolicyID = this.SelectedPaymentPolicy?.ListingBusinessPolicyID;
            product.ReturnPolicyID = this.SelectedReturnPolicy?.ListingBusinessPolicyID;
            product.ShippingPolicyID = this.SelectedShippingPolicy?.ListingBusinessPolicyID;
            product.ListingProfileID = this.ListingEditViewModel.SelectedListingProfile?.ListingProfileID;
            product.SchedulingProfile = this.ListingEditViewModel.SelectedSchedulingProfile;
            product.HtmlTemplates = HtmlTemplatesEditViewModel.ExportProductHtmlTemplates();
            // The dialog's exported listings replace the product's active listings as a whole.
            product.ReplaceActiveListings(this.ListingEditViewModel.ExportListings());
        }

        #endregion Private
    }
}
