/*
 * Page code-behind that passes its appear and disappear events to a barcode-reader view model,
 * when one is the binding context.
 */
using Zalvira.App.Mobile.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelvingAuditPage : ContentPage
    {
        public ShelvingAuditPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The type check skips the call when BindingContext is null or another type.
            if (BindingContext is ViewModelBase_BarcodeReader viewModel)
                viewModel.OnPageAppear();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Mirrors OnAppearing, so the view model hears of each time the page leaves the
            // screen.
            if (BindingContext is ViewModelBase_BarcodeReader viewModel)
                viewModel.OnPageDissapear();
        }
    }
}
