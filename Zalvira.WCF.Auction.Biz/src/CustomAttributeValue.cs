/*
 * Holds one selectable value of a custom attribute, with its ID and text, and offers a helper that
 * builds a list of values from plain strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    public class CustomAttributeValue : Poco
    {
        #region Property attribute variables
        private string _Value;
        #endregion

        #region Model properties
        /// <summary>
        /// Primary key
        /// </summary>
        [DataMember]
        public int CustomAttributeValueID { get; set; }

        /// <summary>
        /// The value for the attribute
        /// </summary>
        [DataMember]
        public string Value 
        { 
            get { return _Value; }
            set { this.SetProperty(ref _Value, value, "Value"); }
        }
        #endregion

        #region Constructors
        public CustomAttributeValue() : base(true) { }

        /// <summary>
        /// Constructor based on the required fields
        /// </summary>
        /// <param name="customAttributeValueID">The ID</param>
        /// <param name="value">The attribute value</param>
        public CustomAttributeValue(
            int customAttributeValueID,
            string value
        ) : base(true)
        {
            this.CustomAttributeValueID = customAttributeValueID;
            this.Value = value;
        }
        #endregion

        /// <summary>
        /// Each string becomes one value whose CustomAttributeValueID is left at 0, so values made
        /// this way carry no stored identity. MergeAttribute matches them by text, but the
        /// new-attribute path copies that 0 in as the AttributeValueID.
        /// </summary>
        public static List<CustomAttributeValue> CreateValues(params string[] values)
        {
            return values.SelectToList(v => new CustomAttributeValue() { Value = v } );
        }
    }
}
