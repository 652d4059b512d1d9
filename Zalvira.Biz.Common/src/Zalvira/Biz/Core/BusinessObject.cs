using System;

namespace Zalvira.Biz.Core 
{
    /// <summary>
    /// Object stereotype defines an instantiatiable business object with support for validations and business rules.
    /// </summary>
    /// <remarks>
    /// This class also provides a set of convenient methods which can be used to hook up from the UI to let users know of validations and
    /// business rule violations.
    /// </remarks>
    public partial class BusinessObject
    {
        public BusinessObject() { }

        /// <summary>
        /// Field to hold the Business Rule for Display.
        /// </summary>
        private string _BusinessRuleViolationMessage;

        /// <summary>
        /// Handler invoked when a Business Rule is Violated
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [NonSerialized]
        public BizRuleViolationEventHandler BizRuleViolation;

        /// <summary>
        /// Minimum and Maximum available DateTime values.
        /// </summary>
        public static DateTime MinDate = new DateTime(1900, 1, 1);
        /// <summary>
        /// The boundary dates used by business objects; both are static fields and can be
        /// reassigned.
        /// </summary>
        public static DateTime MaxDate = new DateTime(2100, 1, 1);
    }

}
