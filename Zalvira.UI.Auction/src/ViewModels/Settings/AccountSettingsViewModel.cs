/*
 * Backs an account settings screen. LoadAsync fetches one AuctionAccountSettings object through
 * the service client, keeps it in a field, and copies its values into change-notifying properties
 * for the view to bind and edit. SaveCommand runs SaveCommandExecute, which copies the edited
 * properties back onto that same object, converts the two image resolutions from megapixels to
 * pixel counts, turns the two picker selections into stored keys, and sends the object through
 * UpdateAccountSettingsAsync. Two toggles also switch the visibility of their pickers, and an
 * optional callback receives the saved default date. LoadAsync must finish before any save, and
 * both wrap their work in a BusyHold on this view model.
 */
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    /// <summary>
    /// Loads the account settings object once, copies its fields into bindable properties for the
    /// screen, and writes them back onto that same object when saving.
    /// </summary>
    public class AccountSettingsViewModel : ViewModel
    {
        #region Fields
        /// <summary>
        /// Supplies the settings object in LoadAsync and receives the edited object in
        /// SaveCommandExecute. The constructor rejects null.
        /// </summary>
        private readonly IAuctionServiceClient auctionServiceClient;
        /// <summary>
        /// Used only to show the confirmation after the update call returns. The constructor
        /// rejects null.
        /// </summary>
        private readonly IPresentation presentation;

        /// <summary>
        /// Null until LoadAsync assigns the fetched object. SaveCommandExecute writes the edited
        /// values onto this same instance and sends it back, so it is the state that loading and
        /// saving share.
        /// </summary>
        private AuctionAccountSettings accountSettings;

        #endregion

        #region Properties
        /// <summary>
        /// Comes from OptionsProvider in the constructor. LoadAsync matches its keys against the
        /// stored start delay key, and saving reads its first entry when nothing is selected.
        /// </summary>
        public IReadOnlyList<KeyValueOption<decimal>> DelayOptions { get; }

        /// <summary>
        /// Built in the constructor with three entries. Loading and saving both fall back to its
        /// first entry.
        /// </summary>
        public IReadOnlyList<KeyValueOption<int>> SellHoundConditonOptions { get; }

        /// <summary>
        /// LoadAsync assigns the stored height and width directly, so those values do not have to
        /// match an entry in this list.
        /// </summary>
        public IReadOnlyList<int> DimensionsOptions { get; }

        bool _Sorting_EnableSellAtBoutique;
        /// <summary>
        /// Each Sorting_ property has the same shape: a backing field set through SetProperty,
        /// copied from the same-named member of the settings object in LoadAsync, and copied back
        /// in SaveCommandExecute.
        /// </summary>
        public bool Sorting_EnableSellAtBoutique
        {
            get { return _Sorting_EnableSellAtBoutique; }
            set { SetProperty(ref _Sorting_EnableSellAtBoutique, value); }
        }

        bool _Sorting_EnableSellAtOutlet;
        public bool Sorting_EnableSellAtOutlet
        {
            get { return _Sorting_EnableSellAtOutlet; }
            set { SetProperty(ref _Sorting_EnableSellAtOutlet, value); }
        }

        bool _Sorting_EnableReturnToSource;
        public bool Sorting_EnableReturnToSource
        {
            get => _Sorting_EnableReturnToSource;
            set => SetProperty(ref _Sorting_EnableReturnToSource, value);
        }


        bool _Sorting_EnableSellOnline;
        public bool Sorting_EnableSellOnline
        {
            get { return _Sorting_EnableSellOnline; }
            set { SetProperty(ref _Sorting_EnableSellOnline, value); }
        }

        bool _Sorting_EnableCombine;
        public bool Sorting_EnableCombine
        {
            get { return _Sorting_EnableCombine; }
            set { SetProperty(ref _Sorting_EnableCombine, value); }
        }

        bool _Sorting_EnableSplit;
        public bool Sorting_EnableSplit
        {
            get { return _Sorting_EnableSplit; }
            set { SetProperty(ref _Sorting_EnableSplit, value); }
        }

        bool _Sorting_EnableLotAuctions;
        public bool Sorting_EnableLotAuctions
        {
            get { return _Sorting_EnableLotAuctions; }
            set { SetProperty(ref _Sorting_EnableLotAuctions, value); }
        }


        bool _Sorting_EnableMoveToContainer;
        public bool Sorting_EnableMoveToContainer
        {
            get { return _Sorting_EnableMoveToContainer; }
            set { SetProperty(ref _Sorting_EnableMoveToContainer, value); }
        }

        bool _Sorting_EnableCreateRejectedTags;
        public bool Sorting_EnableCreateRejectedTags
        {
            get { return _Sorting_EnableCreateRejectedTags; }
            set { SetProperty(ref _Sorting_EnableCreateRejectedTags, value); }
        }

        bool _Tagging_EnableBlankTitles;
        /// <summary>
        /// Loaded from and saved to Tagging_EnableBlankTitles on the settings object, unchanged.
        /// </summary>
        public bool Tagging_EnableBlankTitles
        {
            get { return _Tagging_EnableBlankTitles; }
            set { SetProperty(ref _Tagging_EnableBlankTitles, value); }
        }

        bool _Category_EnableAutoSelectCategoriesFromListingProfile;
        public bool Category_EnableAutoSelectCategoriesFromListingProfile
        {
            get { return _Category_EnableAutoSelectCategoriesFromListingProfile; }
            set { SetProperty(ref _Category_EnableAutoSelectCategoriesFromListingProfile, value); }
        }

        bool _Category_EnableEbayStore;
        public bool Category_EnableEbayStore
        {
            get { return _Category_EnableEbayStore; }
            set { SetProperty(ref _Category_EnableEbayStore, value); }
        }

        bool _Category_EnableAttributeCaching;
        /// <summary>
        /// The backing field has a different name, but this property loads from and saves to
        /// Category_EnableAttributeCache on the settings object.
        /// </summary>
        public bool Category_EnableAttributeCache
        {
            get { return _Category_EnableAttributeCaching; }
            set { SetProperty(ref _Category_EnableAttributeCaching, value); }
        }

        bool _AllowSameProductForCopies;
        public bool AllowSameProductForCopies
        {
            get { return _AllowSameProductForCopies; }
            set { SetProperty(ref _AllowSameProductForCopies, value); }
        }

        bool _Listing_AutoRecycleItemsSgw;
        /// <summary>
        /// Each Listing_ flag below is copied unchanged in both directions unless its own comment
        /// says otherwise.
        /// </summary>
        public bool Listing_AutoRecycleItemsSgw
        {
            get { return _Listing_AutoRecycleItemsSgw; }
            set { SetProperty(ref _Listing_AutoRecycleItemsSgw, value); }
        }

        bool _Listing_QueueListingsInsteadOfImmediateCreation;
        public bool Listing_QueueListingsInsteadOfImmediateCreation
        {
            get { return _Listing_QueueListingsInsteadOfImmediateCreation; }
            set { SetProperty(ref _Listing_QueueListingsInsteadOfImmediateCreation, value); }
        }

        bool _Listing_DelayListingUnshelved;
        public bool Listing_DelayListingUnshelved
        {
            get { return _Listing_DelayListingUnshelved; }
            set { SetProperty(ref _Listing_DelayListingUnshelved, value); }
        }

        bool _Listing_DurationBasedOnDay;
        public bool Listing_DurationBasedOnDay
        {
            get { return _Listing_DurationBasedOnDay; }
            set { SetProperty(ref _Listing_DurationBasedOnDay, value); }
        }

        /// <summary>
        /// Turning this on also shows the delay picker, and turning it off hides it. The same
        /// happens when LoadAsync assigns the stored value.
        /// </summary>
        bool _Listing_StartDelay;
        public bool Listing_StartDelay
        {
            get { return _Listing_StartDelay; }
            set 
            {
                SetProperty(ref _Listing_StartDelay, value);
                // Reads the field after SetProperty, so the picker's visibility matches the
                // field's value whether or not the value changed.
                if (_Listing_StartDelay)
                {
                    DelayComboBoxVisible = true;
                }
                else
                {
                    DelayComboBoxVisible = false;
                }                   
            }
        }

        /// <summary>
        /// Turning this on also shows the condition picker, and turning it off hides it. The same
        /// happens when LoadAsync assigns the stored value.
        /// </summary>
        bool _Listing_EnableSellHoundUse;
        public bool Listing_EnableSellHoundUse
        {
            get { return _Listing_EnableSellHoundUse; }
            set 
            { 
                SetProperty(ref _Listing_EnableSellHoundUse, value);
                // Same pattern as Listing_StartDelay: the field is read after SetProperty, so the
                // visibility always follows the current value.
                if (_Listing_EnableSellHoundUse)
                {
                    SellHoundConditionsVisible = true;
                }
                else
                {
                    SellHoundConditionsVisible = false;
                }
            }
        }

        bool _Listing_EnableSGWSingleCategory;
        public bool Listing_EnableSGWSingleCategory
        {
            get { return _Listing_EnableSGWSingleCategory; }
            set { SetProperty(ref _Listing_EnableSGWSingleCategory, value); }
        }


        string _Listing_SelectedSellHoundDefaultCondition;
        public string Listing_SelectedSellHoundDefaultCondition
        {
            get { return _Listing_SelectedSellHoundDefaultCondition; }
            set { SetProperty(ref _Listing_SelectedSellHoundDefaultCondition, value); }
        }

        bool _Listing_ClearParentContainerOnFinalize;
        public bool Listing_ClearParentContainerOnFinalize
        {
            get { return _Listing_ClearParentContainerOnFinalize; }
            set { SetProperty(ref _Listing_ClearParentContainerOnFinalize, value); }
        }

        bool _SellHoundOptionsVisible;
        /// <summary>
        /// Changed in this class only by the Listing_EnableSellHoundUse setter. It is not written
        /// to the settings object.
        /// </summary>
        public bool SellHoundConditionsVisible
        {
            get { return _SellHoundOptionsVisible; }
            set { SetProperty(ref _SellHoundOptionsVisible, value); }
        }

        KeyValueOption<int> _SelectedSellHoundCondition;
        /// <summary>
        /// Either null or an entry that LoadAsync chose from SellHoundConditonOptions by key.
        /// Saving stores its Key, or the first option's key when it is null.
        /// </summary>
        public KeyValueOption<int> SelectedSellHoundCondition
        {
            get { return _SelectedSellHoundCondition; }
            set { SetProperty(ref _SelectedSellHoundCondition, value); }
        }

        KeyValueOption<decimal> _SelectedDelayOption;
        /// <summary>
        /// Null when the stored key matched no delay option. Saving stores its Key, or the key of
        /// the first DelayOptions entry when it is null.
        /// </summary>
        public KeyValueOption<decimal> SelectedDelayOption
        {
            get { return _SelectedDelayOption; }
            set { SetProperty(ref _SelectedDelayOption, value); }
        }


        bool _DelayComboBoxVisible;
        /// <summary>
        /// Not stored on the settings object. It is set each time Listing_StartDelay is set,
        /// including during LoadAsync.
        /// </summary>
        public bool DelayComboBoxVisible
        {
            get { return _DelayComboBoxVisible; }
            set { SetProperty(ref _DelayComboBoxVisible, value); }
        }


        /// <summary>
        /// Holds 85 only until LoadAsync replaces it with the stored value.
        /// </summary>
        int _Images_UploadJpegQuality = 85;
        /// <summary>
        /// Copied unchanged in both directions, and no range is enforced on it here.
        /// </summary>
        public int Images_UploadJpegQuality
        {
            get { return _Images_UploadJpegQuality; }
            set { SetProperty(ref _Images_UploadJpegQuality, value); }
        }


        /// <summary>
        /// LoadAsync overwrites this starting value with the stored pixel count divided by one
        /// million.
        /// </summary>
        decimal _Images_UploadMaxResolutionMP = 3_000_000;


        /// <summary>
        /// Shown in megapixels. The round trip keeps whole pixel counts exact: a stored 2,500,001
        /// loads as 2.500001 because decimal division by 1,000,000 is exact here, and it saves back
        /// as 2,500,001.
        /// </summary>
        public decimal Images_UploadMaxResolutionMP
        {
            get { return _Images_UploadMaxResolutionMP; }
            set { SetProperty(ref _Images_UploadMaxResolutionMP, value); }
        }

        int _Images_DesiredHeight;
        /// <summary>
        /// Copied unchanged in both directions, as is Images_DesiredWidth. Nothing in this class
        /// ties either one to Images_UseCustomDimensions.
        /// </summary>
        public int Images_DesiredHeight
        {
            get { return _Images_DesiredHeight; }
            set { SetProperty(ref _Images_DesiredHeight, value); }
        }

        int _Images_DesiredWidth;
        public int Images_DesiredWidth
        {
            get { return _Images_DesiredWidth; }
            set { SetProperty(ref _Images_DesiredWidth, value); }
        }

        bool _Images_UseCustomDimensions;
        public bool Images_UseCustomDimensions
        {
            get { return _Images_UseCustomDimensions; }
            set { SetProperty(ref _Images_UseCustomDimensions, value); }
        }

        bool _Images_InstantImageUploadOnAdd;
        public bool Images_InstantImageUploadOnAdd
        {
            get { return _Images_InstantImageUploadOnAdd; }
            set { SetProperty(ref _Images_InstantImageUploadOnAdd, value); }
        }

        decimal _Images_ArchiveTier1MaxResolutionMP;
        /// <summary>
        /// Uses the same conversion as Images_UploadMaxResolutionMP: divided by 1,000,000 on load,
        /// then multiplied and truncated on save. For example, 0.75 saves as 750,000.
        /// </summary>
        public decimal Images_ArchiveTier1MaxResolutionMP
        {
            get { return _Images_ArchiveTier1MaxResolutionMP; }
            set { SetProperty(ref _Images_ArchiveTier1MaxResolutionMP, value); }
        }

        bool _RequirePackageDimensions;
        public bool RequirePackageDimensions
        {
            get { return _RequirePackageDimensions; }
            set { SetProperty(ref _RequirePackageDimensions, value); }
        }

        bool _AllowPartialShipping;
        public bool AllowPartialShipping
        {
            get { return _AllowPartialShipping; }
            set { SetProperty(ref _AllowPartialShipping, value); }
        }

        bool _UseEditButton;
        /// <summary>
        /// Loads from and saves to UseEditButtonForPacking on the settings object, which has a
        /// different name from this property.
        /// </summary>
        public bool UseEditButton
        {
            get { return _UseEditButton; }
            set { SetProperty(ref _UseEditButton, value); }
        }

        int _Auctions_AutoRelistExpiredPaymentAfterXDays;
        /// <summary>
        /// A whole number of days, copied unchanged, with no lower bound applied here.
        /// </summary>
        public int Auctions_AutoRelistExpiredPaymentAfterXDays
        {
            get { return _Auctions_AutoRelistExpiredPaymentAfterXDays; }
            set { SetProperty(ref _Auctions_AutoRelistExpiredPaymentAfterXDays, value); }
        }

        bool _Auctions_AssignUsersDuringListing;
        public bool Auctions_AssignUsersDuringListing
        {
            get { return _Auctions_AssignUsersDuringListing; }
            set { SetProperty(ref _Auctions_AssignUsersDuringListing, value); }
        }

        string _eBayAutomaticFeedbackMessage;
        /// <summary>
        /// Free text copied unchanged in both directions. Null or empty values pass through as they
        /// are.
        /// </summary>
        public string eBayAutomaticFeedbackMessage
        {
            get { return _eBayAutomaticFeedbackMessage; }
            set { SetProperty(ref _eBayAutomaticFeedbackMessage, value); }
        }

        DateTime? _DefaultDate;
        /// <summary>
        /// Stored on the settings object as a string. LoadAsync parses it, and SaveCommandExecute
        /// turns it back into a string.
        /// </summary>
        public DateTime? DefaultDate
        {
            get { return _DefaultDate; }
            set { SetProperty(ref _DefaultDate, value); }
        }

        /// <summary>
        /// Optional callback, allowed to be null. It receives the saved default date after a
        /// successful save.
        /// </summary>
        private Action<DateTime?> updateInvManagementDefaultDate { get; }
        #endregion

        /// <summary>
        /// Created once in the constructor around SaveCommandExecute.
        /// </summary>
        public AsyncCommand SaveCommand { get; }

        /// <summary>
        /// The service client and presentation are required. The default-date callback may be null.
        /// </summary>
        public AccountSettingsViewModel(IAuctionServiceClient auctionServiceClient, IPresentation presentation, Action<DateTime?> defaultDateUpdate)
        {
            // Throws ArgumentNullException naming the parameter before any option list is built.
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));

            // Stored without a null check. SaveCommandExecute invokes it with a null-conditional
            // call.
            updateInvManagementDefaultDate = defaultDateUpdate;

            // Loading matches against whatever list OptionsProvider returns. Saving with nothing
            // selected reads the Key of its first entry.
            DelayOptions = OptionsProvider.GetDelayOptions();

            // Keys 0, 1 and 2. The first entry, "No Default", is what the screen selects when no
            // condition key is stored, and what is saved when nothing is selected.
            SellHoundConditonOptions = new List<KeyValueOption<int>>()
            {
                new KeyValueOption<int>("No Default", 0),
                new KeyValueOption<int>("Pre-owned", 1),
                new KeyValueOption<int>("New", 2)
            };

            // Fixed pixel choices from 500 to 1200 in steps of 50.
            DimensionsOptions = new List<int>()
            {
                500, 550, 600, 650, 700, 750, 800, 850, 900, 950, 1000, 1050, 1100, 1150, 1200
            };

            // The constructor makes no service calls, so the properties hold only their field
            // defaults until LoadAsync runs.
            SaveCommand = new AsyncCommand(SaveCommandExecute);
        }

        /// <summary>
        /// Must complete before SaveCommand runs, because saving writes into the settings object
        /// fetched here.
        /// </summary>
        public async Task LoadAsync()
        {
            // The using block disposes the hold when the block exits, including when the fetch
            // throws.
            using (new BusyHold(this))
            {
                // Replaces any previously loaded object. Calling LoadAsync again overwrites every
                // screen property assigned below, so unsaved edits to those properties are lost.
                accountSettings = await auctionServiceClient.GetAccountSettingsAsync(false);

                // From here on, each stored value is assigned through its property setter, so
                // SetProperty runs for each one.
                eBayAutomaticFeedbackMessage = accountSettings.eBayAutomaticFeedbackMessage;

                Auctions_AssignUsersDuringListing = accountSettings.Auctions_AssignUsersDuringListing;
                Auctions_AutoRelistExpiredPaymentAfterXDays = accountSettings.Auctions_AutoRelistExpiredPaymentAfterXDays;

                Category_EnableAutoSelectCategoriesFromListingProfile = accountSettings.Category_EnableAutoSelectCategoriesFromListingProfile;
                Category_EnableEbayStore = accountSettings.Category_EnableEbayStore;
                Category_EnableAttributeCache = accountSettings.Category_EnableAttributeCache;

                // Copied unchanged. Only the two resolution values below are converted.
                Images_UploadJpegQuality = accountSettings.Images_UploadJpegQuality;
                // The server stores a pixel count, and the screen shows megapixels. For example,
                // 3,000,000 becomes 3.
                Images_UploadMaxResolutionMP = ((decimal)accountSettings.Images_UploadMaxResolution) / 1_000_000;
                // Same conversion as the line above. For example, a stored 1,500,000 becomes 1.5.
                Images_ArchiveTier1MaxResolutionMP = ((decimal)accountSettings.Images_ArchiveTier1MaxResolution) / 1_000_000;
                Images_InstantImageUploadOnAdd = accountSettings.Images_InstantImageUploadOnAdd;
                Images_UseCustomDimensions = accountSettings.Images_UseCustomDimensions;
                Images_DesiredHeight = accountSettings.Images_DesiredHeight;
                Images_DesiredWidth = accountSettings.Images_DesiredWidth;

                Listing_AutoRecycleItemsSgw = accountSettings.Listing_AutoRecycleItemsSgw;
                Listing_QueueListingsInsteadOfImmediateCreation = accountSettings.Listing_QueueListingsInsteadOfImmediateCreation;
                Listing_DelayListingUnshelved = accountSettings.Listing_DelayListingUnshelved;
                Listing_DurationBasedOnDay = accountSettings.Listing_DurationBasedOnDay;
                // Assigning this through the property also sets DelayComboBoxVisible.
                Listing_StartDelay = accountSettings.Listing_StartDelay;
                // Assigning this through the property also sets SellHoundConditionsVisible.
                Listing_EnableSellHoundUse = accountSettings.Listing_EnableSellHoundUse;
                // The listing flags above and below this line are plain copies. Only the two flags
                // with visibility side effects go through extra logic.
                Listing_EnableSGWSingleCategory = accountSettings.Listing_EnableSGWSingleCategory;
                Listing_ClearParentContainerOnFinalize = accountSettings.Listing_ClearParentContainerOnFinalize;

                // Each sorting flag is copied from the same-named member of the settings object.
                Sorting_EnableSellAtBoutique = accountSettings.Sorting_EnableSellAtBoutique;
                Sorting_EnableSellAtOutlet = accountSettings.Sorting_EnableSellAtOutlet;
                Sorting_EnableReturnToSource = accountSettings.Sorting_EnableReturnToSource;
                Sorting_EnableSellOnline = accountSettings.Sorting_EnableSellOnline;
                Sorting_EnableCombine = accountSettings.Sorting_EnableCombine;
                Sorting_EnableSplit = accountSettings.Sorting_EnableSplit;
                Sorting_EnableLotAuctions = accountSettings.Sorting_EnableLotAuctions;
                Sorting_EnableMoveToContainer = accountSettings.Sorting_EnableMoveToContainer;
                Sorting_EnableCreateRejectedTags = accountSettings.Sorting_EnableCreateRejectedTags;

                Tagging_EnableBlankTitles = accountSettings.Tagging_EnableBlankTitles;

                AllowSameProductForCopies = accountSettings.AllowSameProductForCopies;

                AllowSameProductForCopies = accountSettings.AllowSameProductForCopies;

                // The remaining flags are copied unchanged, and UseEditButton reads a member with
                // a different name.
                RequirePackageDimensions = accountSettings.RequirePackageDimensions;

                AllowPartialShipping = accountSettings.AllowPartialShipping;

                UseEditButton = accountSettings.UseEditButtonForPacking;

                // A missing or unparsable stored date leaves the screen with no default date.
                if (DateTime.TryParse(accountSettings.DefaultDate , out DateTime outDate))
                {
                    // TryParse uses the current culture, and so does the ToString call in
                    // SaveCommandExecute. A date saved under one culture setting is read back only
                    // if it parses under the culture in effect at load.
                    DefaultDate = outDate;
                }
                else
                {
                    DefaultDate = null;
                }

                // If the stored key matches no option, nothing is selected. Saving then falls back
                // to the first delay option.
                SelectedDelayOption = DelayOptions.FirstOrDefault((kvo) => { return kvo.Key == accountSettings.Listing_StartDelayKey; });
                // An empty or missing key selects the first option, "No Default".
                SelectedSellHoundCondition = string.IsNullOrEmpty(accountSettings.Listing_SellHoundDefaultConditionKey)
                    ? SellHoundConditonOptions.FirstOrDefault()
                    : SellHoundConditonOptions.FirstOrDefault((kvo) => { return kvo.Key == accountSettings.Listing_SellHoundDefaultConditionKey; });
            }
        }


        /// <summary>
        /// Writes onto the loaded object rather than a new one, so fields this screen does not show
        /// keep their loaded values.
        /// </summary>
        private async Task SaveCommandExecute()
        {
            // The using block ends the busy hold on exit, even if the update or the alert throws.
            using (new ViewModel.BusyHold(this))
            {
                // Requires accountSettings to hold the object from LoadAsync. If it is still null,
                // this first write throws NullReferenceException and nothing is sent.
                accountSettings.eBayAutomaticFeedbackMessage = eBayAutomaticFeedbackMessage;

                accountSettings.Auctions_AssignUsersDuringListing = Auctions_AssignUsersDuringListing;
                accountSettings.Auctions_AutoRelistExpiredPaymentAfterXDays = Auctions_AutoRelistExpiredPaymentAfterXDays;

                accountSettings.Category_EnableAutoSelectCategoriesFromListingProfile = Category_EnableAutoSelectCategoriesFromListingProfile;
                accountSettings.Category_EnableEbayStore = Category_EnableEbayStore;
                accountSettings.Category_EnableAttributeCache = Category_EnableAttributeCache;

                // Copied as is. The resolutions below are the only values converted on the way
                // out.
                accountSettings.Images_UploadJpegQuality = Images_UploadJpegQuality;
                // Converts megapixels back to a pixel count. For example, 2.5 becomes 2,500,000.
                // The int cast drops any fractional pixel.
                accountSettings.Images_UploadMaxResolution = (int)(Images_UploadMaxResolutionMP * 1_000_000);
                // Same conversion as the line above. Casting a decimal above int.MaxValue to int
                // throws OverflowException, so any value above about 2147.48 megapixels makes the
                // save fail before the update is sent.
                accountSettings.Images_ArchiveTier1MaxResolution = (int)(Images_ArchiveTier1MaxResolutionMP * 1_000_000);
                accountSettings.Images_UseCustomDimensions = Images_UseCustomDimensions;
                accountSettings.Images_DesiredHeight = Images_DesiredHeight;
                accountSettings.Images_DesiredWidth = Images_DesiredWidth;
                accountSettings.Images_InstantImageUploadOnAdd = Images_InstantImageUploadOnAdd;

                // The listing and sorting flags are copied back unchanged, mirroring LoadAsync.
                accountSettings.Listing_AutoRecycleItemsSgw = Listing_AutoRecycleItemsSgw;
                accountSettings.Listing_QueueListingsInsteadOfImmediateCreation = Listing_QueueListingsInsteadOfImmediateCreation;
                accountSettings.Listing_DelayListingUnshelved = Listing_DelayListingUnshelved;
                accountSettings.Listing_DurationBasedOnDay = Listing_DurationBasedOnDay;
                // Writes only the flag. The delay key is written further down from
                // SelectedDelayOption, even when this flag is false.
                accountSettings.Listing_StartDelay = Listing_StartDelay;
                accountSettings.Listing_EnableSellHoundUse = Listing_EnableSellHoundUse;
                accountSettings.Listing_EnableSGWSingleCategory = Listing_EnableSGWSingleCategory;
                accountSettings.Sorting_EnableSellAtBoutique = Sorting_EnableSellAtBoutique;
                accountSettings.Sorting_EnableSellAtOutlet = Sorting_EnableSellAtOutlet;
                accountSettings.Sorting_EnableReturnToSource = Sorting_EnableReturnToSource;
                accountSettings.Sorting_EnableSellOnline = Sorting_EnableSellOnline;
                accountSettings.Sorting_EnableCombine = Sorting_EnableCombine;
                accountSettings.Sorting_EnableSplit = Sorting_EnableSplit;
                accountSettings.Sorting_EnableLotAuctions = Sorting_EnableLotAuctions;
                accountSettings.Sorting_EnableMoveToContainer = Sorting_EnableMoveToContainer;
                accountSettings.Sorting_EnableCreateRejectedTags = Sorting_EnableCreateRejectedTags;

                // Copied back unchanged.
                accountSettings.Tagging_EnableBlankTitles = Tagging_EnableBlankTitles;

                accountSettings.AllowSameProductForCopies = AllowSameProductForCopies;
                accountSettings.RequirePackageDimensions = RequirePackageDimensions;

                accountSettings.AllowPartialShipping = AllowPartialShipping;

                // The name differs here: the screen's UseEditButton is written to
                // UseEditButtonForPacking.
                accountSettings.UseEditButtonForPacking = UseEditButton;

                // With nothing selected, the first option's key is saved.
                accountSettings.Listing_StartDelayKey = SelectedDelayOption != null ? SelectedDelayOption.Key : DelayOptions.FirstOrDefault().Key;
                // Same fallback as the delay key: a null selection saves the key of the "No
                // Default" entry.
                accountSettings.Listing_SellHoundDefaultConditionKey = SelectedSellHoundCondition != null ? SelectedSellHoundCondition.Key : SellHoundConditonOptions.FirstOrDefault().Key;
                // The order of these writes does not matter, because all of them finish before the
                // update call.
                accountSettings.Listing_ClearParentContainerOnFinalize = Listing_ClearParentContainerOnFinalize;

                // A null date becomes an empty string, which LoadAsync reads back as no default
                // date.
                accountSettings.DefaultDate = DefaultDate.ToString();
                // Sends the whole object. If this throws, neither the alert nor the callback runs,
                // and the edits remain both on the screen properties and on accountSettings.
                await auctionServiceClient.UpdateAccountSettingsAsync(accountSettings);
                // Reached only after the update completes without throwing.
                await presentation.ShowAlertAsync("Changes saved");

                // Runs only after the update and the alert have both completed. If the update
                // throws, the callback is not called.
                updateInvManagementDefaultDate?.Invoke(DefaultDate);
            }
        }
    }
}
