using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// One logged action by a staff user on an item. Action starts at 0, outside the 1-14 range
    /// below, until it is set.
    /// </summary>
    public class UserActivityItem : Core.Poco
    {
        private int _UserActivityItemID;
        private Actions _Action;
        private DateTime _ActionDate;
        private int _ItemID;
        private string _Username;

        /// <summary>
        /// Gets or Sets the User Activity Item ID to the item
        /// </summary>
        [DataMember]
        public int UserActivityItemID
        {
            get { return _UserActivityItemID; }
            set { SetProperty(ref _UserActivityItemID, value); }
        }

        /// <summary>
        /// Gets or Sets the Action
        /// </summary>
        [DataMember]
        public Actions Action
        {
            get { return _Action; }
            set { SetProperty(ref _Action, value); }
        }

        /// <summary>
        /// Gets or Sets the Action Date
        /// </summary>
        [DataMember]
        public DateTime ActionDate
        {
            get { return _ActionDate; }
            set { SetProperty(ref _ActionDate, value); }
        }

        /// <summary>
        /// Gets or Sets the Item ID
        /// </summary>
        [DataMember]
        public int ItemID
        {
            get { return _ItemID; }
            set { SetProperty(ref _ItemID, value); }
        }

        /// <summary>
        /// Gets or Sets the Username
        /// </summary>
        [DataMember]
        public string Username
        {
            get { return _Username; }
            set { SetProperty(ref _Username, value); }
        }

        /// <summary>
        /// Initializes a new isntance of the UserActivityItem class
        /// </summary>
        public UserActivityItem() : base(false) { }

        /// <summary>
        /// Gets a list of the different activity types that can be associated to a UserActivityItem record
        /// </summary>
        public enum Actions
        {
            /// <summary>
            /// DataContract serialization writes these members by name, so Display names can change
            /// freely but renaming a member changes the serialized value. Values run 1-14 with no
            /// gaps; 5 matches the container Shelved.
            /// </summary>
            [Display(Name = "Create Item")]
            CreateItem = 1,

            [Display(Name = "Sorted")]
            Sorted = 2,

            [Display(Name = "Listed")]
            Listed = 3,

            [Display(Name = "Photographed")]
            Photographed = 4,

            [Display(Name = "Shelved")]
            Shelved = 5,

            [Display(Name = "Generated Packing Slip")]
            GeneratedPackingSlip = 6,

            [Display(Name = "Picked")]
            Picked = 7,

            [Display(Name = "Packed")]
            Packed = 8,

            [Display(Name = "Awaiting Review")]
            AwaitingReview = 9,

            [Display(Name = "Approved")]
            Approved = 10,

            [Display(Name = "Retired")]
            Retired = 11,

            [Display(Name = "Initial Listing")]
            InitialListing = 12,

            /// <summary>
            /// The label shown is just "Unshelved", not the member name.
            /// </summary>
            [Display(Name = "Unshelved")]
            UnshelvedDuringAudit = 13,

            [Display(Name = "Fresh Listing")]
            FreshListing = 14,

            ToteSorted = Sorted,
            ProductPhotography = Photographed,
            ItemToShelf = Shelved,
            ProductSubmittedForApproval = AwaitingReview,
            ProductApproved = Approved
        }
    }
}
