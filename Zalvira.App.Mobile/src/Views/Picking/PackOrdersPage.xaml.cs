/*
 * Forwards this Xamarin.Forms page's appearing and disappearing events to its bound
 * PackOrdersViewModel, and does nothing when the binding context is null or another type.
 */
using Zalvira.App.Mobile.ViewModels.Picking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Picking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PackOrdersPage : ContentPage
    {
        public PackOrdersPage()
        {
            // Builds the controls from the compiled XAML.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // residuals from the scanner will be flushed
            if (BindingContext is PackOrdersViewModel vm)
            {
                vm.OnPageAppear();
                // Cleared after OnPageAppear has run, so the buffer is emptied last.
                vm.barcodeReader.ClearBuffer();
            }

        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (BindingContext is PackOrdersViewModel vm)
            {
                vm.OnPageDissapear();
            }
        }
    }
}
