/*
 * Lets the user edit an AddPriceEffect that raises or lowers one price type by a percentage or a
 * flat amount, optionally relative to a second price type. The constructor attaches handlers so
 * that any change to the effect's price type, basis, method or amount raises DisplayText. The two
 * option lists supply sorted enum values for pickers. ExportEffect returns the same effect
 * instance this view model edits, so edits go straight into that object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using MivoTec.Common;
using static Zalvira.Biz.Common.EnumEx;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class AddPriceEffectViewModel : ListingProfileActionEffectViewModel
    {
        public AddPriceEffect Effect { get; }

        /// <summary>
        /// Price types sorted by display name, with StockDiscount left out by comparing each
        /// value's property name.
        /// </summary>
        public IEnumerable<PriceType> PriceTypeOptions
        {
            get
            {
                return GetValues<PriceType>()
                    .Where(e => e.PropertyName() != nameof(PriceType.StockDiscount))
                    .OrderBy(e => e.DisplayName());
            }
        }

        public IEnumerable<PriceChangeMethod> PriceChangeMethodOptions
        {
            get { return GetValues<PriceChangeMethod>().OrderBy(e => e.DisplayName()); }
        }

        public AddPriceEffectViewModel(AddPriceEffect effect)
        {
            Effect = effect ?? throw new ArgumentNullException(nameof(effect));

            PropertyBinding.SetHandler(Effect, nameof(AddPriceEffect.PriceType), () => NotifyPropertyChanged(nameof(DisplayText)));
            PropertyBinding.SetHandler(Effect, nameof(AddPriceEffect.BasisPriceType), () => NotifyPropertyChanged(nameof(DisplayText)));
            PropertyBinding.SetHandler(Effect, nameof(AddPriceEffect.PriceChangeMethod), () => NotifyPropertyChanged(nameof(DisplayText)));
            PropertyBinding.SetHandler(Effect, nameof(AddPriceEffect.Amount), () => NotifyPropertyChanged(nameof(DisplayText)));
        }

        public override string DisplayText
        {
            get
            {
                // A zero amount reads as "Increase". The sign picks the word and only the absolute
                // value is shown, so a Percentage amount of -0.15 gives "Decrease ... by 15%".
                var increase = (Effect.Amount < 0m) ? "Decrease" : "Increase";
                var amount = "";
                // A method other than Percentage or Flat leaves amount empty, and the text ends in
                // "by ".
                if (Effect.PriceChangeMethod == PriceChangeMethod.Percentage)
                {
                    // The "%" format multiplies by 100, so the amount is a fraction: 0.125 shows
                    // as "12.5%".
                    amount = Math.Abs(Effect.Amount).ToString("0.##%");
                }
                else if (Effect.PriceChangeMethod == PriceChangeMethod.Flat)
                {
                    amount = Math.Abs(Effect.Amount).ToString("C2");
                }

                // The "of the ... price" clause appears only when the basis differs from the price
                // type being changed.
                if (Effect.BasisPriceType != Effect.PriceType)
                {
                    return $"{increase} {Effect.PriceType.DisplayName()} price by {amount} of the {Effect.BasisPriceType.DisplayName()} price";
                }

                return $"{increase} {Effect.PriceType.DisplayName()} price by {amount}";
            }
        }

        public override ListingProfileActionEffect ExportEffect()
        {
            return Effect;
        }
    }
}
