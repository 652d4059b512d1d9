/*
 * Records one listing error as a serializable, change-notifying object, with its date,
 * classification, code, short and long text and severity. The constructors differ in what they
 * fill. The parameterless one leaves everything unset, and the severity one stamps the current UTC
 * time. The exception one chains to the severity one with Severity.Error and copies the
 * exception's text.
 */
using Zalvira.WCF.Core;
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class ListingErrorMessage : Poco
    {
        #region Constructors
        /// <summary>
        /// Leaves ErrorDate unset and SeverityCode at the enum's default value.
        /// </summary>
        public ListingErrorMessage() : base(true) { }
        public ListingErrorMessage(Severity severityCode): base(true) 
        {
            ErrorDate = DateTime.UtcNow;
            SeverityCode = severityCode;
        }
        /// <summary>
        /// ShortMessage takes only ex.Message, while LongMessage takes ex.ToString(), which adds
        /// the exception type, stack trace and inner exceptions. A null ex throws
        /// NullReferenceException after the severity constructor has already run.
        /// </summary>
        public ListingErrorMessage(Exception ex) : this(Severity.Error)
        {
            ShortMessage = ex.Message;
            LongMessage = ex.ToString();
        }
        #endregion

        //EBay ErrorCode list: /Library/Error_Codes
        //http://developer.ebay.com/devzone/XML/docs/Reference/eBay/ErrorCodes.html#Errorcodes
        //Error Classifications: Application, Request, System.

        private long _ListingErrorMessageID;
        /// <summary>
        /// Nullable so an unset date can be told apart. The ErrorDate getter then reports the
        /// current UTC time on every read, so an object built without a date shows a moving
        /// timestamp.
        /// </summary>
        private DateTime? _ErrorDate;
        private string _ErrorClassification;
        private string _ErrorCode;
        private string _LongMessage;
        private string _ShortMessage;
        private Severity _SeverityCode;

        #region .:: ListingErrorMessageID ::.
        [DataMember]
        public long ListingErrorMessageID
        {
            get
            {
                return this._ListingErrorMessageID;
            }
            set
            {
                this.SetProperty(ref _ListingErrorMessageID, value);
            }
        }
        #endregion

        #region .:: ErrorDate ::.		
        [DataMember]
        public DateTime ErrorDate
        {
            get
            {
                if (_ErrorDate.HasValue)
                    return _ErrorDate.Value;
                else
                    return DateTime.UtcNow;
            }
            set
            {
                this.SetProperty(ref _ErrorDate, value);
            }
        }
        #endregion

        #region .:: ErrorClassification ::.		
        [DataMember]
        public string ErrorClassification
        {
            get
            {
                return this._ErrorClassification;
            }
            set
            {
                this.SetProperty(ref _ErrorClassification, value);
            }
        }
        #endregion

        #region .:: ErrorCode ::.		
        [DataMember]
        public string ErrorCode
        {
            get
            {
                return this._ErrorCode;
            }
            set
            {
                this.SetProperty(ref _ErrorCode, value);
            }
        }
        #endregion

        #region .:: LongMessage ::.		
        [DataMember]
        public string LongMessage
        {
            get
            {
                return this._LongMessage;
            }
            set
            {
                this.SetProperty(ref _LongMessage, value);
            }
        }
        #endregion

        #region .:: ShortMessage ::.		
        [DataMember]
        public string ShortMessage
        {
            get
            {
                return this._ShortMessage;
            }
            set
            {
                this.SetProperty(ref _ShortMessage, value);
            }
        }
        #endregion

        #region .:: SeverityCode ::.		
        [DataMember]
        public Severity SeverityCode
        {
            get
            {
                return this._SeverityCode;
            }
            set
            {
                this.SetProperty(ref _SeverityCode, value);
            }
        }
        #endregion

    }
}
