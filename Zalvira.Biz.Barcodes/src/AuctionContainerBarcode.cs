/*
 * Models a container label. ContainerID holds the id. The base class builds the text from Prefix
 * and ID and compares barcodes by type and id. TryParse turns label text back into an instance.
 */
using System;
using System.Runtime.Serialization;

namespace Zalvira.Biz.Barcodes
{
    /// <summary>
    /// Container label "NS40-######".
    /// </summary>
    [Serializable]
    [DataContract]
    public class AuctionContainerBarcode : AuctionTrackableBarcode
    {
        private const string CONTAINER_PREFIX = "NS40";

        private int _ContainerID;

        public AuctionContainerBarcode()
        {
        }

        public AuctionContainerBarcode(int containerID)
        {
            _ContainerID = containerID;
        }

        [DataMember]
        public int ContainerID
        {
            get => _ContainerID;
            set => SetProperty(ref _ContainerID, value);
        }

        protected override string Prefix => CONTAINER_PREFIX;

        protected override int ID => ContainerID;

        public static bool TryParse(string value, out AuctionContainerBarcode barcode)
        {
            // Example: " ns40-000042 " is trimmed, matches the prefix in any case and parses to id
            // 42. "NS41-000042", "NS40-42a" and "NS40--5" all give null and false.
            barcode = TryParseID(value, CONTAINER_PREFIX, out int id) ? new AuctionContainerBarcode(id) : null;
            return barcode != null;
        }
    }
}
