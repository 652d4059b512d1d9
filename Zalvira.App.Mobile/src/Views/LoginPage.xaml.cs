/*
 * Code-behind for a login page that chains the Completed events of three entries, so Enter moves
 * focus from the client username to the username to the password, then runs the bound view model's
 * login command. It also decides whether the hardware back button is consumed.
 */
using Zalvira.App.Mobile.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            this.InitializeComponent();
        }

        private void XfxEntryClientUsername_Completed(object sender, EventArgs e)
        {
            // Move focus to the username
            this.usernameEntry.Focus();
        }

        private void XfxEntryUsername_Completed(object sender, EventArgs e)
        {
            // Move focus to the password
            this.passwordEntry.Focus();
        }

        /// <summary>
        /// The pattern match skips silently when BindingContext is not a LoginViewModel, and
        /// CanExecute keeps a disabled command from running.
        /// </summary>
        private void XfxEntryPassword_Completed(object sender, EventArgs e)
        {
            // Attempt to login
            if(this.BindingContext is LoginViewModel viewModel && viewModel.LoginCommand.CanExecute(null))
            {
                viewModel.LoginCommand.Execute(null);
            }
        }

        /// <summary>
        /// Returning true marks the press as handled so the page stays, while false allows default
        /// back navigation.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Prevent the back button press while login is required
            return ((LoginViewModel)this.BindingContext).IsLoginRequired;
        }
    }
}
