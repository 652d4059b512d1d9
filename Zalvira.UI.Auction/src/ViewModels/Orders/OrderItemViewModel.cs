/*
 * Wraps an order item's fields for display and refund entry, copying them in once at construction.
 * The sale, shipping, handling and refund amounts are held as nullable values and read back as 0
 * when unset. The first three setters ignore values of zero or less. Changes to the refund amount,
 * reason, override flag and restock flag re-raise RefundValidation. RestockQuantity also selects
 * the ProductStatus that is reported.
 */
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz;
using System;

namespace Zalvira.UI.Auction.ViewModels.Orders
{
	public class OrderItemViewModel : ViewModel
	{
		public OrderItemViewModel(OrderItem orderItem)
		{
			this.OrderItemID = orderItem.OrderItemID;
			// A missing product gives the title "No title".
			this.ItemTitle = orderItem.Product?.Title ?? "No title";
			this.SalePrice = orderItem.SalePrice;
			// Actual shipping wins unless it is zero; for example, actual 0 with estimated 4.50
			// gives 4.50.
			this.ShippingPrice = orderItem.ShippingActual == 0 ? orderItem.ShippingEstimated : orderItem.ShippingActual;
			this.HandlingPrice = orderItem.Handling;
			this.RefundAmount = orderItem.RefundAmount;
			this.RefundDate = orderItem.RefundDate;
			this.RefundReason = orderItem.RefundReason;
		}

		private int _OrderItemID;
		public int OrderItemID
		{
			get { return _OrderItemID; }
			set { SetProperty(ref _OrderItemID, value); }
		}

		private string _ItemTitle;
		public string ItemTitle
		{
			get { return _ItemTitle; }
			set { SetProperty(ref _ItemTitle, value); }
		}

		private decimal? _SalePrice;
		public decimal SalePrice
		{
			get
			{
				if (_SalePrice.HasValue) return _SalePrice.Value;
				return 0m;
			}
			set
			{
				// A value of zero or less keeps the previous value, so a price that was never set
				// still reads 0.
				if (value > 0m) SetProperty(ref _SalePrice, value);
			}
		}

		private decimal? _ShippingPrice;
		public decimal ShippingPrice
		{
			get
			{
				if (_ShippingPrice.HasValue) return _ShippingPrice.Value;
				return 0m;
			}
			set
			{
				if (value > 0m) SetProperty(ref _ShippingPrice, value);
			}
		}

		private decimal? _HandlingPrice;
		public decimal HandlingPrice
		{
			get
			{
				if (_HandlingPrice.HasValue) return _HandlingPrice.Value;
				return 0m;
			}
			set
			{
				if (value > 0m) SetProperty(ref _HandlingPrice, value);
			}
		}

		private decimal? _RefundAmount;
		public decimal RefundAmount
		{
			get
			{
				if (_RefundAmount.HasValue) return _RefundAmount.Value;
				return 0;
			}
			set
			{
				SetProperty(ref _RefundAmount, value);
				NotifyPropertyChanged(nameof(RefundValidation));
			}
		}

		private bool _OverrideDate = false;
		public bool OverrideDate
		{
			get { return _OverrideDate; }
			set
			{
				SetProperty(ref _OverrideDate, value);
				NotifyPropertyChanged(nameof(RefundValidation));
			}
		}

		private string _RefundReason;
		public string RefundReason
		{
			get { return _RefundReason; }
			set
			{
				SetProperty(ref _RefundReason, value);
				NotifyPropertyChanged(nameof(RefundValidation));
			}
		}

		public string RefundValidation
		{
			get
			{
				// A refund amount is required once restocking is ticked or a reason is entered.
				// For example, a reason with amount 0 yields "required"; every other case yields
				// an empty string.
				if (RestockQuantity || !string.IsNullOrEmpty(RefundReason))
				{
					if (RefundAmount <= 0) return "required";
				}
				return "";
			}
		}

		private DateTime? _RefundDate;
		public DateTime? RefundDate
		{
			get { return _RefundDate; }
			set
			{
				SetProperty(ref _RefundDate, value);
			}
		}

		private bool _RestockQuantity = false;
		public bool RestockQuantity
		{
			get { return _RestockQuantity; }
			set
			{
				SetProperty(ref _RestockQuantity, value);
				NotifyPropertyChanged(nameof(RefundValidation));
			}
		}

		private bool _Cancel = true;
		public bool Cancel
		{
			get { return _Cancel; }
			set { SetProperty(ref _Cancel, value); }
		}

		/// <summary>
		/// Restocking maps to Fulfilled; otherwise the result is FillFailed.
		/// </summary>
		public ProductStatus ProductStatus
		{
			get
			{
				if (RestockQuantity)
				{
					return ProductStatus.Fulfilled;
				}
				else
				{
					return ProductStatus.FillFailed;
				}
			}
		}
	}
}
