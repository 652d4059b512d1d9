using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A buyer's contact and address details together with their orders.
    /// </summary>
    public class Customer : Poco
    {
        #region Property attribute variables
        private int _CustomerID;
        private string _ExternalCustomerID;
        private string _FirstName;
        private string _LastName;
        private string _FullName;
        private string _AddressLine1;
        private string _AddressLine2;
        private string _AddressLine3;
        private string _City;
        private string _State;
        private string _Zip;
        private string _CountryCode;
        private string _Phone;
        private string _Cellphone;
        private string _EmailAddress;
        private DateTime _CreatedDate;
        private List<Order> _Orders;
        #endregion

        #region Model properties
        /// <summary>
        /// Primary key.
        /// </summary>
        [DataMember]
        public int CustomerID
        {
            get { return _CustomerID; }
            set { SetProperty(ref _CustomerID, value, nameof(CustomerID)); }
        }

        /// <summary>
        /// The customer's ID for the external seller.
        /// </summary>
        [DataMember]
        public string ExternalCustomerID
        {
            // Null is read back as an empty string, so callers never see null here.
            get { return (!string.IsNullOrEmpty(_ExternalCustomerID)) ? _ExternalCustomerID : ""; }
            set { SetProperty(ref _ExternalCustomerID, value, "ExternalCustomerID"); }
        }

        /// <summary>
        /// The customer's first name.
        /// </summary>
        [DataMember]
        public string FirstName
        {
            get { return _FirstName; }
            set { SetProperty(ref _FirstName, value, nameof(FirstName)); }
        }

        /// <summary>
        /// The customer's last name.
        /// </summary>
        [DataMember]
        public string LastName
        {
            get { return _LastName; }
            set { SetProperty(ref _LastName, value, nameof(LastName)); }
        }

        /// <summary>
        /// the customer's fullname (if supplied by selling platform).
        /// </summary>
        [DataMember]
        public string FullName
        {
            get { return _FullName; }
            set { SetProperty(ref _FullName, value, nameof(FullName)); }
        }

        /// <summary>
        /// The first line of the customer's address.
        /// </summary>
        [DataMember]
        public string AddressLine1
        {
            get { return _AddressLine1; }
            set { SetProperty(ref _AddressLine1, value, nameof(AddressLine1)); }
        }

        /// <summary>
        /// The second line of the customer's address.
        /// </summary>
        [DataMember]
        public string AddressLine2
        {
            get { return _AddressLine2; }
            set { SetProperty(ref _AddressLine2, value, nameof(AddressLine2)); }
        }

        /// <summary>
        /// The third line of the customer's address (often an address extension such as Suite/Apartment Number).
        /// </summary>
        [DataMember]
        public string AddressLine3
        {
            get { return _AddressLine3; }
            set { SetProperty(ref _AddressLine3, value, nameof(AddressLine3)); }
        }

        /// <summary>
        /// The customer's address city.
        /// </summary>
        [DataMember]
        public string City
        {
            get { return _City; }
            set { SetProperty(ref _City, value, nameof(City)); }
        }

        /// <summary>
        /// The customer's address state (or city for countries such as Singapore).
        /// </summary>
        [DataMember]
        public string State
        {
            get { return _State; }
            set { SetProperty(ref _State, value, nameof(State)); }
        }

        /// <summary>
        /// The customer's address zipcode (postal code).
        /// </summary>
        [DataMember]
        public string Zip
        {
            get { return _Zip; }
            set { SetProperty(ref _Zip, value, nameof(Zip)); }
        }

        /// <summary>
        /// The customer's address country code.
        /// </summary>
        [DataMember]
        public string CountryCode
        {
            get { return _CountryCode; }
            set { SetProperty(ref _CountryCode, value, nameof(CountryCode)); }
        }

        /// <summary>
        /// The customer's phone number (if supplied by selling platform).
        /// </summary>
        [DataMember]
        public string Phone
        {
            get { return _Phone; }
            set { SetProperty(ref _Phone, value, nameof(Phone)); }
        }

        /// <summary>
        /// The customer's cellphone number (if supplied by selling platform).
        /// </summary>
        [DataMember]
        public string Cellphone
        {
            get { return _Cellphone; }
            set { SetProperty(ref _Cellphone, value, nameof(Cellphone)); }
        }

        /// <summary>
        /// The customer's email address (used to identify duplicate customers).
        /// </summary>
        [DataMember]
        public string EmailAddress
        {
            get { return _EmailAddress; }
            set { SetProperty(ref _EmailAddress, value, nameof(EmailAddress)); }
        }

        /// <summary>
        /// The date the customer was created in Zalvira.
        /// </summary>
        [DataMember]
        public DateTime CreatedDate
        {
            get { return _CreatedDate; }
            set { SetProperty(ref _CreatedDate, value, nameof(CreatedDate)); }
        }
        #endregion

        #region Navigation properties
        /// <summary>
        /// All orders this customer is associated with.
        /// </summary>
        [DataMember]
        public List<Order> Orders
        {
            // Created on first read so callers can add orders straight away.
            get
            {
                if (_Orders == null) { _Orders = new List<Order>(); }
                return _Orders;
            }
            set
            {
                // Null is rejected so the list getter never hands out a dropped list.
                if (value == null) throw new ArgumentNullException(nameof(value));
                SetProperty(ref _Orders, value, nameof(Orders));
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Required by the Data Access Layer.
        /// </summary>
        public Customer() : base(true) { }
        #endregion
    }
}
