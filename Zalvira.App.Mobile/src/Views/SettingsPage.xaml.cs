/*
 * Settings page that reloads its view model's data whenever it appears, provided the binding
 * context is a SettingsViewModel; any other binding context is ignored.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            InitializeComponent();
            Appearing += SettingsPage_Appearing;
        }

        /// <summary>
        /// Runs on every appearance, so LoadAsync may run several times per page instance.
        /// </summary>
        async void SettingsPage_Appearing(object sender, EventArgs e)
        {
            if (BindingContext is ViewModels.SettingsViewModel vm)
                await vm.LoadAsync();
        }
    }
}
