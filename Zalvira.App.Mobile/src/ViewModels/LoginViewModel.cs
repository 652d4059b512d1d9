/*
 * Backs a login screen. It passes the client, username and password to the authentication service
 * and answers each result with a short notice, an alert or by leaving the page. A language picker
 * applies the chosen culture to the localization manager and saves its code to settings, then
 * rebuilds the language list so the names can show in the new language. Skipping leaves the page
 * without logging in. The constructor checks the services for null, builds the three commands the
 * view binds to, and fills the language list and selection from the saved culture code.
 */
using Zalvira.App.Mobile.Models;
using Zalvira.App.Mobile.Resources;
using Zalvira.UI;
using Zalvira.UI.Commands;
using Zalvira.UI.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace Zalvira.App.Mobile.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {
        private readonly IAuthentication authentication;
        private readonly IPresentationService presentationService;
        private ISettings settings;

        #region Properties
        public override string Title => AppResources.Login_ButtonText;

        private string _Client;
        public string Client
        {
            //Always lowercase or trim any user input just in case users don't read the directions on that field.
            get => _Client;
            set => SetProperty(ref _Client, value.ToLower().Trim());
        }

        private string _Username;
        public string Username
        {
            get => _Username;
            set => SetProperty(ref _Username, value);
        }

        private string _Password;
        public string Password
        {
            get => _Password;
            set => SetProperty(ref _Password, value);
        }

        private ObservableCollection<Language> _SupportedLanguages;
        public ObservableCollection<Language> SupportedLanguages
        {
            get => _SupportedLanguages;
            set => SetProperty(ref _SupportedLanguages, value);
        }

        private Language _SelectedLanguage;
        public Language SelectedLanguage
        {
            get => _SelectedLanguage;
            set => SetProperty(ref _SelectedLanguage, value);
        }

        /// <summary>
        /// Set only by the constructor's optional argument, so it is false unless the caller asks
        /// otherwise.
        /// </summary>
        public bool IsLoginRequired { get; private set; }
        #endregion

        public AsyncCommand LoginCommand { get; }
        public AsyncCommand SkipCommand { get; }
        public RelayCommand ChangeLanguage { get; }

        public LoginViewModel(IAuthentication authentication, IPresentationService presentationService, ISettings settings, bool isLoginRequired = false)
        {
            // Each service is required; a null argument stops construction at once rather than
            // failing later inside a command.
            this.authentication = authentication ?? throw new ArgumentNullException(nameof(authentication));
            this.presentationService = presentationService ?? throw new ArgumentNullException(nameof(presentationService));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));

            IsLoginRequired = isLoginRequired;
            LoginCommand = new AsyncCommand(LoginCommandExecuteAsync);
            SkipCommand = new AsyncCommand(SkipCommandExecuteAsync);
            ChangeLanguage = new RelayCommand(ChangeLanguageExecute);

            // Each entry's code must match the value kept in settings, or no item can be selected.
            SupportedLanguages = new ObservableCollection<Language>()
            {
             new Language{Name = AppResources.English, CI = "en"},
             new Language{Name = AppResources.Spanish, CI = "es"}
            };

            // If the saved code matches neither entry, for example "fr", nothing is selected.
            SelectedLanguage = SupportedLanguages.FirstOrDefault(lang => lang.CI == settings.CurrentCultureCI);
        }

        private void ChangeLanguageExecute()
        {
            // The culture is applied before the list is rebuilt below, so the rebuilt names can
            // pick up the new translations.
            LocalizationResourceManager.Current.CurrentCulture = CultureInfo.GetCultureInfo(SelectedLanguage.CI);
            // Saving the code lets the next constructor run select the same language again.
            settings.CurrentCultureCI = SelectedLanguage.CI;

            //Re-sets the items in supported language so that can force refreshing the list with a changed name translation.
            SupportedLanguages = new ObservableCollection<Language>()
            {
             new Language{Name = AppResources.English, CI = "en"},
             new Language{Name = AppResources.Spanish, CI = "es"}
            };

            // The old selected object no longer belongs to the new list, so the selection is
            // looked up again by the saved code to point at the fresh entry.
            SelectedLanguage = SupportedLanguages.FirstOrDefault(lang => lang.CI == settings.CurrentCultureCI);
        }

        private async Task LoginCommandExecuteAsync()
        {
            using BusyHold hold = new BusyHold(this);

            // The busy hold above lasts until the method returns, including while any alert waits
            // to be dismissed. A result matched by none of the cases below gives no feedback.
            switch (await authentication.TryNewLoginAsync(Client, Username, Password))
            {
                // When login is successful.
                case AuthenticateResult.Success:
                    DependencyService.Get<IMessage>().ShowShortMessage("Login successful");

                    // Wait briefly to let them see the notice
                    await Task.Delay(500);

                    // Then finish up the navigation
                    Username = string.Empty;
                    // The fields are cleared only on success; after a failure they keep their
                    // values so the user can correct them.
                    Password = string.Empty;
                    await presentationService.PopAnyAsync();
                    break;

                // A missing credential gets the same alert as a wrong one.
                case AuthenticateResult.NoCredentials:
                case AuthenticateResult.InvalidCredentials:
                    await presentationService.ShowAlertAsync("Invalid credentials", "The username or password is incorrect.");
                    break;

                case AuthenticateResult.NetworkError:
                    await presentationService.ShowAlertAsync("Network Error", "Make sure the device has internet access.");
                    break;

                case AuthenticateResult.OtherError:
                    await presentationService.ShowAlertAsync("Error", "An unknown error occurred while logging in.");
                    break;

                case AuthenticateResult.AuctionsNotEnabled:
                    bool AuctionsNotEnabled_Result = await presentationService.ShowAlertYesNoAsync
                        (
                            title: "Auctions Not Enabled",
                            message: "Auctions are not enabled for your account. Did you mean to install our other product Neatopricer?",
                            accept: "Install Neatopricer",
                            cancel: "No"
                        );
                    // True only when the user picks the install button; choosing No just closes
                    // the alert.
                    if (AuctionsNotEnabled_Result)
                    {
                        //Try to install the Neatopricer app, from the Apple App Store or Google Play Store
                        DependencyService.Get<IMessage>().LaunchAppStoreWithNeatopricer();
                    }
                    break;
            }
        }

        private async Task SkipCommandExecuteAsync()
        {
            // Uses the same navigation call as a successful login, but leaves without
            // authenticating.
            await presentationService.PopAnyAsync();
        }
    }
}
