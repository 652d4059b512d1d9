/*
 * Wraps an externally supplied barcode string in a serializable data contract whose property
 * changes go through SetProperty.
 */
using Zalvira.WCF.Core;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.Biz.Barcodes.AuctionBarcodes
{
    [Serializable]
    [DataContract]
    public class AuctionExternalBarcode :
        Poco
    {
        private string _Barcode;
        [DataMember]
        public string Barcode
        {
            get => _Barcode;
            set => SetProperty(ref _Barcode, value);
        }
        public AuctionExternalBarcode() : base(true)
        {
        }
        public static bool TryParse(string value, bool truncate, out AuctionExternalBarcode externalBarcode)
        {
            externalBarcode = null;
            // Null, empty or whitespace input fails and leaves the output null.
            if (string.IsNullOrWhiteSpace(value)) { return false; }
            // An 18-character value containing a lowercase letter loses its last three characters
            // when truncate is set, leaving 15; other values are kept whole.
            if (value.Length == 18 && value.Any(char.IsLower) && truncate) { value = value.Substring(0, value.Length - 3); }
            externalBarcode = new AuctionExternalBarcode { Barcode = value };
            return true;
        }
    }
}
