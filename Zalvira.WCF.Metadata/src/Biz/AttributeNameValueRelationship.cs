/*
 * A name/value pair whose getters turn null into "", so the ShouldSerialize methods let JSON.NET
 * omit either part when it is null or empty.
 */
using Zalvira.WCF.Core;
using System;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Metadata.Biz
{
    public class AttributeNameValueRelationship : Poco
    {
        public AttributeNameValueRelationship() : base(true)
        {
        }

        private string _Name;
        [DataMember]
        public string Name
        {
            get { return _Name ?? ""; }
            set { SetProperty(ref _Name, value); }
        }
        private string _Value;
        [DataMember]
        public string Value
        {
            get { return _Value ?? ""; }
            set { SetProperty(ref _Value, value); }
        }

        public bool ShouldSerializeName() { return !String.IsNullOrEmpty(Name); }
        public bool ShouldSerializeValue() { return !String.IsNullOrEmpty(Value); }
    }

}
