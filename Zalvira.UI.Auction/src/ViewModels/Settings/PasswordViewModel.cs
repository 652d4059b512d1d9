/*
 * Dialog view model that collects a password and, on Close, returns it as an uncanceled result;
 * Password stays null if nothing ever set it.
 */
using MoreLinq;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using Zalvira.WCF.Auction;
using Zalvira.WCF.Auction.Biz;
using Xamarin.Essentials;

namespace Zalvira.UI.Auction.ViewModels.Settings
{
    public class PasswordViewModel : DialogViewModel<string>
    {
        public override string DialogTitle => "Set Password";

        public string Password { get; set; }

        public void Close()
        {
            OnCloseDialogRequest(wasCanceled: false, Password);
        }
    }
}
