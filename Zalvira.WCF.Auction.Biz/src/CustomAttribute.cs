/*
 * Turns per-category custom attributes into the metadata Attribute model. Each CustomAttribute
 * holds flags (required, read-only, suggested values only, multi-select) and a list of
 * CustomAttributeValue entries. GetCustomAttributes walks these, merges each into an existing
 * Attribute with the same name, ignoring case, through MergeAttribute, or builds a new Attribute
 * with one validation rule and yields it. The Required setter keeps DisplayWarning as its
 * opposite, so the two flags stay in step unless DisplayWarning is set afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;
using Zalvira.WCF.Metadata.Biz;

namespace Zalvira.WCF.Auction.Biz
{
    public class CustomAttribute : Poco
    {
        #region Property attribute variables
        private string _Name;
        private string _DefaultValue;
        private bool _ReadOnly;
        private bool _Required;
        private bool _DisplayWarning;
        private bool _OnlyAllowSuggestedValues;
        private bool _EnableMultiSelect;
        private int? _ListIndex;
        private List<CustomAttributeValue> _CustomAttributeValues;
        #endregion

        #region Model properties
        /// <summary>
        /// Primary key
        /// </summary>
        [DataMember]
        public int CustomAttributeID { get; set; }

        /// <summary>
        /// Name of the category attribute (e.g. Player)
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { this.SetProperty(ref _Name, value, "Name"); }
        }

        /// <summary>
        /// The default value
        /// </summary>
        [DataMember]
        public string DefaultValue
        {
            get { return _DefaultValue; }
            set { this.SetProperty(ref _DefaultValue, value, "DefaultValue"); }
        }

        /// <summary>
        /// Is this attribute read-only
        /// </summary>
        [DataMember]
        public bool ReadOnly
        {
            get { return _ReadOnly; }
            set { this.SetProperty(ref _ReadOnly, value, nameof(ReadOnly)); }
        }

        /// <summary>
        /// This will determine if the attribute is required to be selected dureing the listing workflow
        /// </summary>
        [DataMember]
        public bool Required
        {
            get { return _Required; }
            set 
            { 
                // The field is stored first so that the check below reads the new value. Required
                // true makes DisplayWarning false, and false makes it true; for example, setting
                // Required = false leaves DisplayWarning = true.
                this.SetProperty(ref _Required, value, nameof(Required));
                if(!_Required) 
                { 
                    this.DisplayWarning = true;
                }
                else
                {
                    this.DisplayWarning = false;
                }
            }
        }

        /// <summary>
        /// Written by the Required setter, so a direct assignment wins only if it comes after
        /// Required is set.
        /// </summary>
        [DataMember]
        public bool DisplayWarning
        {
            get { return _DisplayWarning; }
            set { this.SetProperty(ref _DisplayWarning, value, nameof(DisplayWarning)); }
        }

        /// <summary>
        /// While not all cateogories allow typing in non-suggested values
        /// Some categories (specifically video games) use an eBay  Automated Aspects
        /// key "Custom data" which allows sellers to explicitly type in vendor
        /// specific information
        /// </summary>
        [DataMember]
        public bool OnlyAllowSuggestedValues
        {
            get { return _OnlyAllowSuggestedValues; }
            set { this.SetProperty(ref _OnlyAllowSuggestedValues, value,nameof(OnlyAllowSuggestedValues)); }
        }

        /// <summary>
        /// Does this attribute account for multi-selections
        /// </summary>
        [DataMember]
        public bool EnableMultiSelect
        {
            get { return _EnableMultiSelect; }
            set { SetProperty(ref _EnableMultiSelect, value, nameof(EnableMultiSelect)); }
        }

        /// <summary>
        /// Custom ordering 
        /// </summary>
        [DataMember]
        public int? ListIndex
        {
            get { return _ListIndex; }
            set { this.SetProperty(ref _ListIndex, value, nameof(ListIndex)); }
        }
        #endregion

        #region Navigation properties
        /// <summary>
        /// All attribute values
        /// </summary>
        [DataMember]
        public List<CustomAttributeValue> CustomAttributeValues 
        { 
            get 
            {
                // Created on first read, so GetCustomAttributes and MergeAttribute can loop over
                // the values without a null check. The setter accepts null, and the next read
                // replaces it with an empty list.
                if (_CustomAttributeValues == null) { _CustomAttributeValues = new List<CustomAttributeValue>(); }
                return _CustomAttributeValues; 
            } 
            set 
            { 
                SetProperty(ref _CustomAttributeValues, value, nameof(CustomAttributeValues)); 
            } 
        }

        #endregion

        #region Constructors
        public CustomAttribute() : base(true)
        {
        }

        /// <summary>
        /// The nullable flags fall back to false through GetValueOrDefault. Because Required is
        /// assigned here, DisplayWarning ends up as the opposite of required; it is true when
        /// required is null.
        /// </summary>
        public CustomAttribute(
            int customAttributeID,
            string name,
            string defaultValue,
            bool? readOnly,
            bool? required,
            bool? onlyAllowSuggestedValues,
            bool enableMultiSelect,
            int? listIndex
        ) : base(true)
        {
            this.CustomAttributeID = customAttributeID;
            this.Name = name;
            this.DefaultValue = defaultValue;
            this.ReadOnly = readOnly.GetValueOrDefault();
            this.Required = required.GetValueOrDefault();
            this.OnlyAllowSuggestedValues = onlyAllowSuggestedValues.GetValueOrDefault();
            this.EnableMultiSelect = enableMultiSelect;
            this.ListIndex = listIndex;
        }
        #endregion

        /// <summary>
        /// This is an iterator: nothing runs, and no existing attribute is merged, until the result
        /// is enumerated, and each enumeration repeats the merges. Only attributes with no existing
        /// match are yielded; matched ones are changed in place inside existingAttributes. With the
        /// status Posted or CompletedWithGuidedMachineLearning, matches are left untouched and new
        /// attributes get MinValues 0.
        /// </summary>
        public static IEnumerable<Metadata.Biz.Attribute> GetCustomAttributes(
            IEnumerable<Metadata.Biz.Attribute> existingAttributes, 
            IEnumerable<CustomAttribute> customAttributes, 
            SellHoundStatus sellHoundStatus = SellHoundStatus.NotPosted)
        {
            foreach(var customAttribute in customAttributes)
            {
                // Both names are lowercased before comparing, so "Player" and "player" count as
                // one. The first existing attribute that matches is the one used.
                var existingAttribute = existingAttributes.FirstOrDefault(c => c.Name.ToLower() == customAttribute.Name.ToLower());
                
                if(existingAttribute != null)
                {
                    // Under Posted or CompletedWithGuidedMachineLearning the merge is skipped, so
                    // a matching attribute keeps its current rules, values and default.
                    if(sellHoundStatus != SellHoundStatus.Posted && sellHoundStatus != SellHoundStatus.CompletedWithGuidedMachineLearning)
                    {
                        MergeAttribute(existingAttribute, customAttribute);
                    }
                }
                else
                {
                    var newAttribute = new Metadata.Biz.Attribute()
                    {
                        AttributeID = 0,
                        Name = customAttribute.Name,
                        ValidationRules = new List<AttributeValidationRule>(),
                        DefaultValue = customAttribute.DefaultValue,
                        ReadOnly = customAttribute.ReadOnly
                    };

                    // The rule is SelectionOnly when only suggested values are allowed, and
                    // FreeText otherwise. MinValues is 1 only for a required attribute whose
                    // status is neither of the two above; for example, Required with NotPosted
                    // gives 1, and Required with Posted gives 0.
                    if (customAttribute.OnlyAllowSuggestedValues)
                    {
                        newAttribute.ValidationRules.Add(new AttributeValidationRule() 
                        { 
                          SelectionMode = Metadata.Biz.SelectionModeCodeType.SelectionOnly,
                          MinValues = (customAttribute.Required && sellHoundStatus != SellHoundStatus.Posted && sellHoundStatus != SellHoundStatus.CompletedWithGuidedMachineLearning) ? 1 : 0
                        });
                    }
                    else
                    {
                        newAttribute.ValidationRules.Add(new AttributeValidationRule() 
                        { 
                          SelectionMode = Metadata.Biz.SelectionModeCodeType.FreeText,
                          MinValues = (customAttribute.Required && sellHoundStatus != SellHoundStatus.Posted && sellHoundStatus != SellHoundStatus.CompletedWithGuidedMachineLearning) ? 1 : 0
                        });
                    }
                    
                    //Setting this to 100 results in an implementation error on the receiving end so limiting to 30 for now
                    if(customAttribute.EnableMultiSelect)
                    {
                        // Index 0 is the only rule, the one just added. Without multi-select,
                        // MaxValues is not set here, unlike MergeAttribute, which writes 1.
                        newAttribute.ValidationRules[0].MaxValues = 30;
                    }
                    
                    foreach(var value in customAttribute.CustomAttributeValues)
                    {
                        // Each value keeps its CustomAttributeValueID as the AttributeValueID.
                        // Values are added as they are, with no check for duplicates, unlike the
                        // merge path.
                        newAttribute.Values.Add(new AttributeValue() { AttributeValueID = value.CustomAttributeValueID, Value = value.Value });
                    }

                    // A merged attribute is never yielded, so the caller must combine this output
                    // with existingAttributes to get the full set.
                    yield return newAttribute;
                }
            }
        }

        /// <summary>
        /// Overwrites the first validation rule of an existing attribute with this custom
        /// attribute's settings and adds any values it lacks. Any other rules, and values already
        /// present, stay as they are.
        /// </summary>
        private static void MergeAttribute(Metadata.Biz.Attribute existingAttribute, CustomAttribute customAttribute)
        {
            // A null or empty custom default keeps the existing default instead of clearing it.
            if(!string.IsNullOrEmpty(customAttribute.DefaultValue))
            {
                existingAttribute.DefaultValue = customAttribute.DefaultValue;
            }

            existingAttribute.ReadOnly = customAttribute.ReadOnly;

            // This step and the next make sure a rule exists at index 0 before the three writes
            // below.
            if(existingAttribute.ValidationRules == null)
            {
                existingAttribute.ValidationRules = new List<AttributeValidationRule>();
            }

            if(existingAttribute.ValidationRules.Count == 0)
            {
                existingAttribute.ValidationRules.Add(new AttributeValidationRule());
            }

            existingAttribute.ValidationRules[0].MinValues = customAttribute.Required ? 1 : 0;
            existingAttribute.ValidationRules[0].SelectionMode = customAttribute.OnlyAllowSuggestedValues ? Metadata.Biz.SelectionModeCodeType.SelectionOnly : Metadata.Biz.SelectionModeCodeType.FreeText;
            // Example: EnableMultiSelect true, Required false and OnlyAllowSuggestedValues true
            // give MinValues 0, SelectionOnly and MaxValues 30.
            existingAttribute.ValidationRules[0].MaxValues = customAttribute.EnableMultiSelect ? 30 : 1;

            foreach(var value in customAttribute.CustomAttributeValues)
            {
                // Values are matched ignoring case, and two null values count as equal. A value
                // already present keeps its own ID and is not added a second time.
                var existingValue = existingAttribute.Values.FirstOrDefault(v => v.Value?.ToLower() == value.Value?.ToLower());
                if (existingValue == null)
                {
                    existingAttribute.Values.Add(new AttributeValue() { AttributeValueID = value.CustomAttributeValueID, Value = value.Value });
                }
            }
        }
    }
}
