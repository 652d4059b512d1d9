/*
 * Code-behind for a Xamarin.Forms page that passes page appear and disappear events to a
 * barcode-reader view model.
 */
using Zalvira.App.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Zalvira.App.Mobile.Views.Tracking
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShelvingByManifestPage : ContentPage
    {
        public ShelvingByManifestPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // With any other binding context, or none, appearing does nothing here.
            if (BindingContext is ViewModelBase_BarcodeReader vm)
            {
                // Clearing first means the view model starts from an empty reader buffer when
                // OnPageAppear runs.
                vm.barcodeReader.ClearBuffer();
                vm.OnPageAppear();
            }
                
        }

        protected override void OnDisappearing()
        {
            if (BindingContext is ViewModelBase_BarcodeReader vm)
            {
                vm.OnPageDissapear();
            }
        }
    }
}
