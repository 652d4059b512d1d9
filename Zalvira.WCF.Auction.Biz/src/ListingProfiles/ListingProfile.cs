/*
 * Holds a listing profile's serializable defaults together with its actions, category defaults and
 * HTML template defaults. UpdateListing finds the listing's current action by ID, runs it once and
 * then clamps the start, buy-it-now and reserve prices against that action's floors. The listing
 * is then marked so that later calls return it untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    public class ListingProfile : 
        Core.Poco
    {
        /// <summary>
        /// Backing fields for the three list properties, which create an empty list on first read.
        /// </summary>
        private List<ListingProfileAction> _Actions;
        private List<ListingProfileCategoryDefault> _CategoryDefaults;
        private List<ListingProfileHtmlTemplateDefault> _HtmlTemplateDefaults;
        private int? _DefaultSchedulingProfileID;
        private bool _Paused = false;

        #region #### Properties ####

        [DataMember] public string Name { get; set; }
        [DataMember] public int ListingProfileID { get; set; }
        /// <summary>
        /// The getter never returns null: a null value assigned here is replaced by a new empty
        /// list on the next read.
        /// </summary>
        [DataMember] public List<ListingProfileAction> Actions { get { if (_Actions == null) { _Actions = new List<ListingProfileAction>(); } return _Actions; } set { SetProperty(ref _Actions, value); } }
        [DataMember] public List<ListingProfileCategoryDefault> CategoryDefaults { get { if (_CategoryDefaults == null) { _CategoryDefaults = new List<ListingProfileCategoryDefault>(); } return _CategoryDefaults; } set { SetProperty(ref _CategoryDefaults, value); } }
        [DataMember] public List<ListingProfileHtmlTemplateDefault> HtmlTemplateDefaults { get { if (_HtmlTemplateDefaults == null) { _HtmlTemplateDefaults = new List<ListingProfileHtmlTemplateDefault>(); } return _HtmlTemplateDefaults; } set { SetProperty(ref _HtmlTemplateDefaults, value); } }
        [DataMember] public int? DefaultPaymentPolicyID { get; set; }
        [DataMember] public int? DefaultReturnPolicyID { get; set; }
        [DataMember] public int? DefaultShippingPolicyID { get; set; }
        [DataMember] public int? DefaultSchedulingProfileID { get { return _DefaultSchedulingProfileID; } set { SetProperty(ref _DefaultSchedulingProfileID, value); } }
        [DataMember] public decimal DefaultStartPrice { get; set; }
        [DataMember] public decimal DefaultPriceIncrement { get; set; }
        [DataMember] public decimal DefaultSgwShippingCharge { get; set; }
        [DataMember] public decimal DefaultSgwHandlingCharge { get; set; }
        [DataMember] public bool DefaultSgwCombineShipping { get; set; }
        [DataMember] public bool DefaultSgwIncludeInsurance { get; set; }
        [DataMember] public decimal DefaultBIN { get; set; }
        [DataMember] public string TitleTemplate { get; set; }
        [DataMember] public decimal DefaultDelay { get; set; }
        /// <summary>
        /// Starts as 0 rather than null, so a new profile has an explicit zero padding.
        /// </summary>
        [DataMember] public decimal? DefaultPadding { get; set; } = new decimal?(0M);
        [DataMember] public bool IsDefault { get; set; }
        [DataMember] public bool Enabled { get; set; } = true;
        [DataMember] public bool Paused { get { return _Paused; } set { SetProperty(ref _Paused, value); } }
        [DataMember] public bool AutoSelectShippingPolicyFromWeightBasedRules { get; set; } = true;
        [DataMember] public ProductActiveUnsoldSubStatus EndOfProfileActiveUnsoldSubStatus { get; set; }

        #endregion

        public ListingProfile()
            : base(false)
        {
            Enabled = true;
        }

        /// <summary>
        /// Updates the listing with an instance of the action that should occur next.
        /// </summary>
        public Listing UpdateListing(Listing listing, ListingProfileAdvanceMethod profileAdvanceMethod)
        {
            //Already executed profile action?
            if (listing.HasProfileActionExecuted == false)
            {
                // Matches on ListingProfileActionID; if several actions share the ID, the first
                // one in the list is used.
                ListingProfileAction currentListingAction = Actions.FirstOrDefault(i => i.ListingProfileActionID == listing.ListingProfileActionID);
                if (currentListingAction == null) { throw new Exception("Unable to determine the next action to execute"); }
                // Start and end times are set before the action runs, so Execute receives the
                // listing with them already in place.
                listing.SetStartEndTimes();
                
                // Any advance method other than None is passed to the action as a manual review.
                bool isManualReview = (profileAdvanceMethod != ListingProfileAdvanceMethod.None);
                // The listing returned by Execute replaces the reference, so every price rule
                // below applies to that object.
                listing = currentListingAction.Execute(listing, isManualReview);

                switch (currentListingAction.ActionType)
                {
                    case ListingProfileActionType.FixedPrice:
                        listing.StartPrice = 0;
                        // For fixed price, BIN is raised to the floor even when it is 0, e.g. BIN
                        // 0 with floor 5 becomes 5.
                        if (listing.BuyItNowPrice < currentListingAction.BuyItNowFloor) { listing.BuyItNowPrice = currentListingAction.BuyItNowFloor; }
                        break;
                    case ListingProfileActionType.Auction:
                        if (listing.StartPrice < currentListingAction.StartPriceFloor) { listing.StartPrice = currentListingAction.StartPriceFloor; }
                        break;
                }

                //BIN cannot be negative and must be >= Start Price
                if (listing.BuyItNowPrice < 0) { listing.BuyItNowPrice = 0; }
                // Unlike the fixed-price case, this floor applies only to a positive BIN, so a BIN
                // of 0 stays 0.
                if (listing.BuyItNowPrice > 0 &&
                    listing.BuyItNowPrice < currentListingAction.BuyItNowFloor)
                {
                    listing.BuyItNowPrice = currentListingAction.BuyItNowFloor;
                }

                if (listing.ReservePrice > 0 &&
                    listing.ReservePrice < currentListingAction.ReserveFloor)
                {
                    listing.ReservePrice = currentListingAction.ReserveFloor;
                }

                // Example: start 0.50 raised to a 0.99 floor with BIN 0.75 leaves BIN below start,
                // so BIN becomes 0.99.
                if (listing.StartPrice > 0 &&
                    listing.BuyItNowPrice > 0 &&
                    listing.BuyItNowPrice < listing.StartPrice)
                {
                    listing.BuyItNowPrice = listing.StartPrice;
                }
                else if ((listing.BuyItNowPrice == 0) && (listing.BuyItNowPrice > listing.StartPrice))
                {
                    throw new ArgumentException("Start Price cannot be negative for Pure Auction Listing!");
                }
                else if ((listing.StartPrice == 0) && (listing.BuyItNowPrice == listing.StartPrice))
                {
                    throw new ArgumentException("BIN value must be greater than 0 for Bin only Auction Listing!");
                }

                // Recording the action ID and the executed flag makes a repeat call skip the whole
                // block.
                listing.ListingProfileActionID = currentListingAction.ListingProfileActionID;
                listing.HasProfileActionExecuted = true;
            }
            // Returns the same listing unchanged when its action had already run.
            return listing;
        }
    }
}
