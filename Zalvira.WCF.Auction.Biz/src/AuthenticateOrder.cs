/*
 * Holds one authentication order as a data object. Each DataMember property reads its backing
 * field and writes through the inherited SetProperty with the property's name, so every change
 * made through a property passes one shared path. Product is a navigation reference that is filled
 * on first read and cannot be set to null. DocsSerialized flattens the attached documents into
 * tab-separated lines. PaymentURL and UpgradeURL build portal addresses from ExternalID and return
 * null until that ID is present.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;
using Zalvira.WCF.Warehouse;

namespace Zalvira.WCF.Auction.Biz
{
    public class AuthenticateOrder : Poco
    {
        private int _AuthenticateOrderID;
        /// <summary>
        /// Most backing fields are public, so writing them directly skips the SetProperty call that
        /// the matching property setter makes.
        /// </summary>
        public AuthenticateProviderType _AuthenticateProvider;
        public string _ExternalID;
        public DateTime _DateCreated;
        public DateTime? _DateSubmitted;
        public DateTime? _DateCompleted;
        public AuthenticateOrderStatus _AuthenticateStatus;
        public string _CreatedBy;
        /// <summary>
        /// Private, so it is reached only through Product, whose getter fills it on first read.
        /// </summary>
        private NavigationObject<Product> _Product;
        public string _OrderName;
        public string _SerialNumber;
        /// <summary>
        /// Starts as an empty list so a new order can be enumerated, for example by DocsSerialized,
        /// without a null check.
        /// </summary>
        public List<AuthenticateOrderDoc> _Docs = new List<AuthenticateOrderDoc>();
        public string _ExternalCategoryID;
        public string _CategoryName;
        public string _ExternalBrandID;
        public string _BrandName;
        /// <summary>
        /// Nullable, so null (no value set) stays distinct from an explicit false; Counterfeit
        /// follows the same rule.
        /// </summary>
        public bool? _Authentic;
        public bool? _Counterfeit;
        public bool _Paid;
        private List<string> _AuthenticatorNotes = new List<string>();
        private List<string> _SellerNotes = new List<string>();
        
        public AuthenticateOrder()
            : base(true)
        {
        }

        // AuthenticateOrderID
        [DataMember]
        public int AuthenticateOrderID
        {
            get { return _AuthenticateOrderID; }
            set { SetProperty(ref _AuthenticateOrderID, value, "AuthenticateOrderID"); }
        }

        [DataMember]
        public AuthenticateProviderType AuthenticateProvider
        {
            get { return _AuthenticateProvider; }
            set { SetProperty(ref _AuthenticateProvider, value, "AuthenticateProvider"); }
        }

        [DataMember]
        public string ExternalID
        {
            get { return _ExternalID; }
            set { SetProperty(ref _ExternalID, value, "ExternalID"); }
        }

        [DataMember]
        public DateTime DateCreated
        {
            get { return _DateCreated; }
            set { SetProperty(ref _DateCreated, value, "DateCreated"); }
        }

        [DataMember]
        public DateTime? DateSubmitted
        {
            get { return _DateSubmitted; }
            set { SetProperty(ref _DateSubmitted, value, "DateSubmitted"); }
        }

        [DataMember]
        public DateTime? DateCompleted
        {
            get { return _DateCompleted; }
            set { SetProperty(ref _DateCompleted, value, "DateCompleted"); }
        }

        [DataMember]
        public AuthenticateOrderStatus AuthenticateStatus
        {
            get { return _AuthenticateStatus; }
            set { SetProperty(ref _AuthenticateStatus, value, "AuthenticateStatus"); }
        }

        [DataMember]
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set { SetProperty(ref _CreatedBy, value, "CreatedBy"); }
        }

        [DataMember]
        public NavigationObject<Product> Product
        {
            get
            {
                // The cast to object makes this a plain reference test, so any == operator that
                // the navigation type overloads is bypassed.
                if ((object)_Product == null)
                {
                    // A null Product goes through the conversion into the navigation type and the
                    // result is stored, so later reads return that stored value instead of
                    // entering this branch again.
                    _Product = (Product)null;
                }
                return _Product;
            }
            set
            {
                // Null is rejected before SetProperty runs, so this setter never stores a null
                // reference.
                if ((object)value == null)
                    throw new ArgumentNullException("value");
                SetProperty<NavigationObject<Product>>(ref _Product, value, "Product");
            }
        }

        [DataMember]
        public string OrderName
        {
            get { return _OrderName; }
            set { SetProperty(ref _OrderName, value, "OrderName"); }
        }

        [DataMember]
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { SetProperty(ref _SerialNumber, value, "SerialNumber"); }
        }

        [DataMember]
        public List<AuthenticateOrderDoc> Docs
        {
            get { return _Docs; }
            set { SetProperty(ref _Docs, value, "Docs"); }
        }
        /// <summary>
        /// Not a DataMember; it is rebuilt from Docs on every read.
        /// </summary>
        public string DocsSerialized
        {
            get
            {
                System.Text.StringBuilder aReturn = new System.Text.StringBuilder();

                // Docs must not be null here, because enumerating a null list throws, and the Docs
                // setter accepts any list.
                foreach (AuthenticateOrderDoc aDoc in Docs)
                {
                    // Documents with a null or empty Url are skipped entirely, even if they carry
                    // an imageID.
                    if (!string.IsNullOrEmpty(aDoc.Url))
                    {
                        // Example: a Url of a.jpg with imageID 7 gives a.jpg, a tab, then 7,
                        // followed by Environment.NewLine. An empty Docs list yields an empty
                        // string.
                        aReturn.AppendLine(string.Join("\t", new object[] { aDoc.Url, aDoc.imageID }));
                    }
                }
                return aReturn.ToString();
            }
        }
        [DataMember]
        public string ExternalCategoryID
        {
            get { return _ExternalCategoryID; }
            set { SetProperty(ref _ExternalCategoryID, value, "ExternalCategoryID"); }
        }

        [DataMember]
        public string CategoryName
        {
            get { return _CategoryName; }
            set { SetProperty(ref _CategoryName, value, "CategoryName"); }
        }

        [DataMember]
        public string ExternalBrandID
        {
            get { return _ExternalBrandID; }
            set { SetProperty(ref _ExternalBrandID, value, "ExternalBrandID"); }
        }

        [DataMember]
        public string BrandName
        {
            get { return _BrandName; }
            set { SetProperty(ref _BrandName, value, "BrandName"); }
        }

        [DataMember]
        public bool? Authentic
        {
            get { return _Authentic; }
            set { SetProperty(ref _Authentic, value, "Authentic"); }
        }

        [DataMember]
        public bool? Counterfeit
        {
            get { return _Counterfeit; }
            set { SetProperty(ref _Counterfeit, value, "Counterfeit"); }
        }

        [DataMember]
        public bool Paid
        {
            get { return _Paid; }
            set { SetProperty(ref _Paid, value, "Paid"); }
        }

        [DataMember]
        public List<string> AuthenticatorNotes
        {
            // The note lists start empty and are returned by reference, so adding a note to them
            // does not call SetProperty.
            get { return _AuthenticatorNotes; }
            set { SetProperty(ref _AuthenticatorNotes, value, "AuthenticatorNotes"); }
        }

        [DataMember]
        public List<string> SellerNotes
        {
            get { return _SellerNotes; }
            set { SetProperty(ref _SellerNotes, value, "SellerNotes"); }
        }

        public Uri PaymentURL
        {
            get
            {
                // A null or empty ExternalID yields null, so callers must check for null before
                // using the address.
                if (string.IsNullOrEmpty(this.ExternalID))
                    return null;
                else
                    return new Uri("https://authenticatefirst.com/portal/?UID=" + this.ExternalID);
            }
        }

        public Uri UpgradeURL
        {
            get
            {
                // Follows the same null rule as PaymentURL, but the ID goes into the orderapi
                // query parameter instead of UID.
                if (string.IsNullOrEmpty(this.ExternalID))
                    return null;
                else
                    return new Uri("https://authenticatefirst.com/portal/?orderapi=" + this.ExternalID);
            }
        }
    }
}
