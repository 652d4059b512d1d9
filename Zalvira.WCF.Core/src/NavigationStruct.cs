using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zalvira.WCF.Core
{

    /// <summary>
    /// Struct version of NavigationObject, with no IsSerializing flag, so reading Value while unset
    /// always throws.
    /// </summary>
    [DataContract()]
    [DebuggerDisplay("{DebuggerDisplayText}")]
    public class NavigationStruct<T> where T : struct
    {
        /// <summary>
        /// Only _Value is a DataMember; HasValue is not serialized, so a deserialized instance
        /// reports unset and Value throws.
        /// </summary>
        [DataMember()]
        private T _Value;

        public NavigationStruct()
        {
            // empty constructor for creating an Unset value
            // Navigation has a value if there is an object
            this.HasValue = false;
        }

        public NavigationStruct(T value)
        {
            this.Value = value;
        }

        public bool HasValue { get; set; }

        [IgnoreDataMember()]
        [XmlIgnore()]
        public T Value
        {
            get
            {
                if (!this.HasValue)
                {
                    throw new InvalidOperationException(string.Format("The {0} has not been set.", typeof(NavigationStruct<T>)));
                }
                return this._Value;
            }
            set
            {
                this._Value = value;
                this.HasValue = true;
            }
        }

        /// <summary>
        /// By implementing this implicit conversion, a second constructor is not required when setting a value
        /// Effectively, this converts (loosely speaking) a 'T' to a 'NavigationStruct&lt;T&gt;'.
        /// </summary>
        /// <param name="value">The value to wrap in a Nullable type.</param>
        /// <returns>A Nullable type with Nullable.HasValue set to true, and Nullable.Value set to value.</returns>
        public static implicit operator NavigationStruct<T>(T value)
        {
            return new NavigationStruct<T>(value);
        }

        [IgnoreDataMember()]
        private string DebuggerDisplayText
        {
            get
            {
                if (this.HasValue)
                {
                    return string.Format("{0} = {1}, {2} = {3}", "HasValue", this.HasValue, "Value", this.Value);
                }
                else
                {
                    return string.Format("{0} = {1}", "HasValue", this.HasValue);
                }
            }
        }
    }

    /// <summary>
    /// The static members on the wcf Nullable class help with implicit type inferencing when creating Nullable types
    /// </summary>
    public static class NavigationStruct
    {
        /// <summary>
        /// Creates an UnSet instance of Nullable.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static NavigationStruct<T> CreateNotSet<T>() where T : struct
        {
            // Matches new NavigationStruct<T>(), with generic inference at the call site.
            return new NavigationStruct<T>();
        }
    }
}
