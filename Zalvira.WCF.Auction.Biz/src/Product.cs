/*
 * Holds one product's data as a serializable entity whose setters mostly go through the base
 * SetProperty, and links it to its items, listings, listing profile and other related records
 * through NavigationObject wrappers that carry HasValue and IsSerializing flags. The Items and
 * Listings setters make this product the parent of each child. Once an active listing has an
 * external ID, the Status setter refuses most status changes. GetNextListing drives the listing
 * workflow: CreateListing picks the profile, GetNextAction chooses the step from the last listing
 * group, and GetNewListings builds one new listing per marketplace, copying prices from earlier
 * listings. PrepareProductNavObjProperties, called with isSerializing true, flags every wrapper
 * and clears the children's back-references; called with false, it restores them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using MivoTec.Common.Auction;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Core;
using Zalvira.Biz.Barcodes;
using MivoTec.Common.Enumerators;
using Zalvira.Biz.Common;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace Zalvira.WCF.Auction.Biz
{
    [DebuggerDisplay("Title = \"{Title}\"")]
    public class Product : Poco
    {
        #region Constuructors / Initializer

        /// <summary>
        /// Creates an empty product. Title stays null, Status reads as Created, Quantity reads as 1
        /// and UnitWeight as zero until they are set.
        /// </summary>
        public Product() : base(false)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so base setup is done before Title is
        /// assigned through its notifying setter.
        /// </summary>
        public Product(string title)
            : this()
        {
            this.Title = title;
        }
        #endregion

        #region  Members

        /// <summary>
        /// Plain auto-property. Unlike most members it bypasses SetProperty, so assigning it raises
        /// no change notification.
        /// </summary>
        [DataMember]
        public Guid Version { get; set; }

        /// <summary>
        /// Also written by CreateListing when the listing profile has no further step, using the
        /// profile's EndOfProfileActiveUnsoldSubStatus.
        /// </summary>
        [DataMember]
        public ProductActiveUnsoldSubStatus ActiveUnsoldSubStatus { get; set; }
        [DataMember]
        public ProductIncompleteSubStatus IncompleteSubStatus { get; set; }

        /// <summary>
        /// Starts as a new empty list, assigned to the wrapper through an implicit conversion from
        /// List&lt;Item&gt;, rather than as a lazily created not-set wrapper.
        /// </summary>
        private NavigationObject<List<Item>> _Items = new List<Item>();

        [DataMember]
        public NavigationObject<List<Item>> Items
        {
            get { return _Items; }
            set
            {
                // A null wrapper is rejected. The unloaded state is a wrapper from
                // NavigationObject.CreateNotSet, as the lazy getters below use, never null itself.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _Items, value);
                // Once the wrapper is stored, every loaded item gets this product as its Product
                // so each back-reference matches its owner. This runs even when SetProperty saw no
                // change, because its result is ignored here.
                if (Items.HasValue)
                {
                    Items.Value.ForEach(i => i.Product = this);
                }
            }

        }

        private string _Title;
        [DataMember]
        public string Title
        {
            get { return _Title; }
            set
            {
                SetProperty(ref _Title, value);
            }
        }

        /// <summary>
        /// Title length limits and their messages, published as constants. The Title setter itself
        /// does not check them.
        /// </summary>
        public const int WarningTitleLength = 70;
        public const int MaxTitleLength = 80;
        public const string WarningTitleLengthErrorMessage = "Titles over 70 characters may get truncated on some marketplaces";
        public const string MaxTitleLengthErrorMessage = "Title cannot exceed 80 characters";

        private string _Description;
        [DataMember]
        public string Description
        {
            get
            {
                // Readers get an empty string instead of null, so they can measure or concatenate
                // it without a null check; the backing field itself may still hold null.
                if (_Description != null)
                    return _Description;
                else
                    return "";
            }
            set
            {
                SetProperty(ref _Description, value);
            }
        }

        /// <summary>
        /// A null field counts as not set; the getter treats an empty field, or one equal to its
        /// own fallback text, the same way.
        /// </summary>
        private string _PrivateDescription = null;
        /// <summary>
        /// When null or not set return the barcode
        /// </summary>
        [DataMember]
        public string PrivateDescription
        {
            get
            {
                // A fallback to the first item's barcode happens only when items are loaded, the
                // list is non-empty and the first item's ItemID is positive. Example: a null field
                // and a first item with ItemID 42 return that item's Barcode.Value.
                if (string.IsNullOrEmpty(_PrivateDescription) || (_PrivateDescription == "Neatoscan"))
                {
                    if (Items.HasValue && (Items.Value.Count > 0) && Items.Value.First().ItemID > 0)
                    {
                        return Items.Value.First().Barcode.Value;
                    }
                }
                // Reached when no barcode fallback was taken. A null field yields the fixed
                // fallback text; anything else, including an empty string, is returned as stored.
                // So an empty field with no items returns an empty string.
                if (_PrivateDescription != null)
                    return _PrivateDescription;
                else
                    return "Neatoscan";
            }
            set
            {
                SetProperty(ref _PrivateDescription, value);
            }
        }

        private NavigationObject<List<ProductAttribute>> _Attributes;
        [DataMember]
        public NavigationObject<List<ProductAttribute>> Attributes
        {
            get
            {
                // Created as not set on first read, so the getter never returns null; readers must
                // still check HasValue before using Value.
                if (_Attributes == null)
                {
                    _Attributes = NavigationObject.CreateNotSet<List<ProductAttribute>>();
                }
                return _Attributes;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _Attributes, value);
            }
        }

        private NavigationObject<List<AuthenticateOrder>> _AuthenticateOrders;
        [DataMember]
        public NavigationObject<List<AuthenticateOrder>> AuthenticateOrders
        {
            get
            {
                // Same lazy not-set wrapper as Attributes. IsAuthentic and
                // PrepareProductNavObjProperties rely on this getter never giving null.
                if (_AuthenticateOrders == null)
                {
                    _AuthenticateOrders = NavigationObject.CreateNotSet<List<AuthenticateOrder>>();
                }
                return _AuthenticateOrders;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _AuthenticateOrders, value);
            }
        }

        /// <summary>
        /// Kept in step with ShippingBox by that property's setter. Setting this ID directly does
        /// not touch the ShippingBox wrapper.
        /// </summary>
        private int? _ShippingBoxID;

        [DataMember]
        public int? ShippingBoxID
        {
            get { return _ShippingBoxID; }
            set { SetProperty(ref _ShippingBoxID, value); }
        }

        private string _SellHoundID;
        [DataMember]
        public string SellHoundID
        {
            get { return _SellHoundID; }
            set { SetProperty(ref _SellHoundID, value); }
        }

        private SellHoundStatus _SellHoundStatus;
        [DataMember]
        public SellHoundStatus SellHoundStatus
        {
            get { return _SellHoundStatus; }
            set { SetProperty(ref _SellHoundStatus, value); }
        }

        private decimal _SellHoundSuggestedPrice;
        [DataMember]
        public decimal SellHoundSuggestedPrice
        {
            get { return _SellHoundSuggestedPrice; }
            set { SetProperty(ref _SellHoundSuggestedPrice, value); }
        }

        private CarrierOptions _Carrier;
        [DataMember]
        public CarrierOptions Carrier
        {
            get { return _Carrier; }
            set { SetProperty(ref _Carrier, value); }
        }

        /// <summary>
        /// A new product defaults to a seven-day duration.
        /// </summary>
        private Durations _Duration = Durations.SevenDays;
        [DataMember]
        public Durations Duration
        {
            get { return _Duration; }

            set { SetProperty(ref _Duration, value); }
        }

        private NavigationObject<List<ProductImage>> _Images = new List<ProductImage>();
        [DataMember]
        public NavigationObject<List<ProductImage>> Images
        {
            get { return _Images; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _Images, value);
            }
        }

        private ItemFees _ItemFees;

        [DataMember]
        public ItemFees ItemFees
        {
            get
            {
                // Lazily created, so reading never yields null. Assigning null is allowed, and the
                // next read replaces it with a fresh ItemFees.
                if (_ItemFees == null)
                {
                    _ItemFees = new ItemFees();
                }
                return _ItemFees;
            }
            set { SetProperty(ref _ItemFees, value); }
        }

        private string _Lister;
        [DataMember]
        public string Lister
        {
            get { return _Lister; }
            set { SetProperty(ref _Lister, value); }
        }

        private DateTime? _FinalizedDate;
        [DataMember]
        public DateTime? FinalizedDate
        {
            get { return _FinalizedDate; }
            set { SetProperty(ref _FinalizedDate, value); }
        }

        private string _PhotographyBy;
        [Obsolete("Use the user action history system instead.")]
        [DataMember]
        public string PhotographyBy
        {
            get { return _PhotographyBy; }
            set { SetProperty(ref _PhotographyBy, value); }
        }

        private string _CreatedBy;
        [DataMember]
        public string CreatedBy
        {
            get { return _CreatedBy; }
            set { SetProperty(ref _CreatedBy, value); }
        }

        private string _SortedBy;
        [DataMember]
        public string SortedBy
        {
            get { return _SortedBy; }
            set { SetProperty(ref _SortedBy, value); }
        }

        private string _ApprovedBy;
        [DataMember]
        public string ApprovedBy
        {
            get { return _ApprovedBy; }
            set { SetProperty(ref _ApprovedBy, value); }
        }

        private DateTime? _ApprovedDate;
        [DataMember]
        public DateTime? ApprovedDate
        {
            get { return _ApprovedDate; }
            set { SetProperty(ref _ApprovedDate, value); }
        }

        private DateTime? _SubmittedForApprovalDate;
        [DataMember]
        public DateTime? SubmittedForApprovalDate
        {
            get { return _SubmittedForApprovalDate; }
            set { SetProperty(ref _SubmittedForApprovalDate, value); }
        }

        private DateTime? _LastEditedDate;
        [DataMember]
        public DateTime? LastEditedDate
        {
            get { return _LastEditedDate; }
            set { SetProperty(ref _LastEditedDate, value); }
        }

        private DateTime? _InactiveDate;
        [DataMember]
        public DateTime? InactiveDate
        {
            get { return _InactiveDate; }
            set { SetProperty(ref _InactiveDate, value); }
        }

        private DateTime? _FirstEditScreenSaveDate;
        [DataMember]
        public DateTime? FirstEditScreenSaveDate
        {
            get { return _FirstEditScreenSaveDate; }
            set { SetProperty(ref _FirstEditScreenSaveDate, value); }
        }

        private string _EbayEpid;
        [DataMember]
        public string EbayEpid
        {
            get { return _EbayEpid; }
            set { SetProperty(ref _EbayEpid, value); }
        }

        private bool _EbayBestOfferEnabled = false;
        [DataMember]
        public bool EbayBestOfferEnabled
        {
            get { return _EbayBestOfferEnabled; }
            set { SetProperty(ref _EbayBestOfferEnabled, value); }
        }

        private decimal _EbayBestOfferAutoAcceptPrice = decimal.Zero;
        [DataMember]
        public decimal EbayBestOfferAutoAcceptPrice
        {
            get { return _EbayBestOfferAutoAcceptPrice; }
            set { SetProperty(ref _EbayBestOfferAutoAcceptPrice, value); }
        }

        private decimal _EbayMinimumBestOfferPrice = decimal.Zero;
        [DataMember]
        public decimal EbayMinimumBestOfferPrice
        {
            get { return _EbayMinimumBestOfferPrice; }
            set { SetProperty(ref _EbayMinimumBestOfferPrice, value); }
        }

        /// <summary>
        /// Defaults to true, unlike the best-offer flag above, which defaults to false.
        /// </summary>
        private bool _EbayAutoFillProductDetails = true;
        [DataMember]
        public bool EbayAutoFillProductDetails
        {
            get { return _EbayAutoFillProductDetails; }
            set { SetProperty(ref _EbayAutoFillProductDetails, value); }
        }

        private string _ShopifyProductId;
        [DataMember]
        public string ShopifyProductId
        {
            get { return _ShopifyProductId; }
            set { SetProperty(ref _ShopifyProductId, value); }
        }

        private string _EbayVideoId;
        [DataMember]
        public string EbayVideoID
        {
            get { return _EbayVideoId; }
            set { SetProperty(ref _EbayVideoId, value); }
        }

        public bool CanRetireItem
        {
            get
            {
                // While the product is serializing, or its listings are not loaded, the listing
                // check is skipped and only Status decides the result.
                if (Listings.HasValue && !Listings.IsSerializing)
                {
                    // Any listing whose status is not Sold blocks retirement. Example: listings
                    // Sold and Ended give false, because Ended is not Sold.
                    if (Listings.Value.Count(l => l.ListingStatus != ListingStatus.Sold) > 0) // Has a listing that was not sold
                        return false;
                }
                // With no blocking listing, or when the listing check was skipped, only a product
                // still in Created status can be retired. An unset status also reads as Created.
                return (Status == ProductStatus.Created);
            }
        }

        public bool CanReturnToSource
        {
            // Fixed value that ignores the product's state.
            get { return false; }
        }

        public bool CanRecycle
        {
            get { return false; }
        }

        public bool CanResort
        {
            get
            {
                // True for eight statuses: Created, Sorted, ActiveUnsold, Incomplete, Inactive,
                // PendingApproval, ReviseListing and Rejected. Any other status, for example
                // Active, disallows resorting.
                return (Status == ProductStatus.Created || Status == ProductStatus.Sorted || Status == ProductStatus.ActiveUnsold || Status == ProductStatus.Incomplete || Status == ProductStatus.Inactive || Status == ProductStatus.PendingApproval || Status == ProductStatus.ReviseListing || Status == ProductStatus.Rejected);
            }
        }

        public bool CanChangeListingStatus
        {
            get
            {
                // Listings that are not loaded (null ActiveListings) or any active listing still
                // Listed give false. Otherwise the result is true only when at least one active
                // listing exists. Example: two active listings in Created status give true; one
                // Listed and one Created give false.
                if (ActiveListings == null || ActiveListings.Any(l => l.ListingStatus == ListingStatus.Listed))
                {
                    return false;
                }
                return ActiveListings.Count() > 0;
            }
        }

        public bool IsAuthentic
        {
            get
            {
                // Unloaded or empty authentication orders count as not authentic, before any order
                // is inspected.
                if (!AuthenticateOrders.HasValue || AuthenticateOrders.Value.Count == 0)
                {
                    return false;
                }
                // An item can be authenticated by more than one person...we'll consider the Confirmed status of any person to deem the item valid
                if (AuthenticateOrders.Value.Any(ao => ao.Authentic == true))
                {
                    return true;
                }
                return false;
            }
        }

        private NavigationObject<ObservableCollection<Listing>> _Listings;
        [DataMember]
        public NavigationObject<ObservableCollection<Listing>> Listings
        {
            get
            {
                // Lazily created as not set, so CanRetireItem, ActiveListings and the Status
                // setter can read HasValue and IsSerializing without a null check.
                if (_Listings == null)
                {
                    _Listings = NavigationObject.CreateNotSet<ObservableCollection<Listing>>();
                }
                return _Listings;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _Listings, value);
                // A not-set wrapper has no collection to parent or to subscribe to.
                if (!_Listings.HasValue)
                {
                    return;
                }
                // While IsSerializing is true, the listings are neither parented nor watched, so
                // they keep whatever Product reference they already had.
                if (!_Listings.IsSerializing)
                {
                    foreach (var i in _Listings.Value)
                    {
                        i.SetParent(this);
                    }
                    // The handler parents listings added to this collection later, for example by
                    // GetNewListings and ReplaceActiveListings; removals are ignored. Each
                    // assignment attaches one more handler to the collection it receives.
                    _Listings.Value.CollectionChanged += (sender, e) =>
                    {
                        if (e.NewItems != null)
                        {
                            foreach (var item in e.NewItems)
                            {
                                var listingItem = item as Listing;
                                if (listingItem != null)
                                {
                                    listingItem.SetParent(this);
                                }
                            }
                        }
                    };
                }
            }
        }

        [IgnoreDataMember]
        public bool IsLive
        {
            get
            {
                // False when listings are not loaded; true when any active listing reports
                // ListingIsLive. Marked IgnoreDataMember, so it is recomputed after
                // deserialization rather than transferred.
                return ActiveListings != null && ActiveListings.Count(l => l.ListingIsLive) > 0;
            }
        }

        private NavigationObject<List<ProductCategory>> _Categories = new List<ProductCategory>();
        [DataMember]
        public NavigationObject<List<ProductCategory>> Categories
        {
            get
            {
                // Starts as an empty list through the same implicit conversion as Items, and has
                // no lazy creation in the getter.
                return _Categories;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _Categories, value);
            }
        }

        [IgnoreDataMember]
        public IEnumerable<Listing> ActiveListings
        {
            get
            {
                // Returns null, not an empty sequence, when listings are not loaded. The result is
                // a deferred Where query, so it reflects the collection each time it is
                // enumerated.
                if (Listings.HasValue)
                {
                    return Listings.Value?.Where(i => i.IsActive);
                }
                return null;
            }
        }

        [IgnoreDataMember]
        public IEnumerable<Listing> LastListingGroup
        {
            get
            {
                // Delegates to the LastListingGroup extension on the listing collection, and
                // returns null when listings are not loaded. GetNextAction, GetNewListings and
                // GetPreviousAction all read it.
                if (Listings.HasValue)
                {
                    return Listings.Value?.LastListingGroup();
                }
                return null;
            }
        }

        /// <summary>
        /// Removes all ActiveListings then adds the listings that are in the listings parameter
        /// </summary>
        /// <param name="listings"></param>
        public void ReplaceActiveListings(IEnumerable<Listing> listings)
        {
            if (listings == null)
            {
                throw new ArgumentNullException("listings");
            }
            // ToList snapshots the active listings before any removal, because removing items
            // while the deferred Where query is still enumerating the collection would invalidate
            // its enumerator.
            foreach (var item in ActiveListings.ToList())
            {
                Listings.Value.Remove(item);
            }
            foreach (var item in listings)
            {
                // The parent is set explicitly here; the CollectionChanged handler attached by the
                // Listings setter may set the same parent again when the item is added.
                item.SetParent(this);
                Listings.Value.Add(item);
            }
        }

        private int? _ListingProfileID;

        [DataMember]
        public int? ListingProfileID
        {
            get
            {
                return _ListingProfileID;
            }
            set
            {
                // Only a real change of ID replaces the loaded ListingProfile with a not-set
                // wrapper, so a profile object that belongs to the old ID is not kept. Assigning
                // the same ID again leaves the loaded profile in place.
                if (SetProperty(ref _ListingProfileID, value))
                {
                    SetProperty(ref _ListingProfile, NavigationObject.CreateNotSet<Zalvira.WCF.Auction.Biz.ListingProfiles.ListingProfile>(), "ListingProfileID");
                }
            }
        }

        private NavigationObject<SchedulingProfile> _SchedulingProfile;

        [DataMember]
        public NavigationObject<SchedulingProfile> SchedulingProfile
        {
            get
            {
                if (_SchedulingProfile == null)
                {
                    // Lazily created as not set, like the other navigation wrappers, so
                    // PrepareProductNavObjProperties can set its IsSerializing flag safely.
                    _SchedulingProfile = NavigationObject.CreateNotSet<SchedulingProfile>();
                }
                return _SchedulingProfile;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _SchedulingProfile, value);
            }
        }

        private ProductStatus? _Status;
        [DataMember]
        public ProductStatus Status
        {
            get
            {
                // The nullable backing field lets an unset status read as Created, while the
                // setter below can still tell an unset status from an explicit one.
                if (_Status.HasValue)
                {
                    return _Status.Value;
                }
                return ProductStatus.Created;
            }
            set
            {
                // The transition rules apply only when listings are loaded, not serializing, and
                // at least one active listing has a non-empty ExternalListingID. Otherwise any
                // value is stored as given.
                if (Listings.HasValue && !Listings.IsSerializing)
                {
                    if (ActiveListings.Count(l => !string.IsNullOrEmpty(l.ExternalListingID)) > 0)
                    {
                        // An unset current status, or assigning the value already held, skips the
                        // checks entirely.
                        if (_Status.HasValue && _Status.Value != value)
                        {
                            // Asking for Sorted while the product is Active silently keeps Active
                            // instead of throwing. From any other current status, Sorted is stored
                            // as requested.
                            if (value == ProductStatus.Sorted)
                            {
                                if (_Status.Value == ProductStatus.Active)
                                {
                                    value = ProductStatus.Active;
                                }
                            }
                            else if (!(
                                value == ProductStatus.Created ||
                                value == ProductStatus.Incomplete ||
                                value == ProductStatus.Inactive ||
                                value == ProductStatus.Rejected))
                            {
                                // Any target other than Sorted, Created, Incomplete, Inactive or
                                // Rejected is refused. Example: Active to PendingApproval throws,
                                // while Active to Inactive is stored.
                                throw new Exception("Item status could not be changed from " + _Status.Value.DisplayName() + " to " + value.DisplayName() + " when an active listing exists");
                            }
                        }
                    }
                }
                SetProperty(ref _Status, value);
                // CanRetireItem is computed from Status, so its change is announced after every
                // Status assignment, even when the value did not change.
                NotifyPropertyChanged("CanRetireItem");
            }
        }

        private decimal _PackagePadding;

        [DataMember]
        public decimal PackagePadding
        {
            get { return _PackagePadding; }
            set { SetProperty(ref _PackagePadding, value); }
        }

        private int? _Quantity;
        [DataMember]
        public int Quantity
        {
            get
            {
                if (this._Quantity.HasValue)
                {
                    return this._Quantity.Value;
                }
                // An unset quantity reads as 1, so a product that never had Quantity assigned
                // counts as a single unit.
                return 1;
            }
            set { SetProperty(ref _Quantity, value); }
        }

        private string _SKU;
        [DataMember]
        public string SKU
        {
            get { return _SKU; }
            set { SetProperty(ref _SKU, value); }
        }

        private decimal? _UnitWeight;
        [DataMember]
        public decimal UnitWeight
        {
            get
            {
                if (this._UnitWeight.HasValue)
                {
                    return this._UnitWeight.Value;
                }
                // An unset weight reads as zero rather than null.
                return decimal.Zero;
            }
            set { SetProperty(ref _UnitWeight, value); }
        }

        private decimal _UnitLength;
        [DataMember]
        public decimal UnitLength
        {
            get { return _UnitLength; }
            set { SetProperty(ref _UnitLength, value); }
        }

        private decimal _UnitWidth;
        [DataMember]
        public decimal UnitWidth
        {
            get { return _UnitWidth; }
            set { SetProperty(ref _UnitWidth, value); }
        }

        private decimal _UnitHeight;
        [DataMember]
        public decimal UnitHeight
        {
            get { return _UnitHeight; }
            set { SetProperty(ref _UnitHeight, value); }
        }

        public string Dimensions
        {
            get
            {
                if ((UnitLength > decimal.Zero) &&
                    (UnitWidth > decimal.Zero) &&
                    (UnitHeight > decimal.Zero))
                {
                    // Formatted with the current culture only when all three sides are positive.
                    // Example: 10, 4.5 and 2 give "10 x 4.5 x 2"; any zero or negative side gives
                    // N/A.
                    return string.Format("{0} x {1} x {2}", UnitLength, UnitWidth, UnitHeight);
                }
                else
                {
                    return "N/A";
                }
            }
        }

        private NavigationObject<ShippingBox> _ShippingBox;

        [DataMember]
        public NavigationObject<ShippingBox> ShippingBox
        {
            get
            {
                if (_ShippingBox == null)
                {
                    // Lazily created as not set; the setter below reads it back through this
                    // getter after storing a value.
                    _ShippingBox = NavigationObject.CreateNotSet<ShippingBox>();
                }
                return _ShippingBox;
            }
            set
            {
                //prevents recursive setting.
                if (SetProperty(ref _ShippingBox, value))
                {
                    if (this.ShippingBox == null)
                    {
                        SetProperty(ref _ShippingBoxID, null, "ShippingBox");
                    }
                    else if (this.ShippingBox.HasValue)
                    {
                        // A loaded box copies its ShippingBoxId into ShippingBoxID; a loaded null
                        // box clears it. A not-set wrapper leaves the ID as it was. The field is
                        // written directly rather than through the ShippingBoxID setter.
                        SetProperty(ref _ShippingBoxID, this.ShippingBox.Value?.ShippingBoxId, "ShippingBox");
                    }
                }
            }
        }

        private int? _PaymentPolicyID;
        [DataMember]
        public int? PaymentPolicyID
        {
            get { return _PaymentPolicyID; }
            set { SetProperty(ref _PaymentPolicyID, value); }
        }

        private int? _ReturnPolicyID;
        [DataMember]
        public int? ReturnPolicyID
        {
            get { return _ReturnPolicyID; }
            set { SetProperty(ref _ReturnPolicyID, value); }
        }

        private int? _ShippingPolicyID;
        [DataMember]
        public int? ShippingPolicyID
        {
            get { return _ShippingPolicyID; }
            set { SetProperty(ref _ShippingPolicyID, value); }
        }

        /// <summary>
        /// Initialized by converting a null ListingProfile to the wrapper type. The getter returns
        /// the field as stored, without lazy creation.
        /// </summary>
        private NavigationObject<ListingProfile> _ListingProfile = (ListingProfile)null;
        [DataMember]
        public NavigationObject<ListingProfile> ListingProfile
        {
            get
            {
                return _ListingProfile;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                // Only a real change copies the profile's ListingProfileID into the ID field. The
                // field is written directly rather than through the ListingProfileID setter, which
                // would otherwise reset the profile just assigned to not set.
                if (SetProperty(ref _ListingProfile, value))
                {
                    //prevents recursive setting.
                    if (ListingProfile.HasValue)
                    {
                        SetProperty(ref _ListingProfileID, ListingProfile.Value?.ListingProfileID, "ListingProfile");
                    }
                }
            }
        }

        private NavigationObject<List<ProductHtmlTemplate>> _HtmlTemplates = new List<ProductHtmlTemplate>();
        [DataMember]
        public NavigationObject<List<ProductHtmlTemplate>> HtmlTemplates
        {
            get { return _HtmlTemplates; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                SetProperty(ref _HtmlTemplates, value);
            }
        }

        private decimal _SgwShippingWeight;
        [DataMember]
        public decimal SgwShippingWeight
        {
            get { return _SgwShippingWeight; }
            set { SetProperty(ref _SgwShippingWeight, value); }
        }

        private decimal _SgwShippingCharge;
        [DataMember]
        public decimal SgwShippingCharge
        {
            get { return _SgwShippingCharge; }
            set { SetProperty(ref _SgwShippingCharge, value); }
        }

        private decimal _SgwHandlingCharge;
        [DataMember]
        public decimal SgwHandlingCharge
        {
            get { return _SgwHandlingCharge; }
            set { SetProperty(ref _SgwHandlingCharge, value); }
        }

        private bool? _SgwItemShipmentCombining;
        [DataMember]
        public bool SgwItemShipmentCombining
        {
            get
            {
                // An unset value reads as true, so shipment combining is on by default.
                if (_SgwItemShipmentCombining.HasValue == false)
                {
                    return true;
                }
                return _SgwItemShipmentCombining.Value;
            }
            set { SetProperty(ref _SgwItemShipmentCombining, value); }
        }

        private bool? _SgwAutoIncludeInsurance;
        [DataMember]
        public bool SgwAutoIncludeInsurance
        {
            get
            {
                // An unset value reads as false, so insurance is off unless explicitly set.
                if (_SgwAutoIncludeInsurance.HasValue == false)
                {
                    return false;
                }
                return _SgwAutoIncludeInsurance.Value;
            }
            set { SetProperty(ref _SgwAutoIncludeInsurance, value); }
        }

        /// <summary>
        /// The condition and reject fields are plain auto-properties and raise no change
        /// notification through SetProperty.
        /// </summary>
        [DataMember]
        public int? ConditionID { get; set; }

        [DataMember]
        public string Condition { get; set; }

        [DataMember]
        public int? GWF_ConditionID { get; set; }

        [DataMember]
        public string GWF_Condition { get; set; }

        [DataMember]
        public string ConditionNotes { get; set; }

        [DataMember]
        public RejectReason RejectReason { get; set; }

        [DataMember]
        public string RejectReasonComments { get; set; }

        /// <summary>
        /// Starts from ProductID.FromInt(0) rather than null. CreateListing includes this value in
        /// its error message.
        /// </summary>
        [DataMember]
        public ProductID ProductID { get; set; } = ProductID.FromInt(0);
        #endregion

        #region  Business Logic Methods


        private List<Listing> CreateListing(List<ListingProfile> listingProfileCache, ListingProfileAdvanceMethod profileAdvanceMethod = ListingProfileAdvanceMethod.NextStep)
        {
            // Prefers a profile from the supplied cache that matches ListingProfileID, then the
            // loaded ListingProfile, and throws when neither is available.
            var v = listingProfileCache.FirstOrDefault(i => i.ListingProfileID == this.ListingProfileID);
            if (v == null)
            {
                v = this.ListingProfile.Value ?? throw new Exception(string.Format("Could not find listing profile for product: {0} ", this.ProductID));
            }

            // profileAdvanceMethod is passed by ref because GetNextAction may switch it to
            // RestartToFirstStep, and GetNewListings must then see the switched value.
            var nextAction = GetNextAction(v, ref profileAdvanceMethod);
            if (nextAction == null)
            {
                // At the end of the profile, the product becomes ActiveUnsold with the profile's
                // end-of-profile substatus. Null, not an empty list, is returned, so callers must
                // check for null.
                this.Status = ProductStatus.ActiveUnsold;
                this.ActiveUnsoldSubStatus = v.EndOfProfileActiveUnsoldSubStatus;
                return null;
            }
            return GetNewListings(nextAction, v, profileAdvanceMethod);
        }

        /// <summary>
        /// Gets active listing with particular marketplace.
        /// </summary>
        public Listing GetActiveListing(AuctionTypes marketplace)
        {
            // SingleOrDefault returns null when no active listing is on the marketplace, and
            // throws InvalidOperationException when two active listings share it.
            return ActiveListings.SingleOrDefault(l => l.AuctionType == marketplace);
        }

        private List<Listing> GetNewListings(ListingProfileAction action, ListingProfile lp, ListingProfileAdvanceMethod profileAdvanceMethod)
        {
            // The most recent listing group is the default source. The new group ID below is that
            // group's first ListingGroupID plus one (3 gives 4, null gives 1), and every listing
            // created in this call shares it.
            List<Listing> listingGroupToCopy = LastListingGroup.ToList();

            if (profileAdvanceMethod == ListingProfileAdvanceMethod.RestartToFirstStep)
            {
                // Look for the latest listing with the same profile action as the requested to source the settings for the new listing
                var tmpList = Listings.Value.Where(l => l.ListingProfileActionID == action.ListingProfileActionID).GroupBy(l => l.ListingGroupID).OrderBy(x => x.Key).LastOrDefault()?.ToList();
                // On a restart, the listings that last used the requested action become the
                // source: groups are ordered by ListingGroupID and the highest wins. Example: if
                // groups 2 and 5 used the action, group 5 is copied. With no match, the last group
                // stays the source.
                if (tmpList != null)
                    listingGroupToCopy = tmpList;
            }


            // Get the next listing group id
            int nextListingGroupID = (LastListingGroup.First().ListingGroupID ?? 0) + 1;

            // Copying prices from last ended listings but keeping the Requested Start/End and giving each a new Listing Group ID
            var retList = action.Marketplaces.Select(marketplace =>
            {
                // get last group listing for that marketplace
                var oldListing = listingGroupToCopy.SingleOrDefault(x => x.AuctionType == marketplace);
                // A marketplace absent from the source group borrows its prices from the group's
                // first listing, so a profile step can add a marketplace that was not listed
                // before. Two source listings for the same marketplace make SingleOrDefault throw.
                if (oldListing == null)
                {
                    oldListing = listingGroupToCopy.First();
                }
                // create brand new listing
                // copying from the last listing group which should always be ended
                var newListing = new Listing(ListingStatus.Created)
                {
                    AuctionType = marketplace,
                    ListingGroupID = nextListingGroupID,
                    AddTime = DateTimeHelper.UtcNow,
                    BuyItNowPrice = oldListing.BuyItNowPrice,
                    ReservePrice = oldListing.ReservePrice,
                    StartPrice = oldListing.StartPrice,
                    CurrentPrice = oldListing.CurrentPrice,
                    ExternalListingID = null, // Set a new external ID when a new auction is created
                    ListingProfileActionID = action.ListingProfileActionID, // Needed so we know which profile this listing was attempted under
                    HasProfileActionExecuted = false,
                    PriceIncrement = oldListing.PriceIncrement,
                    RequestedDelay = decimal.Zero,
                    RequestedDuration = oldListing.RequestedDuration,
                    RequestedEndTime = oldListing.RequestedEndTime,
                    RequestedStartTime = oldListing.RequestedStartTime,
                    Product = this
                };

                // A zero increment copied from the old listing falls back to the profile's
                // DefaultPriceIncrement.
                if (newListing.PriceIncrement == decimal.Zero)
                {
                    newListing.PriceIncrement = lp.DefaultPriceIncrement;
                }

                // Adding the listing to Listings lets the CollectionChanged handler set its
                // parent, and Status becomes Active once per marketplace. Select is deferred, so
                // these side effects happen only when ToList below enumerates it.
                Listings.Value.Add(newListing);
                Status = ProductStatus.Active;
                // The listing returned to the caller is whatever the profile's UpdateListing
                // produces for the new listing under the chosen advance method.
                return lp.UpdateListing(newListing, profileAdvanceMethod);
            });

            // ToList runs the projection exactly once. Enumerating retList a second time would add
            // a second set of listings and call UpdateListing again.
            return retList.ToList();
        }

        public List<Listing> GetNextListing(List<ListingProfile> listingProfileCache = null, ListingProfileAdvanceMethod profileAdvanceMethod = ListingProfileAdvanceMethod.NextStep)
        {
            if (listingProfileCache == null)
            {
                // A null cache becomes an empty one, so CreateListing falls straight through to
                // the product's loaded ListingProfile.
                listingProfileCache = new List<ListingProfile>();
            }
            return this.CreateListing(listingProfileCache, profileAdvanceMethod);
        }

        /// <summary>
        /// Gets the next listing profile action for the product
        /// </summary>         
        /// <returns>The next action, or null when the profile has no further action</returns>
        public ListingProfileAction GetNextAction(ListingProfile lp, ref ListingProfileAdvanceMethod profileAdvanceMethod)
        {
            // A profile with no actions ends the workflow by returning null.
            if (lp.Actions.Count == 0)
            {
                return null;
            }
            // A disabled profile also returns null, which CreateListing treats as the end of the
            // profile.
            if (!lp.Enabled)
            {
                return null;
            }
            // The first action is the default previous step. Unless the last group points to a
            // known action, NextStep below moves to the second action: index 0 plus 1.
            ListingProfileAction previousListingProfileAction = lp.Actions.First(); // set default to beginning
            int actionId;
            try
            {
                actionId = LastListingGroup.GroupBy(x => x.ListingProfileActionID).Single().Key; // this should throw an exception is any of the listings are in different actions or are not completed
            }
            catch (InvalidOperationException e)
            {
                // When the last group mixes actions, Single throws. Only for group 1 is this
                // recovered, by taking the first action's ID if some listing in the group used it;
                // any later group rethrows the exception.
                if (LastListingGroup.FirstOrDefault().ListingGroupID == 1)
                {
                    // The first listings have not started and were not completed successfully.
                    actionId = LastListingGroup.GroupBy(x => x.ListingProfileActionID).Where(p => p.Key == previousListingProfileAction.ListingProfileActionID).FirstOrDefault().Key;
                    // An action ID of 0 found here stops the workflow with null.
                    if(actionId == 0)
                    {
                        return null;
                    }
                }
                else
                {
                    throw e;
                }
            }
            // A positive ID replaces the default with the matching profile action, read from the
            // group's first listing. If the profile no longer contains that action, the first
            // action is kept.
            if (actionId > 0)
            {
                previousListingProfileAction = lp.Actions.Find(i => i.ListingProfileActionID == (this.LastListingGroup.First().ListingProfileActionID)) ?? previousListingProfileAction;
            }
            // RepeatLastStep runs the same step the last group used again, and leaves the ref
            // parameter unchanged.
            if (profileAdvanceMethod == ListingProfileAdvanceMethod.RepeatLastStep)
            {
                if (previousListingProfileAction == null)
                {
                    // someone is possibly reposting a profile that already went through.
                    profileAdvanceMethod = ListingProfileAdvanceMethod.RestartToFirstStep;
                    // The advance method is switched through the ref parameter, so GetNewListings
                    // copies settings from the listings that last used the first action.
                    return lp.Actions.First();
                }
                else
                {
                    return previousListingProfileAction;
                }
            }
            else if (profileAdvanceMethod == ListingProfileAdvanceMethod.RestartToFirstStep)
            {
                // Restart the profile
                return lp.Actions.First();
            }
            else
            {
                // NextStep moves one past the previous action. Example: with three actions and the
                // last group on the third, the index is 3, and 3 + 1 > 3 returns null, ending the
                // profile.
                var currentActionIndex = lp.Actions.IndexOf(previousListingProfileAction) + 1;
                if (currentActionIndex + 1 > lp.Actions.Count)
                {
                    return null;
                }
                // An index of 0 arises only when IndexOf returns -1. The method then reports
                // RestartToFirstStep through the ref parameter and returns the first action.
                if (currentActionIndex == 0)
                {
                    profileAdvanceMethod = ListingProfileAdvanceMethod.RestartToFirstStep;
                }
                return lp.Actions[currentActionIndex];
            }
        }

        public ListingProfileAction GetPreviousAction()
        {
            // Reads the product's own loaded profile, not a cached one, and returns null when that
            // profile value is null.
            if (this.ListingProfile.Value == null)
            {
                return null;
            }
            var previousListingProfileAction = this.ListingProfile.Value.Actions.First(); // set default to beginning

            // SingleOrDefault expects the last group to hold at most one listing. Find has no
            // fallback here, so the result is null when the profile lacks the group's action.
            if (this.LastListingGroup.SingleOrDefault().ListingProfileActionID > 0)
            {
                previousListingProfileAction = this.ListingProfile.Value.Actions.Find(i => i.ListingProfileActionID == (this.LastListingGroup.SingleOrDefault().ListingProfileActionID));
            }
            return previousListingProfileAction;
        }

        public bool HasPreviousEndedListing(AuctionTypes auctionType)
        {
            // Checks every listing for the marketplace, across all groups, not only the last one.
            return (from l in Listings.Value
                    where l.AuctionType == auctionType &&
                    l.ListingStatus == ListingStatus.Ended
                    select l).Any();
        }

        public long GetPreviousExternalListingID(AuctionTypes marketplace)
        {
            // The external ID is stored as a string; Convert.ToInt64 throws FormatException for a
            // non-numeric value. A result of 0 means no ended listing with an external ID was
            // found.
            var listing = GetPreviousListingWithAnExternalID(marketplace);
            if (listing != null)
            {
                return Convert.ToInt64(listing.ExternalListingID);
            }
            return 0;
        }

        public Listing GetPreviousListingWithAnExternalID(AuctionTypes marketplace)
        {
            // "Newest" here means the highest ListingID, not the latest date. Ended listings
            // without an external ID are skipped.
            return (from l in Listings.Value
                    where l.AuctionType == marketplace &&
                    l.ListingStatus == ListingStatus.Ended &&
                    !string.IsNullOrEmpty(l.ExternalListingID)
                    orderby l.ListingID descending
                    select l).FirstOrDefault();
        }

        public Listing GetLiveListing(AuctionTypes marketplace, string externalListingID)
        {
            // Matches only a Listed listing whose external ID equals the given one exactly (an
            // ordinal, case-sensitive comparison); returns null when none matches.
            return (from l in Listings.Value
                    where l.AuctionType == marketplace &&
                    l.ListingStatus == ListingStatus.Listed &&
                    l.ExternalListingID == externalListingID
                    select l).FirstOrDefault();
        }

        #endregion

        public static Product PrepareProductNavObjProperties(Product product, bool isSerializing = false, bool ignoreItemsProperties = false)
        {
            // Returns the same instance for chaining, or null for null input, without throwing.
            if (product != null)
            {
                // Every wrapper's IsSerializing flag is set. The Listings setter, the Status
                // setter and CanRetireItem read this flag to skip parenting, transition checks and
                // listing checks while it is true.
                product.Attributes.IsSerializing = isSerializing;
                product.AuthenticateOrders.IsSerializing = isSerializing;
                product.Categories.IsSerializing = isSerializing;
                product.HtmlTemplates.IsSerializing = isSerializing;
                product.Images.IsSerializing = isSerializing;
                product.Items.IsSerializing = isSerializing;
                product.Listings.IsSerializing = isSerializing;
                product.ListingProfile.IsSerializing = isSerializing;
                product.SchedulingProfile.IsSerializing = isSerializing;
                product.ShippingBox.IsSerializing = isSerializing;
                // While serializing, the children's Product references are cleared so the
                // serializer does not walk from each child back to the product. With false, they
                // point at this product again.
                if (product.AuthenticateOrders.HasValue && product.AuthenticateOrders.Value != null)
                    foreach (var ao in product.AuthenticateOrders.Value)
                        ao.Product.Value = isSerializing ? null : product;
                // With ignoreItemsProperties set, each Item's Product reference is left untouched
                // in both directions.
                if (!ignoreItemsProperties)
                {
                    if (product.Items.HasValue && product.Items.Value != null)
                        foreach (var item in product.Items.Value)
                            item.Product = isSerializing ? null : product;
                }
                if (product.Listings.HasValue && product.Listings.Value != null)
                    foreach (var l in product.Listings.Value)
                        l.Product.Value = isSerializing ? null : product;
                // Each profile action holds its effects in only one form at a time. Serializing
                // converts Effects into SerilalizedEffectsModels and clears Effects; the reverse
                // call rebuilds Effects and clears the models. An action with neither form
                // populated is left alone.
                if (product.ListingProfile.HasValue && product.ListingProfile.Value != null)
                    foreach (var item in product.ListingProfile.Value.Actions)
                    {
                        // Example: serializing an action with two effects stores two serializable
                        // models and nulls Effects. A later call with isSerializing false finds
                        // the two models and turns them back into Effects.
                        if (item.Effects?.Count > 0 && isSerializing)
                        {
                            item.SerilalizedEffectsModels = item.Effects.ConvertToSerializableModel();
                            item.Effects = null;
                        }
                        else if (item.SerilalizedEffectsModels?.Count > 0 && !isSerializing)
                        {
                            item.Effects = item.SerilalizedEffectsModels.ConvertToBizModel();
                            item.SerilalizedEffectsModels = null;
                        }
                    }
                return product;
            }
            return null;
        }
    }
}
