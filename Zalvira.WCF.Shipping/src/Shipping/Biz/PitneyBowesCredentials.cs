/*
 * Holds a shipper id and one opt-out flag as a Core.Poco, with both [DataMember] properties
 * writing through SetProperty.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class PitneyBowesCredentials: Core.Poco
	{
		private string _ShipperId;
		[DataMember]
		public string ShipperId
		{
			get { return _ShipperId; }
			set { SetProperty(ref _ShipperId, value, nameof(ShipperId)); }
		}

		/// <summary>
		/// It has the same name as the flag in EndiciaCredentials, but each class keeps a separate
		/// value, and this one stays false until set.
		/// </summary>
		public bool _DoNotGetRegionalFlatRateRates;
		[DataMember]
		public bool DoNotGetRegionalFlatRateRates
		{
			get { return _DoNotGetRegionalFlatRateRates; }
			set { SetProperty(ref _DoNotGetRegionalFlatRateRates, value, nameof(DoNotGetRegionalFlatRateRates)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PitneyBowesCredentials"/> class.
		/// </summary>
		public PitneyBowesCredentials()
			: base(true)
		{
		}
	}
}
