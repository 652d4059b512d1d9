/*
 * Edits an effect that sets a listing's shipping policy: it holds the policies to choose from and
 * the chosen one, and turns the choice into a SetShippingPolicyEffect that carries that policy's
 * ID.
 */
using Zalvira.WCF.Auction.Biz;
using Zalvira.WCF.Auction.Biz.ListingProfiles;

using System.Collections.Generic;
using System.Linq;

namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;

public class SetShippingPolicyEffectViewModel : ListingProfileActionEffectViewModel
{
    private List<ListingBusinessPolicy> _ShippingPolicies;

    public List<ListingBusinessPolicy> ShippingPolicies
    {
        get => _ShippingPolicies;
        set => SetProperty(ref _ShippingPolicies, value);
    }

    private ListingBusinessPolicy _SelectedShippingPolicy;
    public ListingBusinessPolicy SelectedShippingPolicy
    {
        get => _SelectedShippingPolicy;
        set
        {
            SetProperty(ref _SelectedShippingPolicy, value);
            // DisplayText reads this property, so it is re-announced on every set, even when the
            // value did not change.
            NotifyPropertyChanged(nameof(DisplayText));
        }
    }

    public SetShippingPolicyEffectViewModel(List<ListingBusinessPolicy> shippingPolicies, int selectedPolicyID)
    {
        ShippingPolicies = shippingPolicies;
        // Falls back to the first policy when none has the given ID, and to null when the list is
        // empty.
        SelectedShippingPolicy = ShippingPolicies.Where(p => p.ListingBusinessPolicyID == selectedPolicyID).FirstOrDefault()
            ?? shippingPolicies.FirstOrDefault();
    }

    public override string DisplayText => "Set shipping policy to " + SelectedShippingPolicy?.Name;

    public override ListingProfileActionEffect ExportEffect()
    {
        // With no policy selected the effect is exported with ID 0.
        return new WCF.Auction.Biz.ListingProfiles.Effects.SetShippingPolicyEffect(SelectedShippingPolicy?.ListingBusinessPolicyID ?? 0);
    }
}
