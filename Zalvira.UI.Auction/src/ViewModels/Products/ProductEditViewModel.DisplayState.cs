/*
 * Turns the dialog's current ProductEditViewModelState, the user purpose, the isReadonly flag, a
 * permission check and the product's SellHound status into the flags and button labels the product
 * form binds to. Most getters here have no backing field and compute their answer from that state
 * each time they are read. The SellHound region holds the selections and flyout flags for the
 * guided category, attribute and title steps. The service clients and all commands are get-only,
 * so the language only lets them be assigned in a constructor or initializer of this partial
 * class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MivoTec.Common;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

using Zalvira.WCF.Core;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Xamarin.Forms;
using Zalvira.WCF.Metadata;
using Zalvira.Biz.Barcodes;
using MivoTec.Common.Enumerators;
using Zalvira.WCF.Shipping.Biz;
using MoreLinq;
using Zalvira.TP.SellHound;
using System.Collections.ObjectModel;
using Zalvira.UI.Auction.Models;
using Xamarin.Essentials;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    /// <summary>
    /// This viewmodel drives the long product form where you actually create a product.
    /// More info about how this viewmode drives the .xaml form can be found here: https://docs.microsoft.com/en-us/xamarin/xamarin-forms/app-fundamentals/data-binding/
    /// </summary>
    public partial class ProductEditViewModel : DialogViewModel<bool>, IAuctionServiceClientProvider
    {
        #region Public Properties

        /// <summary>
        /// Editable in EditMode, SubmittedWithErrorMode and both SellHound states; locked while
        /// Loading, while submitting and after a successful submit. Any state not listed falls to
        /// default and also locks the form.
        /// </summary>
        public bool FormEditingEnabled
        {
            get
            {
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.Loading:
                        return false;

                    case ProductEditViewModelState.EditMode:
                        return true;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return false;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;

                    case ProductEditViewModelState.AwaitingSellHoundSuggestions:
                        return true;

                    case ProductEditViewModelState.SellHoundSuggestionsPosted:
                        return true;
                    case ProductEditViewModelState.SubmittingMode:
                        return false;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Matches FormEditingEnabled except in SubmittedSuccessMode, where this one stays true, so
        /// fields bound to it can still be edited after a successful submit.
        /// </summary>
        public bool FormEditingEnabledActiveFields
        {
            get
            {
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.Loading:
                        return false;

                    case ProductEditViewModelState.EditMode:
                        return true;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return true;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;

                    case ProductEditViewModelState.AwaitingSellHoundSuggestions:
                        return true;

                    case ProductEditViewModelState.SellHoundSuggestionsPosted:
                        return true;
                    case ProductEditViewModelState.SubmittingMode:
                        return false;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// False only in EditMode and in any state not listed; every other listed state, Loading
        /// included, returns true.
        /// </summary>
        public bool ErrorTextVisible
        {
            get
            {
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.Loading:
                        return true;

                    case ProductEditViewModelState.EditMode:
                        return false;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return true;
                    case ProductEditViewModelState.AwaitingSellHoundSuggestions:
                        return true;
                    case ProductEditViewModelState.SellHoundSuggestionsPosted:
                        return true;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;
                    case ProductEditViewModelState.SubmittingMode:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public IReadOnlyList<ListingErrorMessage> ListingErrorMessages
        {
            get
            {
                return _ListingErrorMessages;
            }
            private set
            {
                // Sorts ascending by SeverityCode before storing, and OrderBy is stable, so
                // messages with the same code keep their incoming order. ToList stores a new list,
                // so later changes to the source sequence are not seen. A null value is stored as
                // null, not as an empty list.
                var valueList = value != null ? value.OrderBy(le => le.SeverityCode).ToList() : null;

                SetProperty(ref _ListingErrorMessages, valueList);
            }
        }

        /// <summary>
        /// True only in Loading and SubmittingMode. The two SellHound states are not listed, so
        /// they fall to default and hide the spinner.
        /// </summary>
        public bool SpinnerVisible
        {
            get
            {
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.Loading:
                        return true;

                    case ProductEditViewModelState.EditMode:
                        return false;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return false;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return false;

                    case ProductEditViewModelState.SubmittingMode:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool SubmitForReviewVisible
        {
            get
            {
                // Read-only and permission checks run before anything else, so without the ship
                // permission the button stays hidden in every state.
                // AuctionServiceClient.CheckPermissions is called again on every read of this
                // property.
                if (isReadonly || !AuctionServiceClient.CheckPermissions(UserPermission.UiIntegration_Mobile_Listing_Ship_Allow))
                    return false;

                // FinalizeListingVisible returns false for exactly this purpose, so this button
                // and the finalize button are never visible together.
                if (ProductEditViewModelUserPurpose != ProductEditViewModelUserPurpose.ListingAndShipping)
                    return false;

                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.EditMode:
                        return true;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return false;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;

                    case ProductEditViewModelState.SubmittingMode:
                        return false;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// A Completed SellHound status disables submission in every state. Product is dereferenced
        /// before the state switch, so it must be non-null even while Loading.
        /// </summary>
        public bool SubmitToSellHoundEnabled
        {
            get
            {
                //SH already has the product if these are true
                if (Product.SellHoundStatus == SellHoundStatus.Completed)
                    return false;

                switch (ProductEditViewModelState)
                {
                    //If the product edit popup is loading, we don't want the user to be able to submit (for example navigating back while saving to SH)
                    case ProductEditViewModelState.Loading:
                    //If the product edit popup is in SubmittingMode, we don't want the user to be able to resubmit
                    case ProductEditViewModelState.SubmittingMode:
                    //The page has already submitted to SellHound because it is in success mode, disable button
                    case ProductEditViewModelState.SubmittedSuccessMode:
                    //The page has already submitted to SellHound and is awaiting suggestions back from SH
                    case ProductEditViewModelState.AwaitingSellHoundSuggestions:
                    //The page has already submitted to SellHound and receiving suggestions back from SH
                    case ProductEditViewModelState.SellHoundSuggestionsPosted:
                        // Loading, SubmittingMode, SubmittedSuccessMode and both SellHound states
                        // share this false; EditMode, SubmittedWithErrorMode and any other state
                        // reach the default and allow a submit.
                        return false;                    
                    default:
                        return true;
                }
            }
        }

        public bool SellHoundGuidedFlyoutEnabled
        {
            get
            {
                //don't enable button once submitted successfully
                if(ProductEditViewModelState == ProductEditViewModelState.SubmittedSuccessMode)
                {
                    return false;
                }

                // Outside success mode the answer depends only on SellHoundStatus. Completed
                // disables SubmitToSellHoundEnabled but enables this flyout, so a product already
                // finished in SellHound can still open the guided flyout.
                if (Product.SellHoundStatus == SellHoundStatus.NotReady
                    || Product.SellHoundStatus == SellHoundStatus.Completed
                    || Product.SellHoundStatus == SellHoundStatus.PostedNotSaved)
                    return true;

                return false;
            }

        }

        public bool SellHoundControlsVisible
        {
            get
            {
                // Null settings or a disabled Listing_EnableSellHoundUse hide the controls
                // whatever the state. With the setting on, they are hidden only in Loading,
                // SubmittingMode and SubmittedSuccessMode.
                if (AuctionAccountSettings != null && AuctionAccountSettings.Listing_EnableSellHoundUse)
                {
                    switch (ProductEditViewModelState)
                    {
                        case ProductEditViewModelState.Loading:
                        case ProductEditViewModelState.SubmittingMode:
                        case ProductEditViewModelState.SubmittedSuccessMode:
                            return false;

                        default:
                            return true;
                    }
                }
                else
                    return false;
            }
            set
            {
                SetProperty(ref _SellHoundControlsVisible, value);
            }
        }

        public bool DisplayImagesToggle
        {
            get => _DisplayImagesToggle;
            set
            {
                SetProperty(ref _DisplayImagesToggle, value);
            }
        }

        public bool IsImagesToggleOn
        {
            get => _IsImagesToggleOn;
            set=>SetProperty(ref _IsImagesToggleOn, value);
        }

        public string FinalizeListingButtonText
        {
            get
            {
                // Shows "Update Listing" only when there is at least one active listing and all of
                // them are live. With no listings, or with two listings where one is not live, the
                // label is "Finalize Listing". ActiveListings is enumerated once by Count and
                // again by Any.
                if (Product.ActiveListings.Count() == 0)
                    return "Finalize Listing";
                else if (!Product.ActiveListings.Any(l => !l.ListingIsLive))
                    return "Update Listing";
                else
                    return "Finalize Listing";
            }
        }

        public bool FinalizeListingVisible
        {
            get
            {

                // Same read-only and permission gate as SubmitForReviewVisible, but the purpose
                // test below is the inverse.
                if (isReadonly || !AuctionServiceClient.CheckPermissions(UserPermission.UiIntegration_Mobile_Listing_Ship_Allow))
                    return false;

                if (ProductEditViewModelUserPurpose == ProductEditViewModelUserPurpose.ListingAndShipping)
                    return false;

                // Visible in EditMode, both submitted modes and both SellHound states; hidden
                // while submitting, and Loading falls to default.
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.EditMode:
                        return true;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return true;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;
                    case ProductEditViewModelState.AwaitingSellHoundSuggestions:
                        return true;
                    case ProductEditViewModelState.SellHoundSuggestionsPosted:
                        return true;

                    case ProductEditViewModelState.SubmittingMode:
                        return false;


                    default:
                        return false;
                }
            }
        }

        public bool FirstValidationErrorVisible
        {
            get
            {
                // With no message the error is hidden in every state. With a message it shows only
                // in SubmittedWithErrorMode.
                if (FirstValidationErrorMessage == null)
                    return false;

                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.EditMode:
                        return false;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return false;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;

                    case ProductEditViewModelState.SubmittingMode:
                        return false;

                    default:
                        return false;
                }
            }
        }

        public bool SaveVisible
        {
            get
            {
                if (isReadonly)
                    return false;

                // SaveAndSkipVisible requires the Reviewing purpose that this line rejects, so at
                // most one of the two save buttons is shown.
                if (ProductEditViewModelUserPurpose == ProductEditViewModelUserPurpose.Reviewing)
                    return false;

                // Shown in EditMode, SubmittedWithErrorMode and both SellHound states; hidden
                // while submitting and after success.
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.EditMode:
                        return true;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return false;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;

                    case ProductEditViewModelState.AwaitingSellHoundSuggestions:
                        return true;

                    case ProductEditViewModelState.SellHoundSuggestionsPosted:
                        return true;

                    case ProductEditViewModelState.SubmittingMode:
                        return false;


                    default:
                        return false;
                }
            }
        }

        public bool CanResortItem
        {
            get
            {
                if (isReadonly)
                    return false;

                // Depends on Product.Status rather than on the dialog state. The twelve statuses
                // listed allow resorting; any other status, including values the enum may gain
                // later, falls to default and disallows it.
                switch (Product.Status)
                {
                    case ProductStatus.Active:
                    case ProductStatus.Approved:
                    case ProductStatus.Draft:
                    case ProductStatus.NeedsListing:
                    case ProductStatus.ListingErrors:
                    case ProductStatus.AwaitingTech:
                    case ProductStatus.Rejected:
                    case ProductStatus.Sold:
                    case ProductStatus.NeedsEbayListing:
                    case ProductStatus.AwaitingSellHoundSuggestions:
                    case ProductStatus.SellHoundSuggestionsReady:
                    case ProductStatus.Scanning:
                        return true;

                    default:
                        return false;
                }
            }
        }

        public bool SaveAndSkipVisible
        {
            get
            {
                if (isReadonly)
                    return false;

                if (ProductEditViewModelUserPurpose != ProductEditViewModelUserPurpose.Reviewing)
                    return false;

                // Unlike SaveVisible, the two SellHound states are not listed here, so during the
                // SellHound flow they reach default and hide this button.
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.EditMode:
                        return true;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return false;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;

                    case ProductEditViewModelState.SubmittingMode:
                        return false;


                    default:
                        return false;
                }
            }
        }

        public string CloseButtonText
        {
            get
            {
                // Any purpose other than Reviewing always gets "Close". In review the label is
                // "Next" after a successful submit and "Skip" in every other state.
                if (ProductEditViewModelUserPurpose != ProductEditViewModelUserPurpose.Reviewing)
                    return "Close";

                if (ProductEditViewModelState == ProductEditViewModelState.SubmittedSuccessMode)
                    return "Next";
                else
                    return "Skip";
            }
        }

        public bool CloseVisible
        {
            get
            {
                // Hidden only in SubmittingMode and in unlisted states, so the close button is
                // absent while a submit is in progress.
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.Loading:
                        return true;

                    case ProductEditViewModelState.EditMode:
                        return true;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return true;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return true;

                    case ProductEditViewModelState.AwaitingSellHoundSuggestions:
                        return true;

                    case ProductEditViewModelState.SellHoundSuggestionsPosted:
                        return true;

                    case ProductEditViewModelState.SubmittingMode:
                        return false;

                    default:
                        return false;
                }
            }
        }

        public bool ViewOnlineVisible
        {
            get
            {
                // Shown only in SubmittedSuccessMode, and even then only when Product.IsLive is
                // true.
                switch (ProductEditViewModelState)
                {
                    case ProductEditViewModelState.EditMode:
                        return false;

                    case ProductEditViewModelState.SubmittedSuccessMode:
                        return Product.IsLive;

                    case ProductEditViewModelState.SubmittedWithErrorMode:
                        return false;

                    case ProductEditViewModelState.SubmittingMode:
                        return false;


                    default:
                        return false;
                }
            }
        }

        public AuctionAccountSettings AuctionAccountSettings
        {
            get { return _AuctionAccountSettings; }
            // The private setter means only this class replaces the settings.
            private set
            {
                SetProperty(ref _AuctionAccountSettings, value);

                // Once the new settings are stored, the four unit dimension properties are
                // validated again, so their validation results are recomputed whenever the
                // settings object is replaced.
                ValidateProperty("UnitWeight");
                ValidateProperty("UnitWidth");
                ValidateProperty("UnitHeight");
                ValidateProperty("UnitLength");
            }
        }

        public bool DisplaySGW
        {
            get { return _DisplaySGW; }
            set { SetProperty(ref _DisplaySGW, value); }
        }

        public bool DisplayShopify
        {
            get { return _DisplayShopify; }
            set { SetProperty(ref _DisplayShopify, value); }
        }

        /// <summary>
        /// DisplayAuctions is a constant true, so DisplayEbay is also always true.
        /// </summary>
        public bool DisplayEbay { get { return DisplayAuctions; } }
        public bool DisplayAuctions { get { return true; } }


        /// <summary>
        /// A plain auto-property with no change notification; it stays null until a caller assigns
        /// it.
        /// </summary>
        public Func<Task> PostSaveAction { get; set; }

        #endregion

        #region Service Client Properties

        /// <summary>
        /// Both clients are get-only and fixed at construction. The permission checks in the
        /// visibility getters go through AuctionServiceClient.
        /// </summary>
        public IAuctionServiceClient AuctionServiceClient { get; }

        public IMetadataServiceClient MetadataServiceClient { get; }

        #endregion

        #region SellHound
        /// <summary>
        /// Kept in a different backing field from SelectedSellHoundSuggestedCategory, so a
        /// selection in one does not change the other.
        /// </summary>
        public EbayCategory SelectedSuggestedCategory
        {
            get => _SelectedSuggestedCategory;
            set => SetProperty(ref _SelectedSuggestedCategory, value);
        }
        /// <summary>
        /// Assigning a new dictionary raises a change through SetProperty, but adding to or
        /// removing from the existing Dictionary does not notify bindings.
        /// </summary>
        public Dictionary<int, EbayCategory> SellHoundSuggestedCategories
        {
            get => _SellHoundSuggestedCategories;
            set => SetProperty(ref _SellHoundSuggestedCategories, value);
        }
        public EbayCategory SelectedSellHoundSuggestedCategory
        {
            get => _SelectedSellHoundSuggestedCategory;
            set => SetProperty(ref _SelectedSellHoundSuggestedCategory, value);
        }
        /// <summary>
        /// Backed by _CompletedAttributeSuggestions. The ObservableCollection itself reports item
        /// adds and removes, while assigning a whole new collection goes through SetProperty.
        /// </summary>
        public ObservableCollection<GuidedAttributeSelectionModel> AttributeSuggestionModels
        {
            get => _CompletedAttributeSuggestions;
            set => SetProperty(ref _CompletedAttributeSuggestions, value);
        }
        /// <summary>
        /// A plain auto-property that does not go through SetProperty, so replacing the mapping
        /// raises no change notification.
        /// </summary>
        public Dictionary<string, string> SellHoundSpecificsMapping { get; set; }
        /// <summary>
        /// This flag and the attribute and title flags below are independent stored booleans;
        /// nothing in these setters clears one when another is set.
        /// </summary>
        public bool FlyoutSetCategoryVisible
        {
            get => _FlyoutSetCategoryVisible;
            set => SetProperty(ref _FlyoutSetCategoryVisible, value);
        }
        public bool LoadingGuidedAttributes
        {
            get => _LoadingGuidedAttributes;
            set => SetProperty(ref _LoadingGuidedAttributes, value);
        }
        public bool FlyoutSetAttributesVisible
        {
            get => _FlyoutSetAttributesVisible;
            set => SetProperty(ref _FlyoutSetAttributesVisible, value);
        }
        public bool FlyoutSetTitleVisible
        {
            get => _FlyoutSetTitleVisible;
            set => SetProperty(ref _FlyoutSetTitleVisible, value);
        }
        #endregion
        #region Commands

        /// <summary>
        /// All commands are get-only, so each must be created in a constructor. The AsyncCommand
        /// ones run asynchronous work, and the RelayCommand ones are the synchronous kind.
        /// </summary>
        public AsyncCommand ReadWeightFromScaleCommand { get; }
        public AsyncCommand SubmitForReviewCommand { get; }
        public AsyncCommand FinalizeListingCommand { get; }
        public AsyncCommand SubmitToSellHoundCommand { get; }
        public AsyncCommand SaveAndCloseCommand { get; }
        public AsyncCommand SaveCommand { get; }
        public RelayCommand CloseCommand { get; }
        public RelayCommand ViewOnlineCommand { get; }
        public RelayCommand ProductViewDetailsCommand { get; }
        public RelayCommand CopyTextCommand { get; }
        public AsyncCommand ReprintItemCommand { get; }
        public RelayCommand ShowEBayProductSelectorCommand { get; }
        public AsyncCommand SetProductStatusToRetiredCommand { get; }

        public AsyncCommand ResortItem { get; }
        public AsyncCommand AutoGenerateTitleCommand { get; }
        public AsyncCommand DescriptionAssistCommand { get; }
        public AsyncCommand ManageSellHoundFlyoutCommand { get; }
        public AsyncCommand GetSellHoundSuggestedCategories { get; }
        public AsyncCommand SetSellHoundPostCategory { get; }
        public AsyncCommand GetSellHoundPostSpecifics { get; }
        public AsyncCommand SetSellHoundPostSpecifics { get; }
        public RelayCommand AppendSpecifics { get; }
        //For Updating Title and Description
        public AsyncCommand SetSellHoundTitleAndDescription { get; }
        //Completes the Sell Hound Post
        public AsyncCommand GetCompleteSellHoundPost { get; }

        #endregion
    }
}
