/*
 * Records one postage purchase: carrier, tracking number, cost, label bytes, carrier-side
 * identifiers, order type, and the recipient's contact and address. Every stored field writes
 * through the base SetProperty. The OrderItem navigation wrapper starts as not set and its setter
 * rejects null, matching the order link on OrderItem. Unlike OrderItem, the string getters return
 * the raw field, so unset values read as null rather than "".
 */
using Zalvira.WCF.Core;
using MivoTec.Common;
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class PostageLog : Poco
    {
        private int _PostageLogID;
        private int _OrderItemID;
        private string _TrackingNumber;
        private DateTime _PostageDate;
        private string _Carrier;
        private decimal _PostageAmount;
        private byte[] _Label;
        private string _Status;
        private string _CarrierReferenceId;
        private string _CarrierTransactionId;
        private PostageLogOrderType _OrderType;
        private string _AddressName;
        private string _Name;
        private string _Email;
        private string _Phone;
        private string _Line1;
        private string _Line2;
        private string _Line3;
        private string _City;
        private string _State;
        private string _Zip;
        private string _CountryCode;
        private string _ManualOrderReferenceId;
        /// <summary>
        /// Kept separately from OrderItemID; nothing here syncs the key from the wrapper, unlike
        /// OrderItem.OrderID, so whoever sets one must keep the other in step.
        /// </summary>
        private NavigationObject<OrderItem> _OrderItem = NavigationObject.CreateNotSet<OrderItem>(false);

        public NavigationObject<OrderItem> OrderItem
        {
            get => _OrderItem;
            set
            {
                // An unloaded order item must be passed as a not-set wrapper, not null.
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value));
                }

                SetProperty(ref _OrderItem, value, nameof(OrderItem));
            }
        }

        [DataMember]
        public int PostageLogID
        {
            get => _PostageLogID;
            set => SetProperty(ref _PostageLogID, value, nameof(PostageLogID));
        }

        [DataMember]
        public int OrderItemID
        {
            get => _OrderItemID;
            set => SetProperty(ref _OrderItemID, value, nameof(OrderItemID));
        }

        [DataMember]
        public string TrackingNumber
        {
            // Can return null here, whereas OrderItem.TrackingNumber returns "" for the same case.
            get => _TrackingNumber;
            set => SetProperty(ref _TrackingNumber, value, nameof(TrackingNumber));
        }

        [DataMember]
        public DateTime PostageDate
        {
            // Not nullable, so a log that was never dated reads DateTime.MinValue rather than
            // null.
            get => _PostageDate;
            set => SetProperty(ref _PostageDate, value, nameof(PostageDate));
        }

        [DataMember]
        public string Carrier
        {
            get => _Carrier;
            set => SetProperty(ref _Carrier, value, nameof(Carrier));
        }

        [DataMember]
        public decimal PostageAmount
        {
            get => _PostageAmount;
            set => SetProperty(ref _PostageAmount, value, nameof(PostageAmount));
        }

        [DataMember]
        public byte[] Label
        {
            // Holds the label as raw bytes; no format or length is checked here.
            get => _Label;
            set => SetProperty(ref _Label, value, nameof(Label));
        }

        [DataMember]
        public string Status
        {
            // Free text here, not the OrderItemStatus enum used on OrderItem.
            get => _Status;
            set => SetProperty(ref _Status, value, nameof(Status));
        }

        [DataMember]
        public string CarrierReferenceId
        {
            get => _CarrierReferenceId;
            set => SetProperty(ref _CarrierReferenceId, value, nameof(CarrierReferenceId));
        }

        [DataMember]
        public string CarrierTransactionId
        {
            get => _CarrierTransactionId;
            set => SetProperty(ref _CarrierTransactionId, value, nameof(CarrierTransactionId));
        }

        [DataMember]
        public PostageLogOrderType OrderType
        {
            get => _OrderType;
            set => SetProperty(ref _OrderType, value, nameof(OrderType));
        }

        [DataMember]
        public string AddressName
        {
            // Starts the recipient block: AddressName and Name are stored separately, followed by
            // the contact fields, three address lines, city, state, zip and country code. None of
            // these is trimmed or validated here.
            get => _AddressName;
            set => SetProperty(ref _AddressName, value, nameof(AddressName));
        }

        [DataMember] public string Name
        {
            get => _Name;
            set => SetProperty(ref _Name, value, nameof(Name));
        }

        [DataMember]
        public string Email
        {
            get => _Email;
            set => SetProperty(ref _Email, value, nameof(Email));
        }

        [DataMember]
        public string Phone
        {
            get => _Phone;
            set => SetProperty(ref _Phone, value, nameof(Phone));
        }

        [DataMember]
        public string Line1
        {
            get => _Line1;
            set => SetProperty(ref _Line1, value, nameof(Line1));
        }

        [DataMember]
        public string Line2
        {
            get => _Line2;
            set => SetProperty(ref _Line2, value, nameof(Line2));
        }

        [DataMember]
        public string Line3
        {
            get => _Line3;
            set => SetProperty(ref _Line3, value, nameof(Line3));
        }

        [DataMember]
        public string City
        {
            get => _City;
            set => SetProperty(ref _City, value, nameof(City));
        }

        [DataMember]
        public string State
        {
            get => _State;
            set => SetProperty(ref _State, value, nameof(State));
        }


        [DataMember]
        public string Zip
        {
            get => _Zip;
            set => SetProperty(ref _Zip, value, nameof(Zip));
        }

        [DataMember]
        public string CountryCode
        {
            get => _CountryCode;
            set => SetProperty(ref _CountryCode, value, nameof(CountryCode));
        }

        [DataMember]
        public string ManualOrderReferenceId
        {
            // A reference kept alongside OrderItemID; nothing in this class requires either one to
            // be set.
            get => _ManualOrderReferenceId;
            set => SetProperty(ref _ManualOrderReferenceId, value, nameof(ManualOrderReferenceId));
        }

        public PostageLog()
          : base(true)
        {
        }
    }
}
