/*
 * Shows a SetCeilingEffect as "Set ceiling to" plus the ceiling in currency format, and refreshes
 * that text whenever Ceiling changes. ExportEffect returns the same instance that is edited.
 */
using System;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetCeilingEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetCeilingEffect Effect { get; }

        public SetCeilingEffectViewModel(SetCeilingEffect effect)
        {
            Effect = effect ?? throw new ArgumentNullException(nameof(effect));

            PropertyBinding.SetHandler(Effect, nameof(SetCeilingEffect.Ceiling), () => NotifyPropertyChanged(nameof(DisplayText)));
        }

        public override string DisplayText => $"Set ceiling to {Effect.Ceiling:C2}";

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }
    }
}
