using System;
using System.Runtime.Serialization;
using Zalvira.Biz.Barcodes;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Moves the container with this barcode to a warehouse location (update_container_location).
    /// </summary>
    [Serializable]
    public class AuctionContainerBarcodePayload
    {
        [DataMember]
        public AuctionContainerBarcode Barcode { get; set; }

        [DataMember]
        public string WarehouseLocation { get; set; }
    }
}
