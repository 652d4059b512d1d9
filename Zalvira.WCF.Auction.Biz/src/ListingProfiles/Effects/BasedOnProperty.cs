/*
 * Lists the properties an effect can be based on; SgwWeight is an alias sharing Weight's value 0.
 */
namespace Zalvira.WCF.Auction.Biz.ListingProfiles.Effects
{
    public enum BasedOnProperty
    {
        [PropertyName("Weight")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Weight")]
        Weight = 0,
        SgwWeight = Weight
    }
}
