/*
 * Drives a dialog for filling an order item in one of four ways: cancel or refund it, take the
 * item held by another open order item of the same product, link an unsold item of that product,
 * or create a new item and print its label. OnLoadDataAsync loads the order item and both
 * candidate lists, then recomputes which modes can be picked. Choosing a Mode clears the
 * selections that the mode does not use. ContinueCommand validates and applies the chosen mode
 * through the auction service. It then shows a status message and the OK button, except for
 * CancelThis, which closes the dialog at once.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models;
using Zalvira.UI.Auction.Models.LocalPersistence;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using MivoTec.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Zalvira.UI.Auction.ViewModels.Orders
{
	public partial class FillOrderItemViewModel : DialogViewModel
	{
		/// <summary>
		/// ID of the order item being filled. The initial load and the exclusion of this order item
		/// from AvailableOrderItems both key on it.
		/// </summary>
		private readonly int orderItemID;
		private readonly IAuctionServiceClient auctionServiceClient;
		private readonly IAppstate appstate;
		private readonly ILabelPrinter labelPrinter;

		public FillOrderItemViewModel(int orderItemID,
			IAuctionServiceClient auctionServiceClient,
			IAppstate appstate,
			ILabelPrinter labelPrinter)
		{
			this.orderItemID = orderItemID;
			this.auctionServiceClient = auctionServiceClient ?? throw new ArgumentNullException(nameof(auctionServiceClient));
			this.appstate = appstate ?? throw new ArgumentNullException(nameof(appstate));
			this.labelPrinter = labelPrinter ?? throw new ArgumentNullException(nameof(labelPrinter));

			this.ContinueCommand = new AsyncCommand(ContinueCommandExecuteAsync);
			this.CancelCommand = new RelayCommand(CancelCommandExecute);
			this.CopyOrderItemExternalOrderIDCommand = RelayCommand.Create<OrderItem>(CopyOrderItemExternalOrderIDCommandExecute);
			this.OkCommand = new RelayCommand(OkCommandExecute);

			// Runs before any data is loaded, so both list-based modes start disabled because
			// their lists are still null, while CancelThis and CreateNewItem start enabled.
			RefreshIsModeEnabledDictionary();
		}

		private OrderItem _OrderItem;
		public OrderItem OrderItem
		{
			get { return _OrderItem; }
			private set
			{
				if (SetProperty(ref _OrderItem, value))
				{
					// The cancel/refund wording depends on the order's payment date, so it must
					// refresh whenever the order item is replaced, including the reload in the
					// CreateNewItem branch.
					NotifyPropertyChanged(nameof(CancelOrRefundThisText));
				}
			}
		}

		public override string DialogTitle => "Fill Order Item";

		private FillOrderItemViewModelMode? _Mode;
		public FillOrderItemViewModelMode? Mode
		{
			get { return _Mode; }
			set
			{
				if (SetProperty(ref _Mode, value))
				{
					// Drop the selection that belongs to a mode no longer chosen, so a stale pick
					// is not kept around.
					if (Mode != FillOrderItemViewModelMode.CancelRefundAnother)
					{
						SelectedAvailableOrderItem = null;
					}
					if (Mode != FillOrderItemViewModelMode.UseExistingItem)
					{
						SelectedAvailableItem = null;
					}

					// Errors raised by the previous mode's validator no longer apply once the mode
					// changes.
					ClearValidationErrors();
					StatusText = null;
				}
			}
		}

		/// <summary>
		/// Maps every mode value to whether it can be picked. It is replaced as a whole, so a
		/// binding sees one change notification.
		/// </summary>
		private IReadOnlyDictionary<FillOrderItemViewModelMode, bool> _IsModeEnabledDictionary;
		public IReadOnlyDictionary<FillOrderItemViewModelMode, bool> IsModeEnabledDictionary
		{
			get { return _IsModeEnabledDictionary; }
			private set { SetProperty(ref _IsModeEnabledDictionary, value); }
		}

		public IReadOnlyList<OrderItem> AvailableOrderItems { get; private set; }

		private OrderItem _SelectedAvailableOrderItem;
		[CustomValidation(typeof(FillOrderItemViewModel), nameof(ValidateSelectedAvailableOrderItem))]
		public OrderItem SelectedAvailableOrderItem
		{
			get { return _SelectedAvailableOrderItem; }
			set { SetPropertyAndValidate(ref _SelectedAvailableOrderItem, value); }
		}

		public static ValidationResult ValidateSelectedAvailableOrderItem(OrderItem value, ValidationContext validationContext)
		{
			// Reads the model through ObjectInstance because the check depends on Mode as well as
			// on the selection. It fails only while CancelRefundAnother is chosen.
			var model = (FillOrderItemViewModel)validationContext.ObjectInstance;

			if (model.Mode == FillOrderItemViewModelMode.CancelRefundAnother && model.SelectedAvailableOrderItem == null)
			{
				return new ValidationResult("Select an order item");
			}

			return ValidationResult.Success;
		}

		public IReadOnlyList<Item> AvailableItems { get; private set; }

		private Item _SelectedAvailableItem;
		[CustomValidation(typeof(FillOrderItemViewModel), nameof(ValidateSelectedAvailableItem))]
		public Item SelectedAvailableItem
		{
			get { return _SelectedAvailableItem; }
			set { SetPropertyAndValidate(ref _SelectedAvailableItem, value); }
		}

		public static ValidationResult ValidateSelectedAvailableItem(Item value, ValidationContext validationContext)
		{
			var model = (FillOrderItemViewModel)validationContext.ObjectInstance;

			if (model.Mode == FillOrderItemViewModelMode.UseExistingItem && model.SelectedAvailableItem == null)
			{
				return new ValidationResult("Select an item");
			}

			return ValidationResult.Success;
		}

		private string _StatusText;
		public string StatusText
		{
			get { return _StatusText; }
			private set { SetProperty(ref _StatusText, value); }
		}

		public AsyncCommand ContinueCommand { get; }

		public RelayCommand CancelCommand { get; }

		public RelayCommand CopyOrderItemExternalOrderIDCommand { get; }

		private bool _IsDoneButtonVisible;
		public bool IsOkButtonVisible
		{
			get { return _IsDoneButtonVisible; }
			private set { SetProperty(ref _IsDoneButtonVisible, value); }
		}

		public RelayCommand OkCommand { get; set; }

		/// <summary>
		/// Before loading, a null OrderItem makes the whole expression null, so the cancel wording
		/// is shown. Unpaid orders are cancelled and paid ones refunded, the same rule the
		/// CancelThis branch follows.
		/// </summary>
		public string CancelOrRefundThisText => OrderItem?.Order.Value.PaymentDate == null ? "Cancel this order item and do not fill" : "Refund this order item and do not fill";

		protected override async Task OnLoadDataAsync()
		{
			using (new BusyHold(this))
			{
				// This order item's product ID drives the search below, so it has to be loaded
				// first.
				OrderItem = await auctionServiceClient.GetOrderItemByIDAsync(orderItemID);

				// Fetches the order items of the same product through the "pid:" query, with each
				// one's order included and the page size set to int.MaxValue.
				var orderItems = await auctionServiceClient.GetOrderItemsAsync(OrderItemFilterMode.None, new InventoryQuery
				{
					SearchQuery = $"pid:{OrderItem.Listing.Value.Product.Value.ProductID.Value}",
					IncludeOrderItemOrderProperty = true,
				}, 0, int.MaxValue);

				// Candidates to take an item from: other order items of the product that hold an
				// item and are still in an open status (pending payment, new, processing,
				// processing error or on hold).
				AvailableOrderItems = orderItems
					.Where(oi => oi.OrderItemID != orderItemID)
					.Where(oi => oi.ItemID.HasValue)
					.Where(oi => oi.Status == OrderItemStatus.PendingPayment || oi.Status == OrderItemStatus.New || oi.Status == OrderItemStatus.ProcessingError || oi.Status == OrderItemStatus.Processing || oi.Status == OrderItemStatus.OnHold)
					.ToList();
				// Unassigned stock: the product's items whose status is New.
				AvailableItems = OrderItem.Listing.Value.Product.Value.Items.Value.Where(i => i.Status == ItemStatus.New).ToList();

				// Recomputed now that both lists exist; for example, an empty AvailableItems keeps
				// UseExistingItem disabled.
				RefreshIsModeEnabledDictionary();

				// Both list properties have private auto-setters that raise no notification, so
				// bindings are told here.
				NotifyPropertyChanged(nameof(AvailableOrderItems));
				NotifyPropertyChanged(nameof(AvailableItems));
			}
		}

		private void RefreshIsModeEnabledDictionary()
			=> IsModeEnabledDictionary = EnumEx.GetValues<FillOrderItemViewModelMode>()
				.ToDictionary(m => m, IsModeEnabled);

		private bool IsModeEnabled(FillOrderItemViewModelMode mode)
		{
			switch (mode)
			{
				case FillOrderItemViewModelMode.CancelThis:
					return true;
				case FillOrderItemViewModelMode.CancelRefundAnother:
					// A null list compares as false, so this mode stays disabled until its list is
					// loaded and non-empty.
					return AvailableOrderItems?.Count > 0;
				case FillOrderItemViewModelMode.UseExistingItem:
					return AvailableItems?.Count > 0;
				case FillOrderItemViewModelMode.CreateNewItem:
					return true;
				default:
					return false;
			}
		}

		private async Task ContinueCommandExecuteAsync()
		{
			using (new BusyHold(this))
			{
				StatusText = null;

				// Validation runs before the Mode check, so the two custom validators reject a
				// missing selection for whichever mode is chosen.
				if (!Validate())
				{
					StatusText = FirstValidationErrorMessage;
					return;
				}

				if (Mode == null)
				{
					StatusText = "Select an option";
					return;
				}

				// Validation has run, and Mode is known to be set at this point.
				switch (Mode.Value)
				{
					case FillOrderItemViewModelMode.CancelThis:

						// Unpaid orders are cancelled. Paid ones are refunded for the sale price
						// with reason "Out of stock". No status text is set, because the dialog
						// closes right away.
						if (OrderItem.Order.Value.PaymentDate == null) await auctionServiceClient.MarkOrderItemAsCancelledAsync(orderItemID);
						else await auctionServiceClient.MarkOrderItemAsRefundedAsync(orderItemID, OrderItem.SalePrice, "Out of stock", false, false);

						OnCloseDialogRequest(false);

						return;

					case FillOrderItemViewModelMode.CancelRefundAnother:

						// The selected order item came from a list filtered to entries with an
						// ItemID, and validation ensures a selection exists, so .Value does not
						// throw here.
						OrderItem.ItemID = SelectedAvailableOrderItem.ItemID.Value;

						// A fresh copy of the other order item is fetched, and its order is the
						// one saved below.
						var otherOrderItem = await auctionServiceClient.GetOrderItemByIDAsync(SelectedAvailableOrderItem.OrderItemID);
						string verb;

						if (otherOrderItem.Order.Value.PaymentDate == null)
						{
							otherOrderItem.Status = OrderItemStatus.Cancelled;
							verb = "canceled";
						}
						else
						{
							otherOrderItem.Status = OrderItemStatus.Refunded;
							otherOrderItem.RefundAmount = otherOrderItem.SalePrice;
							otherOrderItem.RefundReason = "Out of stock";
							verb = "refunded";
						}

						// The other order item gives up its item before its order is saved, so the
						// item is not left linked to both order items.
						otherOrderItem.ItemID = null;
						await auctionServiceClient.UpdateOrderAsync(otherOrderItem.Order.Value);

						// A NotFound order item now has an item, so it returns to PendingPayment
						// if unpaid or New if paid. The same rule repeats in the next two
						// branches.
						if (OrderItem.Status == OrderItemStatus.NotFound)
						{
							OrderItem.Status = OrderItem.Order.Value.PaymentDate == null ? OrderItemStatus.PendingPayment : OrderItemStatus.New;
						}

						await auctionServiceClient.UpdateOrderAsync(OrderItem.Order.Value);

						var order = otherOrderItem.Order.Value;

						// The message names the marketplace from the order's AuctionType, because
						// the other order item still has to be cancelled or refunded there by the
						// user.
						StatusText = $"Order item {otherOrderItem.OrderItemID} (#{otherOrderItem.ExternalOrderItemID}) has been marked as {verb} so that order item {OrderItem.OrderItemID} (#{OrderItem.ExternalOrderItemID}) can be fulfilled.\n\nPlease ensure order item #{otherOrderItem.ExternalOrderItemID} has been {verb} on {order.AuctionType}.";
						break;

					case FillOrderItemViewModelMode.UseExistingItem:

						OrderItem.ItemID = SelectedAvailableItem.ItemID;

						if (OrderItem.Status == OrderItemStatus.NotFound)
						{
							OrderItem.Status = OrderItem.Order.Value.PaymentDate == null ? OrderItemStatus.PendingPayment : OrderItemStatus.New;
						}
						await auctionServiceClient.UpdateOrderAsync(OrderItem.Order.Value);

						// The status name shown reflects the NotFound change above, if one was
						// made.
						StatusText = $"This order item is now linked to item {new AuctionItemBarcode(OrderItem.ItemID.Value)} and has been moved to {OrderItem.Status.DisplayName()}.";
						break;

					case FillOrderItemViewModelMode.CreateNewItem:

						var product = OrderItem.Listing.Value.Product.Value;
						// The new item takes the workstation's building and starts in FillFailed
						// status before the product is saved.
						product.Items.Value.Add(new Item(appstate.WorkstationBuilding) { Status = ItemStatus.FillFailed });
						// The returned product holds the saved items, and the item assigned below
						// is taken as the last one in that list.
						product = await auctionServiceClient.UpdateProductAsync(product);
						// Reloaded after the product save, so the ItemID is set on a fresh copy
						// rather than the one fetched at load time.
						OrderItem = await auctionServiceClient.GetOrderItemByIDAsync(OrderItem.OrderItemID);

						OrderItem.ItemID = product.Items.Value.Last().ItemID;

						if (OrderItem.Status == OrderItemStatus.NotFound)
						{
							OrderItem.Status = OrderItem.Order.Value.PaymentDate == null ? OrderItemStatus.PendingPayment : OrderItemStatus.New;
						}
						await auctionServiceClient.UpdateOrderAsync(OrderItem.Order.Value);

						// Prints the label for the item that is now linked to this order item.
						await labelPrinter.PrintItemLabelAsync(product.Items.Value.Find(OrderItem.ItemID.Value));

						StatusText = $"A new item {new AuctionItemBarcode(OrderItem.ItemID.Value)} was created and a label was sent to the printer.\n\nAttach the label to the physical item that is not already labeled. This item will be used to fulfill the order.";
						break;
				}

				// Every branch that reaches this point keeps the dialog open to show StatusText.
				// OK then closes it with false, like CancelThis, whereas CancelCommand passes
				// true.
				IsOkButtonVisible = true;
			}
		}

		private void CopyOrderItemExternalOrderIDCommandExecute(OrderItem orderItem)
		{
			Clipboard.SetTextAsync(orderItem.Order.Value.ExternalOrderID);
		}

		private void CancelCommandExecute()
		{
			OnCloseDialogRequest(true);
		}

		private void OkCommandExecute()
			=> OnCloseDialogRequest(false);
	}
}
