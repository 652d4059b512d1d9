/*
 * Backs the detail view of one auction item. It loads who shelved the item and when from the
 * item's activity log, and exposes three commands that change the item and save it through the
 * auction service client. The two status commands edit the shared Item and its product in place,
 * call UpdateProductAsync, then suggest a parent refresh. The container command instead edits a
 * freshly fetched copy of the item and saves it with UpdateItemAsync. The read-only flag is only
 * stored and exposed here.
 */
using System;
using System.Threading.Tasks;
using Zalvira.Biz.Barcodes;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;

namespace Zalvira.UI.Auction.ViewModels.TrackableDetails
{
    public class ItemDetailsViewModel : ViewModel
    {
        private readonly IAuctionServiceClient auctionServiceClient;
        private readonly IPresentation presentation;

        /// <summary>
        /// All three dependencies are required, and a null throws ArgumentNullException before any
        /// command is built. The commands are created whatever readOnly is.
        /// </summary>
        public ItemDetailsViewModel(Item item, IAuctionServiceClient auctionServiceClient, IPresentation presentation, bool readOnly)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
            this.presentation = presentation ?? throw new ArgumentNullException(nameof(presentation));
            ReadOnly = readOnly;

            SetStatusActiveCommand = new AsyncCommand(SetStatusActiveCommandExecuteAsync);
            SetStatusInactiveCommand = new AsyncCommand(SetStatusInactiveCommandExecuteAsync);
            SetParentContainerIDCommand = new AsyncCommand(SetParentContainerIDCommandExecuteAsync);
        }

        public bool ReadOnly { get; }

        public Item Item { get; }

        private string _ItemShelvedBy;
        public string ItemShelvedBy
        {
            get { return _ItemShelvedBy; }
            private set { SetProperty(ref _ItemShelvedBy, value); }
        }

        private DateTime? _ItemShelvedDate;
        public DateTime? ItemShelvedDate
        {
            get { return _ItemShelvedDate; }
            private set { SetProperty(ref _ItemShelvedDate, value); }
        }

        public AsyncCommand SetStatusActiveCommand { get; }

        public AsyncCommand SetStatusInactiveCommand { get; }

        public AsyncCommand SetParentContainerIDCommand { get; }

        /// <summary>
        /// Both values come from the ItemToShelf entry of the log. When Find yields null, the
        /// null-conditional access leaves both properties null instead of throwing.
        /// </summary>
        protected override async Task OnLoadDataAsync()
        {
            var activityLog = await auctionServiceClient.GetActivityLogAsync(Item);
            ItemShelvedBy = activityLog.Find(UserActivityItem.Actions.ItemToShelf)?.Username;
            ItemShelvedDate = activityLog.Find(UserActivityItem.Actions.ItemToShelf)?.ActionDate;
        }

        private async Task SetStatusActiveCommandExecuteAsync()
        {
            // Activating adds one to the product's quantity. An item that is already active is
            // left as it is.
            if (Item.Status == ItemStatus.Active)
            {
                return;
            }

            Item.Status = ItemStatus.Active;
            Item.Product.Quantity++;

            // Only an Unsold product moves to ActiveUnsold with sub-status FirstActive. For
            // example, an Unsold product at quantity 2 becomes ActiveUnsold at quantity 3, while a
            // product in any other status keeps its status.
            if (Item.Product.Status == ProductStatus.Unsold)
            {
                Item.Product.Status = ProductStatus.ActiveUnsold;
                Item.Product.ActiveUnsoldSubStatus = ProductActiveUnsoldSubStatus.FirstActive;
            }

            // The item and product are changed in memory before this call, so if the save fails
            // they stay changed locally.
            await auctionServiceClient.UpdateProductAsync(Item);
            await SuggestParentRefreshAsync();
        }

        private async Task SetStatusInactiveCommandExecuteAsync()
        {
            if (Item.Status == ItemStatus.Removed)
            {
                return;
            }

            // Unlike activation, removal leaves the product's status untouched.
            Item.Status = ItemStatus.Removed;
            // Removing subtracts one; an item that is already removed is left as it is.
            Item.Product.Quantity--;

            await auctionServiceClient.UpdateProductAsync(Item);
            await SuggestParentRefreshAsync();
        }

        private async Task SetParentContainerIDCommandExecuteAsync()
        {
            // The prompt is prefilled with the current parent's barcode value, or null when there
            // is no parent.
            var newContainerID = presentation.ShowTextboxPrompt(
                "Set Parent Container ID",
                "Enter a container ID or barcode to set as this item's parent container.",
                Item.ParentContainer?.Barcode.Value);

            // A cancelled prompt gives null and leaves the item unchanged.
            if (newContainerID == null)
                return;

            // This fetched copy, not the bound Item, is the one edited and saved, so this command
            // does not change the Item object itself.
            var item = await auctionServiceClient.GetItemAsync(Item.Barcode);

            // An empty answer clears the parent container.
            if (string.IsNullOrEmpty(newContainerID))
            {
                item.ParentContainer = null;
            }
            else if (AuctionContainerBarcode.TryParse(newContainerID, out var barcode))
            {
                // Barcode parsing is tried first, so text that parses as a container barcode never
                // reaches the plain integer branch.
                item.ParentContainer = await auctionServiceClient.GetContainerAsync(barcode, false);
            }
            else if (int.TryParse(newContainerID, out var id))
            {
                // A bare number that is not a barcode is taken as a container ID and wrapped in a
                // barcode before lookup. For example, "42" becomes new
                // AuctionContainerBarcode(42).
                item.ParentContainer = await auctionServiceClient.GetContainerAsync(new AuctionContainerBarcode(id), false);
            }
            else
            {
                await presentation.ShowAlertAsync($"The string \"{newContainerID}\" is not a valid container ID or barcode.");
            }

            await auctionServiceClient.UpdateItemAsync(item);
            await SuggestParentRefreshAsync();
        }
    }
}
