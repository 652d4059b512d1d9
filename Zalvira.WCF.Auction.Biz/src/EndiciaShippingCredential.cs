using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Account settings for buying postage through Endicia.
    /// </summary>
    public class EndiciaShippingCredential : Poco
    {
        #region Property attribute variables
        private string _Account;
        public string _PassPhrase;
        public bool _StrictMediaMail;
        public decimal _PurchasePostageCap;
        public string _AncillaryServiceEndorsement;
        public string _IntlAddressName;
        #endregion

        #region Model properties
        /// <summary>
        /// Endicia Account Number
        /// </summary>
        [DataMember]
        public string Account
        {
            get { return _Account; }
            set { SetProperty(ref _Account, value, nameof(Account)); }
        }

        /// <summary>
        /// PassPhrase
        /// </summary>
        [DataMember]
        public string PassPhrase
        {
            get { return _PassPhrase; }
            set { SetProperty(ref _PassPhrase, value, nameof(PassPhrase)); }
        }

        /// <summary>
        /// Flag indicates whether you require the use of Media Mail.
        /// </summary>
        [DataMember]
        public bool StrictMediaMail
        {
            get { return _StrictMediaMail; }
            set { SetProperty(ref _StrictMediaMail, value, nameof(StrictMediaMail)); }
        }

        /// <summary>
        /// Maximum dollar amount allowed to buy a postage for this certified intermediary. 
        /// </summary>
        [DataMember]
        public decimal PurchasePostageCap
        {
            get { return _PurchasePostageCap; }
            set { SetProperty(ref _PurchasePostageCap, value, nameof(PurchasePostageCap)); }
        }

        /// <summary>
        /// Ancillary Service Endorsement
        /// </summary>
        [DataMember]
        public string AncillaryServiceEndorsement
        {
            get { return _AncillaryServiceEndorsement; }
            set { SetProperty(ref _AncillaryServiceEndorsement, value, nameof(AncillaryServiceEndorsement)); }
        }

        /// <summary>
        /// The postmark-printing name that your business wishes to appear for any IntelliMail mailings with international issuing offices. This will also show up on postmarks. 
        /// </summary>
        [DataMember]
        public string IntlAddressName
        {
            get { return _IntlAddressName; }
            set { SetProperty(ref _IntlAddressName, value, nameof(IntlAddressName)); }
        }
        #endregion
        public EndiciaShippingCredential() : base(true) { }
    }
}
