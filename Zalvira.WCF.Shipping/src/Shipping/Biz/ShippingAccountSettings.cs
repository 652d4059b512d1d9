/*
 * Holds account-wide shipping settings as a Core.Poco: a minimum insurance value and two
 * unshipped-order notification flags, each behind a [DataMember] property that writes through
 * SetProperty.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class ShippingAccountSettings: Core.Poco
	{
		/// <summary>
		/// This decimal starts at 0m, and the class sets no lower or upper bound on it.
		/// </summary>
		private decimal _NIM_MinInsuranceValue;
		[DataMember]
		public decimal NIM_MinInsuranceValue
		{
			get { return _NIM_MinInsuranceValue; }
			set { SetProperty(ref _NIM_MinInsuranceValue, value, nameof(NIM_MinInsuranceValue)); }
		}

		private bool _Auction_NotifyOnUnshippedOrder;
		[DataMember]
		public bool Auction_NotifyOnUnshippedOrder
		{
			get { return _Auction_NotifyOnUnshippedOrder; }
			set { SetProperty(ref _Auction_NotifyOnUnshippedOrder, value, nameof(Auction_NotifyOnUnshippedOrder)); }
		}

		/// <summary>
		/// This flag is independent of Auction_NotifyOnUnshippedOrder, so either can be on without
		/// the other.
		/// </summary>
		private bool _NIM_NotifyOnUnshippedOrder;
		[DataMember]
		public bool NIM_NotifyOnUnshippedOrder
		{
			get { return _NIM_NotifyOnUnshippedOrder; }
			set { SetProperty(ref _NIM_NotifyOnUnshippedOrder, value, nameof(NIM_NotifyOnUnshippedOrder)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ShippingAccountSettings"/> class.
		/// </summary>
		public ShippingAccountSettings()
			: base(true)
		{
		}
	}
}
