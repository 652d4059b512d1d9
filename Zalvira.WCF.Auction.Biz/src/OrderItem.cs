/*
 * Holds one sold line of an order: its money fields, shipment and refund details, and navigation
 * wrappers to its order, listing and warehouse item. Each stored property writes through the base
 * SetProperty. Read-only members derive display text and yes/no rules from the stored values:
 * Status drives the refund, cancel, end, relist and tracking checks, and Shipper with
 * TrackingNumber picks the tracking link. The Order, Item and Listing setters reject a null
 * wrapper, OrderID reads through a loaded Order when one is present, and setting Item copies its
 * key into ItemID. Several string getters turn null into an empty string, and the tracking logic
 * leans on that.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Core;
using Zalvira.WCF.Shipping;
using Zalvira.WCF.Warehouse;
using MivoTec.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [DebuggerDisplay("ID = {OrderItemID}, Title = \"{Product.Title}\"")]
    public class OrderItem : Poco
    {
        private int _OrderItemID;
        private int _OrderID;
        private string _ExternalOrderItemID;
        private int _ListingID;
        private OrderItemStatus _Status;
        private decimal _SalePrice;
        private decimal _SalesTax;
        private decimal _Handling;
        private decimal _HandlingTax;
        private decimal _ProcessingFee;
        private DateTime? _ShippedDate;
        private decimal _ShippingEstimated;
        private decimal _ShippingActual;
        private decimal _ShippingTax;
        private string _TrackingNumber;
        private bool _Shipped;
        private string _ShippedBy;
        private string _Shipper;
        /// <summary>
        /// Starts as a not-set wrapper rather than null, so OrderID can test Order.HasValue right
        /// after construction; the setter below keeps it non-null from then on.
        /// </summary>
        private NavigationObject<Order> _Order = NavigationObject.CreateNotSet<Order>(false);
        /// <summary>
        /// Left null here and filled on first read by the Item getter; _Listing follows the same
        /// pattern.
        /// </summary>
        private NavigationObject<Item> _Item;
        private int? _ItemID;
        private int? _Bids;
        private NavigationObject<Listing> _Listing;
        private string _RefundReason;
        private decimal _RefundAmount;
        private DateTime? _RefundDate;
        private decimal _Donation;
        private DateTime? _CanceledDate;
        private string _ShippingMethod;
        private OrderItemErrorSubStatus _ErrorSubStatus;
        private bool _GoodwillFindsNotifiedOfShipment;

        public NavigationObject<Order> Order
        {
            get => _Order;
            set
            {
                // An order that isn't loaded must be passed as a not-set wrapper, never as null,
                // or the HasValue check in OrderID would fail.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetProperty(ref _Order, value, nameof(Order));
            }
        }

        [DataMember]
        public int OrderItemID
        {
            get => _OrderItemID;
            set => SetProperty(ref _OrderItemID, value, nameof(OrderItemID));
        }

        [DataMember]
        public Guid Version { get; set; }

        public int OrderID
        {
            // A loaded Order's key wins over the stored field: with _OrderID 10 and a loaded Order
            // whose OrderID is 42, this returns 42. The setter only writes the field, so while an
            // Order is loaded, setting OrderID does not change what this getter returns.
            get
            {
                if (Order.HasValue && Order.Value != null)
                {
                    return Order.Value.OrderID;
                }

                return _OrderID;
            }
            set => SetProperty(ref _OrderID, value, nameof(OrderID));
        }

        [DataMember]
        public string ExternalOrderItemID
        {
            get => _ExternalOrderItemID;
            set => SetProperty(ref _ExternalOrderItemID, value, nameof(ExternalOrderItemID));
        }

        [DataMember]
        public int ListingID
        {
            get => _ListingID;
            set => SetProperty(ref _ListingID, value, nameof(ListingID));
        }

        [DataMember]
        public OrderItemStatus Status
        {
            get => _Status;
            set => SetProperty(ref _Status, value, nameof(Status));
        }

        [DataMember]
        public decimal SalePrice
        {
            get => _SalePrice;
            set => SetProperty(ref _SalePrice, value, nameof(SalePrice));
        }

        [DataMember]
        public decimal SalesTax
        {
            get => _SalesTax;
            set => SetProperty(ref _SalesTax, value, nameof(SalesTax));
        }

        [DataMember]
        public decimal Handling
        {
            get => _Handling;
            set => SetProperty(ref _Handling, value, nameof(Handling));
        }

        [DataMember]
        public decimal HandlingTax
        {
            get => _HandlingTax;
            set => SetProperty(ref _HandlingTax, value, nameof(HandlingTax));
        }

        [DataMember]
        public decimal ProcessingFee
        {
            get => _ProcessingFee;
            set => SetProperty(ref _ProcessingFee, value, nameof(ProcessingFee));
        }

        [DataMember]
        public DateTime? ShippedDate
        {
            get => _ShippedDate;
            set => SetProperty(ref _ShippedDate, value, nameof(ShippedDate));
        }

        [DataMember]
        public decimal ShippingEstimated
        {
            get => _ShippingEstimated;
            set => SetProperty(ref _ShippingEstimated, value, nameof(ShippingEstimated));
        }

        [DataMember]
        public decimal ShippingActual
        {
            get => _ShippingActual;
            set => SetProperty(ref _ShippingActual, value, nameof(ShippingActual));
        }

        [DataMember]
        public decimal ShippingTax
        {
            get => _ShippingTax;
            set => SetProperty(ref _ShippingTax, value, nameof(ShippingTax));
        }

        [DataMember]
        public string TrackingNumber
        {
            // Null and empty both come back as "", so callers never see null; ShippedBy, Shipper
            // and RefundReason use the same rule.
            get
            {
                if (!string.IsNullOrEmpty(_TrackingNumber))
                {
                    return _TrackingNumber;
                }

                return "";
            }
            set => SetProperty(ref _TrackingNumber, value, nameof(TrackingNumber));
        }

        [DataMember]
        public bool Shipped
        {
            get => _Shipped;
            set => SetProperty(ref _Shipped, value, nameof(Shipped));
        }

        [DataMember]
        public string ShippedBy
        {
            get
            {
                if (!string.IsNullOrEmpty(_ShippedBy))
                {
                    return _ShippedBy;
                }

                return "";
            }
            set => SetProperty(ref _ShippedBy, value, nameof(ShippedBy));
        }

        [DataMember]
        public string Shipper
        {
            get
            {
                if (!string.IsNullOrEmpty(_Shipper))
                {
                    return _Shipper;
                }

                return "";
            }
            set => SetProperty(ref _Shipper, value, nameof(Shipper));
        }

        [IgnoreDataMember]
        public Product Product => Listing.Value?.Product.Value;

        [IgnoreDataMember]
        public string FriendlyLocation
        {
            get
            {
                // No linked warehouse item is shown with the same placeholder text that
                // FriendlyItemID uses.
                if (Item.Value == null)
                {
                    return "OUT OF STOCK";
                }

                return Item.Value.WarehouseLocationFriendly;
            }
        }

        [IgnoreDataMember]
        public string FriendlyItemID
        {
            get
            {
                if (Item.Value == null)
                {
                    return "OUT OF STOCK";
                }

                // The item's barcode must be an AuctionBarcode, or this cast throws
                // InvalidCastException.
                return ((AuctionBarcode)Item.Value.Barcode).Barcode1D;
            }
        }

        [DataMember]
        public NavigationObject<Item> Item
        {
            get
            {
                // On first read, converts a null Item into the wrapper field, so FriendlyLocation
                // and FriendlyItemID can read .Value from the result.
                if (_Item == null)
                {
                    _Item = (Item)null;
                }

                return _Item;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                // The wrapper is stored first, so the Item getter on the next lines already
                // returns the new value.
                SetProperty(ref _Item, value, nameof(Item));

                // A not-set wrapper leaves ItemID untouched. A set wrapper whose value is null
                // clears ItemID to null through the ?. access.
                if (_Item.HasValue)
                {
                    ItemID = Item.Value?.ItemID;
                }
            }
        }

        [DataMember]
        public int? ItemID
        {
            get => _ItemID;
            set => SetProperty(ref _ItemID, value, nameof(ItemID));
        }

        [DataMember]
        public int? Bids
        {
            get => _Bids;
            set => SetProperty(ref _Bids, value, nameof(Bids));
        }

        [DataMember]
        public NavigationObject<Listing> Listing
        {
            get
            {
                // Same first-read conversion as the Item getter, so Product can read .Value
                // without a null check on the wrapper.
                if (_Listing == null)
                {
                    _Listing = (Listing)null;
                }

                return _Listing;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetProperty(ref _Listing, value, nameof(Listing));
            }
        }

        [DataMember]
        public string RefundReason
        {
            get
            {
                if (!string.IsNullOrEmpty(_RefundReason))
                {
                    return _RefundReason;
                }

                return "";
            }
            set => SetProperty(ref _RefundReason, value, nameof(RefundReason));
        }

        [DataMember]
        public decimal RefundAmount
        {
            get => _RefundAmount;
            set => SetProperty(ref _RefundAmount, value, nameof(RefundAmount));
        }

        [DataMember]
        public DateTime? RefundDate
        {
            get => _RefundDate;
            set => SetProperty(ref _RefundDate, value, nameof(RefundDate));
        }

        [DataMember]
        public decimal Donation
        {
            get => _Donation;
            set => SetProperty(ref _Donation, value, nameof(Donation));
        }

        /// <summary>
        /// Counts an item as refunded while its refund is still pending as well as after it
        /// completes.
        /// </summary>
        public bool IsRefunded => Status == OrderItemStatus.Refunded || Status == OrderItemStatus.WaitingToBeRefunded;

        public bool IsCancelled => Status == OrderItemStatus.Canceled;

        [DataMember]
        public DateTime? CanceledDate
        {
            get => _CanceledDate;
            set => SetProperty(ref _CanceledDate, value, nameof(CanceledDate));
        }

        [DataMember]
        public string ShippingMethod
        {
            get => _ShippingMethod;
            set => SetProperty(ref _ShippingMethod, value, nameof(ShippingMethod));
        }

        [DataMember]
        public OrderItemErrorSubStatus ErrorSubStatus
        {
            get => _ErrorSubStatus;
            set => SetProperty(ref _ErrorSubStatus, value, "ErrorSubStatus");
        }

        [DataMember]
        public bool GoodwillFindsNotifiedOfShipment
        {
            get => _GoodwillFindsNotifiedOfShipment;
            set => SetProperty(ref _GoodwillFindsNotifiedOfShipment, value, nameof(GoodwillFindsNotifiedOfShipment));
        }

        /// <summary>
        /// CanEndItem and CanRelistItem apply the same test: both are true only for ExpiredPayment.
        /// </summary>
        public bool CanEndItem
        {
            get
            {
                if (Status == OrderItemStatus.ExpiredPayment)
                {
                    return true;
                }

                return false;
            }
        }

        public bool CanRelistItem
        {
            get
            {
                if (Status == OrderItemStatus.ExpiredPayment)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Tests the stored key, not the Item wrapper. An item attached through the Item setter
        /// blocks filling only because that setter copies its key here.
        /// </summary>
        public bool CanFill => !ItemID.HasValue;

        /// <summary>
        /// Requires both Shipped status and a link, and TrackingUrl is empty whenever Shipper or
        /// TrackingNumber is missing.
        /// </summary>
        public bool CanViewTracking => Status == OrderItemStatus.Shipped && !string.IsNullOrEmpty(TrackingUrl);

        public string TrackingUrl
        {
            // Matches lower-cased substrings of Shipper in the order written, and the first match
            // wins. For example, "FedEx Ground" becomes "fedex ground" and takes the fedex branch,
            // not the ups branch below it. Any other non-empty shipper text reaches the final
            // branch.
            get
            {
                // Both getters map null to "", so this also catches values that were never set.
                if (string.IsNullOrEmpty(Shipper) || string.IsNullOrEmpty(TrackingNumber))
                {
                    return "";
                }

                if (Shipper.ToLower().Contains("newgistics"))
                {
                    return "https://tools.usps.com/go/TrackConfirmAction.action?tRef=fullpage&tLc=1&text28777=&tLabels=" + TrackingNumber;
                }
                else if (Shipper.ToLower().Contains("dhl"))
                {
                    return "http://webtrack.dhlglobalmail.com/?trackingnumber=" + TrackingNumber;
                }
                else if (Shipper.ToLower().Contains("fedex"))
                {
                    return "https://www.fedex.com/apps/fedextrack/?action=track&trackingnumber=" + TrackingNumber + "&cntry_code=us";
                }
                else if (Shipper.ToLower().Contains("ups"))
                {
                    return "https://wwwapps.ups.com/WebTracking/track?track=yes&trackNums=" + TrackingNumber;
                }
                else if (Shipper.ToLower().Contains("iparcel"))
                {
                    return "https://tracking.i-parcel.com/Home/Index?trackingnumber=" + TrackingNumber;
                }
                else
                {
                    // USPS is the "default"
                    return "https://tools.usps.com/go/TrackConfirmAction.action?tRef=fullpage&tLc=1&text28777=&tLabels=" + TrackingNumber;
                }
            }
        }

        /// <summary>
        /// Sums only the three tax fields: with SalesTax 1.20, ShippingTax 0.50 and HandlingTax
        /// 0.30 it gives 2.00. ProcessingFee, Donation and RefundAmount are not included.
        /// </summary>
        public decimal Tax => SalesTax + ShippingTax + HandlingTax;

        public OrderItem()
          : base(true)
        {
        }
    }
}
