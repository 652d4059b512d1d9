using System;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;
using Zalvira.WCF.Warehouse;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Base of everything tracked through the warehouse (items, containers, transport loads): its
    /// buildings, warehouse location, parent container and picking lock.
    /// </summary>
    public abstract class Trackable : Poco
    {
        private int _TrackableID;
        private Building _OriginBuilding;
        private Building _CurrentBuilding;
        private Container _ParentContainer;
        private string _WarehouseLocation;
        private bool _IsLockedForPicking;
        private Guid _Version;

        protected Trackable() : base(true) { }

        protected Trackable(Building originBuilding) : this()
        {
            OriginBuilding = originBuilding;
        }

        [DataMember]
        public int TrackableID
        {
            get { return _TrackableID; }
            set { SetProperty(ref _TrackableID, value); }
        }

        /// <summary>
        /// The ID shown to users; Item and Container show their barcode value.
        /// </summary>
        public virtual string DisplayID { get { return TrackableID.ToString(); } }

        [DataMember]
        public Building OriginBuilding
        {
            get { return _OriginBuilding; }
            set { SetProperty(ref _OriginBuilding, value); }
        }

        [DataMember]
        public Building CurrentBuilding
        {
            get { return _CurrentBuilding; }
            set { SetProperty(ref _CurrentBuilding, value); }
        }

        [DataMember]
        public Container ParentContainer
        {
            get { return _ParentContainer; }
            set { SetProperty(ref _ParentContainer, value); }
        }

        /// <summary>
        /// The warehouse node path, its segments joined by WarehouseNodeRow.delimiter; null or
        /// empty when unshelved.
        /// </summary>
        [DataMember]
        public string WarehouseLocation
        {
            get { return _WarehouseLocation; }
            set { SetProperty(ref _WarehouseLocation, value); }
        }

        public string WarehouseLocationFriendly
        {
            get { return _WarehouseLocation?.Replace(WarehouseNodeRow.delimiter.ToString(), " - "); }
        }

        /// <summary>
        /// The path segments from the top node down; empty when unshelved.
        /// </summary>
        public string[] WarehouseLocationParts
        {
            get { return string.IsNullOrEmpty(_WarehouseLocation) ? new string[0] : _WarehouseLocation.Split(WarehouseNodeRow.delimiter); }
        }

        /// <summary>
        /// Cleared by callers that change the location without wanting a location history entry.
        /// </summary>
        [DataMember]
        public bool UpdateLoactionHistoryIfAltered { get; set; } = true;

        [DataMember]
        public bool IsLockedForPicking
        {
            get { return _IsLockedForPicking; }
            set { SetProperty(ref _IsLockedForPicking, value); }
        }

        /// <summary>
        /// Row version; a picking lock is recognised by it.
        /// </summary>
        [DataMember]
        public Guid Version
        {
            get { return _Version; }
            set { SetProperty(ref _Version, value); }
        }

        [DataMember]
        public string CreatedBy { get; set; }

        [DataMember]
        public DateTime CreatedDate { get; set; }

        [DataMember]
        public DateTime? SortedDate { get; set; }
    }
}
