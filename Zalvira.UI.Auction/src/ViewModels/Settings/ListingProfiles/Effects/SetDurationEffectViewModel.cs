/*
 * Holds the choice of listing duration, without wrapping an effect object. Options come from
 * GetDurationOptions for the parent's selected marketplaces and action type, and they are rebuilt
 * each time that marketplace collection changes. ExportEffect builds a new SetDurationEffect from
 * the selected option's value.
 */
using System.Collections.Generic;
using System.Linq;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using MivoTec.Common.Auction;
using static Zalvira.UI.Auction.Models.OptionsProvider;
using Zalvira.WCF.Auction.Biz.ListingProfiles;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetDurationEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetDurationEffectViewModel(ListingProfileActionViewModel parent, decimal duration)
        {
            RefreshOptions(parent, duration);
            // On each marketplace change the current selection's value is kept if the new list
            // still offers it. With no selection the constructor's duration is tried again. If the
            // value is not offered, the selection becomes null and the Required rule flags it.
            parent.SelectedMarketplaces.CollectionChanged += (sender, e) =>
            {
                RefreshOptions(parent, SelectedDuration?.Value ?? duration);
            };
        }

        private void RefreshOptions(ListingProfileActionViewModel parent, decimal duration)
        {
            var options = GetDurationOptions(parent.SelectedMarketplaces, parent.ActionType);
            // Matches by numeric value, so a new option object with the same value is selected.
            SelectedDuration = options.FirstOrDefault(kvo => kvo.Value == duration);
            DurationOptions = options.OrderBy(kvo => kvo.Value).ToList();
        }

        public override string DisplayText => $"Set duration to {SelectedDuration?.Key}";

        private KeyValueOption<decimal> _SelectedDuration;

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage = "Duration is required")]
        public KeyValueOption<decimal> SelectedDuration
        {
            get { return _SelectedDuration; }
            set
            {
                // DisplayText is raised only when SetPropertyAndValidate returns true.
                if (SetPropertyAndValidate(ref _SelectedDuration, value))
                {
                    NotifyPropertyChanged(nameof(DisplayText));
                }
            }
        }

        private IReadOnlyList<KeyValueOption<decimal>> _DurationOptions;

        public IReadOnlyList<KeyValueOption<decimal>> DurationOptions
        {
            get { return _DurationOptions; }
            private set { SetProperty(ref _DurationOptions, value); }
        }

        public override ListingProfileActionEffect ExportEffect()
        {
            // Needs a selected option, since its Value is read directly.
            return new SetDurationEffect(SelectedDuration.Value);
        }
    }
}
