using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using Zalvira.UI;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    /// <summary>
    /// A view model designed to support the creation of a pick list.
    /// </summary>
    public class OrderPickListOptionsViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Specifies a value of "Single Item Orders Only"
        /// </summary>
        public const string ItemGroupingOption_SingleItemOrdersOnly = "Single Item Orders Only";

        /// <summary>
        /// Specifies a value of "Multi Item Orders Only"
        /// </summary>
        public const string ItemGroupingOption_MultiItemOrdersOnly = "Multi Item Orders Only";

        /// <summary>
        /// Specifies a value of "All"
        /// </summary>
        public const string ItemGroupingOption_All = "All";

        /// <summary>
        /// Specifies the "Outbound Shipping" option.
        /// </summary>
        public const string ShippingMethod_OutboundShipping = "Outbound Shipping";

        /// <summary>
        /// Specifiees the "Pickup" option.
        /// </summary>
        public const string ShippingMethod_Pickup = "Pickup";

        /// <summary>
        /// Specifies a value of "All Buildings"
        /// </summary>
        public const string CurrentBuilding_All = "All Buildings";

        /// <summary>
        /// Specifies the number of order items to query as constraints merely occur in memory in code.
        /// </summary>
        public const int MulitOrderItemQueryLimit = 20;

        #endregion

        #region Fields

        // Services and Other Components
        private readonly IPresentationService presentationService;
        private readonly IAppstate appstate;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ISoundPlayer soundPlayer;
        private readonly IBarcodeReader barcodeReader;
        private readonly ISettings settings;

        private int timesLoaded = 0;

        // These are used to preseve orders in their global visibility order after a single or multi order query. 
        private List<OrderItem> cachedOrderItems;

        public List<DateTime> paymentDates;
        public List<string> warehouseLocations;
        public bool gwfEnabled = false;

        public bool ItemGroupingModifiedByUser = false;

        // Backing Properties
        private string _SelectedItemGroupingOption;
        private IEnumerable<KeyValueOption<Building>> _CurrentBuildingOptions;
        private KeyValueOption<Building> _SelectedCurrentBuildingOption;
        private string _SelectedShippingMethodOption;
        private string _ItemLimit;
        private IEnumerable<string> _ItemLimitOptions;
        #endregion

        #region Navigatable Child View Models

        /// <summary>
        /// A hierarchical tree navigator / selector for marketplaces.
        /// </summary>
        public OrderMarketplacesSelectionViewModel OrderMarketplacesSelectionViewModel { get; } = new OrderMarketplacesSelectionViewModel();

        // A hierarchical tree navigator / selector for order payment dates.
        public OrderPaymentDateSelectionViewModel OrderPaymentDateSelectionViewModel { get; } = new OrderPaymentDateSelectionViewModel();

        // A hierarchical tree navigator / selector for warehouse locations.
        public LocationSelectionViewModel LocationSelectionViewModel { get; } = new LocationSelectionViewModel();

        #endregion

        private string _SelectedRequestedCarrierOption = "All";

        #region Constructor(s)

        /// <summary>
        /// Instantiates a new instance of pick list options view model.
        /// </summary>
        public OrderPickListOptionsViewModel(
            IPresentationService presentationService,
            IAppstate appstate,
            IAuctionServiceClient auctionServiceClient,
            ISoundPlayer soundPlayer,
            IBarcodeReader barcodeReader,
            ISettings settings)
        {
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.barcodeReader = barcodeReader ?? throw new ArgumentNullException(nameof(barcodeReader));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            ItemGroupingOptions = new List<string>()
            {
                ItemGroupingOption_SingleItemOrdersOnly,
                ItemGroupingOption_MultiItemOrdersOnly,
                ItemGroupingOption_All,
            };

            // "All" is shared with the item grouping constant. The query builders compare against
            // that constant to send no carrier filter.
            CarrierOptions = new List<string>()
            {
                ItemGroupingOption_All,
                ShippingMethod_Pickup,
                "FedEx",
                "UPS",
                "USPS"
            };

            ShippingMethodOptions = new List<string>()
            {
                ShippingMethod_OutboundShipping,
                ShippingMethod_Pickup,
            };

            SelectedItemGroupingOption = ItemGroupingOptions.Single(o => o == ItemGroupingOption_SingleItemOrdersOnly);
            SelectedShippingMethodOption = ShippingMethodOptions.Single(o => o == ShippingMethod_OutboundShipping);

            EditMarketplacesCommand = new AsyncCommand(EditMarketplacesCommandExecuteAsync);
            EditPaymentDatesCommand = new AsyncCommand(EditPaymentDatesCommandExecuteAsync);
            EditWarehouseLocationsCommand = new AsyncCommand(EditWarehouseLocationsCommandExecuteAsync);

            CreatePickListCommand = new AsyncCommand(CreatePickListCommandExecuteAsync);

            // Defaults the limit to "20". FirstOrDefault leaves it null only if "20" were ever
            // dropped from ItemLimitOptions.
            ItemLimit = ItemLimitOptions.FirstOrDefault(o => o == "20");
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a pick list option of item grouping option.
        /// </summary>
        public IEnumerable<string> ItemGroupingOptions { get; }

        /// <summary>
        /// Gets or sets a value indicating the selected sub option of a pick list type option.
        /// </summary>
        public string SelectedItemGroupingOption
        {
            get => _SelectedItemGroupingOption;
            set
            {
                if (SetProperty(ref _SelectedItemGroupingOption, value))
                {
                    // Any change to a filter makes the cached order items stale, so the cache is
                    // cleared.
                    cachedOrderItems = null;
                    ItemGroupingModifiedByUser = true;
                }

                // Raised on every set, even when the value is unchanged, so the limit control's
                // enabled state stays in sync with the grouping.
                NotifyPropertyChanged(nameof(ItemLimitEnabled));
            }
        }

        /// <summary>
        /// Gets a pick list option of carrier option.
        /// </summary>
        public IEnumerable<string> CarrierOptions { get; }

        /// <summary>
        /// Gets or sets a value indicating the selected requested carrier option.
        /// </summary>
        public string SelectedRequestedCarrierOption
        {
            get => _SelectedRequestedCarrierOption;
            set
            {
                if (SetProperty(ref _SelectedRequestedCarrierOption, value)) { cachedOrderItems = null; ItemGroupingModifiedByUser = true; }
            }
        }

        /// <summary>
        /// Gets available options for the current building.
        /// </summary>
        public IEnumerable<KeyValueOption<Building>> CurrentBuildingOptions
        {
            get => _CurrentBuildingOptions;
            private set => SetProperty(ref _CurrentBuildingOptions, value);
        }

        /// <summary>
        /// Gets or sets a value indicating the selected current building option.
        /// </summary>
        public KeyValueOption<Building> SelectedCurrentBuildingOption
        {
            get => _SelectedCurrentBuildingOption;
            set
            {
                if (SetProperty(ref _SelectedCurrentBuildingOption, value)) { cachedOrderItems = null; ItemGroupingModifiedByUser = true; }
            }
        }

        /// <summary>
        /// Gets the available shipping methods.
        /// </summary>
        public IEnumerable<string> ShippingMethodOptions { get; }

        /// <summary>
        /// Gets or sets a value indicating the selected shipping method option.
        /// </summary>
        public string SelectedShippingMethodOption
        {
            get => _SelectedShippingMethodOption;
            set
            {
                if (SetProperty(ref _SelectedShippingMethodOption, value)) { cachedOrderItems = null; ItemGroupingModifiedByUser = true; }
            }
        }

        /// <summary>
        /// Gets or sets a value representing the maximum number of items to consider.
        /// </summary>
        public string ItemLimit
        {
            get => _ItemLimit;
            set => SetProperty(ref _ItemLimit, value);
        }

        /// <summary>
        /// Gets a value indicating whether or not the limit options controls should be enabled or not.
        /// </summary>
        public bool ItemLimitEnabled => SelectedItemGroupingOption != ItemGroupingOption_MultiItemOrdersOnly;

        /// <summary>
        /// Gets available options for item limits.
        /// </summary>
        public IEnumerable<string> ItemLimitOptions
        {
            get
            {
                if (_ItemLimitOptions is null)
                {
                    // Limits 1 to 4, then 5 to 100 in steps of 5, for 24 options in all. The list
                    // is built once and reused.
                    var options = new List<string>() { "1", "2", "3", "4" };

                    for (int limit = 5; limit <= 100; limit += 5)
                    {
                        options.Add(limit.ToString());
                    }

                    _ItemLimitOptions = options;
                }

                return _ItemLimitOptions;
            }
        }

        /// <summary>
        /// Gets a command used to work with the modal marketplace selection dialog.
        /// </summary>
        public AsyncCommand EditMarketplacesCommand { get; }

        /// <summary>
        /// Gets a command used to work with the modal payment date edit dialog.
        /// </summary>
        public AsyncCommand EditPaymentDatesCommand { get; }

        /// <summary>
        /// Gets a command used to work with the modal warehouse locations edit dialog.
        /// </summary>
        public AsyncCommand EditWarehouseLocationsCommand { get; }

        /// <summary>
        /// Gets a command used to create a pick list.
        /// </summary>
        public AsyncCommand CreatePickListCommand { get; }

        #endregion

        #region Public API

        /// <summary>
        /// Loads / refreshes the view.
        /// </summary>
        public async Task LoadAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    // Post-increment means only the first load fetches buildings and picks the
                    // default building; later appearances just refresh the option data below.
                    if (timesLoaded++ == 0)
                    {
                        // Assure that the account is authenticated
                        if (auctionServiceClient.Neatoken == null)
                            await auctionServiceClient.TryAuthenticateAsync();

                        // If Neatoken is still null after the authentication attempt, GoodwillFinds
                        // is treated as disabled. This sets whether GoodwillFinds is offered
                        // throughout this view model.
                        gwfEnabled = auctionServiceClient.Neatoken?.IsAuctionGoodwillFindsEnabled ?? false;

                        // Fetch the available buildings.
                        List<Building> buildings = await auctionServiceClient.GetBuildingsAsync(useCache: true, enabledOnly: true);

                        // Adds an "All Buildings" entry at the top with only a friendly name set.
                        // Later code finds it by display name, not by ID, and treats it as "no
                        // building filter".
                        buildings.Insert(0, new Building() { FriendlyName = CurrentBuilding_All });
                        CurrentBuildingOptions = buildings.Select(b => new KeyValueOption<Building>(b?.DisplayName, b)).ToList();

                        var workstationBuilding = appstate.WorkstationBuilding;

                        if (workstationBuilding != null)
                        {
                            // If the workstation building is not in the fetched list,
                            // FirstOrDefault returns null and no building is selected.
                            SelectedCurrentBuildingOption = CurrentBuildingOptions.FirstOrDefault(b => b.Value?.BuildingID == workstationBuilding.BuildingID);
                        }
                        else
                        {
                            SelectedCurrentBuildingOption = CurrentBuildingOptions.FirstOrDefault(b => b.Value?.DisplayName == CurrentBuilding_All);
                        }
                    }


                    await GetPickListOptionsAsync();

                    // The constructor's default selections and the first load's building selection
                    // set this flag. Clearing it here, after the options have been fetched for the
                    // current filters, stops the payment date and location dialogs from fetching
                    // them again for no reason.
                    ItemGroupingModifiedByUser = false;

                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error has occurred while loading the order pick list page. If this error persists, please contact Neatoscan support!");
            }
        }

        /// <summary>
        /// Called when the view comes into view.  This is a time to perform useful initialization or validation.
        /// </summary>
        public override async Task OnAppearingAsync()
        {
            await base.OnAppearingAsync();

            try
            {
                await LoadAsync();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync(ex);
                // A failure that escapes LoadAsync closes this page instead of leaving it half
                // loaded.
                await presentationService.PopAnyAsync();
            }
        }

        /// <summary>
        /// Executes the selected marketplaces edit command.
        /// </summary>
        public async Task EditMarketplacesCommandExecuteAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    // GoodwillFinds is offered as a marketplace only when it is enabled for the
                    // account.
                    if (gwfEnabled) OrderMarketplacesSelectionViewModel.RefreshOrderItems(new List<AuctionTypes>() { AuctionTypes.Online, AuctionTypes.LiveEvent, AuctionTypes.GoodwillFinds });
                    else OrderMarketplacesSelectionViewModel.RefreshOrderItems(new List<AuctionTypes>() { AuctionTypes.Online, AuctionTypes.LiveEvent });

                    await presentationService.NavigateToAsync(OrderMarketplacesSelectionViewModel);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error has occurred while attempting to edit the selected marketplaces. If this error persists, please contact Neatoscan support!");
            }
        }

        /// <summary>
        /// Executes the payment date edit command.
        /// </summary>
        public async Task EditPaymentDatesCommandExecuteAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    await RefreshPickListOptionsIfFiltersChangedAsync();

                    OrderPaymentDateSelectionViewModel.RefreshOrderItems(paymentDates, false);

                    await presentationService.NavigateToAsync(OrderPaymentDateSelectionViewModel);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error has occurred while attempting to edit the payment dates. If this error persists, please contact Neatoscan support!");
            }
        }

        /// <summary>
        /// Executes the warehouse locations edit command.
        /// </summary>
        public async Task EditWarehouseLocationsCommandExecuteAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    await RefreshPickListOptionsIfFiltersChangedAsync();

                    LocationSelectionViewModel.RefreshItems(warehouseLocations);

                    await presentationService.NavigateToAsync(LocationSelectionViewModel);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error has occurred while attempting to edit the warehouse locations. If this error persists, please contact Neatoscan support!");
            }
        }

        /// <summary>
        /// Executes the creation of a pick list by gathering appropriate order item data and performing
        /// another page navigation.
        /// </summary>
        public async Task CreatePickListCommandExecuteAsync()
        {
            try
            {
                using (new BusyHold(this))
                {
                    InventoryQuery filteredQuery = new InventoryQuery();

                    //if order selection view model is not empty, use it
                    if (OrderMarketplacesSelectionViewModel.SelectedNodes.Any())
                    {
                        var selectedMarketPlaceNodes = OrderMarketplacesSelectionViewModel.SelectedNodes.Select(n => n.Marketplace).ToList();
                        //check for GWF filter
                        filteredQuery.OrderAuctionType = new List<AuctionTypes?>();
                        // GoodwillFinds orders cannot be mixed with other marketplaces on one pick
                        // list. Selecting GoodwillFinds plus any other marketplace stops here
                        // before any query runs.
                        if (selectedMarketPlaceNodes.Contains(AuctionTypes.GoodwillFinds) && selectedMarketPlaceNodes.Count() > 1)
                        {
                            await presentationService.ShowAlertAsync("You must only select GoodwillFinds to generate a pick list with GoodwillFinds orders!");
                            return;
                        }
                        foreach (var marketPlace in selectedMarketPlaceNodes)
                            filteredQuery.OrderAuctionType.Add(marketPlace);
                    }
                    else if (gwfEnabled)
                        filteredQuery.OrderAuctionType = new List<AuctionTypes?>() { AuctionTypes.Online, AuctionTypes.LiveEvent };

                    if (OrderPaymentDateSelectionViewModel.SelectedNodes.Any())
                    {
                        // Payment date filtering is refused for any query that includes
                        // GoodwillFinds.
                        if ((filteredQuery.OrderAuctionType != null) && filteredQuery.OrderAuctionType.Contains(AuctionTypes.GoodwillFinds))
                        {
                            await presentationService.ShowAlertAsync("Payment dates cannot be used to filter a GoodwillFinds pick list!");
                            return;
                        }

                        //order generation will include all order dates for the selected date range
                        DateTime? minPaymentDateTime = OrderPaymentDateSelectionViewModel.GetMinPaymentDateTime();
                        DateTime? maxPaymentDateTime = OrderPaymentDateSelectionViewModel.GetMaxPaymentDateTime();
                        filteredQuery.PaidDateStart = minPaymentDateTime;
                        filteredQuery.PaidDateEnd = maxPaymentDateTime;
                    }

                    if (LocationSelectionViewModel.SelectedNodes.Any())
                    {
                        var selectedLocationNodes = LocationSelectionViewModel.SelectedNodes.Select(n => n.LocationForQuery).ToList();

                        // "[Unshelved]" is the node SetGroupedWarehouseLocations builds for null
                        // locations. It becomes a separate flag and is removed so it does not end
                        // up in the location pattern list.
                        if (selectedLocationNodes.Contains("[Unshelved]"))
                        {
                            filteredQuery.Unshelved = true;
                            selectedLocationNodes.Remove("[Unshelved]");
                        }

                        // Locations are sent as one pipe-separated string, e.g. ["A02\t%", "B5%"]
                        // becomes "A02\t%|B5%". If only "[Unshelved]" was chosen, this is an empty
                        // string.
                        filteredQuery.WarehouseLocation = String.Join("|", selectedLocationNodes);
                    }

                    //Item limit not applied here because of lead order query (latter limited to 20)
                    var orderItems = await GetOrderItemsAsync(useCache: false, filteredQuery: filteredQuery);

                    // An empty result ends the command with an alert, so the code below can rely
                    // on at least one order item.
                    if (orderItems.Count == 0)
                    {
                        await presentationService.ShowAlertAsync("No Order Items to Pick", "There are no order items with status Paid matching the specified options that are available for picking at this time.");
                        return;
                    }

                    // The item limit applies only to single-item and "All" groupings; its control
                    // is disabled for multi-item. ItemLimit always holds one of the numeric
                    // ItemLimitOptions, which int.Parse relies on.
                    if (SelectedItemGroupingOption != ItemGroupingOption_MultiItemOrdersOnly) orderItems = orderItems.Take(int.Parse(ItemLimit)).ToList();

                    // A multi-item query returns up to MulitOrderItemQueryLimit items that can
                    // span several orders. Only the items sharing the first item's OrderID are
                    // kept, sorted by location. For example, 20 items where the first 3 belong to
                    // order 7 give a 3-item pick list for order 7.
                    if (SelectedItemGroupingOption == ItemGroupingOption_MultiItemOrdersOnly)
                    {
                        //in memory filter based on data returned from query which returns same orderId but different locations
                        var filterOrderItems = orderItems.Where(oi => oi.Order.Value.OrderID == orderItems.First().Order.Value.OrderID)
                                                         .OrderBy(table => table.Item.Value.WarehouseLocation)
                                                         .ToList();
                        // Because of the count check at 511, filterOrderItems always contains at
                        // least the first item.
                        orderItems = filterOrderItems.Count == 0 ? new List<OrderItem>() : filterOrderItems;
                    }

                    // Reset the cache.
                    cachedOrderItems = null;

                    await presentationService.NavigateToPickListEditViewModelAsync(orderItems, auctionServiceClient, soundPlayer, barcodeReader, settings);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await presentationService.ShowAlertAsync("An error has occurred and caused the order pick list creation to fail. If this error persists, please contact Neatoscan support!");
            }
        }

        #endregion

        #region Private Helpers

        /// <summary>
        /// Gets the order items based on the options used to initialize the view model.
        /// </summary>
        /// <returns>A task with a result of the query.</returns>
        private async Task<List<OrderItem>> GetOrderItemsAsync(bool useCache, InventoryQuery filteredQuery)
        {
            // CreatePickListCommandExecuteAsync passes useCache false, so it always queries again.
            // The cache is only used by callers that ask for it, and every filter setter clears
            // it.
            if (useCache && cachedOrderItems != null) return cachedOrderItems;

            // Single-item grouping sets max 1, multi-item sets min 2, and "All" leaves both null
            // so there is no count filter.
            filteredQuery.MinOrderItemCountPerOrder = SelectedItemGroupingOption == ItemGroupingOption_MultiItemOrdersOnly ? 2 : (int?)null;
            filteredQuery.MaxOrderItemCountPerOrder = SelectedItemGroupingOption == ItemGroupingOption_SingleItemOrdersOnly ? 1 : (int?)null;

            filteredQuery.IsLockedForPicking = false;
            filteredQuery.IncludeOrderItemOrderProperty = true;
            filteredQuery.IsOrderFulfillmentLevelPickup = SelectedShippingMethodOption == ShippingMethod_Pickup;
            filteredQuery.OrderShippingServiceSelected = (SelectedRequestedCarrierOption) == ItemGroupingOption_All ? null : SelectedRequestedCarrierOption;
            // Choosing "All Buildings", or no building at all, sends null, which means no building
            // restriction. Any other choice sends just that building's ID.
            filteredQuery.CurrentBuildingIDs = SelectedCurrentBuildingOption?.Value != null && SelectedCurrentBuildingOption.Value.DisplayName != CurrentBuilding_All ? new List<int>() { SelectedCurrentBuildingOption.Value.BuildingID } : null;

            // Perform the query.
            if (SelectedItemGroupingOption == ItemGroupingOption_MultiItemOrdersOnly)
            {
                //a multi item query through the inventory item endpoint will query for orders with a count of more than one item
                filteredQuery.SortWarehouseLocation = null;
                // Multi-item results are not sorted by location on the server; they are sorted in
                // memory after being narrowed to one order.
                cachedOrderItems = await auctionServiceClient.GetOrderItemsAsync(OrderItemFilterMode.Orders, filteredQuery, 0, MulitOrderItemQueryLimit, useBareBones: false);
            }
            else
            {
                filteredQuery.SortWarehouseLocation = SortDirection.Ascending;
                // If ItemLimit fails to parse, intItemLimit is 0.
                _ = int.TryParse(ItemLimit, out var intItemLimit);

                //if order type filter is set to only goodwill finds, we use a different endpoint that will query order items in the following priority:
                //payment date then closing date
                if (gwfEnabled && filteredQuery.OrderAuctionType.Count() == 1 && filteredQuery.OrderAuctionType.FirstOrDefault() == AuctionTypes.GoodwillFinds)
                    cachedOrderItems = await auctionServiceClient.GetGoodwillFindsOrderItemsForPickingAsync(filteredQuery, intItemLimit, true);
                else
                    cachedOrderItems = await auctionServiceClient.GetOrderItemsAsync(OrderItemFilterMode.Orders, filteredQuery, 0, intItemLimit, true);
            }

            return cachedOrderItems;
        }

        /// <summary>
        /// Payment dates and locations depend on the item grouping through the min/max item count
        /// filters and on the other filters. They are fetched again only when one of these has
        /// changed since the last options load.
        /// </summary>
        private async Task RefreshPickListOptionsIfFiltersChangedAsync()
        {
            if (ItemGroupingModifiedByUser)
            {
                await GetPickListOptionsAsync();
                ItemGroupingModifiedByUser = false;
            }
        }

        /// <summary>
        /// Gets the pick list options data for the view.
        /// </summary>
        private async Task GetPickListOptionsAsync()
        {
            InventoryQuery filteredQuery = new InventoryQuery();
            filteredQuery.MinOrderItemCountPerOrder = SelectedItemGroupingOption == ItemGroupingOption_MultiItemOrdersOnly ? 2 : (int?)null;
            filteredQuery.MaxOrderItemCountPerOrder = SelectedItemGroupingOption == ItemGroupingOption_SingleItemOrdersOnly ? 1 : (int?)null;

            filteredQuery.IsLockedForPicking = false;
            filteredQuery.IncludeOrderItemOrderProperty = true;
            // Options are gathered with the same grouping, pickup, carrier and building filters as
            // the pick list query, so the date and location choices match the orders that can
            // actually be picked.
            filteredQuery.SortWarehouseLocation = SortDirection.Ascending;
            
            filteredQuery.IsOrderFulfillmentLevelPickup = SelectedShippingMethodOption == ShippingMethod_Pickup;
            filteredQuery.OrderShippingServiceSelected = SelectedRequestedCarrierOption == ItemGroupingOption_All ? null : SelectedRequestedCarrierOption;
            filteredQuery.CurrentBuildingIDs = SelectedCurrentBuildingOption?.Value != null && SelectedCurrentBuildingOption.Value.DisplayName != CurrentBuilding_All ? new List<int>() { SelectedCurrentBuildingOption.Value.BuildingID } : null;

            // Fetches from index 0 with int.MaxValue as the count, so every payment date is
            // returned, not a single page.
            paymentDates = await auctionServiceClient.GetOrderPaymentDatesAsync(OrderItemFilterMode.Orders, filteredQuery, 0, int.MaxValue);

            List<string> completeLocations = await auctionServiceClient.GetWarehouseLocationsAsync(OrderItemFilterMode.Orders, filteredQuery, 0, int.MaxValue);
            

            //search for goodwill finds location separately as its orders will not be found in RP004_FetchAuctionOrdersForPickingList
            if (gwfEnabled)
            {
                // ListingAuctionType is set only after the main payment date and location queries.
                // It narrows just this extra OrderItems-mode query, whose locations are appended
                // to the main list.
                filteredQuery.ListingAuctionType = AuctionTypes.GoodwillFinds;
                completeLocations.AddRange(await auctionServiceClient.GetWarehouseLocationsAsync(OrderItemFilterMode.OrderItems, filteredQuery, 0, int.MaxValue));
            }

            // Duplicates from the two location queries are collapsed during grouping.
            SetGroupedWarehouseLocations(completeLocations);
        }
        /// <summary>
        /// Reformats incoming locations names to group by shelf names which will then be returned to an editable member of the view model.
        /// </summary>
        /// <param name="locationsToGroup">input list of locations</param>
        private void SetGroupedWarehouseLocations(List<string> locationsToGroup)
        {
            // Rebuilt from scratch on every options load, so locations from an earlier filter set
            // never carry over.
            warehouseLocations = new List<string>();
            foreach (string location in locationsToGroup)
            {
                string locationGroupName;
                // A null location stands for unshelved items and becomes the single "[Unshelved]"
                // node.
                if (location == null)
                    //create grouped [Unshelved] node
                    locationGroupName = "[Unshelved]";
                else
                {
                    // The shelf name comes before the first tab. Whatever follows the tab is
                    // replaced by "%" so one node covers every position on that shelf, e.g.
                    // "A02-aa-022-02\t03" becomes "A02-aa-022-02\t%". A value with no tab gets a
                    // trailing "%", e.g. "B5" becomes "B5%".
                    var splitLocation = location.Split('\t');
                    //creating grouping by shelves - eg. "A02-aa-022-02\ットﾊﾏﾓﾄ" -> "A02-aa-022-02\t%" -> shelf A02-aa-022-02 with all shelf positions
                    if (splitLocation.Length > 1)
                        locationGroupName = splitLocation[0] + "\t%";
                    else //remain ungrouped for unshelved locations
                        locationGroupName = splitLocation[0] + "%";                        
                }

                // Removes duplicates while keeping the order in which locations arrived, which is
                // ascending by location for the main query.
                if (!warehouseLocations.Contains(locationGroupName)) warehouseLocations.Add(locationGroupName);
            }
        }

        #endregion
    }
}
