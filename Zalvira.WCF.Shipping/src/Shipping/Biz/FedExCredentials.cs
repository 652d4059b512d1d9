/*
 * Holds an account's shipping credentials and options as a Core.Poco: account, meter, user key and
 * password, a second key pair for the REST path, and option flags with one nullable amount. Every
 * property is marked [DataMember] and writes its private field through SetProperty, passing nameof
 * the property. All bool options start false and all strings start null until a caller sets them.
 */
using System.Runtime.Serialization;

namespace Zalvira.WCF.Shipping.Biz
{
	public class FedExCredentials: Core.Poco
	{
		/// <summary>
		/// Account, Meter, UserKey and UserPassword are separate strings, and the class does not
		/// require any of them to be set before serialization.
		/// </summary>
		private string _Account;
		[DataMember]
		public string Account
		{
			get { return _Account; }
			set { SetProperty(ref _Account, value, nameof(Account)); }
		}

		private string _Meter;
		[DataMember]
		public string Meter
		{
			get { return _Meter; }
			set { SetProperty(ref _Meter, value, nameof(Meter)); }
		}

		private string _UserKey;
		[DataMember]
		public string UserKey
		{
			get { return _UserKey; }
			set { SetProperty(ref _UserKey, value, nameof(UserKey)); }
		}

		private string _UserPassword;
		[DataMember]
		public string UserPassword
		{
			get { return _UserPassword; }
			set { SetProperty(ref _UserPassword, value, nameof(UserPassword)); }
		}

		private string _SmartPostId;
		[DataMember]
		public string SmartPostId
		{
			get { return _SmartPostId; }
			set { SetProperty(ref _SmartPostId, value, nameof(SmartPostId)); }
		}

		private bool _DisableAddressValidation;
		[DataMember]
		public bool DisableAddressValidation
		{
			get { return _DisableAddressValidation; }
			set { SetProperty(ref _DisableAddressValidation, value, nameof(DisableAddressValidation)); }
		}

		private bool _UpdateBoxSizeAfterShipping;
		[DataMember]
		public bool UpdateBoxSizeAfterShipping
		{
			get { return _UpdateBoxSizeAfterShipping; }
			set { SetProperty(ref _UpdateBoxSizeAfterShipping, value, nameof(UpdateBoxSizeAfterShipping)); }
		}

		private bool _EnableOneRate;
		[DataMember]
		public bool EnableOneRate
		{
			get { return _EnableOneRate; }
			set { SetProperty(ref _EnableOneRate, value, nameof(EnableOneRate)); }
		}

		/// <summary>
		/// This flag is kept apart from RequireAdultSignatureConfirmationAmount, and nothing here
		/// ties the two together, so callers must keep them consistent.
		/// </summary>
		private bool _RequireAdultSignatureConfirmationOverX;
		[DataMember]
		public bool RequireAdultSignatureConfirmationOverX
		{
			get { return _RequireAdultSignatureConfirmationOverX; }
			set { SetProperty(ref _RequireAdultSignatureConfirmationOverX, value, nameof(RequireAdultSignatureConfirmationOverX)); }
		}

		/// <summary>
		/// It is nullable, so a missing amount can be told apart from 0m, and it stays null until
		/// assigned.
		/// </summary>
		private decimal? _RequireAdultSignatureConfirmationAmount;
		[DataMember]
		public decimal? RequireAdultSignatureConfirmationAmount
		{
			get { return _RequireAdultSignatureConfirmationAmount; }
			set { SetProperty(ref _RequireAdultSignatureConfirmationAmount, value, nameof(RequireAdultSignatureConfirmationAmount)); }
		}

		private bool _UseZPL;
		[DataMember]
		public bool UseZPL
		{
			get { return _UseZPL; }
			set { SetProperty(ref _UseZPL, value, nameof(UseZPL)); }
		}

		/// <summary>
		/// This flag and WriteClientUsernameForPackedByReference are independent fields, so both
		/// can be true at once, and this class does not rank one over the other.
		/// </summary>
		private bool _DoNotUsePackedByInReference;
		[DataMember]
		public bool DoNotUsePackedByInReference
		{
			get { return _DoNotUsePackedByInReference; }
			set { SetProperty(ref _DoNotUsePackedByInReference, value, nameof(DoNotUsePackedByInReference)); }
		}

		private bool _WriteClientUsernameForPackedByReference;
		[DataMember]
		public bool WriteClientUsernameForPackedByReference
		{
			get { return _WriteClientUsernameForPackedByReference; }
			set { SetProperty(ref _WriteClientUsernameForPackedByReference, value, nameof(WriteClientUsernameForPackedByReference)); }
		}

		/// <summary>
		/// The flag only stores a choice: Rest_APIKey and Rest_SecretKey are serialized whether it
		/// is true or false, as are Account, Meter, UserKey and UserPassword.
		/// </summary>
		private bool _UseRestAPI;
		[DataMember]
		public bool UseRestAPI
		{
			get { return _UseRestAPI; }
			set { SetProperty(ref _UseRestAPI, value, nameof(UseRestAPI)); }
		}

		private string _Rest_APIKey;
		[DataMember]
		public string Rest_APIKey
		{
			get { return _Rest_APIKey; }
			set { SetProperty(ref _Rest_APIKey, value, nameof(Rest_APIKey)); }
		}

		private string _Rest_SecretKey;
		[DataMember]
		public string Rest_SecretKey
		{
			get { return _Rest_SecretKey; }
			set { SetProperty(ref _Rest_SecretKey, value, nameof(Rest_SecretKey)); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FedExCredentials"/> class.
		/// </summary>
		public FedExCredentials()
			: base(true)
		{
		}
	}
}
