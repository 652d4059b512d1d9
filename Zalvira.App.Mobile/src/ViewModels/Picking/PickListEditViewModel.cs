/*
 * Runs a picking screen over a set of inventory items or order items. LoadAsync rejects items
 * already flagged as locked, writes a local lock file, and marks each item locked on the server.
 * It then reloads only the items it managed to lock and wraps them in PickListItemViewModel
 * instances. Barcode scans go through HandleBarcodeReadAsync, either to the matching item view
 * model or, for warehouse location barcodes, to toggle DestinationWarehouseLocation, which every
 * item view model reads through a delegate. Resolved items are removed and the next one is
 * expanded. Emptying the list, backing out, or a load failure ends in DismissPage, which deletes
 * the lock file named by lockFileGuid.
 */
using MoreLinq;
using Zalvira.App.Mobile.Properties;
using Zalvira.Biz.Barcodes;
using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    using Resources = Zalvira.App.Mobile.Properties.Resources;

    public class PickListEditViewModel : ViewModelBase_BarcodeReader
    {
        private readonly IPresentationService presentationService;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ISoundPlayer soundPlayer;
        /// <summary>
        /// The items to pick as given to the constructor. When built from order items this is a
        /// lazy projection, not a stored list.
        /// </summary>
        private readonly IEnumerable<Item> originalItems;
        /// <summary>
        /// Stays null when built from plain items, and LoadAsync uses that null check to choose
        /// between reloading orders and reloading items.
        /// </summary>
        private readonly IEnumerable<OrderItem> originalOrderItems;
        private readonly ISettings settings;

        /// <summary>
        /// Set in LoadAsync when the local lock file is written, and read by DismissPage to delete
        /// that same file.
        /// </summary>
        private Guid lockFileGuid;
        /// <summary>
        /// Forwarded only to item-based view models in SetItems(IEnumerable&lt;Item&gt;); the
        /// order-item overload does not pass it.
        /// </summary>
        private bool purgingActiveUnsold;

        private ObservableCollection<PickListItemViewModel> _Items;
        private PickListItemViewModel _SelectedItem;
        private string _DestinationWarehouseLocation;
        private string _StatusText;

        /// <summary>
        /// Holds the task of the most recent scan so it can be awaited from outside. It starts
        /// completed, so awaiting it before any scan returns at once.
        /// </summary>
        public Task CurrentScanTask { get; private set; } = Task.CompletedTask;

        private PickListEditViewModel(IPresentationService presentationService, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, IBarcodeReader barcodeReader, ISettings settings) : base(barcodeReader, presentationService)
        {
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public PickListEditViewModel(
            IEnumerable<Item> items,
            IPresentationService presentationService,
            IAuctionServiceClient auctionServiceClient,
            ISoundPlayer soundPlayer,
            IBarcodeReader barcodeReader,
            ISettings settings,
            bool purgingActiveUnsold = false)
            : this(presentationService, auctionServiceClient, soundPlayer, barcodeReader, settings)
        {
            this.originalItems = items ?? throw new ArgumentNullException(nameof(items));
            this.purgingActiveUnsold = purgingActiveUnsold;
        }

        public PickListEditViewModel(
            IEnumerable<OrderItem> orderItems,
            IPresentationService presentationService,
            IAuctionServiceClient auctionServiceClient,
            ISoundPlayer soundPlayer,
            IBarcodeReader barcodeReader,
            ISettings settings)
            : this(presentationService, auctionServiceClient, soundPlayer, barcodeReader, settings)
        {
            this.originalOrderItems = orderItems ?? throw new ArgumentNullException(nameof(orderItems));
            // This is a deferred projection, so every later enumeration of originalItems (Count,
            // FirstOrDefault, LockItems, the unlock list, the lock loop, the skip lookup) runs the
            // Select again over orderItems.
            this.originalItems = orderItems.Select(oi => oi.Item.Value);
        }

        public ObservableCollection<PickListItemViewModel> Items
        {
            get => this._Items;
            private set
            {
                // The old collection is unhooked before replacement so changes to a discarded
                // collection no longer rebuild Items.
                if (this.Items != null)
                {
                    this.Items.CollectionChanged -= this.Items_CollectionChanged;
                }

                this.SetProperty(ref this._Items, value, nameof(Items));

                // Assigning null stores null and attaches nothing.
                if (value == null) { return; }

                this.Items.CollectionChanged += this.Items_CollectionChanged;
                // Handlers are removed before being added so an item view model carried into a new
                // collection, as Items_CollectionChanged does, ends up subscribed exactly once.
                foreach (PickListItemViewModel item in this.Items)
                {
                    item.Resolved -= this.Item_Resolved;
                    item.Resolved += this.Item_Resolved;
                    item.PropertyChanged -= this.Item_PropertyChanged;
                    item.PropertyChanged += this.Item_PropertyChanged;
                }
            }
        }

        public PickListItemViewModel SelectedItem
        {
            get => this._SelectedItem;
            set => this.SetProperty(ref this._SelectedItem, value, nameof(SelectedItem));
        }

        public string DestinationWarehouseLocation
        {
            get => this._DestinationWarehouseLocation;
            private set => this.SetProperty(ref this._DestinationWarehouseLocation, value, nameof(DestinationWarehouseLocation));
        }

        public string StatusText
        {
            get => this._StatusText;
            private set => this.SetProperty(ref this._StatusText, value, nameof(StatusText));
        }

        public async Task LoadAsync()
        {
            // An empty list throws here, before the busy hold and the try block, so nothing is
            // locked, unlocked or dismissed.
            if (this.originalItems.Count() == 0)
            {
                throw new InvalidOperationException("At least 1 item is required to be in the pick list.");
            }

            using (new BusyHold(this))
            {
                // Starts empty so a failure before locking, such as during authentication, asks
                // the server to unlock no IDs.
                List<int> itemIDsToUnlock = new List<int>();
                try
                {
                    #region Authenticate

                    // Authentication is attempted only when no token is held yet.
                    if (this.auctionServiceClient.Neatoken == null)
                    {
                        await this.auctionServiceClient.TryAuthenticateAsync();
                    }

                    #endregion Authenticate

                    #region Assert items are not already locked

                    if (this.originalItems.FirstOrDefault(i => i.IsLockedForPicking) != null)
                    {
                        throw new InvalidOperationException("One of the items is already locked for picking.");
                    }

                    #endregion Assert items are not already locked

                    #region Lock items for picking

                    // The local lock file is written before any server update. From the next line
                    // on, every item ID is queued for unlocking in case a later step fails.
                    this.lockFileGuid = Guid.NewGuid();
                    PickingLockFile.LockItems(this.originalItems, this.lockFileGuid);
                    itemIDsToUnlock = this.originalItems.Select(i => i.ItemID).ToList();

                    this.StatusText = "Locking items";
                    List<Item> freshItems = new List<Item>();
                    var tasks = new List<Task<Item>>();

                    // Every update request is started before any is awaited, so they run
                    // concurrently. Each item's flag is set to true before it is sent.
                    foreach (var item in this.originalItems)
                    {
                        item.IsLockedForPicking = true;
                        tasks.Add(this.auctionServiceClient.UpdateItemAsync(item));
                    }
                    // Tasks are awaited in creation order, so a task's index in tasks matches its
                    // item's position in originalItems. For example, with three items where the
                    // second update fails with the concurrency message, freshItems holds items 1
                    // and 3, and the second ID is dropped from itemIDsToUnlock.
                    foreach (var task in tasks)
                    {
                        try { freshItems.Add(await task); }
                        catch (Exception ex)
                        {
                            // A lock conflict is recognized only by this text appearing in the
                            // exception. Any other failure is rethrown to the outer catch.
                            if (ex.ToString().Contains("Optimistic concurrency violation on auction_trackable."))
                            {
                                // IndexOf finds the task by reference, and ElementAt enumerates
                                // originalItems again to find the item at that position.
                                itemIDsToUnlock.Remove(this.originalItems.ElementAt(tasks.IndexOf(task)).ItemID);
                                continue;   // item is already locked for picking. Skip it
                            }
                            else
                            {
                                throw;
                            }
                        }
                    }

                    // When every item was skipped, nothing was locked by this load, so the page is
                    // dismissed without unlocking.
                    if (freshItems.Count == 0)
                    {
                        await this.presentationService.ShowAlertAsync("", "The items are currently locked for picking by another user. Please create a new pick list.");
                        await this.DismissPage();
                        return;
                    }

                    #endregion Lock items for picking

                    if (this.originalOrderItems != null)
                    {
                        this.StatusText = "Loading orders";
                        // Only order items whose item was successfully locked are requested,
                        // sorted by warehouse location.
                        IEnumerable<OrderItem> orderItems = await this.auctionServiceClient.GetOrderItemsAsync(
                            OrderItemFilterMode.Inventory, new InventoryQuery
                            {
                                IncludeProductImages = true,
                                IncludeProductItems = true,
                                IncludeProductListings = true,
                                IncludeOrderItemOrderProperty = true,
                                OrderItemIDs = this.originalOrderItems.Where(oi => freshItems.Any(i => i.ItemID == oi.ItemID)).Select(i => i.OrderItemID).ToList(),
                                SortWarehouseLocation = SortDirection.Ascending
                            });
                        // This overload filters by status and can leave Items empty. If so,
                        // First() below throws, and the catch unlocks the locked items and
                        // dismisses the page.
                        this.SetItems(orderItems);
                    }
                    else
                    {
                        this.StatusText = "Loading items";
                        IEnumerable<Item> items = await this.auctionServiceClient.GetItemsAsync(new InventoryQuery
                        {
                            IncludeProductImages = true,
                            IncludeProductItems = true,
                            IncludeProductListings = true,
                            ItemIDs = freshItems.Select(i => i.ItemID).ToList(),
                            SortWarehouseLocation = SortDirection.Ascending,
                        });
                        this.SetItems(items);
                    }

                    this.StatusText = String.Empty;
                    // Expanding the first item also makes it SelectedItem, through
                    // Item_PropertyChanged.
                    await this.Items.First().ExpandCommand.ExecuteAsync();
                }
                catch (Exception ex)
                {
                    // Any failure after the empty check is logged, followed by a best-effort
                    // unlock, an alert with the message, and page dismissal.
                    Logger.LogException(ex);

                    try
                    {
                        // Unlocks every item this load set out to lock, except those skipped as
                        // locked by another user, because the failure may have happened partway
                        // through locking.
                        await this.auctionServiceClient.UnlockItemsForPickingByIDAsync(itemIDsToUnlock);
                    }
                    catch (Exception ex2)
                    {
                        // An unlock failure is only logged, so the alert and dismissal still
                        // happen.
                        Logger.LogException(ex2);
                    }

                    await this.presentationService.ShowAlertAsync(ex.Message);
                    await this.DismissPage();
                }
            }
        }

        /// <summary>
        /// The task is stored before it is awaited, so CurrentScanTask refers to this scan while it
        /// is still running.
        /// </summary>
        protected async override void BarcodeReader_BarcodeRead(object sender, BarcodeEventArgs e)
        {
            this.CurrentScanTask = this.HandleBarcodeReadAsync(e);
            await this.CurrentScanTask;
        }

        private async Task HandleBarcodeReadAsync(BarcodeEventArgs e)
        {
            // Shows the parsed or looked-up barcode value when one is passed, and otherwise the
            // raw scanned text.
            async Task ShowItemNotInListAsync(AuctionItemBarcode invalidBarocde = null)
            {
                this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                await this.ShowScanBlockingMessageAsync(
                    "Item Not in List",
                    $"The barcode {invalidBarocde?.Value ?? e.Barcode} does not match an item in the pick list.");
            }

            try
            {
                #region Check if another scan is currently being processed. If so, cancel this scan

                // A scan is refused while this view model or any item view model is busy or
                // showing a stop message. This stops a second scan from overlapping the first.
                if (this.IsShowingStopMessage || this.IsBusy || this.Items.FirstOrDefault(i => i.IsShowingStopMessage || i.IsBusy) != null)
                {
                    this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                    await this.ShowScanBlockingMessageAsync(
                        "STOP",
                        "You must wait for the current scan to finish processing before scanning something else.");

                    return;
                }

                #endregion Check if another scan is currently being processed. If so, cancel this scan

                // Barcodes are tried in this order: item barcode format, then a server lookup when
                // the inventory module is installed, then a warehouse location.
                if (AuctionItemBarcode.TryParse(e.Barcode, out AuctionItemBarcode barcode))   // Barcode is ItemBarcode
                {
                    // SingleOrDefault throws if two items share a barcode. The catch below turns
                    // that into an alert.
                    PickListItemViewModel item = this.Items.SingleOrDefault(vm => vm.Item.Barcode == barcode);
                    if (item == null)
                    {
                        await ShowItemNotInListAsync(barcode);
                    }
                    else
                    {
                        await item.ScanBarcodeAsync(barcode);
                    }
                }
                else if (this.auctionServiceClient.Neatoken != null
                    && this.auctionServiceClient.Neatoken.Info.AppModulesInstalled.Contains(AppModuleType.PlayerInventoryV1))
                {
                    Item item = await this.auctionServiceClient.GetItemAsync(e.Barcode);
                    // A null item or an ItemID of 0 from the lookup counts as no match.
                    if (item is null || item.ItemID == 0)
                    {
                        await ShowItemNotInListAsync();
                    }
                    else
                    {
                        PickListItemViewModel itemVM = this.Items.SingleOrDefault(vm => vm.Item.Barcode == item.Barcode);
                        if (itemVM == null)
                        {
                            await ShowItemNotInListAsync(item.Barcode);
                        }
                        else
                        {
                            await itemVM.ScanBarcodeAsync(item.Barcode);
                        }
                    }
                }
                else
                {
                    // The busy hold covers the server call, so scans arriving meanwhile are
                    // refused by the check above.
                    using (new BusyHold(this))
                    {
                        string warehousePath = await this.auctionServiceClient.GetWarehousePathAsync(e.Barcode);
                        if (String.IsNullOrEmpty(warehousePath))
                        {
                            this.soundPlayer.PlaySound(Resources.InvalidBarcode);
                            await this.ShowScanBlockingMessageAsync(
                                "",
                                $"The barcode \"{e.Barcode}\" is not a valid warehouse location.");
                        }
                        else if (warehousePath == this.DestinationWarehouseLocation)
                        {
                            this.DestinationWarehouseLocation = null;
                            DependencyService.Get<IMessage>().ShowShortMessage("Destination location cleared");
                        }
                        else
                        {
                            // Item view models read this value through the delegate passed in
                            // SetItems, so they see the new destination without being rebuilt.
                            this.DestinationWarehouseLocation = warehousePath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await this.presentationService.ShowAlertAsync(ex);
            }
        }

        private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var senderAsItem = (PickListItemViewModel)sender;

            // Any item's IsExpanded change collapses every other item, which keeps at most one
            // item expanded.
            if (e.PropertyName == nameof(PickListItemViewModel.IsExpanded))
            {
                this.TryInvokeActionInExecutionRegionExclusively(
                    executionRegionIdentifier: "ItemPropertyChanged_Expanded1",
                    action: () =>
                    {
                        foreach (PickListItemViewModel i in this.Items.Where(i => i != senderAsItem))
                        {
                            i.IsExpanded = false;
                        }

                        // Collapsing the selected item leaves no selection.
                        this.SelectedItem = senderAsItem.IsExpanded ? senderAsItem : null;
                    }
                );
            }
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or clear replaces Items with a new collection of the same view
            // models. The setter then moves the handlers to the new collection.
            this.Items = this.Items.ToObservableCollection();
        }

        public override async Task OnBackButtonPressedAsync()
        {
            // Items is null until LoadAsync has set it, so backing out earlier does nothing here.
            if (this.Items == null) { return; }

            // Confirmation is asked only when items remain. With 3 items the message reads "There
            // are 3 items in the pick list."
            if (this.Items.Count > 0)
            {
                string message = this.Items.Count == 1
                    ? "There is 1 item in the pick list. Skip picking this item?"
                    : $"There are {this.Items.Count} items in the pick list. Skip picking these items?";
                if (!await this.presentationService.ShowAlertYesNoAsync(String.Empty, message, "Yes", "No"))
                {
                    return;
                }
            }

            try
            {
                using (new BusyHold(this))
                {
                    // Only items still in the list are unlocked, because resolved items have
                    // already been removed.
                    List<int> itemIDs = this.Items.Select(i => i.Item.ItemID).ToList();
                    await this.auctionServiceClient.UnlockItemsForPickingByIDAsync(itemIDs);

                    // Clearing raises CollectionChanged, which swaps in a new empty collection
                    // before the page is dismissed.
                    this.Items.Clear();
                    await this.DismissPage();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                await this.presentationService.ShowAlertAsync(ex);
            }
        }

        private void SetItems(IEnumerable<Item> items)
        {
            // Each view model gets a delegate rather than the current location, so later scans of
            // a destination reach existing items.
            this.Items = items
                .Select(i => new PickListItemViewModel(i, this.presentationService, this.auctionServiceClient, this.soundPlayer, this.settings, () => this.DestinationWarehouseLocation, this.purgingActiveUnsold))
                .ToObservableCollection();
        }

        private void SetItems(IEnumerable<OrderItem> orderItems)
        {
            // If every order is a warehouse sale, only pending order items are kept. Any other
            // order in the list selects the second status set. An empty input satisfies All and
            // yields an empty list.
            if (orderItems.All(i => i.Order.Value.AuctionType == AuctionTypes.WarehouseSale))
            {
                this.Items = orderItems
                .Where(oi => oi.Status == OrderItemStatus.Pending)
                .Select(oi => new PickListItemViewModel(oi, this.presentationService, this.auctionServiceClient, this.soundPlayer, this.settings, () => this.DestinationWarehouseLocation))
                .ToObservableCollection();
            }
            else
            {
                this.Items = orderItems
                .Where(oi => oi.Status == OrderItemStatus.Completed || oi.Status == OrderItemStatus.Paid || oi.Status == OrderItemStatus.Shipped || oi.Status == OrderItemStatus.Void)
                .Select(oi => new PickListItemViewModel(oi, this.presentationService, this.auctionServiceClient, this.soundPlayer, this.settings, () => this.DestinationWarehouseLocation))
                .ToObservableCollection();
            }
            
        }

        /// <summary>
        /// Runs when an item view model raises Resolved. It removes that item, expands the neighbor
        /// returned, and closes the page once nothing is left.
        /// </summary>
        private async void Item_Resolved(object sender, EventArgs e)
        {
            PickListItemViewModel itemVM = (PickListItemViewModel)sender;
            PickListItemViewModel nextItem = this.Items.RemoveAndGetNextOrPreviousOrDefault(itemVM);

            if (nextItem != null)
            {
                await nextItem.ExpandCommand.ExecuteAsync();
            }

            // Checked after removal. By then Items refers to the copy built by
            // Items_CollectionChanged.
            if (this.Items.Count == 0)
            {
                await this.presentationService.ShowAlertAsync("Done Picking", "All items have been resolved.");
                await this.DismissPage();
            }
        }

        /// <summary>
        /// Every exit path in this class ends here, so the local lock file is deleted before the
        /// page is popped.
        /// </summary>
        private async Task DismissPage()
        {
            PickingLockFile.DeleteLockFile(this.lockFileGuid);
            await this.presentationService.PopAnyAsync();
        }


    }
}
