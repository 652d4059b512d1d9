/*
 * Holds an account's postage settings as a Core.Poco: an account and pass phrase plus several
 * flags, a decimal cap and string options. Each [DataMember] property writes its backing field
 * through SetProperty under its own name, so nothing here is serialized without a property.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class EndiciaCredentials: Core.Poco
	{
		/// <summary>
		/// Null until assigned, like every string field in this class.
		/// </summary>
		private string _Account;
		[DataMember]
		public string Account
		{
			get { return _Account; }
			set { SetProperty(ref _Account, value, nameof(Account)); }
		}

		public string _PassPhrase;
		[DataMember]
		public string PassPhrase
		{
			get { return _PassPhrase; }
			set { SetProperty(ref _PassPhrase, value, nameof(PassPhrase)); }
		}

		public bool _StrictMediaMail;
		[DataMember]
		public bool StrictMediaMail
		{
			get { return _StrictMediaMail; }
			set { SetProperty(ref _StrictMediaMail, value, nameof(StrictMediaMail)); }
		}

		/// <summary>
		/// Starts at 0m until assigned, and the class places no range on the value, so any decimal
		/// passes through.
		/// </summary>
		public decimal _PurchasePostageCap;
		[DataMember]
		public decimal PurchasePostageCap
		{
			get { return _PurchasePostageCap; }
			set { SetProperty(ref _PurchasePostageCap, value, nameof(PurchasePostageCap)); }
		}

		/// <summary>
		/// A bool field starts false, so this opt-out stays off until a caller assigns true.
		/// </summary>
		public bool _DoNotGetRegionalFlatRateRates;
		[DataMember]
		public bool DoNotGetRegionalFlatRateRates
		{
			get { return _DoNotGetRegionalFlatRateRates; }
			set { SetProperty(ref _DoNotGetRegionalFlatRateRates, value, nameof(DoNotGetRegionalFlatRateRates)); }
		}

		public string _AncillaryServiceEndorsement;
		[DataMember]
		public string AncillaryServiceEndorsement
		{
			get { return _AncillaryServiceEndorsement; }
			set { SetProperty(ref _AncillaryServiceEndorsement, value, nameof(AncillaryServiceEndorsement)); }
		}

		public string _IntlAddressName;
		[DataMember]
		public string IntlAddressName
		{
			get { return _IntlAddressName; }
			set { SetProperty(ref _IntlAddressName, value, nameof(IntlAddressName)); }
		}

		/// <summary>
		/// It has the same name and type as FedExCredentials.DisableAddressValidation, but each
		/// class keeps its own value.
		/// </summary>
		public bool _DisableAddressValidation;
		[DataMember]
		public bool DisableAddressValidation
		{
			get { return _DisableAddressValidation; }
			set { SetProperty(ref _DisableAddressValidation, value, nameof(DisableAddressValidation)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EndiciaCredentials"/> class.
		/// </summary>
		public EndiciaCredentials()
			: base(true)
		{
		}
	}
}
