/*
 * An attribute that carries one property-name string, fixed at construction in a readonly field.
 */
namespace Zalvira.WCF.Auction.Biz.ListingProfiles
{
    public class PropertyNameAttribute : System.Attribute
    {
        public readonly string PropertyName;

        public PropertyNameAttribute(string propertyName)
        {
            this.PropertyName = propertyName;
        }
    }
}
