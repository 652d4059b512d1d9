using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// One barcode scan logged on a device (addScanLogEntry): what was scanned, where in the app,
    /// by whom, when, and the outcome message.
    /// </summary>
    [Serializable]
    public class ScanLogEntry
    {
        [DataMember]
        public string Barcode { get; set; }

        [DataMember]
        public string Context { get; set; }

        [DataMember]
        public string Username { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public DateTime ScanDate { get; set; }
    }
}
