namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using MivoTec.Common.Auction;
    using Zalvira.UI.Commands;
    using Zalvira.UI.Auction.Models.LocalPersistence;
    using Zalvira.UI.ViewModels;
    using Zalvira.WCF.Auction;
    using Zalvira.WCF.Auction.Biz.ListingProfiles;
    using Zalvira.WCF.Core;
    using Zalvira.WCF.Metadata.Categories;
    using Zalvira.WCF.Auction.Biz;

    /// <summary>
    /// Base marketplace view model for ListingProfile marketplace listing/delisting
    /// </summary>
    public class ListingProfilesViewModel : ViewModel
    {
        #region "Fields"

        private readonly Models.LocalPersistence.IAppstate appstate;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ICategoryTree categoryTree;
        private readonly IPresentation presentation;

        private ObservableCollection<ListingProfile> _ListingProfiles;
        private bool _DisplayAllListingProfiles;
        private ListingProfile _SelectedListingProfile;

        #endregion "Fields"

        #region "Properties"

        /// <summary>
        /// Collection of all current <see cref="ListingProfile"> business objects </see>
        /// </summary>
        public ObservableCollection<ListingProfile> ListingProfiles
        {
            get => this._ListingProfiles;
            private set
            {
                SetProperty(ref this._ListingProfiles, value);
                // The cache is only written when the list is non-empty, so an empty result never
                // replaces the cached profiles.
                if (this._ListingProfiles != null && this._ListingProfiles.Count > 0)
                {
                    // When DisplayAllListingProfiles is false, the value is already filtered, so
                    // the cache then holds only enabled profiles.
                    this.appstate.AccountListingProfiles = value.ToList();
                }
            }
        }

        /// <summary>
        /// Display all <see cref="ListingProfile"/> regardless of whether the ListingProfile is enabled.
        /// </summary>
        public bool DisplayAllListingProfiles
        {
            get => this._DisplayAllListingProfiles;
            private set => SetProperty(ref this._DisplayAllListingProfiles, value);
        }

        /// <summary>
        /// The currently selected listing profile
        /// </summary>
        public ListingProfile SelectedListingProfile
        {
            get => this._SelectedListingProfile;
            set
            {
                // SelectedListingProfileVM and ToggleDefaultText are computed from the selection,
                // so both must be raised on every change.
                SetProperty(ref this._SelectedListingProfile, value);
                NotifyPropertyChanged(nameof(this.SelectedListingProfileVM));
                NotifyPropertyChanged(nameof(this.ToggleDefaultText));
            }
        }

        /// <summary>
        /// View model that represents the currently selected listing profile
        /// </summary>
        public ListingProfileViewModel SelectedListingProfileVM
        {
            get
            {
                if (this.SelectedListingProfile != null)
                {
                    // A new view model is built on every get, so each property-changed
                    // notification gives bindings a fresh instance.
                    return new ListingProfileViewModel(this.auctionServiceClient, this.presentation, this.categoryTree, this.SelectedListingProfile);
                }
                return null;
            }
        }

        public string ToggleDefaultText =>
            this.SelectedListingProfile?.IsDefault ?? false ? "Unset as Default" : "Set as Default";

        #endregion "Properties"

        #region "Commands"

        /// <summary>
        /// Command for creating a new listing profile from the <see cref="SelectedListingProfileVM"/>
        /// </summary>
        public AsyncCommand AddListingProfileCommand { get; }

        /// <summary>
        /// Command for editing the selected profile from <see cref="SelectedListingProfileVM"/>
        /// </summary>
        public AsyncCommand EditListingProfileCommand { get; }

        /// <summary>
        /// Command used to toggle whether or not to show all listing profiles.
        /// </summary>
        public AsyncCommand ToggleShowAllItems { get; }

        /// <summary>
        /// Command used to toggle the default setting for a <see cref="ListingProfile"/>.
        /// </summary>
        public AsyncCommand ToggleDefaultCommand { get; set; }

        /// <summary>
        /// Command used to duplicate the selected <see cref="ListingProfile"/>.
        /// </summary>
        public AsyncCommand DuplicateSelectedProfileCommand { get; }

        /// <summary>
        /// Command used to enable or disable a <see cref="ListingProfile"/>.
        /// </summary>
        public AsyncCommand ToggleEnabled { get; }

        /// <summary>
        /// Command used to pause or unpause a <see cref="ListingProfile"/>.
        /// </summary>
        public AsyncCommand TogglePausedCommand { get; }

        #endregion "Commands"

        /// <summary>
        /// Initializes a new instance of the <see cref="ListingProfilesViewModel"/> class.
        /// Configures <see cref="Commands"/>
        /// </summary>
        public ListingProfilesViewModel(
            IAuctionServiceClient auctionServiceClient,
            ICategoryTree categoryTree,
            IPresentation presentation,
            IAppstate appstate)
        {
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.categoryTree = categoryTree ?? throw new ArgumentNullException(nameof(categoryTree));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));

            this.AddListingProfileCommand = new AsyncCommand(this.AddListingProfile);
            this.EditListingProfileCommand = new AsyncCommand(this.EditListingProfile);
            this.ToggleShowAllItems = new AsyncCommand(this.ToggleShowAllItemsExecuteAsync);
            this.ToggleEnabled = AsyncCommand.Create<ListingProfile>(this.ExecuteToggleEnabled);
            this.TogglePausedCommand = AsyncCommand.Create<ListingProfile>(this.ExecuteTogglePaused);
            this.ToggleDefaultCommand = new AsyncCommand(this.ToggleDefaultCommandExecute);
            this.DuplicateSelectedProfileCommand = new AsyncCommand(this.DuplicateSelectedListingProfile);
        }

        /// <summary>
        /// Loads <see cref="ListingProfile"/>s and sets <see cref="ListingProfiles"/> to the collection
        /// </summary>
        public async Task LoadAsync()
        {
            try
            {
                // RefreshAsync takes its own BusyHold inside this one, so the two holds are
                // nested.
                using (new BusyHold(this))
                {
                    await RefreshAsync();
                    // The tree load is awaited after the refresh, so a failure in either one
                    // reaches the same alert handler.
                    await this.categoryTree.LoadTask;
                }
            }
            catch (Exception exception)
            {
                // This matches exact exception text, so any change to that message wording sends
                // the error to the generic alert.
                if (exception.Message.Contains("Zalvira.WCF.Ebay.EbayException: GetStore failed ---> eBay.Service.Core.Sdk.ApiException: This Token has been revoked by App."))
                {
                    await this.presentation.ShowAlertAsync(
                        $"Ebay OAuth token has expired! You must reauthenticate with eBay from the marketplace tab. A restart may be required after authenticating for changes to take effect.");
                }
                else
                {
                    await this.presentation.ShowAlertAsync($"The following error has occurred:\n{exception.Message}");
                }
            }
        }

        /// <summary>
        /// Query data service for all <see cref="ListingProfile"> business objects </see> that
        /// currently exist in the Appdatabase.
        /// </summary>
        private async Task RefreshAsync()
        {
            using (new BusyHold(this))
            {
                // The list is cleared in place first, so bound views empty out even if no new
                // profiles arrive.
                if (this.ListingProfiles?.Count > 0)
                {
                    this.ListingProfiles.Clear();
                }

                var cachedUpdatedTime = this.appstate.DateListingProfilesLastRefreshed;
                var dataTimestamps = await this.auctionServiceClient.GetDataTimestampsAsync();
                var listingProfileUpdatedTimestamp = dataTimestamps?.Find(DataType.ListingProfile)?.DateLastUpdated;

                // The service is queried when it has no timestamp, when the cache is at or before
                // the server's update time, when the cache is empty or null, or when all profiles
                // are shown, since the cache may hold only enabled ones.
                var shouldRequest = listingProfileUpdatedTimestamp == null || cachedUpdatedTime <= listingProfileUpdatedTimestamp
                    || (this.appstate.AccountListingProfiles?.Count == 0 || this.appstate.AccountListingProfiles == null)
                    || this.DisplayAllListingProfiles;

                IReadOnlyList<ListingProfile> uniqueListingProfiles;
                if (shouldRequest)
                {
                    uniqueListingProfiles = await this.auctionServiceClient.GetListingProfilesAsync();
                    // The timestamp is taken after the fetch, so later server updates show as
                    // newer than it.
                    this.appstate.DateListingProfilesLastRefreshed = DateTime.UtcNow;
                }
                else
                {
                    uniqueListingProfiles = this.appstate.AccountListingProfiles;
                }

                // With no profiles, ListingProfiles keeps the cleared collection, and the cache is
                // left as it was.
                if (uniqueListingProfiles != null && uniqueListingProfiles.Count > 0)
                {
                    // Disabled profiles are kept only when DisplayAllListingProfiles is true.
                    this.ListingProfiles = uniqueListingProfiles.Where(lp => lp.Enabled || this.DisplayAllListingProfiles).ToObservableCollection();
                }

                // The selection is always reset, because the profile objects may have been
                // replaced.
                this.SelectedListingProfile = null;
            }
        }

        /// <summary>
        /// Shows the Marketplace ListingProfileViewModel and passes the services and appropriate ListingProfile to it.
        /// </summary>
        private async Task AddListingProfile()
        {
            // The refresh below runs right after this call; whether it waits for the editor to
            // close depends on ShowViewModel.
            this.presentation.ShowViewModel<ListingProfileViewModel, ListingProfile>(
                this.auctionServiceClient,
                this.presentation,
                this.categoryTree,
                new ListingProfile());

            await RefreshAsync();
        }

        /// <summary>
        /// Shows the Marketplace ListingProfileViewModel and passes the services and
        /// appropriate ListingProfile to it. <see cref="SelectedListingProfile"/>
        /// </summary>
        private async Task EditListingProfile()
        {
            try
            {
                // SelectedListingProfile is passed unchecked, so it may be null here.
                this.presentation.ShowViewModel<ListingProfileViewModel, ListingProfile>(
                    this.auctionServiceClient,
                    this.presentation,
                    this.categoryTree,
                    this.SelectedListingProfile);

                await RefreshAsync();
            }
            catch (Exception exception)
            {
                await presentation.ShowAlertAsync(exception);
            }
        }

        /// <summary>
        /// Toggles the <see cref="ListingProfile.IsDefault"/> flag on the
        /// currently-selected profile and saves any changes.
        /// </summary>
        private async Task ToggleDefaultCommandExecute()
        {
            if (this.SelectedListingProfile == null)
            {
                return;
            }

            using (new BusyHold(this))
            {
                // Setting a profile as default also enables it, so it stays visible in the
                // filtered list.
                this.SelectedListingProfile.IsDefault = !this.SelectedListingProfile.IsDefault;
                if (this.SelectedListingProfile.IsDefault)
                {
                    this.SelectedListingProfile.Enabled = true;
                }

                await this.auctionServiceClient.UpdateListingProfileAsync(this.SelectedListingProfile);

                // reload all profiles so we pickup changed needed to other isDefault flagged entities
                this.appstate.DateListingProfilesLastRefreshed = DateTime.MinValue;
                // MinValue plus an empty cache forces RefreshAsync to query the service, which
                // picks up default flags changed on other profiles.
                this.appstate.AccountListingProfiles = new List<ListingProfile>();
                await RefreshAsync();
            }
        }

        private async Task DuplicateSelectedListingProfile()
        {
            if (this.SelectedListingProfile == null)
            {
                return;
            }

            this.presentation.ShowViewModel<ListingProfileViewModel, ListingProfile>(
                this.auctionServiceClient,
                this.presentation,
                this.categoryTree,
                this.SelectedListingProfile.Copy());

            await RefreshAsync();
        }

        /// <summary>
        /// Toggles <see cref="DisplayAllListingProfiles"/> and refreshes the collection of available listing profiles.
        /// </summary>
        private async Task ToggleShowAllItemsExecuteAsync()
        {
            // The flag is flipped before the refresh, because RefreshAsync reads it both to force
            // a fetch and to filter.
            this.DisplayAllListingProfiles = !this.DisplayAllListingProfiles;
            await RefreshAsync();
        }

        /// <summary>
        /// Toggles the enabled state of a <see cref="ListingProfile"/> and updates it's state through the <see cref="IAuctionServiceClient"/>.
        /// </summary>
        /// <param name="profile">The <see cref="ListingProfile"/> who's enabled state will be updated to the opposite of it's current state.</param>
        private async Task ExecuteToggleEnabled(ListingProfile profile)
        {
            using (new BusyHold(this))
            {
                // The change is applied to the passed-in instance before it is sent, so a failed
                // update leaves it flipped locally.
                profile.Enabled = !profile.Enabled;
                await this.auctionServiceClient.UpdateListingProfileAsync(profile);

                // reload all profiles so we pickup changed needed to other isDefault flagged entities
                this.appstate.DateListingProfilesLastRefreshed = DateTime.MinValue;
                // The cache is invalidated so the next refresh fetches again; a now-disabled
                // profile drops out unless all profiles are shown.
                this.appstate.AccountListingProfiles = new List<ListingProfile>();
                await RefreshAsync();
            }
        }

        /// <summary>
        /// Toggles the paused state of a <see cref="ListingProfile"/> and updates it's state through the <see cref="IAuctionServiceClient"/>.
        /// </summary>
        /// <param name="profile">The <see cref="ListingProfile"/> who's paused state will be updated to the opposite of it's current state.</param>
        private async Task ExecuteTogglePaused(ListingProfile profile)
        {
            using (new BusyHold(this))
            {
                // As with enabling, the flip is local before the update; the following refresh
                // replaces the list either way.
                profile.Paused = !profile.Paused;
                await this.auctionServiceClient.UpdateListingProfileAsync(profile);

                // reload all profiles so we pickup changed needed to other isDefault flagged entities
                this.appstate.DateListingProfilesLastRefreshed = DateTime.MinValue;
                this.appstate.AccountListingProfiles = new List<ListingProfile>();
                await RefreshAsync();
            }
        }
    }
}
