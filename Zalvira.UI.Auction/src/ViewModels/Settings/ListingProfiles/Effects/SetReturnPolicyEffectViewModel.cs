/*
 * Edits an effect that sets a listing's return policy: it holds the policies to choose from and
 * the chosen one, and turns the choice into a SetReturnPolicyEffect that carries that policy's ID.
 */
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;

using System.Collections.Generic;
using System.Linq;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;

public class SetReturnPolicyEffectViewModel : ListingProfileActionEffectViewModel
{
    private List<ListingBusinessPolicy> _PaymentPolicies;
    public List<ListingBusinessPolicy> ReturnPolicies
    {
        get => _PaymentPolicies;
        set => SetProperty(ref _PaymentPolicies, value);
    }

    private ListingBusinessPolicy _ReturnPaymentPolicy;
    public ListingBusinessPolicy ReturnPaymentPolicy
    {
        get => _ReturnPaymentPolicy;
        set
        {
            SetProperty(ref _ReturnPaymentPolicy, value);
            // DisplayText reads this property, so it is re-announced on every set, even when the
            // value did not change.
            NotifyPropertyChanged(nameof(DisplayText));
        }
    }

    public SetReturnPolicyEffectViewModel(List<ListingBusinessPolicy> returnPolicies, int selectedPolicyID)
    {
        ReturnPolicies = returnPolicies;
        // Falls back to the first policy when none has the given ID, and to null when the list is
        // empty.
        ReturnPaymentPolicy = ReturnPolicies.Where(p => p.ListingBusinessPolicyID == selectedPolicyID).FirstOrDefault()
            ?? returnPolicies.FirstOrDefault();
    }

    public override string DisplayText => "Set return policy to " + ReturnPaymentPolicy?.Name;

    public override ListingProfileActionEffect ExportEffect()
    {
        // With no policy selected the effect is exported with ID 0.
        return new WCF.Auction.Biz.ListingProfiles.Effects.SetReturnPolicyEffect(ReturnPaymentPolicy?.ListingBusinessPolicyID ?? 0);
    }
}
