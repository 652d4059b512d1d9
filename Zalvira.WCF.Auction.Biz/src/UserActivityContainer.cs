using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// One logged action by a staff user on a container. A new instance starts with Action 0, which
    /// names no action, and ActionDate at DateTime.MinValue.
    /// </summary>
    public class UserActivityContainer : Core.Poco
    {
        private int _UserActivityContainerID;
        private Actions _Action;
        private DateTime _ActionDate;
        private int _ContainerID;
        private string _Username;

        /// <summary>
        /// Gets or Sets the User Activity Container ID to the container
        /// </summary>
        [DataMember]
        public int UserActivityContainerID
        {
            get { return _UserActivityContainerID; }
            set { SetProperty(ref _UserActivityContainerID, value); }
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
        /// Gets or Sets the Container ID
        /// </summary>
        [DataMember]
        public int ContainerID
        {
            get { return _ContainerID; }
            set { SetProperty(ref _ContainerID, value); }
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
        /// Initializes a new isntance of the UserActivityContainer class
        /// </summary>
        public UserActivityContainer() : base(false) { }

        /// <summary>
        /// Values are explicit and form the 101-106 block, except Shelved, which reuses 5, the same
        /// value as UserActivityItem.Actions.Shelved.
        /// </summary>
        public enum Actions
        {
            Shelved = 5,
            CreateContainer = 101,
            /// <summary>
            /// Kept so 102 still has a name; any new use draws a compiler warning.
            /// </summary>
            [Obsolete] CloseContainer = 102,
            SortContainer = 103,
            ArchiveContainer = 104,
            ReceivedContainer = 105,
            MissingContainer = 106,
            Sorted = SortContainer
        }
    }
}
