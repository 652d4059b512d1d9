/*
 * Wraps an existing SetSgwFeaturedAuctionEffect for display with fixed text; nothing on it is
 * editable here, and ExportEffect hands back the same instance it was constructed with.
 */
namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;

public class SetSgwFeaturedAuctionEffectViewModel : ListingProfileActionEffectViewModel
{
    #region override

    public override string DisplayText => "Set is featured auction on ShopGoodwill for an additional fee";

    public WCF.Auction.Biz.ListingProfiles.Effects.SetSgwFeaturedAuctionEffect Effect { get; }

    public SetSgwFeaturedAuctionEffectViewModel(WCF.Auction.Biz.ListingProfiles.Effects.SetSgwFeaturedAuctionEffect effect)
    {
        Effect = effect;
    }

    public override WCF.Auction.Biz.ListingProfiles.ListingProfileActionEffect ExportEffect()
    {
        return Effect;
    }
    #endregion
}
