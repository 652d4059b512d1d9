/*
 * Records one history entry: a message, when it was recorded, the acting user and an optional
 * entity id, plus a read-only display string joining message and id.
 */
using Zalvira.WCF.Core;
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    public class History : Poco
    {
        #region Private Member Variables

        private string _Message;

        private DateTime _DateRecorded;

        private string _ActionUser;

        #endregion

        #region Properties
        [DataMember]
        public string Message
        {
            get { return _Message; }
            set { SetProperty(ref _Message, value); }
        }

        [DataMember]
        public DateTime DateRecorded
        {
            get { return _DateRecorded; }
            set { SetProperty(ref _DateRecorded, value); }
        }

        [DataMember]
        public string Username
        {
            get { return _ActionUser; }
            set { SetProperty(ref _ActionUser, value); }
        }

        /// <summary>
        /// An auto-property, so unlike the others it does not go through SetProperty.
        /// </summary>
        [DataMember]
        public string EntityID { get; set; }

        /// <summary>
        /// Example: Message "Shipped" with EntityID "42" gives "Shipped (42)"; a null or empty
        /// EntityID gives Message alone.
        /// </summary>
        public string DisplayMessage
        {
            get
            {
                return !string.IsNullOrEmpty(EntityID) ? $"{Message} ({EntityID})" : Message;
            }
        }

        #endregion

        #region Constructor

        public History() : base(true) { }

        #endregion
    }
}
