using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zalvira.Biz.Barcodes;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// A physical container that can hold items and other containers; it is tracked through the
    /// Trackable base.
    /// </summary>
    public class Container : Trackable
    {
        #region Property attribute variables
        private int _containerID;
        private bool _isOpen;
        private ContainerStatus _ContainerStatus;
        private string _SecuritySealNumber;
        private ContainerType _ContainerType;
        private List<Container> _ChildContainers;
        private List<Item> _Items;
        #endregion

        #region Model properties
        /// <summary>
        ///     Primary key
        /// </summary>
        [DataMember]
        public int ContainerID
        {
            get { return _containerID; }
            // SetProperty is given each property name so that change notification can report which
            // property changed.
            set { SetProperty(ref _containerID, value, nameof(ContainerID)); }
        }

        /// <summary>
        /// Is the container open or closed
        /// </summary>
        [DataMember]
        public bool IsOpen
        {
            get { return _isOpen; }
            set { SetProperty(ref _isOpen, value, nameof(IsOpen)); }
        }

        /// <summary>
        ///     Category
        /// </summary>
        [DataMember]
        public string Category { get; set; }

        /// <summary>
        ///     Container Type ID
        /// </summary>
        [DataMember]
        public int ContainerTypeID { get; set; }

        /// <summary>
        ///     ContainerStatus
        /// </summary>
        [DataMember]
        public ContainerStatus ContainerStatus
        {
            get { return _ContainerStatus; }
            set { SetProperty(ref _ContainerStatus, value, nameof(ContainerStatus)); }
        }
        #endregion

        #region Calculated properties
        /// <summary>
        /// This is the value of the barcode
        /// </summary>
        public override string DisplayID
        {
            get { return Barcode.Value; }
        }

        /// <summary>
        /// Returns the receiving container barcode for this container
        /// </summary>
        public AuctionContainerBarcode Barcode
        {
            // A new barcode object is built on each read. Before ContainerID is assigned it
            // encodes 0.
            get { return new AuctionContainerBarcode(ContainerID); }
        }
        #endregion

        #region Navigation properties
        /// <summary>
        ///     The security seal placed on the container, used for shipping and transfering
        /// </summary>
        [DataMember]
        public string SecuritySealNumber
        {
            get { return _SecuritySealNumber; }
            set { SetProperty(ref _SecuritySealNumber, value, nameof(SecuritySealNumber)); }
        }

        /// <summary>
        ///     Container Type
        /// </summary>
        [DataMember]
        public ContainerType ContainerType
        {
            get { return _ContainerType; }
            set { SetProperty(ref _ContainerType, value, nameof(ContainerType)); }
        }

        /// <summary>
        ///     All Child Containers
        /// </summary>
        [DataMember]
        public List<Container> ChildContainers
        {
            // Unlike the lazy lists elsewhere, ChildContainers is not initialized and can be null.
            get { return _ChildContainers; }
            set { SetProperty(ref _ChildContainers, value, nameof(ChildContainers)); }
        }

        /// <summary>
        ///     All Items
        /// </summary>
        [DataMember]
        public List<Item> Items
        {
            // Items can also be null until it is assigned.
            get { return _Items; }
            set { SetProperty(ref _Items, value, nameof(Items)); }
        }
        #endregion

        #region Constructors
        public Container() { }

        /// <summary>
        /// Constructor for required managed properties
        /// </summary>
        /// <param name="originBuilding"></param>
        /// <param name="containerType"></param>
        public Container(Building originBuilding, ContainerType containerType)
            : base(originBuilding)
        {
            // A type id of 0 is treated as not yet saved and is rejected.
            if (containerType == null) throw new ArgumentNullException(nameof(containerType));
            if (containerType.ContainerTypeID == 0) throw new ArgumentException("Must be non-zero", nameof(containerType));
            ContainerTypeID = containerType.ContainerTypeID;
        }

        /// <summary>
        /// Constructor for navigation method
        /// </summary>
        /// <param name="trackableID"></param>
        /// <param name="containerID"></param>
        public Container(int trackableID, int containerID)
        {
            if (trackableID == 0) throw new ArgumentException("Must be non-zero", nameof(trackableID));
            if (containerID == 0) throw new ArgumentException("Must be non-zero", nameof(containerID));
            TrackableID = trackableID;
            ContainerID = containerID;
        }
        #endregion
    }
}
