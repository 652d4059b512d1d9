using System;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Records when each kind of data was last pushed.
    /// </summary>
    public class DataTimestamp : Poco
    {
        #region Model Properties
        /// <summary>
        /// Primary key (identity)
        /// </summary>
        [DataMember]
        public int TimestampID { get; set; }

        /// <summary>
        /// The name of the timestamp queue record
        /// </summary>
        [DataMember]
        public DataType DataType { get; set; }

        /// <summary>
        /// The timestamp the last time the appropriate data was pushed.
        /// </summary>
        [DataMember]
        public DateTime? DateLastUpdated { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The base is given false here, where most classes in this project pass true.
        /// </summary>
        public DataTimestamp() : base(false) { }

        public DataTimestamp(DataType dataType) : this()
        {
            this.DataType = dataType;
        }
        #endregion
    }
}
