using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MivoTec.Common.Auction;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A marketplace order: buyer address, fulfilment level, shipment and its order items.
    /// </summary>
    public class Order : Poco
    {
        private List<OrderItem> _Items;

        public Order() : base(true) { }

        [DataMember]
        public int OrderID { get; set; }

        [DataMember]
        public string ExternalOrderID { get; set; }

        [DataMember]
        public AuctionTypes AuctionType { get; set; }

        /// <summary>
        /// The fulfilment level's display name, e.g. "Standard", "Pickup" or "Local Pickup".
        /// </summary>
        [DataMember]
        public string FulfillmentLevel { get; set; }

        [DataMember]
        public string ShippingName { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public DateTime? PaymentDate { get; set; }

        /// <summary>
        /// The key of the shipping option the order ships with.
        /// </summary>
        [DataMember]
        public string Shipper { get; set; }

        [DataMember]
        public DateTime? ShippedDate { get; set; }

        [DataMember]
        public DateTime? RefundDate { get; set; }

        [DataMember]
        public string TrackingNumber { get; set; }

        [DataMember]
        public decimal ShippingActual { get; set; }

        [DataMember]
        public string PackedBy { get; set; }

        [DataMember]
        public bool GoodwillFindsPackStarted { get; set; }

        [DataMember]
        public List<OrderItem> Items
        {
            get { return _Items ?? (_Items = new List<OrderItem>()); }
            set { SetProperty(ref _Items, value); }
        }
    }
}
