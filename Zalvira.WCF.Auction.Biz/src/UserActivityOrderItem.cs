using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// One logged action by a staff user on an order item. Action starts at 0, which none of the
    /// members below use.
    /// </summary>
    public class UserActivityOrderItem : Core.Poco
    {
        private int _UserActivityOrderItemID;
        private Actions _Action;
        private DateTime _ActionDate;
        private int _OrderItemID;
        private string _Username;

        /// <summary>
        /// Gets or Sets the User Activity Order Item ID to the container
        /// </summary>
        [DataMember]
        public int UserActivityOrderItemID
        {
            get { return _UserActivityOrderItemID; }
            set { SetProperty(ref _UserActivityOrderItemID, value); }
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
        /// Gets or Sets the Order Item ID
        /// </summary>
        [DataMember]
        public int OrderItemID
        {
            get { return _OrderItemID; }
            set { SetProperty(ref _OrderItemID, value); }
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
        /// Initializes a new isntance of the UserActivityOrderItem class
        /// </summary>
        public UserActivityOrderItem() : base(false) { }

        /// <summary>
        /// Order-item actions take the 201-204 block, which no item or container action uses.
        /// </summary>
        public enum Actions
        {
            Shipped = 201,
            Canceled = 202,
            Refunded = 203,
            PickedUp = 204
        }
    }
}
