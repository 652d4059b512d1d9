/*
 * Models one node of a picking-location tree: a name, an id, a parent node string, a picking order
 * and a list of child nodes of the same type, so a hierarchy is built by nesting instances.
 * Setters go through the base SetProperty.
 */
using Zalvira.WCF.Core;
using System.Collections.Generic;

namespace Zalvira.WCF.Auction.Biz
{

    public class EpickLocation : Poco
    {
        #region Private Members

        private string _NodeName;
        private string _ParentNode;
        /// <summary>
        /// This field is public, so code that writes it directly skips the SetProperty call that
        /// the NodeID setter makes.
        /// </summary>
        public string _NodeID;
        private long _pickingOrder;
        private List<EpickLocation> _ChildLocations;

        #endregion

        #region Properties

        #region NodeName

        public string NodeName
        {
            get { return _NodeName; }
            set { SetProperty(ref _NodeName, value); }
        }

        #endregion

        #region Parent Node

        public string ParentNode
        {
            get { return _ParentNode; }
            set { SetProperty(ref _ParentNode, value); }
        }


        #endregion
        #region NodeID

        public string NodeID
        {
            get { return _NodeID; }
            set { SetProperty(ref _NodeID, value); }
        }

        #endregion
        #region PickingOrder

        public long pickingOrder
        {
            get { return _pickingOrder; }
            set { SetProperty(ref _pickingOrder, value); }
        }


        #endregion

        #region ChildLocations
        /// <summary>
        /// The list starts null and no member here creates it, so a caller must assign a list
        /// before adding children.
        /// </summary>
        public List<EpickLocation> ChildLocations
        {
            get { return _ChildLocations; }
            set { SetProperty(ref _ChildLocations, value); }
        }

        #endregion

        #endregion

        #region Constructor

        public EpickLocation() : base(true) { }

        #endregion

    }
}
