/*
 * Base for view models that show a listing-profile action effect as text and export it as a
 * ListingProfileActionEffect.
 */
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction.Biz.ListingProfiles;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles
{
    public abstract class ListingProfileActionEffectViewModel : ViewModel
    {
        public abstract string DisplayText { get; }

        public abstract ListingProfileActionEffect ExportEffect();

        protected ListingProfileActionEffectViewModel()
        { }
    }
}
