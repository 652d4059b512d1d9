using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.Biz.Barcodes
{
    /// <summary>
    /// A label of the form "PREFIX-######": the prefix names the kind of record and the digits are
    /// its id, zero padded to six digits (e.g. item 123 is "NS41-000123"). Two barcodes are equal
    /// when they are of the same kind with the same id.
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlInclude(typeof(AuctionItemBarcode)), XmlInclude(typeof(AuctionContainerBarcode)), XmlInclude(typeof(AuctionTransportLoadBarcode))]
    public abstract class AuctionBarcode : Poco
    {
        protected AuctionBarcode() : base(true)
        {
        }

        protected abstract string Prefix { get; }

        protected abstract int ID { get; }

        /// <summary>
        /// The label text, e.g. "NS41-000123".
        /// </summary>
        public string Value => $"{Prefix}-{ID.ToString("D6", CultureInfo.InvariantCulture)}";

        /// <summary>
        /// The text a 1D label encodes, the same as Value.
        /// </summary>
        public string Barcode1D => Value;

        /// <summary>
        /// Reads the id from "prefix-digits" (prefix in any letter case, surrounding spaces
        /// ignored). Any other text gives false.
        /// </summary>
        protected static bool TryParseID(string value, string prefix, out int id)
        {
            id = 0;
            value = value?.Trim();
            return value != null
                && value.StartsWith(prefix + "-", StringComparison.OrdinalIgnoreCase)
                && int.TryParse(value.Substring(prefix.Length + 1), NumberStyles.None, CultureInfo.InvariantCulture, out id);
        }

        public override string ToString() => Value;

        public override bool Equals(object obj) => obj is AuctionBarcode other && other.GetType() == GetType() && other.ID == ID;

        public override int GetHashCode() => (GetType(), ID).GetHashCode();

        public static bool operator ==(AuctionBarcode left, AuctionBarcode right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(AuctionBarcode left, AuctionBarcode right) => !(left == right);
    }
}
