/*
 * Holds one marketplace listing of a product as a serializable, change-notifying object: prices,
 * status, marketplace options, scheduling requests and navigation data such as the product, error
 * messages and queued messages. Setters go through SetProperty or SetPropertyAndValidate, and some
 * raise extra notifications for values derived from them, such as AuctionTypeID and IsActive.
 * Several getters supply a fallback when their field was never set, so a read can differ from the
 * stored state. SetStartEndTimes turns the requested duration, delay and times into concrete UTC
 * start and end times. ShouldListOrVerify is a static decision on whether to list now or verify
 * first.
 */
using Zalvira.Biz.Core;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MivoTec.Common;
using MivoTec.Common.Auction;
using Zalvira.Biz.Common;

namespace Zalvira.WCF.Auction.Biz
{
    public class Listing : Poco
    {
        /// <summary>
        /// Starts at 1, so a new listing has a non-zero price step until PriceIncrement is set.
        /// </summary>
        decimal _PriceIncrement = 1;
        /// <summary>
        /// Default of 7 is read as days by SetStartEndTimes, which passes it to AddDays.
        /// </summary>
        decimal _RequestedDuration = 7;

        #region .:: Public Constructors ::.
        public Listing() : base(false) { }
        /// <summary>
        /// Only ListingStatus is set here; everything else keeps its field defaults, including
        /// PriceIncrement 1 and RequestedDuration 7.
        /// </summary>
        public Listing(ListingStatus status) : base(false)
        {
            this.ListingStatus = status;
        }
        #endregion

        #region ListingID
        int _ListingID;
        [DataMember]
        public int ListingID
        {
            get
            {
                return _ListingID;
            }
            set
            {
                SetPropertyAndValidate(ref _ListingID, value);
            }
        }
        #endregion

        #region EntityState
        [DataMember]
        public Guid Version { get; set; }
        #endregion

        #region .:: AddTime ::.
        /// <summary>
        /// Nullable so an unset time can be told apart; until it is set, the getter returns the
        /// current UTC time on every read, so two reads of an unset AddTime can differ.
        /// </summary>
        DateTime? _AddTime;
        [DataMember]
        public DateTime AddTime
        {
            get
            {
                if (_AddTime.HasValue)
                    return _AddTime.Value;
                else
                    return DateTimeHelper.UtcNow;
            }
            set
            {
                this.SetProperty(ref _AddTime, value);
            }
        }
        #endregion

        #region .:: Product ::.
        NavigationObject<Product> _Product = null;
        [DataMember]
        public NavigationObject<Product> Product
        {
            get
            {
                // The cast sends the null through the conversion from Product to
                // NavigationObject<Product> that this assignment needs, whereas the setter rejects
                // a null wrapper outright.
                if (_Product == null)
                    _Product = (Product)null; // _Product might as well always by null until assign occurs.  this prevents an "infinite" loop.
                return _Product;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(nameof(value));

                SetProperty(ref _Product, value);
            }
        }
        #endregion

        #region .:: AuctionTypeID ::.
        /// <summary>
        /// Has no field of its own: reads cast AuctionType to its number, and writes parse the
        /// number's text back into AuctionTypes. Setting 3 sets AuctionType to the member whose
        /// value is 3, and Enum.Parse also accepts a number with no named member.
        /// </summary>
        public int AuctionTypeID
        {
            get
            {
                return (int)this.AuctionType;
            }
            set
            {
                AuctionType = (AuctionTypes)Enum.Parse(typeof(AuctionTypes), value.ToString());
            }
        }
        #endregion

        #region .:: ListingGroupID ::.
        [DataMember]
        public int? ListingGroupID { get; set; }
        #endregion

        #region .:: ListingProfileActionID ::.
        int _ListingProfileActionID;
        [DataMember]
        public int ListingProfileActionID
        {
            get
            {
                return _ListingProfileActionID;
            }
            set
            {
                SetProperty(ref _ListingProfileActionID, value);
            }
        }
        #endregion

