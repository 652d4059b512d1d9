/*
 * Lets the user pick one payment policy from a list. ExportEffect builds a new
 * SetPaymentPolicyEffect from the selected policy's ID, and DisplayText names the selected policy.
 */
using System.Collections.Generic;
using System.Linq;
using Zalvira.Biz.Common;
using Zalvira.UI.Auction.Models;
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;
using Zalvira.WCF.Auction.Biz.ListingProfiles.Effects;
using MivoTec.Common;
using MivoTec.Common.Auction;
using static Zalvira.UI.Auction.Models.OptionsProvider;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects
{
    public class SetPaymentPolicyEffectViewModel : ListingProfileActionEffectViewModel
    {
        public SetPaymentPolicyEffectViewModel(List<ListingBusinessPolicy> paymentPolicies, int selectedPolicyID)
        {
            PaymentPolicies = paymentPolicies;
            // Falls back to the first policy when the ID is not found. With an empty list the
            // selection is null, and ExportEffect then exports policy ID 0.
            SelectedPaymentPolicy = PaymentPolicies.Where(p => p.ListingBusinessPolicyID == selectedPolicyID).FirstOrDefault() ?? PaymentPolicies.FirstOrDefault();
        }

        private List<ListingBusinessPolicy> _PaymentPolicies;

        public List<ListingBusinessPolicy> PaymentPolicies
        {
            get { return _PaymentPolicies; }
            // Replacing the list leaves the current selection unchanged.
            set { SetProperty(ref _PaymentPolicies, value); }
        }

        private ListingBusinessPolicy _SelectedPaymentPolicy;

        public ListingBusinessPolicy SelectedPaymentPolicy
        {
            get { return _SelectedPaymentPolicy; }
            // DisplayText is raised on every assignment, even when the value is unchanged.
            set { SetProperty(ref _SelectedPaymentPolicy, value); NotifyPropertyChanged(nameof(DisplayText)); }
        }

        public override string DisplayText
        {
            // With no selection the text ends after "to ".
            get { return $"Set payment policy to {SelectedPaymentPolicy?.Name}"; }
        }

        public override ListingProfileActionEffect ExportEffect()
        {
            return new SetPaymentPolicyEffect(SelectedPaymentPolicy?.ListingBusinessPolicyID ?? 0);
        }
    }
}
