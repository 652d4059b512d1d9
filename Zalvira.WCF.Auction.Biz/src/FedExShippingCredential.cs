/*
 * Carries one account's FedEx shipping settings: account and meter identifiers, a user key and
 * password, a SmartPost id, a set of on/off shipping options, an optional signature threshold
 * amount, and a second key pair beside a REST flag. Each property routes through the base
 * SetProperty and is marked DataMember. No member reads or checks another, so any pairing of a
 * flag with its values is left to the calling code.
 */
using Zalvira.WCF.Core;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class FedExShippingCredential : Poco
    {
        #region Private Member Variables
        /// <summary>
        /// The credential strings start null; nothing in this class trims, checks or requires them.
        /// </summary>
        private string _Account;
        private string _Meter;
        private string _UserKey;
        private string _UserPassword;
        private string _SmartPostId;
        /// <summary>
        /// All boolean options default to false, so a newly constructed credential has every option
        /// off until each one is set.
        /// </summary>
        private bool _DisableAddressValidation;
        private bool _UpdateBoxSizeAfterShipping;
        private bool _EnableOneRate;
        /// <summary>
        /// This flag and the nullable amount below are independent fields: the flag can be true
        /// while the amount is still null, and an amount can be set while the flag is false.
        /// </summary>
        private bool _RequireAdultSignatureConfirmationOverX;
        private decimal? _RequireAdultSignatureConfirmationAmount;
        private bool _UseZPL;
        private bool _DoNotUsePackedByInReference;
        private bool _WriteClientUsernameForPackedByReference;
        /// <summary>
        /// UseRestAPI sits beside Rest_APIKey and Rest_SecretKey, but nothing here requires the
        /// keys to be filled when the flag is true.
        /// </summary>
        private bool _UseRestAPI;
        private string _Rest_APIKey;
        private string _Rest_SecretKey;

        #endregion

        #region Properties

        [DataMember]
        public string Account
        {
            get { return _Account; }
            set { SetProperty(ref _Account, value); }
        }

        [DataMember]
        public string Meter
        {
            get { return _Meter; }
            set { SetProperty(ref _Meter, value); }
        }

        [DataMember]
        public string UserKey
        {
            get { return _UserKey; }
            set { SetProperty(ref _UserKey, value); }
        }

        [DataMember]
        public string UserPassword
        {
            get { return _UserPassword; }
            set { SetProperty(ref _UserPassword, value); }
        }

        [DataMember]
        public string SmartPostId
        {
            get { return _SmartPostId; }
            set { SetProperty(ref _SmartPostId, value); }
        }

        [DataMember]
        public bool DisableAddressValidation
        {
            get { return _DisableAddressValidation; }
            set { SetProperty(ref _DisableAddressValidation, value); }
        }

        [DataMember]
        public bool UpdateBoxSizeAfterShipping
        {
            get { return _UpdateBoxSizeAfterShipping; }
            set { SetProperty(ref _UpdateBoxSizeAfterShipping, value); }
        }

        [DataMember]
        public bool EnableOneRate
        {
            get { return _EnableOneRate; }
            set { SetProperty(ref _EnableOneRate, value); }
        }

        [DataMember]
        public bool RequireAdultSignatureConfirmationOverX
        {
            get { return _RequireAdultSignatureConfirmationOverX; }
            set { SetProperty(ref _RequireAdultSignatureConfirmationOverX, value); }
        }

        /// <summary>
        /// Being nullable, this tells apart no amount at all from an amount of zero.
        /// </summary>
        [DataMember]
        public decimal? RequireAdultSignatureConfirmationAmount
        {
            get { return _RequireAdultSignatureConfirmationAmount; }
            set { SetProperty(ref _RequireAdultSignatureConfirmationAmount, value); }
        }

        [DataMember]
        public bool UseZPL
        {
            get { return _UseZPL; }
            set { SetProperty(ref _UseZPL, value); }
        }

        [DataMember]
        public bool DoNotUsePackedByInReference
        {
            get { return _DoNotUsePackedByInReference; }
            set { SetProperty(ref _DoNotUsePackedByInReference, value); }
        }

        [DataMember]
        public bool WriteClientUsernameForPackedByReference
        {
            get { return _WriteClientUsernameForPackedByReference; }
            set { SetProperty(ref _WriteClientUsernameForPackedByReference, value); }
        }

        [DataMember]
        public bool UseRestAPI
        {
            get { return _UseRestAPI; }
            set { SetProperty(ref _UseRestAPI, value); }
        }

        [DataMember]
        public string Rest_APIKey
        {
            get { return _Rest_APIKey; }
            set { SetProperty(ref _Rest_APIKey, value); }
        }
        [DataMember]
        public string Rest_SecretKey
        {
            get { return _Rest_SecretKey; }
            set { SetProperty(ref _Rest_SecretKey, value); }
        }
        #endregion
        #region Constructor

        public FedExShippingCredential() : base(true) { }

        #endregion
    }
}
