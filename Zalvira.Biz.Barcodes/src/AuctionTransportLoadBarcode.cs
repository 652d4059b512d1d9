/*
 * Models a transport load label whose id is TransportLoadID. The base class supplies the text,
 * equality and hashing from Prefix and ID.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.Biz.Barcodes
{
    /// <summary>
    /// Transport load label "NS42-######".
    /// </summary>
    [Serializable]
    [DataContract]
    public class AuctionTransportLoadBarcode : AuctionBarcode
    {
        private int _TransportLoadID;

        public AuctionTransportLoadBarcode()
        {
        }

        /// <summary>
        /// Assigns the field directly rather than through SetProperty. The parameterless
        /// constructor leaves the id at 0, which formats as "NS42-000000".
        /// </summary>
        public AuctionTransportLoadBarcode(int transportLoadID)
        {
            _TransportLoadID = transportLoadID;
        }

        [DataMember]
        public int TransportLoadID
        {
            get => _TransportLoadID;
            set => SetProperty(ref _TransportLoadID, value);
        }

        protected override string Prefix => "NS42";

        protected override int ID => TransportLoadID;
    }
}
