/*
 * Drives a dialog that moves an order to a chosen status. The caller picks a Mode, which controls
 * which option panels are visible and enables SaveCommand. SaveCommandExecute then issues the
 * service calls for that mode, using either the order-wide or the single-item variant. For orders
 * of one auction type it also makes a fulfillment-order status call, and a failure of that call
 * stops the save. A successful save closes the dialog with false, while cancelling or any
 * exception closes it with true.
 */
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common;
using MivoTec.Common.Auction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Zalvira.UI.Auction.ViewModels.Orders
{
	public partial class OrderMarkAsViewModel : DialogViewModel
	{
		#region Fields

		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly IPresentation presentation;

		private OrderMarkAsViewModelMode? _Mode;
		private KeyValueOption<int> _SelectedShippingOption;
		private FulfillmentLevels _SelectedFulfillmentLevel;
		private decimal _FinalPostage;
		private DateTime? _ShippingDate;
		private string _TrackingNumber;
		private string _ShippingMethod;
		/// <summary>
		/// Starts true. It only reaches the service in the Shipped modes, and saving forces it back
		/// to true for the auction type checked at the top of the save.
		/// </summary>
		private bool _NotifyMarket = true;

		/// <summary>
		/// Both default to true, so Paid and BeingPicked act on the whole order unless
		/// UpdateAllOrderItems is cleared. UpdatePaymentDate is only passed on the whole-order Paid
		/// call.
		/// </summary>
		private bool _UpdateAllOrderItems = true;
		private bool _UpdatePaymentDate = true;

		#endregion
		#region Properties - Dialog

        public override string DialogTitle
        {
            get { return "Order Mark As"; }
        }

        #endregion
        #region Properties

        public Order OriginalOrder { get; }
        public List<OrderItemViewModel> Items { get; }
        public OrderItemViewModel SelectedItem { get; set; }

        public OrderMarkAsViewModelMode? Mode
        {
            get { return _Mode; }
            // The four visibility properties below have no backing fields and are derived from
            // Mode, so each change to Mode raises their notifications explicitly. A new derived
            // property needs its own line here.
            set
            {
                SetProperty(ref _Mode, value);
                NotifyPropertyChanged(nameof(ShippingOptionsVisible));
                NotifyPropertyChanged(nameof(MarkAsPaidUpdateAllItemsVisible));
                NotifyPropertyChanged(nameof(MarkAsBeingPickedUpdateAllItemsVisible));
                NotifyPropertyChanged(nameof(MarkAsRefundedUpdateVisible));
            }
        }

        public bool ShippingOptionsVisible
        {
            get
            {
                if (!Mode.HasValue) { return false; }
                if (Mode.Value == OrderMarkAsViewModelMode.Shipped || Mode.Value == OrderMarkAsViewModelMode.ShippedWithNotify) { return true; }
                return false;
            }
        }

        public bool MarkAsPaidUpdateAllItemsVisible
        {
            get
            {
                if (!Mode.HasValue) { return false; }
                if (Mode.Value == OrderMarkAsViewModelMode.Paid) { return true; }
                return false;
            }
        }

        public bool MarkAsBeingPickedUpdateAllItemsVisible
        {
            get
            {
                if (!Mode.HasValue) { return false; }
                if (Mode.Value == OrderMarkAsViewModelMode.BeingPicked) { return true; }
                return false;
            }
        }

        public bool MarkAsRefundedUpdateVisible
        {
            get
            {
                if (!Mode.HasValue) { return false; }
                // This needs both a refund mode and an existing RefundDate on the order, so for an
                // order that was never refunded it stays false even in a refund mode.
                if ((Mode.Value == OrderMarkAsViewModelMode.Refunded || Mode.Value == OrderMarkAsViewModelMode.RefundedWithNotify) && this.OriginalOrder.RefundDate.HasValue) { return true; }
                return false;
            }
        }

        //notify market

        public bool NotifyMarket
        {
            get { return _NotifyMarket; }
            set { SetProperty<bool>(ref _NotifyMarket, value); }
        }

        //update all order items

        public bool UpdateAllOrderItems
        {
            get { return _UpdateAllOrderItems; }
            set { SetProperty<bool>(ref _UpdateAllOrderItems, value); }
        }

        //update payment date

        public bool UpdatePaymentDate
        {
            get { return _UpdatePaymentDate; }
            set { SetProperty<bool>(ref _UpdatePaymentDate, value); }
        }

        /// <summary>
        /// Holds one entry per OrderMarkAsViewModelMode value, computed once in the constructor and
        /// not recomputed afterwards.
        /// </summary>
        public IReadOnlyDictionary<OrderMarkAsViewModelMode, bool> IsModeEnabledDictionary { get; }

        public KeyValueOption<int> SelectedShippingOption
        {
            get => this._SelectedShippingOption;
            set => this.SetProperty<KeyValueOption<int>>(ref this._SelectedShippingOption, value, nameof(SelectedShippingOption));
        }

        public IReadOnlyList<KeyValueOption<int>> ShippingOptions { get; }

        public IReadOnlyList<FulfillmentLevels> FulfillmentLevels { get; }

        public FulfillmentLevels SelectedFulfillmentLevel
        {
            get => this._SelectedFulfillmentLevel;
            set => this.SetProperty<FulfillmentLevels>(ref this._SelectedFulfillmentLevel, value, nameof(SelectedFulfillmentLevel));
        }

        public decimal FinalPostage
        {
            get => this._FinalPostage;
            set => this.SetProperty<decimal>(ref this._FinalPostage, value, nameof(FinalPostage));
        }

        public DateTime? ShippingDate
        {
            get => this._ShippingDate;
            set => this.SetProperty<DateTime?>(ref this._ShippingDate, value, nameof(ShippingDate));
        }

        public string TrackingNumber
        {
            get => this._TrackingNumber;
            set => this.SetProperty<string>(ref this._TrackingNumber, value, nameof(TrackingNumber));
        }

        public string ShippingMethod
        {
            get { return _ShippingMethod; }
            set { SetProperty(ref _ShippingMethod, value); }
        }

        #endregion Properties
        #region Commands

        public AsyncCommand SaveCommand { get; }

        public ICommand CancelCommand { get; }

        #endregion Commands
        #region Constructors

        public OrderMarkAsViewModel(
            Order order,
            IAuctionServiceClient auctionServiceClient,
            IPresentation presentation,
            int? selectedItemID)
        {
            if (order == null) { throw new ArgumentNullException(nameof(order)); }

            this.OriginalOrder = order;
            // Wraps every order item in its own view model. The per-item Cancel, RefundAmount,
            // RefundReason and restock values read by the cancel and refund saves live on these
            // instances.
            this.Items = order.Items.Select(i => new OrderItemViewModel(i)).ToList();

            if (selectedItemID.HasValue)
            {
                // First throws InvalidOperationException when no item has the given ID.
                // SelectedItem is a separate OrderItemViewModel, not one of the instances in
                // Items.
                var item = order.Items.Where(i => i.ItemID == selectedItemID).First();
                SelectedItem = new OrderItemViewModel(item);
            }

            this.auctionServiceClient = auctionServiceClient;
            this.presentation = presentation;

            // Shipping options and fulfillment levels come from OptionsProvider by the order's
            // auction type. They must be set before the selections below look them up.
            this.ShippingOptions = OptionsProvider.GetShippingOptions(order.AuctionType);
            this.FulfillmentLevels = OptionsProvider.GetFulfillmentLevels(order.AuctionType);

            IsModeEnabledDictionary = EnumEx.GetValues<OrderMarkAsViewModelMode>().ToDictionary(m => m, m => IsModeEnabled(m));

            // These selections start from the order's stored values. SelectedShippingOption is
            // null when no option key equals order.Shipper. SelectedFulfillmentLevel takes the
            // type's default when no DisplayName equals order.FulfillmentLevel.
            SelectedShippingOption = ShippingOptions.FirstOrDefault(so => so.Key == order.Shipper);
            SelectedFulfillmentLevel = FulfillmentLevels.FirstOrDefault(i => i.DisplayName() == order.FulfillmentLevel);
            ShippingDate = order.ShippedDate;
            TrackingNumber = order.TrackingNumber;
            FinalPostage = order.ShippingActual;

            // Save can execute only when a Mode is chosen, which is why SaveCommandExecute reads
            // Mode.Value without checking it.
            this.SaveCommand = new AsyncCommand(SaveCommandExecute, () => Mode.HasValue);
            this.CancelCommand = new RelayCommand(CancelCommandExecute);
        }

        #endregion

        /// <summary>
        /// Returns true for an empty source; otherwise it is true only if every distinct element is
        /// in allowed. Example: source A, A, B with allowed A gives distinct A, B, which map to
        /// true, false, and the AND of those is false.
        /// </summary>
        private static bool Check<T>(IEnumerable<T> source, params T[] allowed) =>
            source.Count() == 0
            ? true
            : source.Distinct().Select(i => allowed.Contains(i)).Aggregate((a, b) => a & b);

        private async Task SaveCommandExecute()
        {
            try
            {
                // NotifyMarket is forced true for GoodwillFinds orders. Otherwise the checkbox
                // value is kept.
                var isGoodwillFindsOrder = this.OriginalOrder.AuctionType == AuctionTypes.GoodwillFinds;
                // This writes the property, not a local, so the forced value remains on the view
                // model when a branch below returns early and the dialog stays open.
                this.NotifyMarket = this.NotifyMarket || isGoodwillFindsOrder;

                switch (Mode.Value)
                {
                    case OrderMarkAsViewModelMode.Paid:
                        // The whole-order call passes UpdatePaymentDate, but the single-item call
                        // has no such flag, so that checkbox has no effect there.
                        if (UpdateAllOrderItems)
                        {
                            await auctionServiceClient.MarkOrderAsPaidAsync(this.OriginalOrder.OrderID, "Mark As", UpdatePaymentDate);
                        }
                        else
                        {
                            // With no SelectedItem the alert is shown and the switch reaches
                            // break. The dialog then still closes as a successful save below.
                            if (SelectedItem == null)
                            {
                                await this.presentation.ShowAlertAsync("An order item must be selected before an individual item can be marked as paid!");
                            }
                            else
                            {
                                await auctionServiceClient.MarkOrderItemAsPaidAsync(this.SelectedItem.OrderItemID, "Mark As");
                            }
                        }

                        break;

                    case OrderMarkAsViewModelMode.BeingPicked:
                        if (UpdateAllOrderItems)
                        {
                            // For that auction type, the status call brackets the local update:
                            // InProgress is sent before it and Picked after it. A failed first
                            // call returns before anything is marked. A failed second call returns
                            // after the order is already marked. In both cases the dialog stays
                            // open.
                            if (isGoodwillFindsOrder)
                            {
                                if (!await auctionServiceClient.UpdateGoodwillFindsFO(FulfillmentOrderStatus.InProgress, this.OriginalOrder.ExternalOrderID))
                                {
                                    await presentation.ShowAlertAsync("Unable to notify GoodwillFinds picking has begun for this Order. If this error persists, please contact Belrifen support!");
                                    return;
                                }
                            }

                            await auctionServiceClient.MarkOrderAsBeingPickedAsync(this.OriginalOrder.OrderID, false);

                            if (isGoodwillFindsOrder)
                            {
                                if (!await auctionServiceClient.UpdateGoodwillFindsFO(FulfillmentOrderStatus.Picked, this.OriginalOrder.ExternalOrderID))
                                {
                                    await presentation.ShowAlertAsync("Unable to notify GoodwillFinds picking is now complete for this Order. Please contact Belrifen support!");
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // As with Paid, a missing SelectedItem only shows an alert, and the
                            // dialog still closes.
                            if (SelectedItem == null)
                            {
                                await this.presentation.ShowAlertAsync("An order item must be selected before an individual item can be marked as being picked!");
                            }
                            else
                            {
                                await auctionServiceClient.MarkOrderItemAsBeingPickedAsync(this.SelectedItem.OrderItemID, false);
                            }
                        }

                        break;

                    case OrderMarkAsViewModelMode.AwaitingPickup:
                        await auctionServiceClient.MarkOrderAsAwaitingPickupAsync(this.OriginalOrder.OrderID);
                        break;

                    case OrderMarkAsViewModelMode.AwaitingResolution:
                        await auctionServiceClient.MarkOrderAsAwaitingResolutionAsync(this.OriginalOrder.OrderID);
                        break;

                    case OrderMarkAsViewModelMode.Packed:
                        // The Packed status call runs before the local update, so when it fails
                        // the order is not marked packed and the dialog stays open.
                        if (isGoodwillFindsOrder)
                        {
                            if (!await auctionServiceClient.UpdateGoodwillFindsFO(FulfillmentOrderStatus.Packed, this.OriginalOrder.ExternalOrderID))
                            {
                                await this.presentation.ShowAlertAsync("Unable to notify GoodwillFinds packing has begun for this Order. If this error persists, please contact Belrifen support!");
                                return;
                            }
                        }

                        await auctionServiceClient.MarkOrderAsPackedAsync(this.OriginalOrder.OrderID);
                        break;

                    case OrderMarkAsViewModelMode.ShippedWithNotify:
                    case OrderMarkAsViewModelMode.Shipped:
                        // Shipped and ShippedWithNotify make the same call, and the market-notify
                        // choice comes from NotifyMarket, not from the mode. A null ShippingDate
                        // or SelectedShippingOption throws here and is handled by the catch, which
                        // shows an alert and closes the dialog.
                        await auctionServiceClient.MarkOrderAsShippedAsync(
                            this.OriginalOrder.OrderID,
                            this.SelectedShippingOption.Key,
                            this.ShippingDate.Value,
                            this.FinalPostage,
                            this.TrackingNumber,
                            this.ShippingMethod,
                            this.NotifyMarket,
                            default,
                            default,
                            default,
                            default,
                            "Mark As");
                        break;

                    case OrderMarkAsViewModelMode.PickedUp:
                        await auctionServiceClient.MarkOrderAsPickedUpAsync(this.OriginalOrder.OrderID, true);
                        break;

                    case OrderMarkAsViewModelMode.Cancelled:
                    case OrderMarkAsViewModelMode.CancelledWithNotify:
                        // Only items flagged Cancel are sent, one call each. RestockQuantity picks
                        // ReturnedToStock over VoidInventory, and notification is on for
                        // CancelledWithNotify or for the checked auction type. If one call throws,
                        // items already processed stay cancelled.
                        foreach (var item in Items.Where(oi => oi.Cancel))
                        {
                            await auctionServiceClient.MarkOrderItemAsCancelledAsync(item.OrderItemID, item.RestockQuantity ? ProductStatus.ReturnedToStock : ProductStatus.VoidInventory, item.RefundReason, this.Mode == OrderMarkAsViewModelMode.CancelledWithNotify || isGoodwillFindsOrder);
                        }

                        // The Canceled status call runs only after every item call has completed.
                        // If it fails, the items stay cancelled while the dialog stays open.
                        if (isGoodwillFindsOrder)
                        {
                            if (!await auctionServiceClient.UpdateGoodwillFindsFO(FulfillmentOrderStatus.Canceled, this.OriginalOrder.ExternalOrderID))
                            {
                                await presentation.ShowAlertAsync("Unable to notify GoodwillFinds this order has been canceled. If this error persists, please contact Belrifen support!");
                                return;
                            }
                        }
                        break;

                    case OrderMarkAsViewModelMode.Refunded:
                    case OrderMarkAsViewModelMode.RefundedWithNotify:
                        // Only items with a positive RefundAmount are sent. Unlike cancellation,
                        // notification here depends on the mode alone, with no auction-type
                        // override.
                        foreach (var item in Items.Where(i => i.RefundAmount > 0))
                        {
                            await auctionServiceClient.MarkOrderItemAsRefundedAsync(item.OrderItemID, item.RefundAmount, item.RefundReason, item.RestockQuantity, this.Mode == OrderMarkAsViewModelMode.RefundedWithNotify, item.OverrideDate);
                        }
                        break;

                    case OrderMarkAsViewModelMode.ChangeFulfillmentLevel:
                        await auctionServiceClient.ChangeFulfillmentLevelAsync(this.OriginalOrder.OrderID, SelectedFulfillmentLevel, "Mark As");
                        break;
                }

                // This is reached only when no branch returned early. It passes false, whereas
                // CancelCommandExecute passes true.
                OnCloseDialogRequest(false);
            }
            catch (Exception ex)
            {
                // Any exception from a service call ends up here. After the alert, the dialog is
                // closed through CancelCommand, the same way as a user cancel.
                await presentation.ShowAlertAsync($"An error has occurred for the OrderMarkAs mode {Mode.Value}: {ex.Message}");
                CancelCommand.Execute(default);
            }
        }

        private void CancelCommandExecute()
        {
            OnCloseDialogRequest(true);
        }
    }
}
