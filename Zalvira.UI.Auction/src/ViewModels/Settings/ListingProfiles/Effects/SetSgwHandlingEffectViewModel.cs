/*
 * Lets the user edit the SGW handling amount of a listing-profile effect: the amount is copied
 * from the given effect, and ExportEffect builds a new SetSGWHandlingEffect from the current
 * amount instead of returning the original.
 */
namespace Zalvira.UI.Auction.ViewModels.Settings.ListingProfiles.Effects;

public class SetSgwHandlingEffectViewModel : ListingProfileActionEffectViewModel
{
    #region Private Declarations
    private decimal _Amount;
    #endregion
    public SetSgwHandlingEffectViewModel(WCF.Auction.Biz.ListingProfiles.Effects.SetSGWHandlingEffect setSgwHandlingEffect)
    {
        this.Amount = setSgwHandlingEffect.Amount;
    }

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
    public override string DisplayText => $"Set SGW handling to {Amount:C2}";

    public override WCF.Auction.Biz.ListingProfiles.ListingProfileActionEffect ExportEffect()
    {
        return new WCF.Auction.Biz.ListingProfiles.Effects.SetSGWHandlingEffect(Amount);
    }
    #endregion
}
