/*
 * Shows a SetBuyItNowEffect as a sentence, refreshing DisplayText whenever the effect's Enabled or
 * Amount changes. ExportEffect returns the same instance that is edited.
 */
using System;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetBuyItNowEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetBuyItNowEffect Effect { get; }

        public SetBuyItNowEffectViewModel(SetBuyItNowEffect effect)
        {
            Effect = effect ?? throw new ArgumentNullException(nameof(effect));

            PropertyBinding.SetHandler(Effect, nameof(SetBuyItNowEffect.Enabled), () => NotifyPropertyChanged(nameof(DisplayText)));
            PropertyBinding.SetHandler(Effect, nameof(SetBuyItNowEffect.Amount), () => NotifyPropertyChanged(nameof(DisplayText)));
        }

        public override string DisplayText
        {
            get
            {
                // When disabled, the amount is ignored in the text.
                if (!Effect.Enabled)
                {
                    return "Turn off Buy It Now";
                }

                // C2 formats the amount as currency with two decimals in the current culture.
                return $"Buy It Now set to {Effect.Amount:C2}";
            }
        }

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }
    }
}
