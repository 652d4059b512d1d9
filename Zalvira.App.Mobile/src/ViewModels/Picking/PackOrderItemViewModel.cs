/*
 * View model for one order item on a packing screen. It shows either a pack button or a packed
 * message depending on the item's status. Tapping the item toggles its selection, unless the item
 * is marked non-selectable. Packing reloads the item's order from the auction service, marks the
 * item ShippingLabelCreated and saves the whole order. The PackingItem flag gates the pack
 * command's can-execute while a pack runs, and the finally block writes a scan log entry with any
 * exception text attached.
 */
using Zalvira.App.Mobile.Logging;
using Zalvira.App.Mobile.Views;
using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common;
using MivoTec.Common.Enumerators;
using Plugin.SimpleAudioPlayer;
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels.Picking
{
    public class PackOrderItemViewModel : ViewModelBase
    {
        private readonly IPresentationService presentationService;
        private readonly ISoundPlayer soundPlayer;
        private readonly IScanLog scanLog;
        /// <summary>
        /// The pack button is shown only for PendingShipment items when autoPackMultiItems is
        /// false. The packed message is shown only for items already at ShippingLabelCreated. For
        /// example, a PendingShipment item with autoPackMultiItems true shows neither.
        /// </summary>
        public PackOrderItemViewModel(OrderItem oi, IPresentationService presentationService, IAuctionServiceClient auctionServiceClient, ISoundPlayer soundPlayer, IScanLog scanLog, bool autoPackMultiItems)
        {
            this.PackOrderItem = oi ?? throw new ArgumentNullException(nameof(oi));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.soundPlayer = soundPlayer ?? throw new ArgumentNullException(nameof(soundPlayer));
            this.scanLog = scanLog ?? throw new ArgumentNullException(nameof(scanLog));

            // The can-execute delegate reads PackingItem, so the command reports it cannot run
            // while a pack is in progress.
            this.PackItemCommand = new AsyncCommand(() => this.PackOrderItemCommandExecute(auctionServiceClient), () => !this.PackingItem);
            this.ToggleSelectionCommand = new AsyncCommand(this.ToggleSelectionCommandExecuteAsync);
            this.PackOrderItemVisible = !autoPackMultiItems && oi.Status == Zalvira.WCF.Auction.Biz.OrderItemStatus.PendingShipment;
            this.PackedMessageVisible = oi.Status == Zalvira.WCF.Auction.Biz.OrderItemStatus.ShippingLabelCreated;
        }

        public Zalvira.WCF.Auction.Biz.OrderItem PackOrderItem { get; }
        public AsyncCommand PackItemCommand { get; }

        bool _AutoPackMultiItems;
        public bool AutoPackMultiItems
        {
            get => this._AutoPackMultiItems;
            private set => this.SetProperty(ref this._AutoPackMultiItems, value);
        }

        bool _IsSelected;
        public bool IsSelected
        {
            get => this._IsSelected;
            private set => this.SetProperty(ref this._IsSelected, value);
        }

        /// <summary>
        /// Starts true, so items can be selected until a caller sets this to false.
        /// </summary>
        bool _IsSelectable = true;
        public bool IsSelectable
        {
            get => this._IsSelectable;
            set => this.SetProperty(ref this._IsSelectable, value);
        }

        /// <summary>
        /// Text shown in the alert when the user taps an item that is not selectable.
        /// </summary>
        string _SelectableReason;
        public string SelectableReason
        {
            get => this._SelectableReason;
            set => this.SetProperty(ref this._SelectableReason, value);
        }

        bool _PackedMessageVisible;
        public bool PackedMessageVisible
        {
            get => this._PackedMessageVisible;
            set => this.SetProperty(ref this._PackedMessageVisible, value);
        }

        bool _PackOrderItemVisible;
        public bool PackOrderItemVisible
        {
            get => this._PackOrderItemVisible;
            private set => this.SetProperty(ref this._PackOrderItemVisible, value);
        }

        public AsyncCommand ToggleSelectionCommand { get; }

        private async Task ToggleSelectionCommandExecuteAsync()
        {
            if (this.IsSelectable)
            {
                this.IsSelected = !this.IsSelected;

                // Haptic feedback fires only when the item becomes selected, not when it is
                // deselected, and only once the app has finished initializing.
                if (this.IsSelected && App.IsInitialized)
                {
                    Xamarin.Essentials.HapticFeedback.Perform(Xamarin.Essentials.HapticFeedbackType.Click);
                }
            }
            else
            {
                if (App.IsInitialized)
                {
                    // Vibrates for 300 milliseconds, then the alert below tells the user why the
                    // item cannot be selected.
                    Xamarin.Essentials.Vibration.Vibrate(300);
                }

                await this.presentationService.ShowAlertAsync(this.SelectableReason);
            }
        }

        /// <summary>
        /// Set at the start of a pack and cleared in the finally block, whether the pack succeeds
        /// or fails.
        /// </summary>
        bool PackingItem;
        private async Task PackOrderItemCommandExecute(IAuctionServiceClient auctionServiceClient)
        {
            this.PackingItem = true;
            // Built before the try block so the catch and finally blocks can both use it. Barcode
            // is null when Item.Value is null.
            var scanLogEntry = new SqliteScanLogEntry()
            {
                Barcode = this.PackOrderItem.Item.Value?.Barcode.Value,
                Context = "Packing",
                Username = auctionServiceClient.Username,
            };
            try
            {
                if (this.PackOrderItem != null)
                {
                    var order = await auctionServiceClient.GetOrderByItemIDAsync(this.PackOrderItem.Item.Value?.Barcode, true);

                    // Matches by OrderItemID. If no item matches, nothing is changed or saved, but
                    // the scan log entry is still written.
                    var orderItem = order.Items.Where(i => i.OrderItemID == this.PackOrderItem.OrderItemID).FirstOrDefault();

                    if (orderItem != null)
                    {
                        orderItem.ShippedBy = auctionServiceClient.Username;
                        orderItem.Status = Zalvira.WCF.Auction.Biz.OrderItemStatus.ShippingLabelCreated;

                        // This check runs after the current item has been marked. For example, in
                        // a two-item order whose other item is already ShippingLabelCreated, the
                        // order gets PackedBy and the alert is shown.
                        if (order.Items.All(i => i.Status == Zalvira.WCF.Auction.Biz.OrderItemStatus.ShippingLabelCreated))
                        {
                            order.PackedBy = auctionServiceClient.Username;
                            await presentationService.ShowAlertAsync($"All order items for order {order.OrderID} are now marked as packed!");
                        }

                        orderItem.ShippedBy = auctionServiceClient.Username;
                        orderItem.Status = Zalvira.WCF.Auction.Biz.OrderItemStatus.ShippingLabelCreated;

                        // Saves the whole order, including PackedBy when it was set. The
                        // visibility flags below change only after this call succeeds; if it
                        // throws, control goes to the catch block.
                        await auctionServiceClient.UpdateOrderAsync(order);

                        this.PackedMessageVisible = true;
                        this.PackOrderItemVisible = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Plays the invalid-barcode sound, logs the exception and shows a blocking error
                // message. It then records the message and stack trace on the scan log entry.
                this.soundPlayer.PlaySound(Zalvira.App.Mobile.Properties.Resources.InvalidBarcode);
                Zalvira.App.Mobile.Logger.LogException(ex, null);
                _ = await this.ShowScanBlockingMessageAsync("Error", ex.Message);
                scanLogEntry.Message = $"Exception: {ex.Message} {ex.StackTrace}";
            }
            finally
            {
                // Clears the flag before awaiting the log insert, so packing can be retried even
                // if the log write is slow.
                this.PackingItem = false;
                await this.scanLog.InsertLogAsync(scanLogEntry);
            }
        }
    }
}
