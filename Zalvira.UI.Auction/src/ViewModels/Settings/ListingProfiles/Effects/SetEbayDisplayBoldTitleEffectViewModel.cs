/*
 * Wraps a SetEbayDisplayBoldTitleEffect2 with a fixed description. The text does not depend on the
 * effect, so no change handlers are set up. The effect is stored as given, without a null check.
 */
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetEbayDisplayBoldTitleEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetEbayDisplayBoldTitleEffect2 Effect { get; }

        public SetEbayDisplayBoldTitleEffectViewModel(SetEbayDisplayBoldTitleEffect2 effect)
        {
            Effect = effect;
        }

        public override string DisplayText => "Set display bold title on Ebay for an additional fee";

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }
    }
}
