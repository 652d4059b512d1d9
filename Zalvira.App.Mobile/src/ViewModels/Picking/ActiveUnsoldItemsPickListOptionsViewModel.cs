/*
 * Lets the user pick options for a pick list of active items, then fetches the chosen items and
 * opens the pick-list editor. UseOriginBuilding selects one of two modes. In location mode,
 * LoadAsync caches up to 3000 active items and passes them to LocationSelectionViewModel.
 * Pick-list creation then filters that cache by the selected locations, trims it to ItemLimit, and
 * fetches the survivors again by ID. In origin-building mode, LoadAsync fills the building
 * dropdown, and creation asks the server for received items from that building, capped at
 * ItemLimit. Location mode needs LoadAsync to have run since the cache was last cleared; otherwise
 * creation fails.
 */
using Zalvira.Biz.Common;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    /// <summary>
    /// Options page state shared with LocationSelectionViewModel, whose selected nodes decide which
    /// cached items survive into a location-mode pick list.
    /// </summary>
    public class ActiveUnsoldItemsPickListOptionsViewModel : ViewModelBase
    {
        private readonly IPresentationService presentationService;
        private readonly IAppstate appstate;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ISoundPlayer soundPlayer;
        private readonly IBarcodeReader barcodeReader;
        private readonly ISettings settings;

        /// <summary>
        /// Null means not loaded or invalidated. Otherwise it holds the location-mode candidates in
        /// warehouse-location order, with Printed items removed.
        /// </summary>
        private List<Item> cachedItems;
        private string _ItemLimit;
        private IEnumerable<string> _ItemLimitOptions;
        private bool _UseOriginBuilding;
        private bool _IncludeActionRequiredSubStatus;
        private IEnumerable<KeyValueOption<Building>> _CurrentBuildingOptions;
        private KeyValueOption<Building> _SelectedCurrentBuildingOption;

        public LocationSelectionViewModel LocationSelectionViewModel { get; } = new LocationSelectionViewModel();

        public ActiveUnsoldItemsPickListOptionsViewModel(IPresentationService presentationService, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer,
            IBarcodeReader barcodeReader, ISettings settings, IAppstate appstate)
        {
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.barcodeReader = barcodeReader ?? throw new ArgumentNullException(nameof(barcodeReader));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.appstate = appstate ?? throw new ArgumentException(nameof(appstate));

            EditWarehouseLocationsCommand = new AsyncCommand(this.EditWarehouseLocationsCommandExecuteAsync);
            CreatePickListCommand = new AsyncCommand(this.CreatePickListCommandExecuteAsync);
            // Defaults the limit to "30". Single finds exactly one match because 30 falls on the
            // 5-step series below, and this read also builds the option list lazily.
            this.ItemLimit = this.ItemLimitOptions.Single(o => o == 30.ToString());
        }

        /// <summary>
        /// Kept as a string for the picker and turned into a number with int.Parse at creation
        /// time. All values offered by ItemLimitOptions are numeric.
        /// </summary>
        public string ItemLimit { get { return this._ItemLimit; } set { this.SetProperty(ref this._ItemLimit, value, nameof(ItemLimit)); } }
        public IEnumerable<string> ItemLimitOptions
        {
            get
            {
                if (this._ItemLimitOptions == null)
                {
                    // Builds the choices once: 1 to 4, then 5, 10 … 100, which gives 24 entries.
                    var itemLimits = new List<string>() { 1.ToString(), 2.ToString(), 3.ToString(), 4.ToString() };
                    for (var i = 5; i <= 100; i += 5)
                    {
                        itemLimits.Add(i.ToString());
                    }

                    this._ItemLimitOptions = itemLimits;
                }

                return this._ItemLimitOptions;
            }
        }
        public bool UseOriginBuilding { get { return this._UseOriginBuilding; } set { this.SetProperty(ref this._UseOriginBuilding, value, nameof(UseOriginBuilding)); } }
        /// <summary>
        /// When the value actually changes, the cache is dropped so the next LoadAsync queries
        /// again with the other sub-status filter.
        /// </summary>
        public bool IncludeActionRequiredSubStatus { get { return this._IncludeActionRequiredSubStatus; } set { if (this.SetProperty(ref this._IncludeActionRequiredSubStatus, value, nameof(IncludeActionRequiredSubStatus))) this.cachedItems = null; } }
        public IEnumerable<KeyValueOption<Building>> CurrentBuildingOptions { get { return _CurrentBuildingOptions; } private set { SetProperty(ref _CurrentBuildingOptions, value, nameof(CurrentBuildingOptions)); } }
        public KeyValueOption<Building> SelectedBuildingOption { get { return _SelectedCurrentBuildingOption; } set { SetProperty(ref _SelectedCurrentBuildingOption, value, nameof(SelectedBuildingOption)); } }

        public AsyncCommand EditWarehouseLocationsCommand { get; }
        public AsyncCommand CreatePickListCommand { get; }

        public async Task LoadAsync()
        {
            using (new BusyHold(this))
            {
                // Location mode loads item candidates; origin-building mode only loads the
                // building dropdown and leaves item fetching to pick-list creation.
                if (!this.UseOriginBuilding)
                {
                    // The location list is loaded once and reused until a pick list is created
                    // or IncludeActionRequiredSubStatus changes.
                    if (this.cachedItems == null)
                    {
                        // The two queries differ only in ActiveUnsoldSubStatus. With the flag on,
                        // items of every sub status are returned; with it off, only Clear ones.
                        var inventoryQuery = this.IncludeActionRequiredSubStatus ?
                            new InventoryQuery
                            {
                                ProductStatus = ProductStatus.Active,
                                SortWarehouseLocation = SortDirection.Ascending,
                                IsLockedForPicking = false,
                                IncludeItemProduct = false
                            } :
                            new InventoryQuery
                            {
                                ProductStatus = ProductStatus.Active,
                                ActiveUnsoldSubStatus = ProductActiveUnsoldSubStatus.Clear,
                                SortWarehouseLocation = SortDirection.Ascending,
                                IsLockedForPicking = false,
                                IncludeItemProduct = false
                            };

                        // Fetches the first 3000 matching items, sorted by warehouse location and
                        // not locked for picking.
                        var items = await auctionServiceClient.GetItemsAsync(inventoryQuery, 0, 3000);
                        // Printed items are removed on the client, so the cache can hold fewer
                        // than 3000 entries.
                        this.cachedItems = items.Where(i => i.Status != ItemStatus.Printed).ToList();
                    }

                    // Runs even when the cache is reused, so the location tree always matches the
                    // current cache.
                    this.LocationSelectionViewModel.RefreshItems(this.cachedItems);
                }
                else
                {
                    var buildings = await auctionServiceClient.GetBuildingsAsync(true, true);
                    // A null building yields an option with a null key and value, which creation
                    // later rejects.
                    this.CurrentBuildingOptions = buildings.Select(b => new KeyValueOption<Building>(b?.DisplayName, b)).ToList();

                    if (this.appstate.WorkstationBuilding != null)
                    {
                        // If the workstation building is missing from the list, this selects null,
                        // and creation shows the "Origin Building Not Set" alert.
                        this.SelectedBuildingOption = this.CurrentBuildingOptions.FirstOrDefault(b => b.Value?.BuildingID == this.appstate.WorkstationBuilding.BuildingID);
                    }
                    else
                    {
                        this.SelectedBuildingOption = this.CurrentBuildingOptions.FirstOrDefault();
                    }
                }
            }
        }

        public override async Task OnAppearingAsync()
        {
            base.OnAppearingAsync();

            try
            {
                await this.LoadAsync();
            }
            catch (Exception ex)
            {
                // A failed load is logged and shown, and the page is popped so it is not left with
                // half-loaded options.
                Logger.LogException(ex);
                await this.presentationService.ShowAlertAsync(ex);
                await this.presentationService.PopAnyAsync();
            }
        }

        private async Task EditWarehouseLocationsCommandExecuteAsync()
        {
            // Navigates to the shared instance, so the selections made there are the ones read
            // back by CreatePickListCommandExecuteAsync.
            await this.presentationService.NavigateToAsync(this.LocationSelectionViewModel);
        }

        private async Task CreatePickListCommandExecuteAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    if (!this.UseOriginBuilding) //For subsequent pages of pick lists, it does not load product images so must load items
                    {
                        // Null here means LoadAsync has not run since the last creation or the
                        // last filter change. The throw ends up in the catch below as the generic
                        // alert.
                        if (this.cachedItems == null)
                        {
                            throw new InvalidOperationException($"{nameof(this.cachedItems)} is null.");
                        }

                        if (this.cachedItems.Count == 0)
                        {
                            await this.presentationService.ShowAlertAsync("No Items to Pick", "There are no items with status Active Unsold matching the specified options that are available for picking at this time.");
                            return;
                        }

                        IEnumerable<Item> selectedItems = this.cachedItems;

                        // With no nodes selected, every cached item is eligible.
                        if (this.LocationSelectionViewModel.SelectedNodes.Count() > 0)
                        {
                            selectedItems = selectedItems.Where(i => this.LocationSelectionViewModel.GetIsLocationSelected(i));
                        }

                        // The limit is applied after the location filter and in cached order.
                        // Example: 120 cached, 50 in selected locations, ItemLimit "30" gives the
                        // first 30 of those 50.
                        selectedItems = selectedItems.Take(int.Parse(this.ItemLimit));

                        // Fetches the chosen items again by ID, with no status filter, so the
                        // editor gets full item data; int.MaxValue lets every requested ID come
                        // back.
                        var inventoryQuery = new InventoryQuery
                        {
                            ItemIDs = selectedItems.Select(i => i.ItemID).ToList(),
                            SortWarehouseLocation = SortDirection.Ascending
                        };

                        var items = await this.auctionServiceClient.GetItemsAsync(inventoryQuery, 0, int.MaxValue);
                        // Location mode passes false as the last argument, while origin-building
                        // mode passes true.
                        await this.presentationService.NavigateToPickListEditViewModelAsync(items, this.auctionServiceClient, this.soundPlayer, this.barcodeReader, this.settings, false);

                        // Clearing forces the next LoadAsync to query the server again instead of
                        // reusing this list.
                        this.cachedItems = null;
                    }
                    else
                    {
                        // Both a missing selection and an option whose Value is null block
                        // creation.
                        if (this.SelectedBuildingOption == null || this.SelectedBuildingOption.Value == null)
                        {
                            await this.presentationService.ShowAlertAsync("Origin Building Not Set", "An origin building must be selected before generating a pick list. You may select a building from the dropdown list, or by setting the Workstation Building on the settings page.");
                            return;
                        }

                        var inventoryQuery = new InventoryQuery
                        {
                            ProductStatus = ProductStatus.Active,
                            ItemStatus = ItemStatus.Received, //Don't get partially listed items for print list
                            SortWarehouseLocation = SortDirection.Ascending,
                            OriginBuildingIDs = new List<int> { this.SelectedBuildingOption.Value.BuildingID },
                            IncludeProductImages = true,
                            IsLockedForPicking = false
                        };

                        var pickListSize = int.Parse(this.ItemLimit);
                        // Here the limit is applied on the server through the page size, unlike
                        // location mode, which trims on the client.
                        var items = await this.auctionServiceClient.GetItemsAsync(inventoryQuery, 0, pickListSize);

                        if (items.Count == 0)
                        {
                            await this.presentationService.ShowAlertAsync("No Items to Pick", "There are no items with status Active Unsold matching the specified options that are available for picking at this time.");
                            return;
                        }

                        await this.presentationService.NavigateToPickListEditViewModelAsync(items, this.auctionServiceClient, this.soundPlayer, this.barcodeReader, this.settings, true);
                        this.cachedItems = null; //In case they come back to this page after changing the warehouse locations (do not allow subsequent pick lists for load all filter mode)
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches every failure in creation, including the null-cache throw and int.Parse
                // errors, and replaces it with one generic message.
                Logger.LogException(ex);
                await this.presentationService.ShowAlertAsync("An error has occurred causing the pick list creation to fail. If this error persists, please contact Neatoscan support!");
            }
        }
    }
}
