/*
 * Drives a product editor's guided listing flow through an external listing service and its save,
 * close and view commands. Submitting gathers the condition, attributes and base64-encoded images
 * into a post, and stores the returned post ID in Product.SellHoundID. The later steps (suggested
 * categories, category choice, attribute suggestions, item specifics, title and description) all
 * use that ID and the view-model state set by the step before them. The save commands pick a
 * ProductStatus and report the result through ProductEditViewModelState and SavingStatus, while
 * view-online and details open listing URLs or a detail view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MoreLinq;
using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using Zalvira.TP.SellHound;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.ViewModels.TrackableDetails;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using MivoTec.Common;
using MivoTec.Common.Auction;
using MivoTec.Common.Enumerators;
using SkiaSharp;
using Zalvira.UI.ViewModels;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    public partial class ProductEditViewModel : DialogViewModel<bool>, IAuctionServiceClientProvider
    {
        /// <summary>
        /// Builds and sends the post. The state is set to submitting before validation, so each
        /// early exit must set the error state itself.
        /// </summary>
        private async Task SubmitToSellHoundExecuteAsync()
        {
            ProductEditViewModelState = ProductEditViewModelState.SubmittingMode;
            // Editor values are copied into Product before any check runs, so a rejected
            // submission still leaves Product holding them.
            Product.Attributes = (NavigationObject<List<ProductAttribute>>)CategoryAttributesViewModel.GetProductAttributes();
            Product.Condition = CategoryAttributesViewModel.SelectedCondition?.Name;
            // Gender and color come from the attributes named "Department" and "Primary Color"; if
            // an attribute is missing, its value stays null.
            var gender = Product.Attributes.Value.Where(a => a.Name == "Department")?.FirstOrDefault()?.Value;
            var color = Product.Attributes.Value.Where(a => a.Name == "Primary Color")?.FirstOrDefault()?.Value;
            // The limit is exclusive above: exactly MaxSellHoundImages images passes, and one more
            // is rejected before any download.
            if (Product.Images.Value.Count > MaxSellHoundImages)
            {
                await presentation.ShowAlertAsync($"You have exceeded the allowed number of images! The maximum number of images that may be sent to SellHound is {MaxSellHoundImages}.");
                ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                return;
            }

            if (string.IsNullOrEmpty(Product.Condition))
            {
                await presentation.ShowAlertAsync("Please ensure you have set the Condition before submitting to SellHound!");
                ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                return;
            }

            // Exits before this try skip the finally, so the enabled flags are only re-notified
            // once the try has been entered.
            try
            {
                SavingStatus = "Working: Confirming Product Images";
                // Confirmation replaces Product.Images, so every file name read below comes from
                // the confirmed list.
                Product.Images = (NavigationObject<List<ProductImage>>)await ImagesPickerViewModel.ConfirmImagesAsync(Product.ProductID);

                // Building the post
                SavingStatus = "Posting to SellHound...";
                var sellHoundPost = new SellHoundCreatePostDatum();
                ProductImage coverImage = Product.Images.Value.Where(im => im.PhotoType == PhotoType.CoverImage).FirstOrDefault();
                if (coverImage == null)
                {
                    await presentation.ShowAlertAsync("Please ensure you have set a cover image before submitting to SellHound!");
                    SavingStatus = "An error has occured and product was not posted to SellHound.";
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                    return;
                }
                // Each image is downloaded from S3Prefix plus its file name and sent as base64.
                // Downloads run one after another, and a failed download throws into the catch
                // below.
                string coverPath = Convert.ToBase64String(await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(ImagesPickerViewModel.S3Prefix + coverImage.FileName)));
                sellHoundPost.cover = coverPath;
                List<ProductImage> backImages = Product.Images.Value.Where(im => im.PhotoType == PhotoType.BackImage).ToList();
                for (int i = 0; i < backImages.Count; i++)
                {
                    var encodedBackImg = Convert.ToBase64String(await HttpClientHelper.httpClient.GetByteArrayAsync(ImagesPickerViewModel.S3Prefix + backImages[i].FileName));
                    sellHoundPost.back[i] = encodedBackImg;
                }

                List<ProductImage> tagImages = Product.Images.Value.Where(im => im.PhotoType == PhotoType.LabelImage).ToList();
                for (int i = 0; i < tagImages.Count; i++)
                {
                    var encodedTagImg = Convert.ToBase64String(await HttpClientHelper.httpClient.GetByteArrayAsync(ImagesPickerViewModel.S3Prefix + tagImages[i].FileName));
                    sellHoundPost.tag[i] = encodedTagImg;
                    // After the last tag image, the first supplement image is added at the next
                    // slot. With two tag images that gives tag[0], tag[1] and the supplement at
                    // tag[2]; with no tag images the loop never runs and no supplement is sent.
                    if (i == tagImages.Count - 1)
                    {
                        if (Product.Images.Value.Any(im => im.PhotoType == PhotoType.SupplementImage))
                        {
                            var tagSupImages = Product.Images.Value.Where(im => im.PhotoType == PhotoType.SupplementImage).FirstOrDefault();
                            var encodedTagSupImg = Convert.ToBase64String(await HttpClientHelper.httpClient.GetByteArrayAsync(ImagesPickerViewModel.S3Prefix + tagSupImages.FileName));
                            sellHoundPost.tag[i + 1] = encodedTagSupImg;
                        }
                    }
                }

                List<ProductImage> detailImages = Product.Images.Value.Where(im => im.PhotoType == PhotoType.DetailImage).ToList();
                for (int i = 0; i < detailImages.Count; i++)
                {
                    var encodedDetailImg = Convert.ToBase64String(await HttpClientHelper.httpClient.GetByteArrayAsync(ImagesPickerViewModel.S3Prefix + detailImages[i].FileName));
                    sellHoundPost.detail[i] = encodedDetailImg;
                }

                List<ProductImage> blemishImages = Product.Images.Value.Where(im => im.PhotoType == PhotoType.BlemishImage).ToList();
                for (int i = 0; i < blemishImages.Count; i++)
                {
                    var encodedBlemishImg = Convert.ToBase64String(await HttpClientHelper.httpClient.GetByteArrayAsync(ImagesPickerViewModel.S3Prefix + blemishImages[i].FileName));
                    sellHoundPost.blemish[i] = encodedBlemishImg;
                }

                // Setting up the post model base
                sellHoundPost.gender = gender;
                sellHoundPost.color = color;
                // Only the exact text "Pre-owned" selects type "2"; any other condition gets "1".
                // Both branches stamp today's date and use empty notes when none are given.
                if (Product.Condition == "Pre-owned")
                {
                    sellHoundPost.conditions = new CreatePostConditions
                    {
                        made_at = DateTime.Now.ToString("yyyy'-'MM'-'dd"),
                        type = "2",
                        descriptions = string.IsNullOrEmpty(CategoryAttributesViewModel.ConditionNotesViewModel.Text) == true ? "" : CategoryAttributesViewModel.ConditionNotesViewModel.Text
                    };
                }
                else
                {
                    sellHoundPost.conditions = new CreatePostConditions
                    {
                        made_at = DateTime.Now.ToString("yyyy'-'MM'-'dd"),
                        type = "1",
                        descriptions = string.IsNullOrEmpty(CategoryAttributesViewModel.ConditionNotesViewModel.Text) == true ? "" : CategoryAttributesViewModel.ConditionNotesViewModel.Text
                    };
                }
                sellHoundPost.work_shop = "2";
                // The SKU is the first item's barcode value, cast to AuctionBarcode, and is empty
                // when Items has no value.
                sellHoundPost.sku = Product.Items.HasValue ? ((AuctionBarcode)Product.Items.Value.First().Barcode).Value : string.Empty;

                var response = await AuctionServiceClient.CreateListingUsingSellHound(sellHoundPost);
                // Dropping the reference lets the large encoded image strings be collected before
                // the save below runs.
                sellHoundPost = null;

                // A non-empty response is the new post ID. It is kept in SellHoundID because every
                // later guided step sends it back to the service.
                if (!string.IsNullOrEmpty(response))
                {
                    Product.SellHoundID = response;
                    Product.SellHoundStatus = SellHoundStatus.AwaitingSuggestions;
                    Product.IncompleteSubStatus = ProductIncompleteSubStatus.RequestedSellHoundSuggestions;
                    SavingStatus = "Working...";
                    if (await SaveProductAsync(ProductStatus.WorkInProgress, true))
                    {
                        ProductEditViewModelState = ProductEditViewModelState.AwaitingSellHoundSuggestions;
                        SavingStatus = AwaitingSellHoundSuggestions;
                    }
                    else
                    {
                        SavingStatus = "Some fields are incomplete. Please check your listing and try again.";
                        ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                    }
                }
                else
                {
                    SavingStatus = "An error has occured and product was not posted to SellHound.";
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                }
            }
            catch (Exception ex)
            {
                // After the alert and error state, the exception is rethrown so the caller still
                // sees it.
                await presentation.ShowAlertAsync("The following error has occured: " + ex.Message);
                SavingStatus = "There was an error during save. Please try again.";
                ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                throw;
            }
            finally
            {
                // Both enabled flags depend on the state set above, so bindings re-read them after
                // success, failure or an exception.
                NotifyPropertyChanged(nameof(SubmitToSellHoundEnabled));
                NotifyPropertyChanged(nameof(SellHoundGuidedFlyoutEnabled));
            }
        }

        /// <summary>
        /// Service creation must succeed before the flyout toggles. On failure the flyout keeps its
        /// current open or closed state and only an alert is shown.
        /// </summary>
        private async Task ManageSellHoundFlyoutCommandExecute()
        {
            try
            {
                await AuctionServiceClient.CreateSellHoundService();
                IsSellHoundFlyoutOpen = !IsSellHoundFlyoutOpen;
            }
            catch (Exception ex)
            {
                await presentation.ShowAlertAsync("The following error has occurred: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Loads the category suggestions for the post created by submission, keyed by their
        /// zero-based position in the response.
        /// </summary>
        private async Task GetSuggestedCategoriesExecuteAsync()
        {
            try
            {
                // The dictionary is replaced before the request, so a failed or empty reply leaves
                // no earlier suggestions on display.
                SellHoundSuggestedCategories = new Dictionary<int, EbayCategory>();
                SuggestedEbayCategories response = await AuctionServiceClient.GetSellHoundSuggestedCategories(Product.SellHoundID);
                if (response == null || response.categories == null)
                {
                    await presentation.ShowAlertAsync("Suggested categories are not available. Please wait a brief moment and try again. If the issue persists, contact Neatoscan support.");
                    return;
                }
                for (int i = 0; i < response.categories.Count; i++)
                {
                    SellHoundSuggestedCategories.Add(i, response.categories[i]);
                }
                FlyoutSetCategoryVisible = true;
            }
            catch (Exception ex)
            {
                await presentation.ShowAlertAsync("The following error has occurred: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Sends the chosen suggested category for the post. Only on success does it go on to load
        /// attribute suggestions, which chains the flyout's category step into its attribute step.
        /// </summary>
        private async Task SetSellHoundPostCategoryExecuteAsync()
        {
            try
            {
                if (await AuctionServiceClient.SetSellHoundPostCategory(Product.SellHoundID, SelectedSellHoundSuggestedCategory.id.ToString()) == true)
                {
                    await GetSellHoundPostSuggestionsExecuteAsync();
                }
                else
                {
                    await presentation.ShowAlertAsync("Failed to set category for SellHound post " + Product.SellHoundID + ".");
                }
            }
            catch (Exception ex)
            {
                await presentation.ShowAlertAsync("The following error has occurred: " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the user's attribute choices, then writes them into the product and reloads the
        /// category editor. It needs AttributeSuggestionModels filled by
        /// GetSellHoundPostSuggestionsExecuteAsync.
        /// </summary>
        private async Task SetSellHoundPostSpecificsExecuteAsync()
        {
            try
            {
                // Required attributes are checked before any network call. Blank optional ones are
                // allowed here and are left out of the mapping below.
                if (AttributeSuggestionModels.Any(att => att.Required && string.IsNullOrEmpty(att.SelectedValue)))
                {
                    await presentation.ShowAlertAsync("At least one required SellHound attribute has not been set. Please ensure a value has been provided for each required SellHound attribute.");
                    return;
                }

                SellHoundSpecificsMapping = new Dictionary<string, string>();

                foreach (var attValuePair in AttributeSuggestionModels.Where(a => string.IsNullOrEmpty(a.SelectedValue) == false))
                {
                    // Keys are attribute IDs as strings. Dictionary.Add throws on a repeated ID,
                    // which lands in the catch and hides the attributes flyout.
                    SellHoundSpecificsMapping.Add(attValuePair.ID.ToString(), attValuePair.SelectedValue);
                }

                // A failed request is turned into an exception so that it takes the same catch
                // path, with its alert and flyout hiding.
                if (!await AuctionServiceClient.SetSellHoundItemSpecifics(Product.SellHoundID, SellHoundSpecificsMapping))
                {
                    throw new Exception("The request to set the SellHound attributes has failed!");
                }

                var attributeChoices = new List<ProductAttribute>();
                foreach (var att in AttributeSuggestionModels)
                {
                    if (att.Name == "Department")
                    {
                        // Lower-case department values are mapped to their display forms, for
                        // example "female" becomes "Women". Any other value is kept as it is.
                        switch (att.SelectedValue)
                        {
                            case "male":
                                att.SelectedValue = "Men";
                                break;
                            case "female":
                                att.SelectedValue = "Women";
                                break;
                            case "boys":
                                att.SelectedValue = "Boys";
                                break;
                            case "girls":
                                att.SelectedValue = "Girls";
                                break;
                        }
                    }
                    else if (att.Name == "Collar")
                    {
                        att.Name = "Collar Style";
                    }

                    // Removes each parenthesised part, matched lazily, so "Blue (Navy)" becomes
                    // "Blue " with its trailing space kept.
                    att.SelectedValue = (att.SelectedValue.Contains("(")) ? System.Text.RegularExpressions.Regex.Replace(att.SelectedValue, @"\((.*?)\)", "") : att.SelectedValue;
                    attributeChoices.Add(new ProductAttribute(0, att.Name, att.SelectedValue));
                }
                // The product's attributes are replaced outright by the suggestion choices, so
                // attributes outside that list are dropped.
                Product.Attributes.Value = attributeChoices;
                Product.SellHoundStatus = SellHoundStatus.ProductListed;
                Product.IncompleteSubStatus = ProductIncompleteSubStatus.None;

                // The condition is saved before the reload because reloading the attribute editor
                // resets the selection, which the switch below restores by position in
                // ConditionOptions.
                string conditionOption = Product.Condition;
                string GWF_Condition = Product.GWF_Condition;
                // The gwfConditions list is passed only when the product has a GWF condition;
                // otherwise null goes in its place.
                if (string.IsNullOrEmpty(GWF_Condition))
                {
                    await CategoryAttributesViewModel.LoadAttributesForCategoryAsync(CategorySelectionAbstractionViewModel.SelectedNeatoscanCategory, Product, null, null);
                }
                else
                {
                    await CategoryAttributesViewModel.LoadAttributesForCategoryAsync(CategorySelectionAbstractionViewModel.SelectedNeatoscanCategory, Product, null, gwfConditions.ToList());
                }
                switch (conditionOption)
                {
                    case "Pre-owned":
                        CategoryAttributesViewModel.SelectedCondition = CategoryAttributesViewModel.ConditionOptions[0];
                        break;
                    case "New":
                        // "New" maps to one of two option positions, depending on whether any
                        // label image exists; other condition texts leave the reloaded selection
                        // alone.
                        if (Product.Images.Value.Any(i => i.PhotoType == PhotoType.LabelImage))
                        {
                            CategoryAttributesViewModel.SelectedCondition = CategoryAttributesViewModel.ConditionOptions[1];
                        }
                        else
                        {
                            CategoryAttributesViewModel.SelectedCondition = CategoryAttributesViewModel.ConditionOptions[2];
                        }
                        break;
                }

                FlyoutSetTitleVisible = true;
                SavingStatus = SellHoundGuidedSuggestionsImported;
            }
            catch (Exception ex)
            {
                FlyoutSetAttributesVisible = false;
                await presentation.ShowAlertAsync("The following error has occurred: " + ex.Message);
            }
        }

        private async Task SetSellHoundTitleAndDescriptionExecuteAsync()
        {
            try
            {
                var response = await AuctionServiceClient.GetSellHoundTitleAndDescription(Product.SellHoundID);
                Title = response.ebay.title;
                DescriptionViewModel.Text = response.ebay.content;
            }
            catch (Exception ex)
            {
                await presentation.ShowAlertAsync("An error has occurred: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Fetches the post's item specifics and completion suggestions, moves the category picker
        /// to the first suggestion's category, and builds one selection model per suggested
        /// attribute.
        /// </summary>
        private async Task GetSellHoundPostSuggestionsExecuteAsync()
        {
            try
            {
                LoadingGuidedAttributes = true;
                var itemSpecifics = await AuctionServiceClient.GetSellHoundItemSpecifics(Product.SellHoundID);
                var suggestions = await AuctionServiceClient.GetSellHoundCompletionSuggestions(Product.SellHoundID);
                var catID = suggestions.data.FirstOrDefault().category.id;
                CategorySelectionAbstractionViewModel.NavigateToCategory(AuctionTypes.BinFixed, (int)catID, true);
                ObservableCollection<GuidedAttributeSelectionModel> tempCollection = new ObservableCollection<GuidedAttributeSelectionModel>();
                foreach (var attribute in suggestions.data.FirstOrDefault().attributes)
                {
                    var attributeSelectionModel = new GuidedAttributeSelectionModel
                    {
                        ID = itemSpecifics.Where(s => s.name == attribute.name).FirstOrDefault().id,
                        Name = attribute.name,
                        Required = attribute.is_required,
                        FirstChoice = attribute.top_3_choices.Count() >= 1 ? attribute.top_3_choices[0] : null,
                        SecondChoice = attribute.top_3_choices.Count() >= 2 ? attribute.top_3_choices[1] : null,
                        ThirdChoice = attribute.top_3_choices.Count() == 3 ? attribute.top_3_choices[2] : null,
                        SelectedValue = (attribute.name == "Department") ? attribute.algorithm_prefilled_option : string.Empty
                    };
                    // The three choice images load together and are awaited before the model is
                    // added. A download failure propagates into this method's catch.
                    await Task.WhenAll(Start(async () => await LoadMotifImages(attributeSelectionModel.ID, attributeSelectionModel?.FirstChoice)),
                        Start(async () => await LoadMotifImages(attributeSelectionModel.ID, attributeSelectionModel?.SecondChoice)),
                        Start(async () => await LoadMotifImages(attributeSelectionModel.ID, attributeSelectionModel?.ThirdChoice))
                        );
                    tempCollection.Add(attributeSelectionModel);
                }
                LoadingGuidedAttributes = false;
                // Ordering by a bool in descending order puts Required true first. For example,
                // [opt A, req B, opt C] becomes [req B, opt A, opt C], with ties kept in their
                // original order.
                AttributeSuggestionModels = new ObservableCollection<GuidedAttributeSelectionModel>(tempCollection.OrderByDescending(mdl => mdl.Required));
                tempCollection = null;
                FlyoutSetAttributesVisible = true;
            }
            catch (Exception ex)
            {
                LoadingGuidedAttributes = false;
                FlyoutSetAttributesVisible = false;
                await presentation.ShowAlertAsync("An error has occurred: " + ex.Message);
                return;
            }
        }

        /// <summary>
        /// Looks up the image URL for one choice, downloads it and renders it into choice.motif.
        /// Only rendering errors are caught, which clears the motif; lookup and download errors
        /// reach the caller.
        /// </summary>
        public async Task LoadMotifImages(int attributeID, GuidedAttributeChoice choice = null)
        {
            if (choice == null)
                return;
            var result = await MetadataServiceClient.GetSellHoundMotifUrl(attributeID.ToString(), choice.value);
            if (!string.IsNullOrEmpty(result))
            {
                var stream = await HttpClientHelper.httpClient.GetByteArrayAsync(new Uri(result));
                try
                {
                    choice.motif = Zalvira.UI.Auction.ViewModels.Products.ImageEditViewModel.RenderMotifImageSource(stream);
                }
                catch (Exception)
                {
                    choice.motif = null;
                    return;
                }
            }
        }

        /// <summary>
        /// Only the first model with a matching name is updated, because the loop returns after one
        /// pass. If no name matches, nothing changes.
        /// </summary>
        public void SetSellHoundAttributeChoice(string attributeName, string selectedValue)
        {
            foreach (var mdl in AttributeSuggestionModels.Where(s => s.Name == attributeName))
            {
                mdl.SelectedValue = selectedValue;
                return;
            }
        }

        /// <summary>
        /// Saves without closing. Reviewing saves as Complete and anything else as WorkInProgress;
        /// a false result from SaveProductAsync is reported as incomplete fields.
        /// </summary>
        private async Task SaveCommandExecuteAsync()
        {
            ProductStatus status = ProductStatus.WorkInProgress;
            if (ProductEditViewModelUserPurpose == ProductEditViewModelUserPurpose.Reviewing) status = ProductStatus.Complete;

            ProductEditViewModelState = ProductEditViewModelState.SubmittingMode;

            try
            {
                SavingStatus = "Working...";
                if (await SaveProductAsync(status, false))
                {
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedSuccessMode;
                }
                else
                {
                    SavingStatus = "Some fields are incomplete. Please check your listing and try again.";
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                }
            }
            catch
            {
                SavingStatus = "There was an error during save. Please try again.";
                ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;

                // The state is updated before rethrowing, so the view leaves submitting mode even
                // when the save throws.
                throw;
            }
        }

        private async Task SaveAndCloseCommandExecuteAsync()
        {
            ProductStatus status = Product.Status;

            // Pending, Incomplete, ShipmentFound and ShipmentOrphaned become WorkInProgress, and
            // any other status is kept. For example, Complete stays Complete unless the Reviewing
            // override below applies.
            if (Product.Status == ProductStatus.Pending || Product.Status == ProductStatus.Incomplete || Product.Status == ProductStatus.ShipmentFound || Product.Status == ProductStatus.ShipmentOrphaned) status = ProductStatus.WorkInProgress;

            if (ProductEditViewModelUserPurpose == ProductEditViewModelUserPurpose.Reviewing) status = ProductStatus.Complete;

            ProductEditViewModelState = ProductEditViewModelState.SubmittingMode;

            try
            {
                SavingStatus = "Working...";

                if (this.CategoryAttributesViewModel.AttributeViewModels.Count > 0)
                {
                    // The category check blocks saving only when the category has attributes,
                    // validation fails and listing-service use is turned off in the account
                    // settings.
                    if ((!this.CategorySelectionAbstractionViewModel.Validate()) && (!AuctionAccountSettings.Listing_EnableSellHoundUse))
                    {
                        this.ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                        SavingStatus = "Please select a leaf eBay category.";
                        return;
                    }
                }

                if (await SaveProductAsync(status, false))
                {
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedSuccessMode;
                    // The dialog closes only after a successful save; on failure it stays open
                    // with the error status.
                    Close(false, true);
                }
                else
                {
                    SavingStatus = "Some fields are incomplete. Please check your listing and try again.";
                    ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;
                }
            }
            catch
            {
                SavingStatus = "There was an error during save. Please try again.";
                ProductEditViewModelState = ProductEditViewModelState.SubmittedWithErrorMode;

                throw;
            }
        }

        private void CloseCommandExecute()
        {
            Close(true, false);
        }

        /// <summary>
        /// Runs the close command and then returns a completed task holding false.
        /// </summary>
        public Task<bool> HandleBackButtonPressedAsync()
        {
            CloseCommand.Execute();

            return (Task.FromResult(false));
        }

        private void ViewOnlineCommandExecute()
        {
            // One browser window opens for each active listing that has a URL, so a product with
            // several listings opens several.
            if (Product?.ActiveListings != null)
            {
                foreach (var Item in Product.ActiveListings)
                {
                    // The marketplace comes from the auction type and decides, via the service
                    // client, whether the listing URL points at the sandbox; types not listed fall
                    // back to eBayDotComLive.
                    MarketplaceTypes MarketplaceType = MarketplaceTypes.eBayDotComLive;
                    switch (Item.AuctionType)
                    {
                        case AuctionTypes.BinFixed:
                            MarketplaceType = MarketplaceTypes.eBayDotComLive_BinFixed;
                            break;
                        case AuctionTypes.Peer2Peer:
                            MarketplaceType = MarketplaceTypes.Peer2Peer;
                            break;
                        default:
                            MarketplaceType = MarketplaceTypes.eBayDotComLive;
                            break;
                    }
                    var sandbox = ((IServiceClient)AuctionServiceClient).IsMarketplaceInSandbox(MarketplaceType);
                    var URL = Item.ListingURL(sandbox);
                    if (URL != null) presentation.ShowBrowser(new Uri(URL));
                }
            };
        }

        /// <summary>
        /// Shows the details for the product passed in by the command, which need not be the
        /// product being edited.
        /// </summary>
        private void ProductViewDetailsCommandExecute(Product product)
        {
            TrackableDetailsViewModel.Show(presentation, AuctionServiceClient, categoryTree, product, appstate, false);
        }
    }
}
