/*
 * Drives one entry of a picking list, either a bare inventory item or an order line. The user can
 * expand the entry to load a thumbnail, skip it, confirm it by camera scan, or mark it through
 * action sheets. Every mark path funnels into MarkAsAsync. That method refetches the item by
 * barcode, applies the chosen steps, saves the product, updates the order for order lines, and
 * then raises Resolved. GoodwillFinds orders get an external fulfillment notification before the
 * local mark, and a failed notification stops the mark. Whether OrderItem is set decides which
 * menu is shown and which steps take effect.
 */
using Microsoft.AppCenter.Crashes;
using Zalvira.App.Mobile.Converters;
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    public class PickListItemViewModel : ViewModelBase
    {
        private readonly IPresentationService presentationService;
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly ISoundPlayer soundPlayer;
        private readonly ISettings settings;
        /// <summary>
        /// Invoked at mark time, both to label the destination choice and to set the location, so
        /// it yields the destination that is current at that moment.
        /// </summary>
        private readonly Func<string> getDestinationWarehouseLocation;

        private bool _IsExpanded;
        private bool _PurgingActiveUnsold = false;
        /// <summary>
        /// Cached thumbnail: null means the image is not loaded yet or the last download failed.
        /// </summary>
        private ImageSource _ImageSource;

        /// <summary>
        /// Item-only constructor, used for entries without an order; purgingActiveUnsold decides
        /// whether the mark menu offers "Purge Item". The four commands are built once here.
        /// </summary>
        public PickListItemViewModel(Item item, IPresentationService presentationService, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, ISettings settings, Func<string> getDestinationWarehouseLocation, bool purgingActiveUnsold = false) : base(presentationService)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.settings = settings ?? throw new ArgumentException(nameof(settings));
            this.getDestinationWarehouseLocation = getDestinationWarehouseLocation ?? throw new ArgumentNullException(nameof(getDestinationWarehouseLocation));
            PurgingActiveUnsold = purgingActiveUnsold;

            ExpandCommand = new AsyncCommand(ExpandCommandExecuteAsync);
            SkipCommand = new AsyncCommand(SkipCommandExecuteAsync);
            CameraScanCommand = new AsyncCommand(CameraScanCommandExecuteAsync);
            MarkCommand = new AsyncCommand(MarkCommandExecuteAsync);
        }

        /// <summary>
        /// Chains to the item constructor with the order item's loaded Item and purging off. It
        /// then also requires the order navigation property, because the mark menu and MarkAsAsync
        /// read Order.Value without null checks.
        /// </summary>
        public PickListItemViewModel(OrderItem orderItem, IPresentationService presentationService, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, ISettings settings, Func<string> getDestinationWarehouseLocation) : this(orderItem.Item.Value, presentationService, auctionServiceClient, soundPlayer, settings, getDestinationWarehouseLocation, false)
        {
            OrderItem = orderItem ?? throw new ArgumentNullException(nameof(orderItem));
            if (OrderItem.Order.Value == null)
                throw new ArgumentNullException(nameof(OrderItem.Order.Value));
        }

        /// <summary>
        /// Raised with null event args after a successful skip or mark. It is not raised when an
        /// operation throws, when a notification fails, or when the wrong-status check stops a
        /// mark.
        /// </summary>
        public event EventHandler Resolved;

        public override string Title => Item?.Product.Title;

        /// <summary>
        /// MarkAsAsync replaces this with a fresh copy fetched by barcode, so any reference held
        /// elsewhere to the previous Item no longer tracks this entry.
        /// </summary>
        public Item Item { get; private set; }
        /// <summary>
        /// Null when the item-only constructor is used; that null check picks which menu
        /// MarkCommand shows and which steps MarkAsAsync applies.
        /// </summary>
        public OrderItem OrderItem { get; }

        public bool IsExpanded
        {
            get => _IsExpanded;
            set => SetProperty(ref _IsExpanded, value);
        }

        public bool PurgingActiveUnsold
        {
            get => _PurgingActiveUnsold;
            set => SetProperty(ref _PurgingActiveUnsold, value);
        }

        public ImageSource ImageSource
        {
            get => _ImageSource;
            private set => SetProperty(ref _ImageSource, value);
        }

        public AsyncCommand ExpandCommand { get; }
        public AsyncCommand SkipCommand { get; }
        public AsyncCommand CameraScanCommand { get; }
        public AsyncCommand MarkCommand { get; }

        public async Task LoadAsync()
        {
            using (new BusyHold(this))
            {
                // The image is loaded at most once. Any non-null ImageSource, including the
                // no-image icon, ends the call here, while a failed download resets it to null so
                // a later call tries again.
                if (ImageSource is not null)
                {
                    return;
                }

                // The missing navigation property is reported and the load stops there, leaving
                // the image blank.
                if (Item.Product.Images.HasValue is not true)
                {
                    Exception exception = new("Images navigation property was not set for pick list item.");
                    // The attached properties identify the affected records; OrderItemID is null
                    // for item-only entries.
                    Crashes.TrackError(exception, new Dictionary<string, string>
                    {
                        { "ProductID", Item.Product.ProductID.ToString() },
                        { "ItemID", Item.ItemID.ToString() },
                        { "OrderItemID", OrderItem?.OrderItemID.ToString() },
                    });
                    return;
                }

                // Only the first image is used; an empty list falls through to the bundled
                // placeholder icon.
                ProductImage image = Item.Product.Images.Value.FirstOrDefault();
                if (image != null)
                {
                    using (new BusyHold(this))
                    {
                        try
                        {
                            byte[] imageData;
                            // Without a URL, the path is built from the S3 prefix setting, the
                            // client user name lowercased and trimmed, a slash, and the file name.
                            // For example, prefix P, user " Shop1 " and file a.jpg give P +
                            // "shop1/a.jpg".
                            if (string.IsNullOrEmpty(image.ImageUrl))
                            {
                                imageData = await Biz.Common.HttpClientHelper.Current.GetByteArrayAsync(settings.AmazonS3Prefix + auctionServiceClient.Neatoken.ClientUserName.ToLower().Trim() + '/' + image.FileName);
                            }
                            else
                            {
                                imageData = await Biz.Common.HttpClientHelper.Current.GetByteArrayAsync(image.ThumbnailOrImageUrl);
                            }

                            // The factory wraps the downloaded bytes in a new MemoryStream on
                            // every invocation, so no stream instance is shared between reads.
                            ImageSource = ImageSource.FromStream(() => new MemoryStream(imageData));
                        }
                        catch (Exception exc)
                        {
                            Logger.LogException(exc);
                            // Clearing the image instead of showing the placeholder keeps the
                            // early-return guard open, so the next expand retries the download.
                            ImageSource = null;
                        }
                    }
                }
                else
                {
                    ImageSource = ImageSource.FromFile("icon_no_image.png");
                }
            }
        }

        private async Task ExpandCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                // Collapsing also calls LoadAsync, which returns at once when an image is already
                // set.
                IsExpanded = !IsExpanded;
                await LoadAsync();
            }
        }

        private async Task SkipCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                try
                {
                    // The local flag is cleared before the server call, so it stays false even if
                    // the unlock throws. Resolved fires only after the unlock succeeds.
                    Item.IsLockedForPicking = false;

                    await auctionServiceClient.UnlockItemsForPickingByIDAsync(new List<int>() { Item.ItemID });

                    Resolved?.Invoke(this, null);
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    await presentationService.ShowAlertAsync(exc);
                }
            }
        }

        private async Task CameraScanCommandExecuteAsync()
        {
            using (new BusyHold(this))
            {
                // The scanner gets AuctionItemBarcode.IsValid as its filter; if the returned text
                // does not parse, the command ends without any feedback.
                if (AuctionItemBarcode.TryParse(await presentationService.NavigateToCameraBarcodeScannerAsync(AuctionItemBarcode.IsValid), out AuctionItemBarcode scannedBarcode))
                {
                    // Only a barcode equal to this entry's Item.Barcode proceeds; any other scan
                    // plays the invalid sound, shows a blocking message, and changes nothing.
                    if (scannedBarcode == Item.Barcode)
                    {
                        await ScanBarcodeAsync(scannedBarcode);
                    }
                    else
                    {
                        soundPlayer.PlaySound(Properties.Resources.InvalidBarcode);
                        await ShowScanBlockingMessageAsync(
                            title: "Wrong Item",
                            message: $"The barcode {scannedBarcode.Value} does not match the selected item.");
                    }
                }
            }
        }

        private async Task MarkCommandExecuteAsync()
        {
            if (OrderItem == null)
            {
                // Any result not matched below, including Cancel, leaves the item untouched.
                string[] secondaryButtons = PurgingActiveUnsold ? new string[] { "Action Required", "Inactive", "Purge Item" } : new string[] { "Action Required", "Inactive" };

                string result = await presentationService.ShowActionSheetAsync("Mark as", "Cancel", null, secondaryButtons);

                if (result == "Action Required")
                {
                    // The delegate's path is shown in friendly form, and an empty conversion
                    // becomes "[Unshelved]" so the sheet still has a labelled choice.
                    string destination = ((string)new WarehousePathToFriendlyConverter().Convert(getDestinationWarehouseLocation.Invoke(), null, null, null));
                    if (string.IsNullOrEmpty(destination))
                    {
                        destination = "[Unshelved]";
                    }

                    result = await presentationService.ShowActionSheetAsync("Where to put the item?", "Cancel", null, new string[] { Item.WarehouseLocationFriendly, destination });

                    // The destination is tested first. If it reads the same as the current
                    // friendly location, for example both "A-1", this branch wins and the item is
                    // also moved.
                    if (result == destination)
                    {
                        await MarkAsAsync(MarkAsStep.MarkActiveUnsoldActionRequired, MarkAsStep.ChangeWarehouseLocation);
                    }
                    else if (result == Item.WarehouseLocationFriendly)
                    {
                        await MarkAsAsync(MarkAsStep.MarkActiveUnsoldActionRequired);
                    }
                }
                else if (result == "Inactive")
                {
                    // Runs the full ScanBarcodeAsync step set; without an order, only
                    // ChangeWarehouseLocation and MarkInactive take effect.
                    await ScanBarcodeAsync(Item.Barcode);
                }
                else if (result == "Purge Item")
                {
                    // Without an order these are the same effective steps as "Inactive", because
                    // MarkBeingPickedOrAwaitingPickup is acted on only when OrderItem is set.
                    await MarkAsAsync(MarkAsStep.ChangeWarehouseLocation, MarkAsStep.MarkInactive);
                }
            }
            else
            {
                bool isGoodwillFindsOrder = OrderItem.Order.Value.AuctionType == AuctionTypes.GoodwillFinds;

                // The first button reads "Being Picked" only for the "Standard" fulfillment level;
                // any other level shows "Awaiting Pickup".
                string[] secondaryButtons    = new string[] { OrderItem.Order.Value.FulfillmentLevel == "Standard" ? "Being Picked" : "Awaiting Pickup", "Missing" };
                string result = await presentationService.ShowActionSheetAsync("Mark as", "Cancel", null, secondaryButtons);
                if (result == "Being Picked" || result == "Awaiting Pickup")
                {
                    // Only "Being Picked" on a GoodwillFinds order sends a notification; "Awaiting
                    // Pickup" goes straight to ScanBarcodeAsync.
                    if (result == "Being Picked" && isGoodwillFindsOrder)
                    {
                        using (new BusyHold(this))
                        {
                            // The order is reloaded so sibling statuses are current rather than
                            // the ones cached in OrderItem.Order. These calls sit outside any
                            // catch in this method, so their exceptions propagate out of the
                            // command.
                            Order order = await auctionServiceClient.GetOrderAsync(OrderItem.Order.Value.OrderID);
                            if (order == null)
                            {
                                await presentationService.ShowAlertAsync($"Unable to load order {OrderItem.Order.Value.OrderID}. If this error persists, please contact Belrifen support!");
                                return;
                            }

                            // If every line is still pending, this is the first pick and the
                            // fulfillment order moves to InProgress. A single-item pending order
                            // always lands here, as does an order with an empty item list.
                            if (order.Items.All(oi => (oi.Status == OrderItemStatus.Pending)))
                            {
                                if (!await auctionServiceClient.UpdateGoodwillFindsFO(FulfillmentOrderStatus.InProgress, OrderItem.Order.Value.ExternalOrderID))
                                {
                                    await presentationService.ShowAlertAsync("Unable to notify GoodwillFinds picking has begun for this Order. If this error persists, please contact Belrifen support!");
                                    return;
                                }
                            } 
                            else if (OrderItem.Status == OrderItemStatus.Pending)
                            {
                                // Otherwise a pending item is the last to pick when every other
                                // line, matched by ItemID, is Picked or later, and then the order
                                // is reported Completed. Example: siblings Picked and Paid give
                                // Completed, while a sibling still Pending sends nothing.
                                List<OrderItem> filteredOrder = order.Items.Where(oi => oi.ItemID != OrderItem.ItemID).ToList();

                                List<OrderItemStatus> postPickingStatus = new List<OrderItemStatus>() { OrderItemStatus.Picked, OrderItemStatus.AwaitingPayment, OrderItemStatus.Paid, OrderItemStatus.Fulfilled};
                                if (filteredOrder.All(oi => postPickingStatus.Contains(oi.Status)))
                                {
                                    if (!await auctionServiceClient.UpdateGoodwillFindsFO(FulfillmentOrderStatus.Completed, OrderItem.Order.Value.ExternalOrderID))
                                    {
                                        await presentationService.ShowAlertAsync("Unable to notify GoodwillFinds picking has been completed for this Order. The item was not marked as Being Picked. If this error persists, please contact Belrifen support!");
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // Reached when no notification was needed or the notification succeeded.
                    await ScanBarcodeAsync(Item.Barcode);
                }
                else if (result == "Missing")
                {
                    // For GoodwillFinds orders the item is first cancelled externally, and if that
                    // call fails the local Missing mark is skipped.
                    if (isGoodwillFindsOrder)
                    {
                        using (new BusyHold(this))
                        {
                            Order order = await auctionServiceClient.GetOrderAsync(OrderItem.Order.Value.OrderID);
                            if (order == null)
                            {
                                await presentationService.ShowAlertAsync($"Unable to load order {OrderItem.Order.Value.OrderID}. If this error persists, please contact Belrifen support!");
                                return;
                            }

                            // The product code is the external listing ID of the reloaded line for
                            // this item; the null-conditional yields null when no line matches.
                            string externalListingID = order.Items.Where(oi => oi.ItemID == Item.ItemID).FirstOrDefault()?.Listing.Value.ExternalListingID;

                            // One unit is cancelled, with the out-of-stock reason, against the
                            // external fulfillment order ID.
                            GWFCancelOrderItemPayload payload = new GWFCancelOrderItemPayload
                            {
                                quantity = 1,
                                reason = FulfillmentOrderCancellationReasons.Unfulfilled_Item_Out_Of_Stock.DisplayName(),
                                fulfillmentOrderID = order.ExternalOrderID,
                                productCode = externalListingID,
                            };

                            if (!await auctionServiceClient.CancelGoodwillFindsOrderItem(payload))
                            {
                                await presentationService.ShowAlertAsync("Unable to notify GoodwillFinds picking has begun for this Order. If this error persists, please contact Belrifen support!");
                                return;
                            }
                        }
                    }

                    // Runs for both order types; MarkAsAsync then reloads the order again and
                    // cancels the line locally.
                    await MarkAsAsync(MarkAsStep.MarkErroredMissing);
                }
            }
        }

        public async Task ScanBarcodeAsync(AuctionItemBarcode barcode)
        {
            // All three steps are requested: MarkAsAsync applies MarkInactive only without an
            // order and MarkBeingPickedOrAwaitingPickup only with one, so a single call serves
            // both kinds of entry.
            await MarkAsAsync(MarkAsStep.ChangeWarehouseLocation, MarkAsStep.MarkInactive, MarkAsStep.MarkBeingPickedOrAwaitingPickup);
        }

        /// <summary>
        /// Fetches the item, edits it, saves the product, updates the order line if there is one,
        /// and finally raises Resolved. The order of steps in the array does not matter, because
        /// each step is tested with Contains, and duplicates are harmless.
        /// </summary>
        private async Task MarkAsAsync(params MarkAsStep[] steps)
        {
            using (new BusyHold(this))
            {
                try
                {
                    // Reloading discards local edits on the previous Item and bases the save on
                    // the current server state.
                    Item = await auctionServiceClient.GetItemAsync(Item.Barcode);
                    Item.IsLockedForPicking = false;

                    if (steps.Contains(MarkAsStep.ChangeWarehouseLocation))
                    {
                        // The destination is read at save time; an empty value still overwrites
                        // the location but switches off UpdateLoactionHistoryIfAltered.
                        Item.WarehouseLocation = getDestinationWarehouseLocation.Invoke();
                        if (string.IsNullOrEmpty(Item.WarehouseLocation))
                        {
                            Item.UpdateLoactionHistoryIfAltered = false;
                        }
                    }

                    if (OrderItem == null)
                    {
                        // ActionRequired wins over MarkInactive when both are requested, because
                        // the two are joined by else-if.
                        if (steps.Contains(MarkAsStep.MarkActiveUnsoldActionRequired))
                        {
                            Item.Product.ActiveUnsoldSubStatus = ProductActiveUnsoldSubStatus.ActionRequired;
                        }
                        else if (steps.Contains(MarkAsStep.MarkInactive))
                        {
                            // The decrement happens before the status check. On the wrong-status
                            // return the product is never saved, so the decrement is lost with the
                            // fetched copy.
                            --Item.Product.Quantity;

                            // If another user moved the product out of Active, the user is told to
                            // leave the item on the shelf. The return skips the save and Resolved.
                            if (Item.Product.Status != ProductStatus.Active)
                            {
                                soundPlayer.PlaySound(Properties.Resources.InvalidBarcode);
                                await ShowScanBlockingMessageAsync(
                                    title: "Wrong Status",
                                    message: "Do not remove this item from the shelf. This item is no longer in status Active Unsold because another user changed its status.");
                                return;
                            }

                            // The product becomes Inactive when exactly one of its items is
                            // active. Example: two active items give a count of 2, so the product
                            // stays Active; one active item gives 1 and flips it.
                            if (Item.Product.Items.Value.Count(i => (i.Status == ItemStatus.Active)) == 1)
                            {
                                Item.Product.Status = ProductStatus.Inactive;
                            }

                            Item.Status = ItemStatus.Picked;
                        }
                    }

                    // The product is saved before any order call, so if the order update then
                    // fails, the product changes remain saved.
                    await auctionServiceClient.UpdateProductAsync(Item.Product, false, false);

                    if (OrderItem != null)
                    {
                        if (steps.Contains(MarkAsStep.MarkBeingPickedOrAwaitingPickup))
                        {
                            // Pickup orders become awaiting pickup, and every other fulfillment
                            // level is marked being picked.
                            if (OrderItem.Order.Value.FulfillmentLevel == "Pickup")
                            {
                                await auctionServiceClient.MarkOrderItemAsAwaitingPickupAsync(OrderItem.OrderItemID);
                            }
                            else
                            {
                                await auctionServiceClient.MarkOrderItemAsBeingPickedAsync(OrderItem.OrderItemID);
                            }
                        }
                        else if (steps.Contains(MarkAsStep.MarkErroredMissing))
                        {
                            Order order = await auctionServiceClient.GetOrderAsync(OrderItem.OrderID);
                            // The line is found in a freshly fetched order by OrderItemID; First
                            // throws if the line is gone, and the catch below turns that into an
                            // alert.
                            OrderItem orderItem = order.Items.First(oi => oi.OrderItemID == OrderItem.OrderItemID);
                            orderItem.Status = OrderItemStatus.Cancelled;
                            orderItem.ErrorSubStatus = OrderItemErrorSubStatus.OutOfStock;

                            await auctionServiceClient.UpdateOrderAsync(order);
                        }
                    }

                    // Reached only when every requested step finished without an exception.
                    Resolved?.Invoke(this, null);
                }
                catch (Exception exc)
                {
                    // After logging and alerting, Resolved is not raised, so subscribers see no
                    // resolution for this entry.
                    Logger.LogException(exc);
                    await presentationService.ShowAlertAsync(exc);
                }
            }
        }

        /// <summary>
        /// Steps passed to MarkAsAsync. Their presence decides which edits run, and some steps are
        /// ignored depending on whether OrderItem is set.
        /// </summary>
        private enum MarkAsStep
        {
            ChangeWarehouseLocation,
            MarkInactive,
            MarkActiveUnsoldActionRequired,
            MarkBeingPickedOrAwaitingPickup,
            MarkErroredMissing,
        }
    }
}
