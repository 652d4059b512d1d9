/*
 * Holds one named attribute value of a product, identified by an attribute number and optionally
 * by a stored row ID and a product ID. Every property writes its backing field through the base
 * class's SetProperty. The constructors differ only in how many of those fields they fill; any
 * field they leave out keeps its default.
 */
using System.Runtime.Serialization;
using Zalvira.WCF.Core;

namespace Zalvira.WCF.Auction.Biz
{
    public class ProductAttribute : Zalvira.WCF.Core.Poco
    {        
        #region Export
        private long _ProductAttributeID;
        private ProductID _ProductID;
        private int _AttributeID;
        private string _Name;
        private string _Value;
        #endregion

        #region Hibernate Properties
        [DataMember]
        public long ProductAttributeID
        {
            get { return _ProductAttributeID; }
            // Setters go through SetProperty with the property name, so any logic the base class
            // runs on a change applies to every field here.
            set { base.SetProperty(ref _ProductAttributeID, value, "ProductAttributeID"); }
        }
        [DataMember]
        public ProductID ProductID
        {
            get { return _ProductID; }
            set { base.SetProperty(ref _ProductID, value, "ProductID"); }
        }
        [DataMember]
        public int AttributeID
        {
            get { return _AttributeID; }
            set { base.SetProperty(ref _AttributeID, value, "AttributeID"); }
        }
        [DataMember]
        public string Name
        {
            get { return _Name; }
            set { base.SetProperty(ref _Name, value, "Name"); }
        }
        [DataMember]
        public string Value
        {
            get { return _Value; }
            set { base.SetProperty(ref _Value, value, "Value"); }
        }
        #endregion

        public ProductAttribute()
            : base(true) { }

        /// <summary>
        /// Fills only the attribute data; ProductID and ProductAttributeID keep their defaults
        /// until set later.
        /// </summary>
        public ProductAttribute(int attributeID, string name, string value)
            : base (true)
        {
            AttributeID = attributeID;
            Name = name;
            Value = value;
        }

        public ProductAttribute(ProductID productID, int attributeID, string name, string value)
            : base (true)
        {
            ProductID = productID;
            AttributeID = attributeID;
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Builds a stored attribute; itemID becomes its ProductID.
        /// </summary>
        public ProductAttribute(long productAttributeID, int itemID, int attributeID, string name, string value)
            : base (true)
        {
            ProductAttributeID = productAttributeID;
            // The int is turned into a ProductID value through ProductID.FromInt instead of being
            // stored as a raw number.
            ProductID = ProductID.FromInt(itemID);
            AttributeID = attributeID;
            Name = name;
            Value = value;
        }
    }
}
