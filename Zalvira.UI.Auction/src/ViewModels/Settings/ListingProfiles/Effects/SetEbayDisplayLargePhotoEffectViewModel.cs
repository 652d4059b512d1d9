/*
 * Wraps a SetEbayDisplayLargePhotoEffect with a fixed description. No change handlers are needed
 * because the text never changes. The effect is stored as given, without a null check, and
 * ExportEffect returns it.
 */
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetEbayDisplayLargePhotoEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetEbayDisplayLargePhotoEffect Effect { get; }

        public SetEbayDisplayLargePhotoEffectViewModel(SetEbayDisplayLargePhotoEffect effect)
        {
            Effect = effect;
        }

        public override string DisplayText => "Set display large photo in search results on Ebay for an additional fee";

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }
    }
}
