/*
 * Lists inventory attribute kinds; it has one member, AmazonListingAttributes, at 0.
 */
namespace MivoTec.Common
{
    public enum InventoryAttributeType
    {
        AmazonListingAttributes = 0,
    }
}