        #region .:: HasProfileActionExecuted ::.
        /// <summary>
        /// Nullable so that, until it is set, the flag is derived: a ListingProfileActionID above 0
        /// reads as executed, 0 or below as not executed.
        /// </summary>
        bool? _HasProfileActionExecuted;
        [DataMember]
        public bool HasProfileActionExecuted
        {
            get
            {
                if (_HasProfileActionExecuted.HasValue)
                    return _HasProfileActionExecuted.Value;
                else
                    return (this.ListingProfileActionID > 0);
            }
            set
            {
                SetProperty(ref _HasProfileActionExecuted, value);
            }
        }
        #endregion

        #region AuctionType
        AuctionTypes _AuctionType;
        [DataMember]
        public AuctionTypes AuctionType
        {
            get
            {
                return _AuctionType;
            }
            set
            {
                // The extra notification is raised only when SetPropertyAndValidate returns true.
                if (SetPropertyAndValidate(ref _AuctionType, value))
                {
                    // PropertyChanged is long dead.  Need to fire notification otherwise
                    // any db mapping like AuctionTypeID may not refresh.
                    NotifyPropertyChanged(this, "AuctionTypeID");
                }
            }
        }
        #endregion

        #region AuctionStyle
        /// <summary>
        /// Computed from the two prices, never stored. StartPrice 10 with BuyItNowPrice 0 gives
        /// Standard, 10 with 25 gives Reserve, and 0 with 25 gives FixedPrice. Both at 0, or any
        /// negative price, falls through to None.
        /// </summary>
        [DataMember]
        public AuctionStyles AuctionStyle
        {
            get
            {
                if (this.StartPrice > 0 && this.BuyItNowPrice == 0)
                    return AuctionStyles.Standard;

                if (this.StartPrice > 0 && this.BuyItNowPrice > 0)
                    return AuctionStyles.Reserve;

                if (this.StartPrice == 0 && this.BuyItNowPrice > 0)
                    return AuctionStyles.FixedPrice;

                return AuctionStyles.None;

            }
        }
        #endregion

        #region BuyItNowPrice
        private decimal _BuyItNowPrice;
        [DataMember]
        public decimal BuyItNowPrice
        {
            get
            {
                return _BuyItNowPrice;
            }
            set
            {
                SetProperty(ref _BuyItNowPrice, value);

                base.NotifyPropertyChanged("AuctionStyles");
            }
        }
        #endregion

        #region CurrentPrice
        /// <summary>
        /// Nullable so CurrentPrice reports 0.01 until a price is set; once set, even to 0, the
        /// stored value is returned.
        /// </summary>
        private decimal? _CurrentPrice;
        [DataMember]
        public decimal CurrentPrice
        {
            get
            {
                if (_CurrentPrice.HasValue)
                    return _CurrentPrice.Value;
                else
                    return 0.01M;
            }
            set
            {
                SetProperty(ref _CurrentPrice, value);
            }
        }
        #endregion

        #region StockDiscount
        private decimal _StockDiscount;
        [DataMember]
        public decimal StockDiscount
        {
            get
            {
                return _StockDiscount;
            }
            set
            {
                SetProperty(ref _StockDiscount, value);
            }
        }
        #endregion

        #region ExternalListingID
        string _ExternalListingID;
        [DataMember]
        public string ExternalListingID
        {
            get
            {
                // The setter trims and the getter trims again and maps empty to null. Setting "  "
                // therefore stores "" and reads back as null, so callers see either a trimmed ID
                // or null.
                if (!string.IsNullOrEmpty(_ExternalListingID))
                    return _ExternalListingID.Trim();
                else
                    return null;
            }
            set
            {
                SetPropertyAndValidate(ref _ExternalListingID, value?.Trim());
            }
        }
        #endregion

