/*
 * Wraps an existing SetSgwAuctionGalleryEffect for display with fixed text; nothing on it is
 * editable here, and ExportEffect hands back the same instance it was constructed with.
 */
namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;

public class SetSgwAuctionGalleryEffectViewModel : ListingProfileActionEffectViewModel
{
    #region override

    public override string DisplayText => "Set is auction gallery on ShopGoodwill for an additional fee";

    public WCF.Auction.Biz.ListingProfiles.Effects.SetSgwAuctionGalleryEffect Effect { get; }

    public SetSgwAuctionGalleryEffectViewModel(WCF.Auction.Biz.ListingProfiles.Effects.SetSgwAuctionGalleryEffect effect)
    {
        Effect = effect;
    }

    public override WCF.Auction.Biz.ListingProfiles.ListingProfileActionEffect ExportEffect()
    {
        return Effect;
    }
    #endregion
}
