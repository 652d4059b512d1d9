using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Zalvira.Biz.Core
{
    /// <summary>
    /// Object stereotype defines an instantiatiable business object with support for validations and business rules.
    /// </summary>
    /// <remarks>
    /// This class also provides a set of convenient methods which can be used to hook up from the UI to let users know of validations and
    /// business rule violations.
    /// </remarks>
    [Serializable]
    [DataContract]
    public partial class BusinessObject
    {
        /// <summary>
        /// Handlers are not serialized, so a deserialized object starts with no subscribers.
        /// </summary>
        [NonSerialized]
        private System.ComponentModel.PropertyChangedEventHandler _PropertyChanged;
    }
}
