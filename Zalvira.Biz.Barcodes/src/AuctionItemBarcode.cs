/*
 * Models an item label. ItemID is the id, and the base class formats it as the prefix plus six
 * zero-padded digits and compares by type and id. TryParse reads the text back into an instance.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.Biz.Barcodes
{
    /// <summary>
    /// Item label "NS41-######".
    /// </summary>
    [Serializable]
    [DataContract]
    public class AuctionItemBarcode : AuctionTrackableBarcode
    {
        private const string ITEM_PREFIX = "NS41";

        private int _ItemID;

        public AuctionItemBarcode()
        {
        }

        public AuctionItemBarcode(int itemID)
        {
            _ItemID = itemID;
        }

        [DataMember]
        public int ItemID
        {
            get => _ItemID;
            set => SetProperty(ref _ItemID, value);
        }

        protected override string Prefix => ITEM_PREFIX;

        protected override int ID => ItemID;

        public static bool TryParse(string value, out AuctionItemBarcode barcode)
        {
            barcode = TryParseID(value, ITEM_PREFIX, out int id) ? new AuctionItemBarcode(id) : null;
            return barcode != null;
        }

        /// <summary>
        /// Hides AuctionTrackableBarcode.IsValid, so through this type only item labels pass.
        /// "NS40-000001" is false here, though it is valid there.
        /// </summary>
        public static new bool IsValid(string value) => TryParse(value, out AuctionItemBarcode _);
    }
}
