/*
 * Lets the user edit the SGW shipping amount of a listing-profile effect: the amount is copied
 * from the given effect, and ExportEffect builds a new SetSGWShippingEffect from the current
 * amount instead of returning the original.
 */
namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;

public class SetSgwShippingEffectViewModel : ListingProfileActionEffectViewModel
{
    #region Private Declarations
    private decimal _Amount;
    #endregion

    #region Constructor/Destructor/Disposers/Event Handlers

    public SetSgwShippingEffectViewModel(WCF.Auction.Biz.ListingProfiles.Effects.SetSGWShippingEffect setSgwShippingEffect)
    {
        this.Amount = setSgwShippingEffect.Amount;
    }

    #endregion

    #region Public Properties

    public decimal Amount
    {
        get => _Amount;
        set
        {
            // DisplayText is re-announced only when the amount actually changed.
            if (SetProperty(ref _Amount, value))
            {
                NotifyPropertyChanged(nameof(DisplayText));
            }
        }
    }

    #endregion

    #region override

    /// <summary>
    /// C2 formats the amount as currency with two decimals in the current culture, so 5 shows as
    /// $5.00 under en-US.
    /// </summary>
    public override string DisplayText => $"Set SGW shipping to {Amount:C2}";

    public override WCF.Auction.Biz.ListingProfiles.ListingProfileActionEffect ExportEffect()
    {
        return new WCF.Auction.Biz.ListingProfiles.Effects.SetSGWShippingEffect(Amount);
    }

    #endregion
}
