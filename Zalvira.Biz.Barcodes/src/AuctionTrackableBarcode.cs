using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zalvira.Biz.Barcodes
{
    /// <summary>
    /// The barcode of a trackable: an item or a container.
    /// </summary>
    [Serializable]
    [DataContract]
    [XmlInclude(typeof(AuctionItemBarcode)), XmlInclude(typeof(AuctionContainerBarcode))]
    public abstract class AuctionTrackableBarcode : AuctionBarcode
    {
        /// <summary>
        /// An item barcode ("NS41-...") or a container barcode ("NS40-..."); null and false
        /// otherwise.
        /// </summary>
        public static bool TryParse(string value, out AuctionTrackableBarcode barcode)
        {
            barcode = null;
            if (AuctionItemBarcode.TryParse(value, out AuctionItemBarcode item))
                barcode = item;
            else if (AuctionContainerBarcode.TryParse(value, out AuctionContainerBarcode container))
                barcode = container;
            return barcode != null;
        }

        public static bool IsValid(string value) => TryParse(value, out _);
    }
}
