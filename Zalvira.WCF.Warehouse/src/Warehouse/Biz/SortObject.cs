/*
 * Poco-derived sort record holding a location string, an integer location item and a sort index
 * string. Each property keeps its value in a private field, writes through the base-class
 * SetProperty helper and is marked as a DataMember.
 */
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Warehouse.Biz
{
    public class SortObject : Poco
	{
        public SortObject() : base(true)
        {
        }
        string _Location;
		[DataMember]
        public string Location
        {
            get { return _Location; }
            set { SetProperty(ref _Location, value); }
        }


        /// <summary>
        /// This is an int here, while InventoryByLocationResult holds locationItem as a nullable
        /// long.
        /// </summary>
        int _locationItem;
		[DataMember]
        public int locationItem
        {
            get { return _locationItem; }
            set { SetProperty(ref _locationItem, value); }
        }


        string _sortIndex;
		[DataMember]
        public string sortIndex
        {
            get { return _sortIndex; }
            set { SetProperty(ref _sortIndex, value); }
        }
    }
}
