/*
 * Xamarin.Forms page that, when bound to a barcode-reader view model, passes its appear and
 * disappear events to it. On the hardware back button it awaits the manifest view model's back
 * handler, then pops itself from the modal stack.
 */
using System;
using System.Threading.Tasks;
using Zalvira.App.Mobile.ViewModels;
using Zalvira.App.Mobile.ViewModels.Tracking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class ManifestContentPage : ContentPage
    {
        public ManifestContentPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Any other binding context is skipped without error.
            if( BindingContext is ViewModelBase_BarcodeReader vm )
            {
                vm.OnPageAppear();
            }
        }

        protected override void OnDisappearing()
        {
            if( BindingContext is ViewModelBase_BarcodeReader vm )
            {
                vm.OnPageDissapear();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            var viewModel = ( ManifestViewModel )BindingContext;
            Device.BeginInvokeOnMainThread( async () =>
            {
                await viewModel.OnBackButtonPressedAsync().ConfigureAwait( true );
                await Navigation.PopModalAsync().ConfigureAwait( true );
            } );

            // Returning true cancels the default back navigation, so the pop happens only after
            // the handler finishes.
            return true;
        }
    }
}
