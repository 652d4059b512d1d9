using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Zalvira.WCF.Core
{
    /// <summary>
    /// Wrapper for a reference value that may be unset, unlike null. Set means HasValue; _Value is
    /// the serialized field.
    /// </summary>
    [DataContract()]
    [DebuggerDisplay("{DebuggerDisplayText}")]
    public class NavigationObject<T> where T : class
    {
        public NavigationObject()
        {
            // empty constructor for creating an Unset value
            // Navigation has a value if there is an object
            HasValue = false;
        }

        public NavigationObject(T value)
        {
            // Passing null through here still counts as set, so HasValue is true with a null
            // value.
            Value = value;
        }

        [DataMember()]
        public bool HasValue { get; set; }

        [DataMember()]
        public bool IsSerializing { get; set; }

        /// <summary>
        /// Since this needs to be accessible by dataMembers, client code should use the property Value instead
        /// </summary>
        [DataMember()]
        public T _Value { get; set; }

        /// <summary>
        /// Value should not be accessed by WCF DataMembers, use the stand in field '_Value' instead
        /// </summary>
        [IgnoreDataMember()]
        [XmlIgnore()]
        public T Value
        {
            get
            {
                // IsSerializing lets the serializer and DebuggerDisplay read an unset value
                // without throwing.
                if (!HasValue && !IsSerializing)
                {
                    throw new InvalidOperationException(string.Format("The {0} has not been set.", typeof(NavigationObject<T>)));
                }
                return _Value;
            }
            set
            {
                _Value = value;
                HasValue = true;
            }
        }

        /// <summary>
        /// By implementing this implicit conversion, a second constructor is not required when setting a value
        /// Effectively, this converts (loosely speaking) a 'T' to a 'NavigationObject&lt;T&gt;'.
        /// </summary>
        /// <param name="value">The value to wrap in a Nullable type.</param>
        /// <returns>A Nullable type with Nullable.HasValue set to true, and Nullable.Value set to value.</returns>
        public static implicit operator NavigationObject<T>(T value)
        {
            return new NavigationObject<T>(value);
        }

        [IgnoreDataMember()]
        private string DebuggerDisplayText
        {
            get
            {
                if (HasValue)
                {
                    return string.Format("{0} = {1}, {2} = {3}", "HasValue", HasValue, "Value", Value);
                }
                else
                {
                    return string.Format("{0} = {1}", "HasValue", HasValue);
                }
            }
        }

        public T GetValue(T defaultValue = null)
        {
            if (!this.HasValue)
            {
                return defaultValue;
            }
            // Goes through Value, so IsSerializing does not matter once HasValue is true.
            return this.Value;
        }
    }

    /// <summary>
    /// The static members on the wcf Nullable class help with implicit type inferencing when creating Nullable types
    /// </summary>
    public static class NavigationObject
    {
        /// <summary>
        /// Creates an UnSet instance of Nullable.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static NavigationObject<T> CreateNotSet<T>(bool serializing = false) where T : class
        {
            var navObject = new NavigationObject<T>();
            if (serializing)
            {
                // Lets an unset wrapper be serialized without Value throwing.
                navObject.IsSerializing = true;
            }

            return navObject;
        }
    }
}
