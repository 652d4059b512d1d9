/*
 * Holds a location's identifier and name as two string properties marked with DataMember, with
 * each setter storing its value through the base class's SetProperty. Both constructors pass true
 * to the base constructor.
 */
using Zalvira.WCF.Core;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class GoodwillFindsLocation : Poco
    {
        private string _LocationID;
        [DataMember]
        public string LocationID
        {
            get
            {
                return _LocationID;
            }
            set
            {

                SetProperty(ref _LocationID, value, nameof(LocationID));
            }
        }

        private string _LocationName;
        [DataMember]
        public string LocationName
        {
            get
            {
                return _LocationName;
            }
            set
            {
                SetProperty(ref _LocationName, value, nameof(LocationName));
            }
        }

        public GoodwillFindsLocation()
            : base(true)
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the backing fields, so both initial values go
        /// through SetProperty the same way later edits do.
        /// </summary>
        public GoodwillFindsLocation(string locationID, string locationName)
            : base(true)
        {
            LocationID = locationID;
            LocationName = locationName;
        }
    }
}
