/*
 * Holds one carrier's end-of-day report: a numeric id, the carrier, the request time, a request
 * identifier string and the report body as raw bytes. Every setter passes its backing field by
 * reference to the base SetProperty rather than assigning it, and each property is marked
 * DataMember.
 */
using Zalvira.WCF.Core;
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Carrier end-of-day report record. Property changes are tracked from construction, as
    /// true is passed to the base.
    /// </summary>
    public class EndOfDay : Poco
    {
        #region Private Member Variables

        private int _Id;
        private CarrierType _Carrier;
        private DateTime _RequestDate;
        private string _RequestId;
        private byte[] _Report;

        #endregion

        #region Properties

        [DataMember]
        public int Id
        {
            get { return _Id; }
            set { SetProperty(ref _Id, value); }
        }

        [DataMember]
        public CarrierType Carrier
        {
            get { return _Carrier; }
            set { SetProperty(ref _Carrier, value); }
        }

        /// <summary>
        /// RequestDate is a non-nullable struct, so until a value is assigned it keeps
        /// DateTime.MinValue, never null.
        /// </summary>
        [DataMember]
        public DateTime RequestDate
        {
            get { return _RequestDate; }
            set { SetProperty(ref _RequestDate, value); }
        }

        [DataMember]
        public string RequestId
        {
            get { return _RequestId; }
            set { SetProperty(ref _RequestId, value); }
        }

        [DataMember]
        public byte[] Report
        {
            get { return _Report; }
            set { SetProperty(ref _Report, value); }
        }



        #endregion

        public EndOfDay()
            : base(true)
        {

        }
    }
}
