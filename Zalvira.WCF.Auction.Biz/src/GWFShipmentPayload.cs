/*
 * Describes a shipment payload: the shipped items by product code and quantity, a tracking url and
 * number, and a cost, plus a helper that builds a carrier tracking link.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class GWFShipmentPayload
    {
        [DataMember]
        public List<ShipmentItem> items { get; set; }
        [DataMember]
        public string trackingUrl { get; set; }
        [DataMember]
        public string trackingNumber { get; set; }
        [DataMember]
        public double cost { get; set; }

        /// <summary>
        /// Lowercases the shipper and tests substrings in fixed order, newgistics, dhl, fedex, ups,
        /// iparcel, so the first match wins and the number is appended to that carrier's page;
        /// other names get USPS. Example: "FedEx Ground" fails the first two checks and gets the
        /// FedEx link. A null or empty shipper or number yields "". The link is only returned;
        /// trackingUrl is not assigned.
        /// </summary>
        public string SetCarrierTrackingUrl(string shipper, string trackingNumber)
        {
            if (string.IsNullOrEmpty(shipper) || string.IsNullOrEmpty(trackingNumber)) { return ""; }
            if (shipper.ToLower().Contains("newgistics")) { return "https://tools.usps.com/go/TrackConfirmAction.action?tRef=fullpage&tLc=1&text28777=&tLabels=" + trackingNumber; }
            if (shipper.ToLower().Contains("dhl")) { return "http://webtrack.dhlglobalmail.com/?trackingnumber=" + trackingNumber; }
            if (shipper.ToLower().Contains("fedex")) { return "https://www.fedex.com/apps/fedextrack/?action=track&trackingnumber=" + trackingNumber + "&cntry_code=us"; }
            if (shipper.ToLower().Contains("ups")) { return "https://wwwapps.ups.com/WebTracking/track?track=yes&trackNums=" + trackingNumber; }
            if (shipper.ToLower().Contains("iparcel")) { return "https://tracking.i-parcel.com/Home/Index?trackingnumber=" + trackingNumber; }
            return "https://tools.usps.com/go/TrackConfirmAction.action?tRef=fullpage&tLc=1&text28777=&tLabels=" + trackingNumber; //default should be USPS
        }
    }

    public class ShipmentItem
    {
        [DataMember]
        public string productCode { get; set; }
        [DataMember]
        public int quantity { get; set; }
    }
}