        #region EndTime
        DateTime? _EndTime;
        [DataMember]
        public DateTime? EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                SetProperty(ref _EndTime, value);
            }
        }
        #endregion

        #region .:: FloorPrice ::.
        decimal _FloorPrice;
        [DataMember]
        public decimal FloorPrice
        {
            get
            {
                return _FloorPrice;
            }
            set
            {
                SetPropertyAndValidate(ref _FloorPrice, value);
            }
        }
        #endregion

        #region ListingStatus
        ListingStatus _ListingStatus;
        [DataMember]
        public ListingStatus ListingStatus
        {
            get
            {
                return _ListingStatus;
            }
            set
            {
                // SetProperty's result gates the IsActive notification, because IsActive is
                // computed from this status.
                if (SetProperty(ref _ListingStatus, value))
                    NotifyPropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// True for Listed, WaitingToBeEdited and WaitingToBeEnded. Unlike IsActive it excludes
        /// Waiting, WaitingToBeListed and Error. Unlike ListingIsLive it excludes WaitingToBeListed
        /// but includes both waiting-to-change states.
        /// </summary>
        public bool IsLive
        {
            get
            {
                return (
                    this.ListingStatus == Biz.ListingStatus.Listed ||
                    this.ListingStatus == Biz.ListingStatus.WaitingToBeEdited ||
                    this.ListingStatus == Biz.ListingStatus.WaitingToBeEnded
                    );
            }
        }

        /// <summary>
        /// Reads the field directly. Waiting, WaitingToBeListed, Listed, WaitingToBeEdited and
        /// Error count as active; every other status, WaitingToBeEnded included, is inactive.
        /// </summary>
        public bool IsActive
        {
            get
            {
                switch (_ListingStatus)
                {
                    case ListingStatus.Waiting:
                    case ListingStatus.WaitingToBeListed:
                    case ListingStatus.Listed:
                    case ListingStatus.WaitingToBeEdited:
                    case ListingStatus.Error:
                        return true;
                    default:
                        return false;
                }
            }
        }
        #endregion

        #region .:: MarketCategoryID ::.
        /// <summary>
        /// Unset reads as 0, so callers cannot tell 0 from never set.
        /// </summary>
        long? _MarketCategoryID;
        [DataMember]
        public long MarketCategoryID
        {
            get
            {
                if (_MarketCategoryID.HasValue)
                    return _MarketCategoryID.Value;
                else
                    return 0;
            }
            set
            {
                SetPropertyAndValidate(ref _MarketCategoryID, value);
            }
        }
        #endregion

        #region .:: PriceIncrement ::.
        [DataMember]
        public decimal PriceIncrement
        {
            get
            {
                return _PriceIncrement;
            }
            set
            {
                SetPropertyAndValidate(ref _PriceIncrement, value);
            }
        }
        #endregion

        #region ReservePrice
        decimal _ReservePrice;
        [DataMember]
        public decimal ReservePrice
        {
            get
            {
                return _ReservePrice;
            }
            set
            {
                SetPropertyAndValidate(ref _ReservePrice, value);
            }
        }
        #endregion

        #region StartPrice
        decimal _StartPrice;
        [DataMember]
        public decimal StartPrice
        {
            get
            {
                return _StartPrice;
            }
            set
            {
                SetProperty(ref _StartPrice, value);
                base.NotifyPropertyChanged("AuctionStyles");
            }
        }
        /// <summary>
        /// Only StartPrice is consulted: a listing with StartPrice 0 and BuyItNowPrice 0 counts as
        /// fixed price here, while AuctionStyle reports None.
        /// </summary>
        public bool IsFixedPrice
        {
            get
            {
                return StartPrice == 0;
            }
        }
        #endregion

        #region .:: StartTime ::.
        DateTime? _StartTime;
        [DataMember]
        public DateTime? StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                // A value is passed through StripSeconds before storing, the same reduction
                // SetStartEndTimes applies to the current time.
                if (value.HasValue)
                    value = value.Value.StripSeconds();

                SetProperty(ref _StartTime, value);
            }
        }
        #endregion

        #region .:: IsLive ::.
        /// <summary>
        /// True only for Listed and WaitingToBeListed.
        /// </summary>
        public bool ListingIsLive
        {
            get
            {
                return (
                    this.ListingStatus == Biz.ListingStatus.Listed ||
                    this.ListingStatus == Biz.ListingStatus.WaitingToBeListed
                    );
            }
        }
        #endregion

        #region RequestedDelay
        /// <summary>
        /// Read as days by SetStartEndTimes. It is converted to double for AddDays, so a fractional
        /// value such as 0.5 shifts both times by twelve hours.
        /// </summary>
        decimal _RequestedDelay;
        [DataMember]
        public decimal RequestedDelay
        {
            get
            {
                return _RequestedDelay;
            }
            set
            {
                SetProperty(ref _RequestedDelay, value);
            }
        }
        #endregion

        #region RequestedDuration
        [DataMember]
        public decimal RequestedDuration
        {
            get { return _RequestedDuration; }
            set { SetProperty(ref _RequestedDuration, value); }
        }
        #endregion

        #region RequestedStartTime
        /// <summary>
        /// Only its time of day is used, by SetStartEndTimes when the product has no scheduling
        /// profile, and only if RequestedEndTime is unset.
        /// </summary>
        DateTime? _RequestedStartTime;
        [DataMember]
        public DateTime? RequestedStartTime
        {
            get
            {
                return _RequestedStartTime;
            }
            set
            {
                SetProperty(ref _RequestedStartTime, value);
            }
        }
        #endregion

        #region RequestedEndTime
        /// <summary>
        /// Its time of day takes precedence over RequestedStartTime when SetStartEndTimes picks the
        /// daily time without a scheduling profile.
        /// </summary>
        DateTime? _RequestedEndTime;
        [DataMember]
        public DateTime? RequestedEndTime
        {
            get
            {
                return _RequestedEndTime;
            }
            set
            {
                SetProperty(ref _RequestedEndTime, value);
            }
        }
        #endregion

        #region EbayDisplayLargePhoto
        bool _EbayDisplayLargePhoto;
        [DataMember]
        public bool EbayDisplayLargePhoto
        {
            get
            {
                return _EbayDisplayLargePhoto;
            }
            set
            {
                SetProperty(ref _EbayDisplayLargePhoto, value);
            }
        }
        #endregion

        #region EbayDisplayBoldTitle
        bool _EbayDisplayBoldTitle;
        [DataMember]
        public bool EbayDisplayBoldTitle
        {
            get
            {
                return _EbayDisplayBoldTitle;
            }
            set
            {
                SetProperty(ref _EbayDisplayBoldTitle, value);
            }
        }
        #endregion

        #region SgwIsAuctionGallery
        bool _SgwIsAuctionGallery;
        [DataMember]
        public bool SgwIsAuctionGallery
        {
            get
            {
                return _SgwIsAuctionGallery;
            }
            set
            {
                SetProperty(ref _SgwIsAuctionGallery, value);
            }
        }
        #endregion

        #region IsFixedPriceOnly
        bool _IsFixedPriceOnly;
        [DataMember]
        public bool IsFixedPriceOnly
        {
            get
            {
                return _IsFixedPriceOnly;
            }
            set
            {
                SetProperty(ref _IsFixedPriceOnly, value);
            }
        }
        #endregion

        #region CategoryBreadcrumb
        string _CategoryBreadcrumb;
        [DataMember]
        public string CategoryBreadcrumb
        {
            get
            {
                return _CategoryBreadcrumb;
            }
            set
            {
                SetProperty(ref _CategoryBreadcrumb, value);
            }
        }
        #endregion

        #region Bids
        int _Bids;
        [DataMember]
        public int Bids
        {
            get
            {
                return _Bids;
            }
            set
            {
                SetProperty(ref _Bids, value);
            }
        }
        #endregion

        #region IsMultiQty
        [DataMember]
        public bool IsMultiQty { get; set; } // Used in logic to determing strategy.
        #endregion

        #region .:: ListingErrorMessages ::.
        /// <summary>
        /// Public field initialised through the conversion from a null list. The getter swaps a
        /// null field for one built from a new empty list, while the setter rejects null.
        /// </summary>
        public NavigationObject<List<ListingErrorMessage>> _ListingErrors = (List<ListingErrorMessage>)null;
        [DataMember]
        public NavigationObject<List<ListingErrorMessage>> ListingErrors
        {
            get
            {
                if (_ListingErrors == null)
                    _ListingErrors = new List<ListingErrorMessage>(); // helps ensure there are not any nulls hanging around when the value is set to null.
                return _ListingErrors;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                SetProperty(ref _ListingErrors, value);
            }
        }
        #endregion

        #region .:: QueuedMessages ::.
        /// <summary>
        /// Unlike ListingErrors, the getter substitutes nothing, so a null field stays null.
        /// HasPendingOrder, HasPendingOrderBeenPaid, HasEndedEarly and HasPaymentExtension check
        /// this field and throw when it is not loaded.
        /// </summary>
        public NavigationObject<List<QueuedMessage>> _QueuedMessages = (List<QueuedMessage>)null;
        [DataMember]
        public NavigationObject<List<QueuedMessage>> QueuedMessages
        {
            get
            {
                return _QueuedMessages;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                SetProperty(ref _QueuedMessages, value);
            }
        }
        #endregion

        #region .:: ApprovedBy ::.
        string _ApprovedBy;
        [DataMember]
        public string ApprovedBy
        {
            get
            {
                return _ApprovedBy;
            }
            set
            {
                SetProperty(ref _ApprovedBy, value);
            }
        }
        #endregion

        #region .:: PendingOrder ::.
        public bool HasPendingOrder
        {
            get
            {
                if (_QueuedMessages == null)
                    throw new Exception("QueuedMessages property is not loaded");

                // The && order means a non-Sgw listing never evaluates HasEndedEarly or the
                // pending-order check, and an early-ended Sgw listing skips the pending-order
                // check.
                return (this.AuctionType == AuctionTypes.Sgw && !this.HasEndedEarly && this.QueuedMessages.Value.HasPendingOrder());
            }
        }

        public bool HasPendingOrderBeenPaid
        {
            get
            {
                if (_QueuedMessages == null)
                    throw new Exception("QueuedMessages property is not loaded");

                return this.QueuedMessages.Value.HasPendingOrderBeenPaid();
            }
        }

        public bool HasEndedEarly
        {
            get
            {
                if (_QueuedMessages == null)
                    throw new Exception("QueuedMessages property is not loaded");

                return this.QueuedMessages.Value.HasEndedEarly();
            }
        }

        /// <summary>
        /// True when the queued messages report a PaymentExtension above 0.
        /// </summary>
        public bool HasPaymentExtension
        {
            get
            {
                if (_QueuedMessages == null)
                    throw new Exception("QueuedMessages property is not loaded");

                return (this.QueuedMessages.Value.PaymentExtension() > 0);
            }
        }

        /// <summary>
        /// Null when EndTime is null, and then the queued messages are not read at all. Otherwise
        /// both extensions are added as days: EndTime on the 10th with a message extension of 3 and
        /// an auction-type extension of 2 gives the 15th.
        /// </summary>
        public DateTime? PaymentDeadLine
        {
            get
            {
                return this.EndTime?.AddDays(this.QueuedMessages.Value.PaymentExtension() + this.AuctionType.PaymentExtension());
            }
        }

        public bool SgwIsStockItem { get; set; }
        #endregion

        #region .:: IsPaymentExtensionExpired ::.
        /// <summary>
        /// The lifted comparison is false when PaymentDeadLine is null, so a listing without an
        /// EndTime is never reported as expired.
        /// </summary>
        public bool IsPaymentExtensionExpired(DateTime executionTime)
        {
            return this.PaymentDeadLine < executionTime;
        }
        #endregion

        #region .:: UpdatedTime ::.
        [DataMember]
        public DateTime? UpdatedTime { get; set; } = DateTime.UtcNow;
        #endregion

        #region .:: ShopifyInventoryId_ ::.
        string _ShopifyInventoryId;
        [DataMember]
        public string ShopifyInventoryId
        {
            get
            {
                return _ShopifyInventoryId;
            }
            set
            {
                SetProperty(ref _ShopifyInventoryId, value);
            }
        }
        #endregion

        #region .:: ShippingPolicyID ::.
        int? _ShippingPolicyID;
        [DataMember]
        public int? ShippingPolicyID
        {
            get
            {
                return _ShippingPolicyID;
            }
            set
            {
                SetProperty(ref _ShippingPolicyID, value);
            }
        }
        #endregion

        #region .:: PaymentPolicyID ::.
        int? _PaymentPolicyID;
        [DataMember]
        public int? PaymentPolicyID
        {
            get
            {
                return _PaymentPolicyID;
            }
            set
            {
                SetProperty(ref _PaymentPolicyID, value);
            }
        }
        #endregion

        #region .:: ReturnPolicyID ::.
        int? _ReturnPolicyID;
        [DataMember]
        public int? ReturnPolicyID
        {
            get
            {
                return _ReturnPolicyID;
            }
            set
            {
                SetProperty(ref _ReturnPolicyID, value);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns this so the call can be chained. The null check reports the parameter as
        /// "product" rather than the setter's "value".
        /// </summary>
        public Listing SetParent(Product product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            this.Product = product;

            return this;
        }

        /// <summary>
        /// Takes the product's first HTML template whose Marketplace equals this AuctionType and
        /// passes its text and the product to HtmlAttribute.BuildHTML. With no match, the html is
        /// null before the Sgw step. Product and its HtmlTemplates must be loaded.
        /// </summary>
        public string GetHtmlDescription()
        {
            ProductHtmlTemplate htmlTemplate = this.Product.Value
                    .HtmlTemplates.Value.FirstOrDefault(x => x.Marketplace == this.AuctionType);

            string html = htmlTemplate != null ? HtmlAttribute.BuildHTML(htmlTemplate.ToString(), this.Product.Value) : null;

            // Remove unwanted chars for the marketplace
            if(this.AuctionType == AuctionTypes.Sgw)
                html = ExtensionMethods.HtmlSimplfy(html);

            return html;
        }

        /// <summary>
        /// Fills StartTime and EndTime from the scheduling inputs. It returns early only when both
        /// are already set, so a listing with just one of them gets both recomputed. The daily time
        /// comes from the product's SchedulingProfile when one is loaded. Otherwise it comes from
        /// RequestedEndTime, then RequestedStartTime, then the current time of day.
        /// </summary>
        public void SetStartEndTimes()
        {
            SchedulingProfile profile;
            DateTimeOffset start;
            // The current time is the reference for deciding whether today's slot has already
            // passed.
            DateTimeOffset now = new DateTimeOffset(DateTimeHelper.UtcNow);
            TimeSpan startTime;

            if (this.StartTime.HasValue && this.EndTime.HasValue)
                return;

            start = now;
            // Product and its SchedulingProfile must be loaded. A profile moves the calculation
            // into its time zone, so the date and time of day below are local to that zone.
            // FindSystemTimeZoneById throws for an unknown TimeZoneId.
            if ((profile = this.Product.Value.SchedulingProfile.Value) != null)
            {
                TimeZoneInfo tz = TimeZoneInfo.FindSystemTimeZoneById(profile.TimeZoneId);
                start = TimeZoneInfo.ConvertTime(start, tz);
                startTime = profile.CreateStartTime();
            }
            else
            {
                start = start.ToUniversalTime();
                startTime = (this.RequestedEndTime?.TimeOfDay ?? this.RequestedStartTime?.TimeOfDay ?? start.TimeOfDay);
            }


            // ensure times are on a minute boundary though we do not see 
            // seconds in the GUI
            start = start.StripTime();
            now = now.StripSeconds();
            // Hours and minutes are kept and seconds dropped, so 14:30:45 becomes 14:30:00.
            startTime = new TimeSpan(startTime.Hours, startTime.Minutes, 0);

            // Adjust requested start and end times due to delay/duration, 
            // separate out reqstart/end times so future times continue to be used.
            DateTimeOffset sStart = start.AddDays((double)this.RequestedDuration).Add(startTime);
            // Despite the names, sStart holds the end moment and sEnd the start moment. With D the
            // value StripTime leaves, duration 7 and time 14:30, sStart is D plus 7 days at 14:30
            // and sEnd is D at 14:30.
            DateTimeOffset sEnd = sStart.AddDays((double)-this.RequestedDuration);

            // When today's slot has already passed, the listing moves a day later. With now at
            // 16:00 and a 14:30 slot, a non-Sgw listing starts tomorrow at 14:30 and ends seven
            // days after that. An Sgw listing starts at now and its end still moves one day, so
            // its run exceeds the duration.
            if (sEnd < now)
            {
                // SGW (request start time) is immediate, not delayed, not based on time of day.
                if (AuctionType == AuctionTypes.Sgw)
                {
                    sEnd = now;
                    sStart = sStart.AddDays(1);
                }
                else
                {
                    sEnd = sEnd.AddDays(1);
                    sStart = sStart.AddDays(1);
                }
            }
            else if (AuctionType == AuctionTypes.Sgw)
            {
                // SGW auctions should start without delay
                sEnd = now;
            }

            // Apply requested delay
            sEnd = sEnd.AddDays((double)this.RequestedDelay);
            // Both moments shift by the same delay, so the run length is kept: a delay of 2 moves
            // a Monday-to-Monday listing to Wednesday-to-Wednesday.
            sStart = sStart.AddDays((double)this.RequestedDelay);

            // Stored as UTC, with sEnd feeding StartTime and sStart feeding EndTime; the StartTime
            // setter reduces seconds again.
            this.StartTime = sEnd.UtcDateTime;
            this.EndTime = sStart.UtcDateTime;
        }

        /// <summary>
        /// Builds the item link from ExternalListingID for Ebay, Sgw and SgwFixed. Ebay uses the
        /// sandbox host when isSandboxListing is true, and any other auction type gives null. An
        /// unset ID reads as null, which interpolates as an empty string at the end of the link.
        /// </summary>
        public string ListingURL(bool isSandboxListing)
        {
            switch (this.AuctionType)
            {
                case AuctionTypes.Ebay:
                    return $"{(isSandboxListing ? "http://cgi.sandbox.ebay.com" : "http://cgi.ebay.com")}/ws/eBayISAPI.dll?ViewItem&item={this.ExternalListingID}";
                case AuctionTypes.Sgw:
                    return $"https://www.auction-site.example/Item/{ExternalListingID}";
                case AuctionTypes.SgwFixed:
                    return $"https://catalog.auction-site.example/search/{ExternalListingID}";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Decides whether to list now or verify first, and Sgw always lists. When a start time is
        /// given and both min and max exist with different times of day, that time-of-day window
        /// decides alone. Otherwise Verify is returned unless UTC now falls within 90 minutes after
        /// the start, within 90 minutes after the same time next day, or two or more days after the
        /// start.
        /// </summary>
        public static ListOrVerify ShouldListOrVerify(AuctionTypes auctionType, DateTime? _startTime, 
            DateTime? _startTimeMin, DateTime? _startTimeMax, string timeZoneID, ListingStatus listingStatus)
        {
            if (auctionType == AuctionTypes.Sgw) return ListOrVerify.List;

            if (_startTime.HasValue)
            {
                DateTime startTime = _startTime.Value;
                int delayMinutes = 90;                             // safe to add 90 minutes delay after Verify is done

                if (_startTimeMin.HasValue && _startTimeMax.HasValue)
                {
                    // If current time is between higher case and lower case of startTimeMin and startTimeMax then list the Listing
                    DateTime _startTimeMinTemp = _startTimeMin.Value;
                    DateTime _startTimeMaxTemp = _startTimeMax.Value;

                    // Only the times of day of min and max matter, since the BaseUtcOffset given
                    // to the offsets does not change their TimeOfDay. The server's local clock is
                    // converted into the zone, and an unknown timeZoneID throws
                    // TimeZoneNotFoundException.
                    var tz = TimeZoneInfo.FindSystemTimeZoneById(timeZoneID);
                    var dateTimeOffsetMin = new DateTimeOffset(_startTimeMinTemp.Year, _startTimeMinTemp.Month, _startTimeMinTemp.Day,
                                                                        _startTimeMinTemp.Hour, _startTimeMinTemp.Minute, 0, tz.BaseUtcOffset);
                    var dateTimeOffsetMax = new DateTimeOffset(_startTimeMaxTemp.Year, _startTimeMaxTemp.Month, _startTimeMaxTemp.Day,
                                                                        _startTimeMaxTemp.Hour, _startTimeMaxTemp.Minute, 0, tz.BaseUtcOffset);

                    var localDateTime = TimeZoneInfo.ConvertTime(DateTime.Now, tz);

                    // Equal times of day form no window and fall through to the start-time check.
                    // An ordinary window needs both bounds: min 09:00 and max 17:00 lists at 12:00
                    // and verifies at 18:00.
                    if (dateTimeOffsetMin.TimeOfDay != dateTimeOffsetMax.TimeOfDay)
                    {
                        // The window wraps midnight when min is later than max: with min 22:00 and
                        // max 02:00, times from 22:00 through 02:00 pass.
                        bool afterMin = localDateTime.TimeOfDay >= dateTimeOffsetMin.TimeOfDay;
                        bool beforeMax = localDateTime.TimeOfDay <= dateTimeOffsetMax.TimeOfDay;
                        if (dateTimeOffsetMin.TimeOfDay < dateTimeOffsetMax.TimeOfDay ? (afterMin && beforeMax) : (afterMin || beforeMax))
                        {
                            return ListOrVerify.List;
                        }
                        else
                        {
                            return ListOrVerify.Verify;
                        }
                    }
                }

                DateTime startPlusDelayLowerCase = startTime;
                DateTime startPlusDelayUpperCase = startTime.AddMinutes(delayMinutes);
                DateTime startPlusDelayLowerCasePlusOneDay = startPlusDelayLowerCase.AddDays(1);
                DateTime startPlusDelayUpperCasePlusOneDay = startPlusDelayUpperCase.AddDays(1);
                DateTime UTCNow = DateTimeHelper.UtcNow;

                // The comparison treats startTime as UTC. With a start at 10:00 on day 1, a UTC
                // now of 10:45 on day 1, 11:00 on day 2, or any time from 10:00 on day 3 passes
                // on. A now of 13:00 on day 1 returns Verify.
                if (!((startPlusDelayLowerCase <= UTCNow && UTCNow <= startPlusDelayUpperCase) ||
                    (startPlusDelayLowerCasePlusOneDay <= UTCNow && UTCNow <= startPlusDelayUpperCasePlusOneDay) ||
                    startTime.AddDays(2) <= UTCNow))
                {
                    return ListOrVerify.Verify;
                }
            }

            // Reached with no start time, or once the start-time check has passed.
            // WaitingToBeListed lists at once, a max start time still in the future means Verify,
            // and anything else lists.
            if (listingStatus == ListingStatus.WaitingToBeListed)
            {
                return ListOrVerify.List;
            }
            else if (_startTimeMax.HasValue && (_startTimeMax > DateTimeHelper.UtcNow))
            {
                return ListOrVerify.Verify;
            }
            else
            {
                return ListOrVerify.List;
            }
        }

        #endregion
    }
}
