/*
 * Edits how a product is listed: the chosen listing profile, the scheduling profile, and the
 * prices, times and marketplace options of its listings. OnLoadDataAsync fetches the profile
 * lists, restores the product's own profile without applying its defaults, then copies the values
 * from its first active listing. The selected profile's first action drives the rest.
 * SetListingProfile derives the marketplaces and the duration options from it and raises the
 * visibility properties, and only a user choice through SelectedListingProfile applies the
 * profile's defaults. ExportListings writes the current values into one listing per marketplace.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using Zalvira.WCF.Metadata.Biz;
using MivoTec.Common.Auction;

namespace Zalvira.UI.Auction.ViewModels.Products
{
    /// <summary>
    /// The listing part of the product editor: the listing profile, the marketplaces it lists on
    /// and the prices and times of the product's listings. ExportListings turns it into one listing
    /// per marketplace.
    /// </summary>
    public class ListingEditViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly Product product;
        /// <summary>
        /// Filters the offered profiles when loading. Null offers every enabled profile.
        /// </summary>
        private readonly ListingProfileActionType? actionType;
        /// <summary>
        /// Called with whether the Ebay marketplace is among the selected profile's marketplaces,
        /// each time the profile changes.
        /// </summary>
        private readonly Action<bool> changeVideoSubmissionControls;

        /// <summary>
        /// With an action type, only profiles whose first action has that type are offered.
        /// </summary>
        public ListingEditViewModel(IAuctionServiceClient auctionServiceClient, IAppstate appstate, IPresentation presentation, Product product, ListingProfileActionType? actionType,
            Action applyDefaults, Action<bool> setNonSGWCategoriesToNotRequired, Action<bool> changeVideoSubmissionControls)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.product = product ?? throw new ArgumentNullException(nameof(product));
            this.actionType = actionType;
            this.changeVideoSubmissionControls = changeVideoSubmissionControls;
        }

        #region Options
        private IReadOnlyList<ListingProfile> _ListingProfileOptions;
        public IReadOnlyList<ListingProfile> ListingProfileOptions { get => _ListingProfileOptions; private set => SetProperty(ref _ListingProfileOptions, value); }

        private IReadOnlyList<SchedulingProfile> _SchedulingProfileOptions;
        public IReadOnlyList<SchedulingProfile> SchedulingProfileOptions
        {
            get => _SchedulingProfileOptions;
            private set
            {
                SetProperty(ref _SchedulingProfileOptions, value);
                NotifyPropertyChanged(nameof(HasSchedulingProfileOptions));
            }
        }

        /// <summary>
        /// False while the options are still null, as well as when the list is empty.
        /// </summary>
        public bool HasSchedulingProfileOptions => SchedulingProfileOptions?.Count > 0;

        private IReadOnlyList<KeyValueOption<decimal>> _DurationOptions;
        /// <summary>
        /// Rebuilt by SetListingProfile for each profile. It is null until a profile has been set.
        /// </summary>
        public IReadOnlyList<KeyValueOption<decimal>> DurationOptions { get => _DurationOptions; private set => SetProperty(ref _DurationOptions, value); }

        public IReadOnlyList<KeyValueOption<decimal>> DelayOptions { get; } = OptionsProvider.GetDelayOptions();
        public IReadOnlyList<KeyValueOption<DateTime?>> StartTimeOptions { get; } = OptionsProvider.GetStartTimeOptions();
        public IReadOnlyList<KeyValueOption<DateTime?>> EndTimeOptions { get; } = OptionsProvider.GetEndTimeOptions();
        #endregion

        #region Selection
        private ListingProfile _SelectedListingProfile;
        /// <summary>
        /// Choosing a profile applies its listing defaults; loading the product's own profile does not.
        /// </summary>
        [Required(ErrorMessage = "Listing profile is required")]
        public ListingProfile SelectedListingProfile
        {
            get => _SelectedListingProfile;
            set
            {
                // The defaults are applied only when the selection actually changes to a non-null
                // profile. Choosing the same profile again keeps any edited values.
                if (SetListingProfile(value) && value != null)
                    ApplyListingProfileDefaults(value);
            }
        }

        private IReadOnlyList<AuctionTypes> _Marketplaces = new List<AuctionTypes>();
        /// <summary>
        /// The marketplaces of the selected profile's first action.
        /// </summary>
        public IReadOnlyList<AuctionTypes> Marketplaces { get => _Marketplaces; private set => SetProperty(ref _Marketplaces, value); }

        /// <summary>
        /// Also true when the product has no active listings at all.
        /// </summary>
        public bool CanChangeListingProfile => product.ActiveListings?.Any(l => l.IsLive) != true;

        private SchedulingProfile _SelectedSchedulingProfile;
        public SchedulingProfile SelectedSchedulingProfile
        {
            get => _SelectedSchedulingProfile;
            set
            {
                // The time fields' visibility depends on this selection, so both are raised after
                // it changes.
                SetProperty(ref _SelectedSchedulingProfile, value);
                NotifyPropertyChanged(nameof(StartTimeVisible));
                NotifyPropertyChanged(nameof(EndTimeVisible));
            }
        }

        private KeyValueOption<decimal> _SelectedDurationOption;
        [Required(ErrorMessage = "Duration is required")]
        public KeyValueOption<decimal> SelectedDurationOption { get => _SelectedDurationOption; set => SetPropertyAndValidate(ref _SelectedDurationOption, value); }

        private KeyValueOption<decimal> _SelectedDelayOption;
        public KeyValueOption<decimal> SelectedDelayOption { get => _SelectedDelayOption; set => SetProperty(ref _SelectedDelayOption, value); }

        private KeyValueOption<DateTime?> _SelectedStartTimeOption;
        public KeyValueOption<DateTime?> SelectedStartTimeOption { get => _SelectedStartTimeOption; set => SetProperty(ref _SelectedStartTimeOption, value); }

        private KeyValueOption<DateTime?> _SelectedEndTimeOption;
        public KeyValueOption<DateTime?> SelectedEndTimeOption { get => _SelectedEndTimeOption; set => SetProperty(ref _SelectedEndTimeOption, value); }
        #endregion

        #region Listing values
        private decimal _StartPrice;
        public decimal StartPrice { get => _StartPrice; set => SetProperty(ref _StartPrice, value); }

        private decimal _ReservePrice;
        public decimal ReservePrice { get => _ReservePrice; set => SetProperty(ref _ReservePrice, value); }

        private decimal _BuyItNowPrice;
        public decimal BuyItNowPrice { get => _BuyItNowPrice; set => SetProperty(ref _BuyItNowPrice, value); }

        private decimal _PriceIncrement;
        public decimal PriceIncrement { get => _PriceIncrement; set => SetProperty(ref _PriceIncrement, value); }

        private decimal _StockDiscount;
        public decimal StockDiscount { get => _StockDiscount; set => SetProperty(ref _StockDiscount, value); }

        private bool _SgwIsAuctionGallery;
        public bool SgwIsAuctionGallery { get => _SgwIsAuctionGallery; set => SetProperty(ref _SgwIsAuctionGallery, value); }

        private bool _EbayDisplayLargePhoto;
        public bool EbayDisplayLargePhoto { get => _EbayDisplayLargePhoto; set => SetProperty(ref _EbayDisplayLargePhoto, value); }

        private bool _EbayDisplayBoldTitle;
        public bool EbayDisplayBoldTitle { get => _EbayDisplayBoldTitle; set => SetProperty(ref _EbayDisplayBoldTitle, value); }
        #endregion

        #region Visibility
        /// <summary>
        /// Whether the listing is an auction follows from the type of the profile's first action
        /// only.
        /// </summary>
        private bool IsAuction => SelectedListingProfile?.Actions.FirstOrDefault()?.ActionType == ListingProfileActionType.Auction;
        public bool StartPriceVisible => IsAuction;
        public bool ReservePriceVisible => IsAuction;
        public bool BidIncrementPriceVisible => IsAuction;
        public bool StockDiscountVisible => SelectedListingProfile != null && !IsAuction;
        // A scheduling profile sets the times itself.
        public bool StartTimeVisible => SelectedSchedulingProfile == null;
        /// <summary>
        /// An end time is offered only for auctions without a scheduling profile.
        /// </summary>
        public bool EndTimeVisible => IsAuction && SelectedSchedulingProfile == null;
        public bool AuctionGalleryOptionVisible => Marketplaces.Contains(AuctionTypes.Shopgoodwill);
        public bool DisplayLargePhotoInSearchResultsOptionVisible => Marketplaces.Contains(AuctionTypes.Ebay);
        public bool BoldTitleOptionVisible => Marketplaces.Contains(AuctionTypes.Ebay);
        #endregion

        protected override async Task OnLoadDataAsync()
        {
            using (new BusyHold(this))
            {
                var profiles = await auctionServiceClient.GetListingProfilesAsync();
                ListingProfileOptions = profiles
                    .Where(p => p.Enabled && (actionType == null || p.Actions.FirstOrDefault()?.ActionType == actionType))
                    .ToList();
                // Must load before a profile is applied. ApplyListingProfileDefaults looks up the
                // scheduling profile in this list.
                SchedulingProfileOptions = await auctionServiceClient.GetSchedulingProfilesAsync();

                // SetListingProfile is called instead of the setter, so the product's stored
                // profile loads without its defaults overwriting the listing values that follow.
                SetListingProfile(ListingProfileOptions.FirstOrDefault(p => p.ListingProfileID == product.ListingProfileID));
                SelectedSchedulingProfile = SchedulingProfileOptions.FirstOrDefault(s => s.SchedulingProfileID == product.SchedulingProfile?.Value?.SchedulingProfileID);

                // Prices and times come from the product's current listing, when it has one.
                var listing = product.ActiveListings?.FirstOrDefault();
                if (listing != null)
                {
                    StartPrice = listing.StartPrice;
                    ReservePrice = listing.ReservePrice;
                    BuyItNowPrice = listing.BuyItNowPrice;
                    PriceIncrement = listing.PriceIncrement;
                    StockDiscount = listing.StockDiscount;
                    SgwIsAuctionGallery = listing.SgwIsAuctionGallery;
                    EbayDisplayLargePhoto = listing.EbayDisplayLargePhoto;
                    EbayDisplayBoldTitle = listing.EbayDisplayBoldTitle;
                    SelectedDelayOption = DelayOptions.FirstOrDefault(o => o.Value == listing.RequestedDelay);
                    // This depends on SetListingProfile having just rebuilt DurationOptions. A
                    // duration not in the options leaves nothing selected.
                    SelectedDurationOption = DurationOptions?.FirstOrDefault(o => o.Value == listing.RequestedDuration);
                    // Times are matched by time of day only. A listing with no requested time
                    // selects the option whose value is null, if there is one.
                    SelectedStartTimeOption = StartTimeOptions.FirstOrDefault(o => o.Value?.TimeOfDay == listing.RequestedStartTime?.TimeOfDay);
                    SelectedEndTimeOption = EndTimeOptions.FirstOrDefault(o => o.Value?.TimeOfDay == listing.RequestedEndTime?.TimeOfDay);
                }
            }
        }

        /// <summary>
        /// Sets the listing values that the profile gives defaults for.
        /// </summary>
        public void ApplyListingProfileDefaults(ListingProfile profile)
        {
            if (profile == null) throw new ArgumentNullException(nameof(profile));

            // Reserve price and stock discount have no profile defaults and keep their values.
            StartPrice = profile.DefaultStartPrice;
            BuyItNowPrice = profile.DefaultBIN;
            PriceIncrement = profile.DefaultPriceIncrement;
            SelectedDelayOption = DelayOptions.FirstOrDefault(o => o.Value == profile.DefaultDelay);
            // A default ID that matches no loaded scheduling profile clears the selection.
            SelectedSchedulingProfile = SchedulingProfileOptions?.FirstOrDefault(s => s.SchedulingProfileID == profile.DefaultSchedulingProfileID);

            var effects = profile.Actions.FirstOrDefault()?.Effects ?? new List<ListingProfileActionEffect>();
            var duration = effects.OfType<SetDurationEffect>().FirstOrDefault();
            // Without a duration effect the current duration stays selected. With an effect whose
            // value is not among the options, the selection is cleared.
            if (duration != null)
                SelectedDurationOption = DurationOptions?.FirstOrDefault(o => o.Value == duration.Duration);
            // Each display option falls back to its current value when the profile has no matching
            // effect.
            EbayDisplayLargePhoto = effects.OfType<SetEbayDisplayLargePhotoEffect>().FirstOrDefault()?.DisplayLargePhoto ?? EbayDisplayLargePhoto;
            EbayDisplayBoldTitle = effects.OfType<SetEbayDisplayBoldTitleEffect2>().FirstOrDefault()?.DisplayBoldTitle ?? EbayDisplayBoldTitle;
            SgwIsAuctionGallery = effects.OfType<SetSgwAuctionGalleryEffect>().FirstOrDefault()?.IsAuctionGallery ?? SgwIsAuctionGallery;
        }

        /// <summary>
        /// Selects the one enabled profile that lists the category as a default. Several such
        /// profiles select none, as the listing profile settings warn.
        /// </summary>
        public void AutoSelectListingProfile(Category category)
        {
            // Leaves the profile alone once the product has a live listing.
            if (category == null || !CanChangeListingProfile)
                return;

            // Null while the options are not loaded, which skips the selection.
            var matches = ListingProfileOptions?.Where(p => p.CategoryDefaults.Any(cd => cd.CategoryID == category.CategoryID)).ToList();
            // Assigning through the setter applies the chosen profile's defaults.
            if (matches?.Count == 1)
                SelectedListingProfile = matches[0];
        }

        /// <summary>
        /// One listing per marketplace of the selected profile, reusing the product's active
        /// listing for that marketplace. A new listing starts as created.
        /// </summary>
        public IEnumerable<Listing> ExportListings()
        {
            var action = SelectedListingProfile?.Actions.FirstOrDefault();
            // The copy is taken once, so each marketplace lookup searches the same snapshot.
            var activeListings = product.ActiveListings?.ToList() ?? new List<Listing>();

            return Marketplaces.Select(marketplace =>
            {
                // A product listing that already exists for the marketplace is reused and updated.
                // Otherwise a new listing is created.
                var listing = activeListings.FirstOrDefault(l => l.AuctionType == marketplace) ?? new Listing(ListingStatus.Created) { AuctionType = marketplace };
                // Without a selected profile, or with a profile that has no actions, the action ID
                // is 0.
                listing.ListingProfileActionID = action?.ListingProfileActionID ?? 0;
                listing.StartPrice = StartPrice;
                listing.ReservePrice = ReservePrice;
                listing.BuyItNowPrice = BuyItNowPrice;
                listing.PriceIncrement = PriceIncrement;
                listing.StockDiscount = StockDiscount;
                // No delay choice is exported as 0.
                listing.RequestedDelay = SelectedDelayOption?.Value ?? 0;
                // No duration choice keeps the duration the listing already had.
                listing.RequestedDuration = SelectedDurationOption?.Value ?? listing.RequestedDuration;
                listing.RequestedStartTime = SelectedStartTimeOption?.Value;
                listing.RequestedEndTime = SelectedEndTimeOption?.Value;
                listing.SgwIsAuctionGallery = SgwIsAuctionGallery;
                listing.EbayDisplayLargePhoto = EbayDisplayLargePhoto;
                listing.EbayDisplayBoldTitle = EbayDisplayBoldTitle;
                return listing;
            }).ToList();
        }

        private bool SetListingProfile(ListingProfile profile)
        {
            // Stops early when the value does not change, so the derived state is not rebuilt and
            // the caller skips the defaults.
            if (!SetPropertyAndValidate(ref _SelectedListingProfile, profile, nameof(SelectedListingProfile)))
                return false;

            var action = profile?.Actions.FirstOrDefault();
            // A null profile gives no marketplaces, which hides the marketplace options and makes
            // ExportListings return nothing.
            Marketplaces = action?.Marketplaces.ToList() ?? new List<AuctionTypes>();
            DurationOptions = OptionsProvider.GetDurationOptions(Marketplaces, action?.ActionType);
            changeVideoSubmissionControls?.Invoke(Marketplaces.Contains(AuctionTypes.Ebay));

            // StartTimeVisible is not raised here, since it depends only on the scheduling
            // profile.
            foreach (var name in new[] { nameof(StartPriceVisible), nameof(ReservePriceVisible), nameof(BidIncrementPriceVisible), nameof(StockDiscountVisible),
                nameof(EndTimeVisible), nameof(AuctionGalleryOptionVisible), nameof(DisplayLargePhotoInSearchResultsOptionVisible), nameof(BoldTitleOptionVisible) })
                NotifyPropertyChanged(name);
            return true;
        }
    }
}
