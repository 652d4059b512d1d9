/*
 * Holds the criteria for inventory and order searches as independent members grouped by topic:
 * product and order-item status, free-text search, buildings, date ranges, price and quantity
 * bounds, user names and flags that ask for related data. A caller sets only the members it needs,
 * and nothing in the class checks that members agree with each other. Trim tidies the three
 * free-text fields in place. GetDeepClone returns an independent copy built by serializing, so
 * only members marked DataMember carry over. Neither method depends on the other, and they can be
 * called in any order.
 */
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Core;
using MivoTec.Common.Auction;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Search filter sent to inventory and order queries. Property tracking is off, and a null or
    /// unset member means that filter is not applied.
    /// </summary>
    [DataContract]
    public class InventoryQuery : Poco
    {
        #region Constructor

        /// <summary>
        /// The members here are plain auto-properties that never call SetProperty, which fits
        /// passing false to the base instead of true.
        /// </summary>
        public InventoryQuery()
            : base(false)
        {
            
        }

        #endregion


        #region Public DataMembers
        #region Unassigned
        /// <summary>
        /// This is the only member with an initializer, so a new query starts at true.
        /// DataContractSerializer creates objects without running initializers, so a payload that
        /// leaves this member out gives false.
        /// </summary>
        [DataMember]
        public bool IncludeItemProduct { get; set; } = true;
        #endregion
        #region Product Level

        /// <summary>
        /// The property has the same name as its enum type, and C# resolves the name by context. A
        /// null value is distinct from any enum value.
        /// </summary>
        [DataMember]
        public ProductIncompleteSubStatus? ProductIncompleteSubStatus { get; set; }

        [DataMember]
        public ProductActiveUnsoldSubStatus? ActiveUnsoldSubStatus { get; set; }


        #endregion

        #region Order Item
        /// <summary>
        /// Null and an empty list are different values, both on the wire and in a clone, and this
        /// class never turns one into the other.
        /// </summary>
        [DataMember]
        public List<OrderItemStatus> OrderItemStatuses { get; set; }
        [DataMember]
        public OrderItemErrorSubStatus? OrderItemErrorSubStatus { get; set; }

        #endregion

        #region Search
        /// <summary>
        /// Trim strips surrounding spaces from this field.
        /// </summary>
        [DataMember]
        public string SearchQuery { get; set; }

        /// <summary>
        /// GetDeepClone serializes this object as well, so the copy keeps only what the barcode
        /// type's own contract writes.
        /// </summary>
        [DataMember]
        public AuctionContainerBarcode ParentContainerBarcode { get; set; }
        #endregion

        #region Include building level
        /// <summary>
        /// This list and OriginBuildingIDs are separate, so a caller can set either one, both or
        /// neither.
        /// </summary>
        [DataMember]
        public List<int> CurrentBuildingIDs { get; set; }

        [DataMember]
        public List<int> OriginBuildingIDs { get; set; }

        [DataMember]
        public int? ContainerTypeID { get; set; }

        [DataMember]
        public int? ContainerCategoryID { get; set; }

        /// <summary>
        /// As a plain bool, this is false in a new query and also when a payload leaves it out.
        /// </summary>
        [DataMember]
        public bool DefaultDateFlag { get; set; }
        #endregion

        #region Date Filters
        /// <summary>
        /// Date the container was Created
        /// </summary>
        [DataMember]
        public DateTime? CreatedDateStart { get; set; }
        /// <summary>
        /// Nothing here checks that an End value is later than its Start; the same holds for every
        /// date pair below.
        /// </summary>
        [DataMember]
        public DateTime? CreatedDateEnd { get; set; }

        /// <summary>
        ///  Sort/Inventory date
        /// </summary>
        [DataMember]
        public DateTime? SortedDateStart { get; set; }
        [DataMember]
        public DateTime? SortedDateEnd { get; set; }

        [DataMember]
        public DateTime? ShelvedDateStart { get; set; }
        [DataMember]
        public DateTime? ShelvedDateEnd { get; set; }

        [DataMember]
        public DateTime? FinalizedDateStart { get; set; }
        [DataMember]
        public DateTime? FinalizedDateEnd { get; set; }
        /// <summary>
        /// Date the order was created
        /// </summary>
        [DataMember]
        public DateTime? OrderCreatedDateStart { get; set; }
        [DataMember]
        public DateTime? OrderCreatedDateEnd { get; set; }
        /// <summary>
        /// Date the order was sold
        /// </summary>
        [DataMember]
        public DateTime? OrderDateStart { get; set; }
        [DataMember]
        public DateTime? OrderDateEnd { get; set; }
        /// <summary>
        /// Trim strips surrounding spaces from this field.
        /// </summary>
        [DataMember]
        public string BuyerName { get; set; }
        [DataMember]
        public DateTime? PaymentDeadlineStart { get; set; }
        [DataMember]
        public DateTime? PaymentDeadlineEnd { get; set; }
        /// <summary>
        /// End comes before Start here, unlike the other pairs, though both are still serialized by
        /// name.
        /// </summary>
        [DataMember]
        public DateTime? PaidDateEnd { get; set; }
        [DataMember]
        public DateTime? PaidDateStart { get; set; }
        [DataMember]
        public DateTime? InactiveDateStart { get; set; }
        [DataMember]
        public DateTime? InactiveDateEnd { get; set; }

        [DataMember]
        public DateTime? PhotographedDateStart { get; set; }
        [DataMember]
        public DateTime? PhotographedDateEnd { get; set; }

        [DataMember]
        public DateTime? PackedDateStart { get; set; }
        [DataMember]
        public DateTime? PackedDateEnd { get; set; }
        #endregion

        #region Misc filters
        /// <summary>
        /// The minimum and maximum are independent, and a minimum larger than the maximum is
        /// accepted as is.
        /// </summary>
        [DataMember]
        public decimal? SalesPriceMin { get; set; }
        [DataMember]
        public decimal? SalesPriceMax { get; set; }

        [DataMember]
        public ProductStatus? ProductStatus { get; set; }
        [DataMember]
        public ItemStatus? ItemStatus { get; set; }

        /// <summary>
        /// A null value means no sort direction was given, which is different from either
        /// direction.
        /// </summary>
        [DataMember]
        public SortDirection? SortWarehouseLocation { get; set; }
       
        #endregion


        #region Culprits
        [DataMember]
        public int? ListingProfileID { get; set; }

        [DataMember]
        public int? ProductQuantityMax { get; set; }
        [DataMember]
        public int? ProductQuantityMin { get; set; }
        [DataMember]
        public string WarehouseLocation { get; set; }
        [DataMember]
        public string PrivateDescription { get; set; }

        /// <summary>
        /// This nullable bool has three states: null, true and false.
        /// </summary>
        [DataMember]
        public bool? IsLockedForPicking { get; set; }
        [DataMember]
        public List<int> ItemIDs { get; set; }
        [DataMember]
        public List<int> ProductIDs { get; set; }
        [DataMember]
        public List<int> ListingIDs { get; set; }
        [DataMember]
        public int? MinOrderItemCountPerOrder { get; set; }
        [DataMember]
        public int? MaxOrderItemCountPerOrder { get; set; }
        [DataMember]
        public int? TimesRelisted { get; set; }
        [DataMember]
        public string Username { get; set; }
        #endregion

        #region by User Properties
        [DataMember]
        public string CreatedBy { get; set; }
        [DataMember]
        public string ShippedBy { get; set; }
        [DataMember]
        public string SortedBy { get; set; }
        [DataMember]
        public string PhotographedBy { get; set; }
        [DataMember]
        public string ListedBy { get; set; }
        [DataMember]
        public string ShelvedBy { get; set; }
        [DataMember]
        public string PackedBy { get; set; }
        [DataMember]
        public DateTime? ShippedDateStart { get; set; }
        [DataMember]
        public DateTime? ShippedDateEnd { get; set; }
        /// <summary>
        /// The list itself can be null, and so can each element, because the element type is
        /// nullable.
        /// </summary>
        [DataMember]
        public List<AuctionTypes?> OrderAuctionType { get; set; }
        [DataMember]
        public CountryType? OrderCountryType { get; set; }
        [DataMember]
        public AuctionTypes? ListingAuctionType { get; set; }
        /// <summary>
        /// Allow you to have 2 different listing service search filters if needed for BuildOrder route
        /// </summary>
        [DataMember]
        public AuctionTypes? ListingAuctionType_SearchFilter { get; set; }
        #endregion
       

        /// <summary>
        /// The attribute and the property share one line. As with the status filters above, the
        /// property has the same name as its enum type.
        /// </summary>
        [DataMember] public ListingStatus? ListingStatus { get; set; }
        #endregion

        #region Internal DataMembers
        /// <summary>
        /// These lack DataMember, so they are lost over the wire and in GetDeepClone; set them
        /// server-side only.
        /// </summary>
        public List<int> OrderIDs { get; set; }
        /// <summary>
        /// Like OrderIDs, this lacks DataMember.
        /// </summary>
        public List<int> OrderItemIDs { get; set; }
        #endregion



        #region Include properties
        /// <summary>
        /// This property is used to retrieve OrderItem level attributes instead of product level
        /// </summary>
        [DataMember]
        public bool IncludeOrderItemOrderProperty { get; set; }  // used for determining if the DateShelved filter should be by Product.DateShelved or Item.Container.DateInventoried

        /// <summary>
        /// Trim does not touch this field, so any surrounding spaces are kept.
        /// </summary>
        [DataMember]
        public string OrderShippingServiceSelected { get; set; }
        [DataMember]
        public string OrderItemShipper { get; set; }
        [DataMember]
        public bool? IsOrderFulfillmentLevelPickup { get; set; }
        [DataMember]
        public bool Unshelved { get; set; }
        /// <summary>
        /// Each Include flag defaults to false, both in a new query and when a payload leaves the
        /// flag out.
        /// </summary>
        [DataMember]
        public bool IncludeProductAttributes { get; set; }
        [DataMember]
        public bool IncludeProductCategories { get; set; }
        [DataMember]
        public bool IncludeProductHtmlTemplates { get; set; }
        [DataMember]
        public bool IncludeProductImages { get; set; }
        [DataMember]
        public bool IncludeProductItems { get; set; }
        [DataMember]
        public bool IncludeProductListingProfile { get; set; }
        [DataMember]
        public bool IncludeProductListings { get; set; }
        [DataMember]
        public bool IncludeProductSchedulingProfile { get; set; }
        [DataMember]
        public bool IncludeProductShippingBox { get; set; }
        /// <summary>
        /// Still serialized although marked obsolete, so existing clients can keep sending it.
        /// </summary>
        [Obsolete]
        [DataMember]
        public bool IncludeItemBuilding { get; set; }

        [DataMember]
        public bool IncludeAuthenticateOrders { get; set; }
        /// <summary>
        /// Trim does not touch this free-text value.
        /// </summary>
        [DataMember]
        public string SecuritySealNumber { get; set; }
        #endregion

        /// <summary>
        /// These three flags are independent, so HasBids and NoBids can both be true at once.
        /// </summary>
        [DataMember]
        public bool SellHoundOnly { get; set; }
        [DataMember]
        public bool HasBids { get; set; }
        [DataMember]
        public bool NoBids { get; set; }
        [DataMember]
        public int? ShippingPolicyID { get; set; }



        #region Methods

        /// <summary>
        /// Removes surrounding spaces from the free-text fields only; nulls stay null.
        /// </summary>
        public void Trim()
        {
            // The null-conditional call leaves null as null. For example, " abc " becomes "abc",
            // and a value made only of spaces becomes "" rather than null.
            SearchQuery = SearchQuery?.Trim();
            BuyerName = BuyerName?.Trim();
            OrderItemShipper = OrderItemShipper?.Trim();
        }

        /// <summary>
        /// Round-trips through DataContractSerializer so lists are copied, not shared. Only
        /// DataMember members survive, so OrderIDs and OrderItemIDs come back null.
        /// </summary>
        public InventoryQuery GetDeepClone()
        {
            // The using block disposes the stream only after ReadObject has returned the finished
            // copy.
            using (var ms = new System.IO.MemoryStream())
            {
                // The serializer is made for exactly this type on each call, so a serializer is
                // never shared between calls.
                var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(InventoryQuery));
                serializer.WriteObject(ms, this);
                // The stream must be rewound to the start; otherwise ReadObject would begin at the
                // end and find nothing to read.
                ms.Position = 0;
                // ReadObject builds the copy without running constructors, so the base(false) call
                // does not run for the clone, and values such as IncludeItemProduct come only from
                // the stream.
                return (InventoryQuery)serializer.ReadObject(ms);
            }
        }

        #endregion


    }
}
