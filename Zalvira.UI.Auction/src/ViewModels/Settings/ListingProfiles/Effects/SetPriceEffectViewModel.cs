/*
 * Wraps a SetPriceEffect that sets one price type to a fixed value. The change method is not
 * stored; it is derived from the price type. A price-type change therefore raises both DisplayText
 * and PriceChangeMethod, while an amount change raises only DisplayText. ExportEffect returns the
 * edited instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvira.Biz.Common;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using MivoTec.Common;
using static Zalvira.Biz.Common.EnumEx;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetPriceEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetPriceEffect Effect { get; }

        public PriceChangeMethod PriceChangeMethod
        {
            // StockDiscount is treated as a percentage and every other type as a flat amount.
            get { return Effect.PriceType == PriceType.StockDiscount ? PriceChangeMethod.Percentage : PriceChangeMethod.Flat; }
        }

        /// <summary>
        /// Unlike the add-price options, this list includes StockDiscount.
        /// </summary>
        public IEnumerable<PriceType> PriceTypeOptions
        {
            get
            {
                return GetValues<PriceType>().OrderBy(e => e.DisplayName());
            }
        }

        public SetPriceEffectViewModel(SetPriceEffect effect)
        {
            Effect = effect ?? throw new ArgumentNullException(nameof(effect));

            PropertyBinding.SetHandler(Effect, nameof(SetPriceEffect.PriceType), () =>
            {
                NotifyPropertyChanged(nameof(DisplayText));
                NotifyPropertyChanged(nameof(PriceChangeMethod));
            });
            PropertyBinding.SetHandler(Effect, nameof(SetPriceEffect.Amount), () => NotifyPropertyChanged(nameof(DisplayText)));
        }

        public override string DisplayText
        {
            get
            {
                var amount = "";

                if (PriceChangeMethod == PriceChangeMethod.Percentage)
                {
                    // The amount is a fraction here, so 0.2 shows as "20%". The sign is dropped in
                    // both branches.
                    amount = Math.Abs(Effect.Amount).ToString("0.##%");
                }
                else
                {
                    amount = Math.Abs(Effect.Amount).ToString("C2");
                }

                return $"Set {Effect.PriceType.DisplayName()} price to {amount}";
            }
        }

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }
    }
}
