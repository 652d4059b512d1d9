/*
 * Shows a SetFloorEffect as "Set floor to" plus the floor in currency format. ExportEffect returns
 * the edited instance.
 */
using System;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetFloorEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetFloorEffect Effect { get; set; }

        public SetFloorEffectViewModel(SetFloorEffect effect)
        {
            Effect = effect ?? throw new ArgumentNullException(nameof(effect));

            // The handler is attached to the instance passed in, not to any effect assigned later
            // through the public setter.
            PropertyBinding.SetHandler(Effect, nameof(SetFloorEffect.Floor), () => NotifyPropertyChanged(nameof(DisplayText)));
        }

        public override string DisplayText => $"Set floor to {Effect.Floor:C2}";

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }
    }
}
