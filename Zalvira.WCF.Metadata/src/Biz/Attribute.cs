/*
 * Models a catalog attribute as a set of serializable properties: its id, category type, external
 * id, name and help text, default value, read-only flag, marketplace flag, validation rules and
 * allowed values. Most getters fill in missing data: null strings read as "", null lists become
 * new empty lists, and an unset id reads as 0. Setters pass through the inherited SetProperty. The
 * ShouldSerialize methods let JSON.NET leave out empty names, empty help text and empty
 * collections.
 */
using MivoTec.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Metadata.Biz
{
    public class Attribute : Poco
    {
        #region Fields and data members

        private int? _AttributeID;
        private CategoryType _CategoryType;
        private Guid? _ExternalID;
        private string _Name;
        private string _HelpText;
        private string _HelpURL;
        private string _DefaultValue;
        private bool _ReadOnly;
        private bool _FlaggedForSpecificMarketplace;
        private List<AttributeValidationRule> _ValidationRules;
        private List<AttributeValue> _Values;

        public Attribute() : base(true)
        {
        }

        [DataMember]
        public int AttributeID
        {
            // An id that was never assigned reads as 0, so callers cannot tell "unset" apart from
            // an explicit 0.
            get { return _AttributeID.HasValue ? (int)_AttributeID : 0; }
            set { SetProperty(ref _AttributeID, value); }
        }

        /// <summary>
        /// Integer view of CategoryType with no [DataMember]: get casts the enum, set checks the
        /// value and then stores it through CategoryType.
        /// </summary>
        public int CategoryTypeID
        {
            get { return (int)CategoryType; }
            set
            {
                // Integers that match no named enum member are rejected here with a plain
                // Exception rather than being stored as an unnamed enum value.
                if (!System.Enum.IsDefined(typeof(CategoryType), value))
                    throw new Exception($"{nameof(CategoryType)} does not define a value for {value}.");

                // Round-trips the int through its string form; for a defined value this gives the
                // same member as a direct cast, and assigning the property keeps SetProperty in
                // the path.
                CategoryType = (CategoryType)System.Enum.Parse(typeof(CategoryType), value.ToString());
            }
        }

        [DataMember]
        public CategoryType CategoryType
        {
            get { return _CategoryType; }
            set { SetProperty(ref _CategoryType, value); }
        }

        [DataMember]
        public Guid? ExternalID
        {
            get
            {
                // This getter has a side effect: a null or Guid.Empty value is replaced with a new
                // Guid on first read, so it never returns null despite the Guid? type, and an id
                // cleared by a setter becomes a different Guid on the next read.
                if (!_ExternalID.HasValue || _ExternalID == Guid.Empty)
                    _ExternalID = Guid.NewGuid();
                return (Guid)_ExternalID;
            }
            set { SetProperty(ref _ExternalID, value); }
        }

        [DataMember]
        public string Name
        {
            get { return _Name ?? ""; }
            set { SetProperty(ref _Name, value); }
        }

        [DataMember]
        public string HelpText
        {
            get { return _HelpText ?? ""; }
            set { SetProperty(ref _HelpText, value); }
        }

        [DataMember]
        public string HelpURL
        {
            get { return _HelpURL ?? ""; }
            set { SetProperty(ref _HelpURL, value); }
        }

        [DataMember]
        public string DefaultValue
        {
            // Unlike the other string properties, DefaultValue returns null as stored and has no
            // ShouldSerialize method.
            get { return _DefaultValue; }
            set { SetProperty(ref _DefaultValue, value); }
        }

        [DataMember]
        public bool ReadOnly
        {
            get { return this._ReadOnly; }
            set { SetProperty(ref _ReadOnly, value); }
        }

        /// <summary>
        /// Read-only inverse of ReadOnly; it has no setter and no [DataMember].
        /// </summary>
        public bool NotReadOnly { get { return !(this._ReadOnly); } }

        /// <summary>
        /// This value indicates whether it's marketplace specific or not
        ///  - false = non-marketplace
        ///  - true = specific marketplace (use the marketplace call to find the right list)
        /// </summary>
        [DataMember]
        public bool FlaggedForSpecificMarketplace
        {
            get { return _FlaggedForSpecificMarketplace; }
            set { SetProperty(ref _FlaggedForSpecificMarketplace, value); }
        }

        [DataMember]
        public List<AttributeValidationRule> ValidationRules
        {
            get
            {
                // Reading the property, including from ShouldSerializeValidationRules, stores a
                // new empty list in the field directly and does not go through SetProperty.
                if (_ValidationRules == null)
                    _ValidationRules = new List<AttributeValidationRule>();
                return _ValidationRules;
            }
            set
            {
                SetProperty(ref _ValidationRules, value);
            }
        }

        [DataMember]
        public List<AttributeValue> Values
        {
            get
            {
                if (_Values == null)
                    _Values = new List<AttributeValue>();
                return _Values;
            }
            set
            {
                SetProperty(ref _Values, value);
            }
        }

        public bool HasValues
        {
            // Reading Values here also materializes the empty list when none was set.
            get { return Values.Count > 0; }
        }

        /// <summary>
        /// Not marked [DataMember], unlike the serialized properties above.
        /// </summary>
        private Category _Category;
        public Category Category
        {
            get { return _Category; }
            set { SetProperty(ref _Category, value); }
        }

        #endregion
        #region Xml Serialization Methods
        /// <summary>
        /// Used by Zalvira.WCF's JSON.NET serializer
        /// </summary>
        public bool ShouldSerializeHelpText()
        {
            // HelpText never returns null, so this is effectively an empty-string check; null and
            // "" are both omitted.
            return !string.IsNullOrEmpty(HelpText);
        }

        /// <summary>
        /// Used by Zalvira.WCF's JSON.NET serializer
        /// </summary>
        public bool ShouldSerializeHelpURL()
        {
            return !string.IsNullOrEmpty(HelpURL);
        }

        /// <summary>
        /// Used by Zalvira.WCF's JSON.NET serializer
        /// </summary>
        public bool ShouldSerializeName()
        {
            return !string.IsNullOrEmpty(Name);
        }

        /// <summary>
        /// Used by Zalvira.WCF's JSON.NET serializer
        /// </summary>
        public bool ShouldSerializeValidationRules()
        {
            // Count is safe here because the getter replaces a null list with an empty one.
            return ValidationRules.Count > 0;
        }

        /// <summary>
        /// Used by Zalvira.WCF's JSON.NET serializer
        /// </summary>
        public bool ShouldSerializeValues()
        {
            return Values.Count > 0;
        }
        #endregion
    }
}
