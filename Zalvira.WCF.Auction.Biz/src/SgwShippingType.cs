/*
 * Selects the international shipping scope for an SGW listing, with Display names for screens;
 * explicit values 0 to 2 fix the stored integers, and NoInternationalShipments is the default.
 */
namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// SGW shipping info type for the listing
    /// </summary>
    public enum SgwShippingType
    {
        [System.ComponentModel.DataAnnotations.Display(Name = "No International Shipments")]
        NoInternationalShipments = 0,
        [System.ComponentModel.DataAnnotations.Display(Name = "Will Ship Internationally")]
        WillShipInternationally = 1,
        [System.ComponentModel.DataAnnotations.Display(Name = "US and Canada Only")]
        USandCanadaOnly = 2
    }
}
