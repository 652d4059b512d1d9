using System;
using System.Runtime.Serialization;
using Zalvira.Biz.Barcodes;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Moves the item with this barcode to a warehouse location (update_item_location).
    /// </summary>
    [Serializable]
    public class AuctionItemBarcodePayload
    {
        [DataMember]
        public AuctionItemBarcode Barcode { get; set; }

        [DataMember]
        public string WarehouseLocation { get; set; }
    }
}
