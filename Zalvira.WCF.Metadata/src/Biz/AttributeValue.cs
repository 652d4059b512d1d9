/*
 * A suggested value of an attribute as sent over a data contract: its id and its text, each set
 * through SetProperty of the Poco base.
 */
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Metadata.Biz
{
    /// <summary>
    /// A suggested value of an Attribute.
    /// </summary>
    public class AttributeValue : Poco
    {
        private int _AttributeValueID;
        private string _Value;

        public AttributeValue() : base(true)
        {
        }

        [DataMember]
        public int AttributeValueID
        {
            get { return _AttributeValueID; }
            set { SetProperty(ref _AttributeValueID, value); }
        }

        [DataMember]
        public string Value
        {
            get { return _Value; }
            set { SetProperty(ref _Value, value); }
        }
    }
}
