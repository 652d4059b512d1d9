using System.ComponentModel;
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Metadata.Biz
{
    /// <summary>
    /// How many values an Attribute takes, how they are chosen and how long each may be.
    /// </summary>
    public class AttributeValidationRule : Poco
    {
        private SelectionModeCodeType _SelectionMode;
        private int _MinValues;
        private int _MaxValues;
        private int _MaxLength;

        public AttributeValidationRule() : base(true)
        {
        }

        [DataMember]
        public SelectionModeCodeType SelectionMode
        {
            get { return _SelectionMode; }
            set { SetProperty(ref _SelectionMode, value); }
        }

        /// <summary>
        /// 0 means the attribute is optional.
        /// </summary>
        [DataMember]
        public int MinValues
        {
            get { return _MinValues; }
            set { SetProperty(ref _MinValues, value); }
        }

        [DataMember]
        [DefaultValue(1)]
        public int MaxValues
        {
            get { return _MaxValues; }
            set { SetProperty(ref _MaxValues, value); }
        }

        [DataMember]
        [DefaultValue(65)]
        public int MaxLength
        {
            get { return _MaxLength; }
            set { SetProperty(ref _MaxLength, value); }
        }
    }
}
